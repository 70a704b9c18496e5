/*
 * Runs an encoder executable as a child process on a BackgroundWorker thread and parses its stderr
 * into a percent, frame counts, speed, bitrate, time remaining and output size. Start hands the
 * launch to worker_DoWork, which waits for the process to exit. Meanwhile
 * process_ErrorDataReceived updates the fields and raises Progress, and Cancel kills the process.
 * Started, Progress and Completed share one 50 ms spacing clock. Status goes from Inactive to
 * Active and ends as Completed or Canceled, or as Failed when the launch throws.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using TorleLix.Evrelix.IO;

namespace TorleLix.Evrelix.Media.X264
{
    public class X264BackgroundWorker
    {
        #region Fields (14)

        private string _appFilename = string.Empty;
        private string _arguments = string.Empty;
        /// <summary>
        /// This field and the ones below it up to _framesEncodedFps, plus _progressPercent, hold
        /// the last progress line's values. A token that fails to parse resets its field to 0,
        /// because TryParse writes 0 on failure.
        /// </summary>
        private double _bitrateKbs = 0.0;
        private int _frameCount = 0;
        private int _framesEncoded = 0;
        private double _framesEncodedFps = 0.0;
        /// <summary>
        /// Shared by the three On* methods; see OnCompleted for the spacing rule.
        /// </summary>
        private DateTime _lastRaisedDateTime = DateTime.Now;
        /// <summary>
        /// Filled from an "avs [info]:" line; callers may set them too, but a later such line
        /// overwrites them.
        /// </summary>
        private int _outputHeight = 0;
        private int _outputWidth = 0;
        private Process _process = null;
        private double _progressPercent = 0.0;
        private JobStatus _status = JobStatus.Inactive;
        /// <summary>
        /// Rebuilt from the eta token of each progress line, to whole seconds.
        /// </summary>
        private TimeSpan _timeRemaining = new TimeSpan();
        private BackgroundWorker _worker = null;

        #endregion Fields

        #region Constructors (1)

        public X264BackgroundWorker(string appFilename, string arguments)
        {
            if (string.IsNullOrEmpty(appFilename))
                throw new ArgumentException("appFilename is null or empty.");

            if (string.IsNullOrEmpty(arguments))
                throw new ArgumentException("arguments is null or empty.");

            if (!File.Exists(appFilename))
                throw new FileNotFoundException("'" + appFilename + "' not found.");

            this._appFilename = appFilename;
            // The arguments are stored as given and not parsed, so no output path is known to this
            // class.
            this._arguments = arguments;
        }

        #endregion Constructors

        #region Properties (10)

        public string Arguments
        {
            get
            {
                return _arguments;
            }
        }

        public double BitrateKbs
        {
            get
            {
                return _bitrateKbs;
            }
        }

        public int FrameCount
        {
            get
            {
                return _frameCount;
            }
        }

        public int FramesEncoded
        {
            get
            {
                return _framesEncoded;
            }
        }

        public double FramesEncodedFps
        {
            get
            {
                return _framesEncodedFps;
            }
        }

        public int OutputHeight
        {
            get
            {
                return _outputHeight;
            }

            set
            {
                _outputHeight = value;
            }
        }

        public int OutputWidth
        {
            get
            {
                return _outputWidth;
            }

            set
            {
                _outputWidth = value;
            }
        }

        public double ProgressPercent
        {
            get
            {
                return _progressPercent;
            }
        }

        public JobStatus Status
        {
            get
            {
                return _status;
            }
        }

        public TimeSpan TimeRemaining
        {
            get
            {
                return _timeRemaining;
            }
        }

        #endregion Properties

        #region Methods (7)

        public void Cancel()
        {
            // Does nothing until the job is Active. Status is set to Canceled first, so the stderr
            // handler drops late lines and worker_DoWork does not overwrite it with Completed.
            // CancelAsync only raises a flag; Kill is what ends the run.
            if (_worker != null && _process != null && _status == JobStatus.Active)
            {
                _status = JobStatus.Canceled;

                _worker.CancelAsync();

                _process.CancelErrorRead();
                _process.ErrorDataReceived -= new DataReceivedEventHandler(process_ErrorDataReceived);
                // After Kill, WaitForExit in worker_DoWork returns and Completed is raised with
                // status Canceled.
                _process.Kill();
            }
        }

        public void Start()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            // Returns at once; Started and Completed are raised on the worker thread and Progress
            // on the stderr callback thread.
            _worker.RunWorkerAsync();
        }

        #region Event-triggering methods.

        // Event-triggering methods. ------------------------------

        public event EventHandler Completed;

        /// <summary>
        /// If the previous event of any kind was under 50 ms ago this sleeps a flat 50 ms, not the
        /// remainder, so a call 20 ms after Progress fires at about 70 ms. Nothing is raised before
        /// Start or when there are no subscribers.
        /// </summary>
        public void OnCompleted()
        {
            if (Completed != null && _worker != null)
            {
                double msElapsed = DateTime.Now.Subtract(this._lastRaisedDateTime).TotalMilliseconds;
                if (msElapsed < 50)
                    System.Threading.Thread.Sleep(50);

                _lastRaisedDateTime = DateTime.Now;
                Completed(this, EventArgs.Empty);
            }
        }

        public event EventHandler Progress;

        public void OnProgress()
        {
            if (Progress != null && _worker != null)
            {
                double msElapsed = DateTime.Now.Subtract(this._lastRaisedDateTime).TotalMilliseconds;
                if (msElapsed < 50)
                    System.Threading.Thread.Sleep(50);

                _lastRaisedDateTime = DateTime.Now;
                Progress(this, EventArgs.Empty);
            }
        }

        public event EventHandler Started;

        public void OnStarted()
        {
            if (Started != null && _worker != null)
            {
                double msElapsed = DateTime.Now.Subtract(this._lastRaisedDateTime).TotalMilliseconds;
                if (msElapsed < 50)
                    System.Threading.Thread.Sleep(50);

                _lastRaisedDateTime = DateTime.Now;
                Started(this, EventArgs.Empty);
            }
        }

        // --------------------------------------------------------

        #endregion Event-triggering methods.

        private void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Lines that arrive after a cancel, or after the process field is cleared, are
            // dropped.
            if (string.IsNullOrEmpty(e.Data) || _process == null || _status == JobStatus.Canceled)
                return;

            // Splitting on both space and 'x' puts the width at index 2 and the height at index 3,
            // minus its last character. Example: "avs [info]: 640x480p" gives 640 and 480. A line
            // without that token leaves both as they were.
            if (e.Data.StartsWith("avs [info]:"))
            {
                string[] strs = e.Data.Split(' ', 'x');
                if (strs.Length > 3 && strs[3].Length > 0)
                {
                    int.TryParse(strs[2], out this._outputWidth);
                    int.TryParse(strs[3].Substring(0, strs[3].Length - 1), out this._outputHeight);
                }
            }

            // For a line like "[95.3%] 3676/3856 frames, 50.84 fps, 3490.70 kb/s, eta 0:00:03",
            // splitting on single spaces gives token 0 "[95.3%]", 1 "3676/3856", 3 "50.84", 5
            // "3490.70" and 8 "0:00:03". The percent is cut from just after "[" for IndexOf('%') -
            // 1 characters, giving "95.3". The invariant culture keeps "." as the decimal point in
            // any locale.
            if (e.Data.Contains("%]") && e.Data.Contains("frames,"))
            {
                //   [95.3%] 3676/3856 frames, 50.84 fps, 3490.70 kb/s, eta 0:00:03 [ 0%] -----
                string[] strs = e.Data.Split(' ');

                double.TryParse(strs[0].Substring(strs[0].IndexOf('[') + 1, strs[0].IndexOf('%') - 1),
                    NumberStyles.Float, CultureInfo.InvariantCulture, out _progressPercent);
                // The frames token splits at '/': 3676 encoded out of 3856 in total.
                int.TryParse(strs[1].Substring(0, strs[1].IndexOf('/')), out _framesEncoded);
                int.TryParse(strs[1].Substring(strs[1].IndexOf('/') + 1), out _frameCount);
                double.TryParse(strs[3], NumberStyles.Float, CultureInfo.InvariantCulture, out _framesEncodedFps);
                double.TryParse(strs[5], NumberStyles.Float, CultureInfo.InvariantCulture, out _bitrateKbs);

                // A one-digit hour gives 7 characters, as in "0:00:03". Padding it to "00:00:03"
                // puts hours, minutes and seconds at fixed offsets 0, 3 and 6, which here gives 3
                // seconds.
                if (strs[8].Length == 7)
                    strs[8] = "0" + strs[8];

                int hours = 0;
                int mins = 0;
                int secs = 0;
                int.TryParse(strs[8].Substring(0, 2), out hours);
                int.TryParse(strs[8].Substring(3, 2), out mins);
                int.TryParse(strs[8].Substring(6, 2), out secs);
                _timeRemaining = new TimeSpan(hours, mins, secs);

                // Raised once per progress line, after all the fields above have been written.
                OnProgress();
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _process = new Process();
                _process.StartInfo.CreateNoWindow = true;
                _process.StartInfo.FileName = _appFilename;
                _process.StartInfo.Arguments = _arguments;
                _process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Shell execution must be off for stderr redirection; only stderr is read, as that
                // is where the parsed lines arrive.
                _process.StartInfo.UseShellExecute = false;
                _process.StartInfo.RedirectStandardError = true;
                _process.ErrorDataReceived += new DataReceivedEventHandler(process_ErrorDataReceived);
                _process.Start();
                // Reading can begin only after Start; from here lines reach
                // process_ErrorDataReceived on another thread while this one blocks in
                // WaitForExit.
                _process.BeginErrorReadLine();
            }
            catch (Exception)
            {
                // A tool that cannot start fails the job.
                _status = JobStatus.Failed;
                OnCompleted();
                return;
            }

            // Active is set only once the process is running; until then Cancel does nothing.
            _status = JobStatus.Active;
            OnStarted();

            _process.WaitForExit();

            // Only an Active run becomes Completed, so a Canceled status is kept. Any exit while
            // Active counts as Completed; the exit code is not read.
            if (_status == JobStatus.Active)
                _status = JobStatus.Completed;

            _process.Close();
            _process.Dispose();
            // With the field null, late stderr callbacks return early and Cancel does nothing.
            _process = null;

            // Completed is raised for every outcome; listeners read Status to tell Completed,
            // Canceled and Failed apart.
            OnCompleted();
        }

        #endregion Methods
    }
}
