/*
 * Checks media time and encoder helpers. It covers millisecond timecodes with formatting, binary
 * packing and subtraction, and SMPTE frame timecodes that pack the frame rate and drop-frame flag
 * and follow drop-frame numbering. It also covers name and value conversions with crop sizing, and
 * command lines built for external encoders and parsed back from them.
 */
using TorleLix.Evrelix.Media;
using TorleLix.Evrelix.Media.X264;
using Xunit;
using MediaUtility = TorleLix.Evrelix.Media.Utility;

namespace TorleLix.Tests
{
    public class MediaTests
    {
        [Fact]
        public void TimecodeFormatsAndRoundTrips()
        {
            // Arguments are hours, minutes, seconds and milliseconds, as the default text
            // 01:02:03.004 shows.
            Timecode timecode = new Timecode(1, 2, 3, 4);
            Assert.Equal("01:02:03.004", timecode.ToString());
            // Packing to binary and back keeps the total milliseconds.
            Assert.Equal(timecode.TotalMilliseconds, new Timecode(timecode.ToBinary()).TotalMilliseconds);
            Assert.Equal("1:02:03.4", timecode.ToString("h:mm:ss.f"));

            Timecode full = new Timecode(50, 0, 0, 0);
            full.Subtract(50, 0, 0, 0);
            Assert.Equal("00:00:00.000", full.ToString());
            Timecode later = new Timecode(60, 0, 0, 0);
            // Subtraction borrows across fields: 60:00:00.000 minus 45:00:00.001 is 14:59:59.999.
            later.Subtract(45, 0, 0, 1);
            Assert.Equal("14:59:59.999", later.ToString());
        }

        [Fact]
        public void SmpteTimecodePacksRateAndDropFrames()
        {
            SmpteTimecode timecode = new SmpteTimecode(1, 2, 3, 4, VideoFramerate.Fps25, true);
            // The binary form carries the frame rate and the drop-frame flag as well as the frame
            // count.
            SmpteTimecode read = new SmpteTimecode(timecode.ToBinary());
            Assert.Equal(VideoFramerate.Fps25, read.Framerate);
            Assert.True(read.DropFrames);
            Assert.Equal(timecode.TotalFrames, read.TotalFrames);
            Assert.Equal("01.02.03.04", read.ToString());

            // At 120 fps, 10 seconds and 5 frames is 10 × 120 + 5 = 1205 frames. No minute
            // boundary is crossed, so no frames are dropped.
            SmpteTimecode fast = new SmpteTimecode(0, 0, 10, 5, VideoFramerate.Fps120, true);
            SmpteTimecode fastRead = new SmpteTimecode(fast.ToBinary());
            Assert.Equal(VideoFramerate.Fps120, fastRead.Framerate);
            Assert.True(fastRead.DropFrames);
            Assert.Equal(1205, fastRead.TotalFrames);

            // Drop-frame numbers skip 00 and 01 at each minute but every tenth.
            SmpteTimecode dropped = new SmpteTimecode(0, 1, 0, 2, VideoFramerate.Fps30, true);
            Assert.Equal(1800, dropped.TotalFrames);
            Assert.Equal("00.10.00.00", new SmpteTimecode(17982, VideoFramerate.Fps30, true).ToString());
            Assert.Equal("01.00.00.00", new SmpteTimecode(107892, VideoFramerate.Fps30, true).ToString());

            SmpteTimecode converted = new SmpteTimecode(300, VideoFramerate.Fps30, false);
            // Rate conversion keeps the duration: 300 frames at 30 fps are 10 seconds, which is
            // 250 frames at 25 fps.
            converted.ConvertFramerate(VideoFramerate.Fps25);
            Assert.Equal(250, converted.TotalFrames);
        }

        [Fact]
        public void UtilityConvertsOptions()
        {
            int width = 1920, height = 1080;
            // Cropping to the narrower ratio keeps the height and narrows the width to 1440, a
            // multiple of the 16 passed last.
            MediaUtility.ComputeCroppedVideoResolution(ref width, ref height, MediaUtility.ConvertVideoAspectRatioFromName("1.78"), MediaUtility.ConvertVideoAspectRatioFromName("1.33"), 16);
            Assert.Equal((1440, 1080), (width, height));

            // 23.976 maps to the 24 fps value, and a rate that matches none gives Unknown.
            Assert.Equal(VideoFramerate.Fps24, MediaUtility.ConvertVideoFramerateFromName(23.976));
            Assert.Equal(VideoFramerate.Unknown, MediaUtility.ConvertVideoFramerateFromName(26));
            Assert.Equal(EncoderQualityOption.Low, MediaUtility.ConvertEncoderQualityOptionFromName("Low"));
            Assert.Equal("Medium", MediaUtility.ConvertEncoderQualityOptionToName(EncoderQualityOption.Medium));
            Assert.Equal(VideoProcessingType.IvtcAnime, MediaUtility.ConvertVideoProcessingTypeFromName("IVTC (Anime)"));
            Assert.Equal("PAL To Film", MediaUtility.ConvertVideoProcessingTypeToName(VideoProcessingType.PalToFilm));
            // A raw value cast to the enumeration still has a name.
            Assert.Equal("4.00", MediaUtility.ConvertVideoAspectRatioToName((VideoAspectRatio)23));
        }

        [Fact]
        public void X264ArgumentsUseX264Tokens()
        {
            // Archival quality yields CRF 18 plus the subme and trellis settings. Each other
            // option becomes its own x264 flag, and the output and input paths come last, quoted.
            string arguments = TorleLix.Evrelix.Media.X264.Utility.GenerateArguments("in.y4m", "out.264", EncoderQualityOption.Archival,
                DecoderLevel.Level_3_1, EncoderEfficiency.VeryFast, InputTuning.Grain, OutputProfile.High, 720, false, false);
            Assert.Contains("--crf 18", arguments);
            Assert.Contains("--tune grain", arguments);
            Assert.Contains("--preset veryfast", arguments);
            Assert.Contains("--level 3.1", arguments);
            Assert.Contains("--subme 10 --trellis 2", arguments);
            Assert.EndsWith("--output \"out.264\" \"in.y4m\"", arguments);
            // Medium efficiency adds no preset flag at all.
            Assert.DoesNotContain("--preset", TorleLix.Evrelix.Media.X264.Utility.GenerateArguments("a", "b", EncoderQualityOption.Fast,
                DecoderLevel.Auto, EncoderEfficiency.Medium, InputTuning.None, OutputProfile.None, 480, false, true));
        }

        [Fact]
        public void FlacArgumentsAreParsedBack()
        {
            string source = null, output = null;
            // The source name holds a space, and parsing the generated command must still return
            // it whole.
            string arguments = TorleLix.Snapzworx.Audio.Flac.Utility.GenerateArguments("in put.wav", "out.flac", EncoderQualityOption.Archival);
            Assert.Equal(8, TorleLix.Snapzworx.Audio.Flac.Utility.ComputeCompressionValue(EncoderQualityOption.Archival));
            TorleLix.Snapzworx.Audio.Flac.Utility.ParseFilenames(arguments, ref source, ref output);
            Assert.Equal(("in put.wav", "out.flac"), (source, output));
            // Parsers take the value after -o as the output and the last token as the source. The
            // two FLAC parsers and the Vorbis parser agree on this.
            TorleLix.Snapzworx.Audio.Flac.Utility.ParseFilenames("-8 -f -o o.flac i.wav", ref source, ref output);
            Assert.Equal(("i.wav", "o.flac"), (source, output));
            TorleLix.Evrelix.Media.Flac.Utility.GetFilenames("-8 -f -o o.flac i.wav", ref source, ref output);
            Assert.Equal(("i.wav", "o.flac"), (source, output));
            TorleLix.Evrelix.Media.Vorbis.Utility.GetFilenames("-b 96 -o o.ogg i.wav", ref source, ref output);
            Assert.Equal(("i.wav", "o.ogg"), (source, output));
        }
    }
}
