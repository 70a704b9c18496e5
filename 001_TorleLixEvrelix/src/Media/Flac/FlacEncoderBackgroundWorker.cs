/*
 * Runs a FLAC encoder executable as a child process on a BackgroundWorker thread and turns its
 * stderr lines into a progress percent and Started, Progress and Completed events. The constructor
 * checks the tool path and reads the source and output names back out of the arguments. Start
 * hands the launch to worker_DoWork, which removes any old output, starts the process and waits
 * for it; meanwhile process_ErrorDataReceived parses each line, and Cancel kills the process.
 * Status goes from Inactive to Active and ends as Completed, Failed or Canceled; a launch that
 * throws goes straight to Failed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TorleLix.Evrelix.IO;

namespace TorleLix.Evrelix.Media.Flac
{
    public sealed class FlacEncoderBackgroundWorker
    {
        #region Fields (9)

        private string _appFilename = string.Empty;
        private string _arguments = string.Empty;
        /// <summary>
        /// Shared by all three event raisers, so Started, Progress and Completed are spaced on one
        /// clock, not each on its own.
        /// </summary>
        private DateTime _lastRaisedDateTime = DateTime.Now;
        /// <summary>
        /// worker_DoWork deletes this file before the run and judges success only by whether it
        /// exists afterwards.
        /// </summary>
        private string _outputFilename = string.Empty;
        /// <summary>
        /// Non-null only while worker_DoWork runs the tool; the stderr handler and Cancel both test
        /// it.
        /// </summary>
        private Process _process = null;
        private int _progressPercent = 0;
        private string _sourceFilename = string.Empty;
        private JobStatus _status = JobStatus.Inactive;
        /// <summary>
        /// Created by Start; the On* methods raise nothing while it is null.
        /// </summary>
        private BackgroundWorker _worker = null;

        #endregion Fields

        #region Constructors (1)

        public FlacEncoderBackgroundWorker(string appFilename, string arguments)
        {
            if (string.IsNullOrEmpty(appFilename))
                throw new ArgumentException("appFilename is null or empty.");

            if (string.IsNullOrEmpty(arguments))
                throw new ArgumentException("arguments is null or empty.");

            if (!File.Exists(appFilename))
                throw new FileNotFoundException("'" + appFilename + "' not found.");

            this._appFilename = appFilename;
            this._arguments = arguments;
            // GetFilenames reads the quoted form that GenerateArguments writes. If the arguments
            // do not match, both names stay empty, and since File.Exists is false for an empty
            // path the run cannot end as Completed.
            Utility.GetFilenames(_arguments, ref this._sourceFilename, ref this._outputFilename);
        }

        #endregion Constructors

        #region Properties (5)

        public string Arguments
        {
            get
            {
                return _arguments;
            }
        }

        public string OutputFilename
        {
            get
            {
                return _outputFilename;
            }
        }

        public int ProgressPercent
        {
            get
            {
                return _progressPercent;
            }
        }

        public string SourceFilename
        {
            get
            {
                return _sourceFilename;
            }
        }

        public JobStatus Status
        {
            get
            {
                return _status;
            }
        }

        #endregion Properties

        #region Methods (7)

        public void Cancel()
        {
            // Does nothing until the job is Active. Canceled is set first so later stderr lines are
            // ignored and worker_DoWork keeps that status.
            if (_worker != null && _process != null && _status == JobStatus.Active)
            {
                _status = JobStatus.Canceled;

                // This only sets CancellationPending, which worker_DoWork does not read; the Kill
                // below is what ends the run.
                _worker.CancelAsync();

                _process.CancelErrorRead();
                _process.ErrorDataReceived -= new DataReceivedEventHandler(process_ErrorDataReceived);
                // Kill makes WaitForExit in worker_DoWork return, so Completed is still raised,
                // with status Canceled.
                _process.Kill();
            }
        }

        public void Start()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            // Returns at once; worker_DoWork runs on a thread-pool thread, and Progress comes from
            // the stderr callback thread, so handlers run off the calling thread.
            _worker.RunWorkerAsync();
        }

        #region Event-triggering methods.

        // Event-triggering methods. ------------------------------

        public event EventHandler Completed;

        /// <summary>
        /// If the last event of any kind was under 50 ms ago this sleeps a flat 50 ms, not the
        /// remainder: a call 10 ms after Progress waits until about 60 ms. It then stamps the time
        /// and raises Completed.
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
            if (string.IsNullOrEmpty(e.Data) || _process == null || _status == JobStatus.Canceled)
                return;

            // Reads the text between the last ':' before the first '%' and that '%', so
            // "C:\in.wav: 42% done, ratio=0.512" gives 42. A failed parse sets the percent to 0.
            if (e.Data.Contains("%") && e.Data.Contains("ratio="))
            {
                // [%] xxx% done ratio= x.xxx
                int p = e.Data.LastIndexOf(':', e.Data.IndexOf('%')) + 1;
                if (p != -1)
                    int.TryParse(e.Data.Substring(p, e.Data.IndexOf('%') - p).Trim(), out _progressPercent);

                // Progress is raised for every matching line, including one whose number failed to
                // parse, so listeners may see the percent fall back to 0.
                OnProgress();
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // A leftover file from an earlier run would otherwise make a failed run look
                // complete.
                if (File.Exists(_outputFilename))
                    File.Delete(_outputFilename);

                _process = new Process();
                _process.StartInfo.CreateNoWindow = true;
                _process.StartInfo.FileName = _appFilename;
                _process.StartInfo.Arguments = _arguments;
                _process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Shell execution must be off for stderr redirection; only stderr is read, as that
                // is where the parsed progress lines arrive.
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
                // A tool that cannot start, or an old output that cannot be removed, fails the job.
                _status = JobStatus.Failed;
                OnCompleted();
                return;
            }

            _status = JobStatus.Active;
            OnStarted();

            _process.WaitForExit();

            // Success is judged only by whether the output file exists; a Canceled status is
            // never replaced.
            if (_status == JobStatus.Active)
                _status = File.Exists(_outputFilename) ? JobStatus.Completed : JobStatus.Failed;

            _process.Close();
            _process.Dispose();
            // With the field null, late stderr callbacks return early and Cancel does nothing.
            _process = null;

            // Completed is raised for every finished run; listeners read Status to tell the
            // outcomes apart.
            OnCompleted();
        }

        #endregion Methods
    }
}
