/*
 * Drives the encoder and muxer workers against executables under /usr/bin and checks what they
 * leave on disk. Generated WAV and Y4M inputs go into a temporary folder owned by the test
 * instance, and Dispose deletes it with everything in it. Each run attaches to the worker's
 * Completed event, starts the worker and waits through Run. The test then checks the worker's
 * status, its progress figures and the first bytes of the output file. EncodeVideo and EncodeAudio
 * also supply the inputs for the mux test, and some runs use a comma as the decimal mark of the
 * default culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TorleLix.Evrelix.IO;
using TorleLix.Evrelix.Media;
using TorleLix.Evrelix.Media.X264;
using Xunit;

// WithCommaDecimals sets the culture of every thread, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorleLix.Tests
{
    /// <summary>
    /// Runs the encoder workers on the real tools from Debian's flac, vorbis-tools, x264 and
    /// mkvtoolnix packages.
    /// </summary>
    public class EncoderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder and the
        /// fixed file names in it cannot clash across tests.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("encode-").FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(_folder, name);
        }

        /// <summary>Writes two seconds of a stereo 44.1 kHz sine tone.</summary>
        private string WriteWav()
        {
            string path = PathOf("in.wav");
            const int rate = 44100, samples = rate * 2;
            using BinaryWriter writer = new BinaryWriter(File.Create(path));
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts everything after this field: 36 header bytes plus the data,
            // here 36 + 88200 × 4 = 352836.
            writer.Write(36 + samples * 4);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk is 16 bytes long: PCM format 1, 2 channels, 44100 Hz, a byte rate of
            // 44100 × 4 = 176400, a block align of 4 and 16 bits per sample.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)2);
            writer.Write(rate);
            writer.Write(rate * 4);
            writer.Write((short)4);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(samples * 4);
            for (int i = 0; i < samples; i++)
            {
                // A 440 Hz sine at amplitude 10000 stays well inside the 16-bit range, and the
                // same sample goes to both channels.
                short sample = (short)(10000 * Math.Sin(i * 2 * Math.PI * 440 / rate));
                writer.Write(sample);
                writer.Write(sample);
            }
            return path;
        }

        /// <summary>Writes ten 64x64 frames of raw video.</summary>
        private string WriteY4m()
        {
            string path = PathOf("in.y4m");
            using FileStream stream = File.Create(path);
            // The header sets 64x64 frames at 25 frames per second, progressive, with 4:2:0
            // chroma.
            byte[] header = Encoding.ASCII.GetBytes("YUV4MPEG2 W64 H64 F25:1 Ip C420jpeg\n");
            stream.Write(header, 0, header.Length);
            for (int frame = 0; frame < 10; frame++)
            {
                byte[] marker = Encoding.ASCII.GetBytes("FRAME\n");
                stream.Write(marker, 0, marker.Length);
                // Each frame is 6144 bytes: 4096 luma bytes plus two 32x32 chroma planes of 1024
                // bytes. Every byte is set to frame × 20, so the frames run from 0 to 180.
                stream.Write(Enumerable.Repeat((byte)(frame * 20), 6144).ToArray(), 0, 6144);
            }
            return path;
        }

        private static void Run(Action<EventHandler> subscribe, Action start)
        {
            using ManualResetEventSlim done = new ManualResetEventSlim();
            // The handler is attached before start so that a worker which completes at once is not
            // missed. The wait fails the test after sixty seconds rather than hanging it.
            subscribe((sender, e) => done.Set());
            start();
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the worker did not complete");
        }

        /// <summary>Runs the action with a comma as the decimal mark on every thread.</summary>
        private static void WithCommaDecimals(Action action)
        {
            // The default culture also applies to threads that have not set a culture of their
            // own, not only to this one. The finally block resets it to null.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try { action(); }
            finally { CultureInfo.DefaultThreadCurrentCulture = null; }
        }

        private static void AssertStartsWith(string path, params byte[] magic)
        {
            Assert.True(File.Exists(path), path + " was not written");
            // Only the first magic.Length bytes are compared, so a shorter file yields fewer bytes
            // and fails.
            Assert.Equal(magic, File.ReadAllBytes(path).Take(magic.Length).ToArray());
        }

        private string EncodeVideo(EncoderEfficiency efficiency)
        {
            // The efficiency is part of the name, so the VeryFast and Medium outputs stay apart.
            string output = PathOf("out-" + efficiency + ".264");
            string arguments = TorleLix.Evrelix.Media.X264.Utility.GenerateArguments(WriteY4m(), output, EncoderQualityOption.Fast,
                DecoderLevel.Auto, efficiency, InputTuning.FastDecode, OutputProfile.High, 64, false, false);
            X264BackgroundWorker worker = new X264BackgroundWorker("/usr/bin/x264", arguments);
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Completed, worker.Status);
            // Progress must equal frames encoded over frame count to one decimal place; for
            // example, 10 of 10 frames gives 100.
            Assert.Equal(100.0 * worker.FramesEncoded / worker.FrameCount, worker.ProgressPercent, 1);
            // 00 00 00 01 is the H.264 Annex B start code.
            AssertStartsWith(output, 0, 0, 0, 1);
            return output;
        }

        private string EncodeAudio()
        {
            string output = PathOf("audio.ogg");
            string arguments = TorleLix.Evrelix.Media.Vorbis.Utility.GenerateArguments(WriteWav(), output, EncoderQualityOption.Low);
            TorleLix.Evrelix.Media.Vorbis.OggEncoderBackgroundWorker worker = new TorleLix.Evrelix.Media.Vorbis.OggEncoderBackgroundWorker("/usr/bin/oggenc", arguments);
            double progress = 0;
            // Only the highest value reported by any Progress event is kept.
            worker.Progress += (sender, e) => progress = Math.Max(progress, worker.ProgressPercent);
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Completed, worker.Status);
            // A value of at least 0.1 shows that some event reported real progress, and the upper
            // bound shows that none went past 100.
            Assert.InRange(progress, 0.1, 100);
            // Ogg pages begin with the OggS capture pattern.
            AssertStartsWith(output, (byte)'O', (byte)'g', (byte)'g', (byte)'S');
            return output;
        }

        [Fact]
        public void FlacWorkerEncodes()
        {
            string output = PathOf("out.flac");
            string arguments = TorleLix.Evrelix.Media.Flac.Utility.GenerateArguments(WriteWav(), output, EncoderQualityOption.Archival);
            TorleLix.Evrelix.Media.Flac.FlacEncoderBackgroundWorker worker = new TorleLix.Evrelix.Media.Flac.FlacEncoderBackgroundWorker("/usr/bin/flac", arguments);
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Completed, worker.Status);
            // A native FLAC stream starts with fLaC.
            AssertStartsWith(output, (byte)'f', (byte)'L', (byte)'a', (byte)'C');
            // Cancelling a finished worker leaves its Completed status unchanged.
            worker.Cancel();
            Assert.Equal(JobStatus.Completed, worker.Status);

            // A tool that cannot be started ends the job as Failed.
            worker = new TorleLix.Evrelix.Media.Flac.FlacEncoderBackgroundWorker(PathOf("in.wav"), arguments);
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Failed, worker.Status);
        }

        [Fact]
        public void OggWorkersEncode()
        {
            // The Evrelix Vorbis worker runs with a comma decimal mark, and the in.wav it writes
            // stays in the folder for the second worker.
            WithCommaDecimals(() => EncodeAudio());

            string input = PathOf("in.wav");
            string output = PathOf("snap.ogg");
            TorleLix.Snapzworx.Audio.Vorbis.OggEncoderBackgroundWorker worker =
                new TorleLix.Snapzworx.Audio.Vorbis.OggEncoderBackgroundWorker("/usr/bin/oggenc", "-b 96 -o " + output + " " + input);
            Assert.Equal(input, worker.SourceFilename);
            Assert.Equal(output, worker.OutputFilename);
            double progress = 0;
            worker.Progress += (sender, e) => progress = Math.Max(progress, worker.ProgressPercent);
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Completed, worker.Status);
            Assert.InRange(progress, 0.1, 100);
            AssertStartsWith(output, (byte)'O', (byte)'g', (byte)'g', (byte)'S');
        }

        [Fact]
        public void X264WorkerEncodes()
        {
            // x264 runs with a comma as the decimal mark of the default culture.
            WithCommaDecimals(() => EncodeVideo(EncoderEfficiency.VeryFast));
        }

        /// <summary>Asks mkvmerge which display size the muxed video track carries.</summary>
        private static void AssertDisplayDimensions(string path, string dimensions)
        {
            using System.Diagnostics.Process identify = System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo("/usr/bin/mkvmerge", "-J \"" + path + "\"") { RedirectStandardOutput = true });
            // All output is read before the wait, so a full pipe cannot stall mkvmerge while the
            // test waits for it to exit.
            string json = identify.StandardOutput.ReadToEnd();
            identify.WaitForExit();
            // mkvmerge -J prints JSON, and this match relies on the key, a colon and a space, and
            // the quoted WxH value.
            Assert.Contains("\"display_dimensions\": \"" + dimensions + "\"", json);
        }

        [Fact]
        public void MkvmergeWorkersMux()
        {
            // Both inputs are encoded first: a 64x64 H.264 stream and an Ogg Vorbis track.
            string video = EncodeVideo(EncoderEfficiency.Medium);
            string audio = EncodeAudio();
            // These four bytes are the EBML header ID that opens a Matroska file.
            byte[] ebml = { 0x1A, 0x45, 0xDF, 0xA3 };

            string output = PathOf("out.mkv");
            // The track gets a 128x64 display size at 25 fps, along with one audio file and one
            // matching entry in the parallel integer array.
            TorleLix.Evrelix.Media.Matroska.MkvmergeBackgroundWorker worker = new TorleLix.Evrelix.Media.Matroska.MkvmergeBackgroundWorker(
                "/usr/bin/mkvmerge", video, output, 128, 64, VideoFramerate.Fps25, new[] { audio }, new[] { -120 });
            Run(handler => worker.Completed += handler, worker.Start);
            Assert.Equal(JobStatus.Completed, worker.Status);
            Assert.Equal(100, worker.ProgressPercent);
            AssertStartsWith(output, ebml);
            // The frames are 64x64, so a 128x64 result shows that the display size comes from the
            // worker's arguments.
            AssertDisplayDimensions(output, "128x64");

            string snapOutput = PathOf("snap.mkv");
            // The Snapzworx muxer gets the same inputs and must meet the same expectations.
            TorleLix.Snapzworx.Packaging.Matroska.MkvmergeBackgroundWorker snap = new TorleLix.Snapzworx.Packaging.Matroska.MkvmergeBackgroundWorker(
                "/usr/bin/mkvmerge", video, snapOutput, 128, 64, VideoFramerate.Fps25, new[] { audio }, new[] { -120 });
            Run(handler => snap.Completed += handler, snap.Start);
            Assert.Equal(JobStatus.Completed, snap.Status);
            Assert.Equal(100, snap.ProgressPercent);
            AssertStartsWith(snapOutput, ebml);
            AssertDisplayDimensions(snapOutput, "128x64");
        }
    }
}
