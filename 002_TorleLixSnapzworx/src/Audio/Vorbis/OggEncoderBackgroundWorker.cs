/*
 * Runs an external encoder executable as a child process on a BackgroundWorker thread and reads
 * its redirected standard error line by line to track percent done and time remaining. The
 * constructor checks the executable exists and takes source and output names from the argument
 * string. Start runs worker_DoWork, which removes any old output, launches the process, raises
 * Started, waits for exit, settles Status from whether the output file exists and raises
 * Completed. Progress is raised from the error-reading callback, and Cancel kills the process
 * while Active. All three events are raised on background threads, not the caller's.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using TorleLix.Evrelix.IO;
using TorleLix.Evrelix.Media;

namespace TorleLix.Snapzworx.Audio.Vorbis {
	public sealed class OggEncoderBackgroundWorker {
		private string				_appFilename		= string.Empty;
		private string				_arguments			= string.Empty;
		/// <summary>
		/// Shared by Started, Progress and Completed, so any two consecutive events, of whatever
		/// kind, are spaced at least 50 ms apart.
		/// </summary>
		private DateTime			_lastRaisedDateTime	= DateTime.Now;
		private string				_outputFilename		= string.Empty;
		private Process				_process			= null;
		/// <summary>
		/// Written directly as the out argument of double.TryParse, so an unparsable progress line
		/// resets it to 0.
		/// </summary>
		private double				_progressPercent	= 0.0;
		private string				_sourceFilename		= string.Empty;
		private JobStatus			_status				= JobStatus.Inactive;
		/// <summary>
		/// Replaced with a new Timecode on each progress line, never updated in place.
		/// </summary>
		private Timecode			_timeRemaining		= new Timecode();
		private BackgroundWorker	_worker				= null;
		public	string				Arguments {
			get { return _arguments; }
		}
		public	string				OutputFilename {
			get { return _outputFilename; }
		}
		public	double				ProgressPercent {
			get { return _progressPercent; }
		}
		public	string				SourceFilename {
			get { return _sourceFilename; }
		}
		public	JobStatus			Status {
			get { return _status; }
		}
		public	Timecode			TimeRemaining {
			get { return _timeRemaining; }
		}
		public OggEncoderBackgroundWorker(string appFilename, string arguments) {
			if (string.IsNullOrEmpty(appFilename)) {
				throw new ArgumentException("appFilename is null or empty.");
			}
			if (string.IsNullOrEmpty(arguments)) {
				throw new ArgumentException("arguments is null or empty.");
			}
			if (!File.Exists(appFilename)) {
				throw new FileNotFoundException("'" + appFilename + "' not found.");
			}
			_appFilename = appFilename;
			_arguments = arguments;
			// The output name found here is what worker_DoWork deletes beforehand and later checks
			// for to decide between Completed and Failed.
			TorleLix.Evrelix.Media.Vorbis.Utility.GetFilenames(_arguments, ref _sourceFilename, ref _outputFilename);
		}
		public void				Cancel() {
			// Does nothing until the job is Active; after this, DoWork sees Canceled
			// and leaves the status alone.
			if (_worker != null && _process != null && _status == JobStatus.Active) {
				_status = JobStatus.Canceled;
				_worker.CancelAsync();
				_process.CancelErrorRead();
				_process.ErrorDataReceived	-= new DataReceivedEventHandler(process_ErrorDataReceived);
				_process.Kill();
			}
		}
		/// <summary>
		/// A new BackgroundWorker is made on each call, and the On* methods raise nothing while
		/// _worker is null, so no event fires before Start.
		/// </summary>
		public void				Start() {
			_worker = new BackgroundWorker();
			_worker.WorkerSupportsCancellation	= true;
			_worker.DoWork						+= new DoWorkEventHandler(worker_DoWork);
			_worker.RunWorkerAsync();
		}		
		public event EventHandler		Completed;
		public void						OnCompleted() {
			if (Completed != null && _worker != null) {
				// Sleeps only when the previous event was raised under 50 ms ago.
				if ((DateTime.Now.Subtract(_lastRaisedDateTime)).TotalMilliseconds < 50) {
					Thread.Sleep(50);
				}
				_lastRaisedDateTime = DateTime.Now;
				Completed(this, EventArgs.Empty);
			}
		}
		public event EventHandler		Progress;
		public void						OnProgress() {
			if (Progress != null && _worker != null) {
				if ((DateTime.Now.Subtract(_lastRaisedDateTime)).TotalMilliseconds < 50) {
					Thread.Sleep(50);
				}
				_lastRaisedDateTime = DateTime.Now;
				Progress(this, EventArgs.Empty);
			}
		}
		public event EventHandler		Started;
		public void						OnStarted() {
			if (Started != null && _worker != null) {
				if ((DateTime.Now.Subtract(_lastRaisedDateTime)).TotalMilliseconds < 50) {
					Thread.Sleep(50);
				}
				_lastRaisedDateTime = DateTime.Now;
				Started(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Runs on a process reader thread. A line such as "[ 42.5%] [ 1m23s remaining]" gives 42.5
		/// from the text between the first '[' and '%', 1 from the second '[' up to the first 'm',
		/// and 23 from there up to the first 's'.
		/// </summary>
		private void			process_ErrorDataReceived(object sender, DataReceivedEventArgs e) {
			if (string.IsNullOrEmpty(e.Data) || _process == null || _status == JobStatus.Canceled) {
				return;
			}
			if (e.Data.Contains("%") && e.Data.Contains("remaining")) {
				int	start		= (e.Data.IndexOf('[') + 1);
				if (start != -1) {
					// InvariantCulture makes "42.5" parse with a dot as the decimal point whatever
					// the machine's locale.
					double.TryParse(e.Data.Substring(start, e.Data.IndexOf('%') - start).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _progressPercent);
				}
				start = (e.Data.IndexOf('[', start) + 1);
				if (start != -1) {
					int	minutes	= 0,
						seconds	= 0;
					int.TryParse(e.Data.Substring(start, e.Data.IndexOf('m') - start).Trim(), out minutes);
					start	= (e.Data.IndexOf('m') + 1);
					int.TryParse(e.Data.Substring(start, e.Data.IndexOf('s') - start).Trim(), out seconds);
					_timeRemaining = new Timecode(0, minutes, seconds, 0);
				}
				OnProgress();
			}
		}
		private void			worker_DoWork(object sender, DoWorkEventArgs e) {
			try {
				// Deleting first means the existence check after exit reflects only this run, not
				// a file left by an earlier one.
				if (File.Exists(_outputFilename)) {
					File.Delete(_outputFilename);
				}
				_process							= new Process();
				_process.StartInfo.CreateNoWindow	= true;
				_process.StartInfo.FileName			= _appFilename;
				_process.StartInfo.Arguments		= _arguments;
				_process.StartInfo.WindowStyle		= ProcessWindowStyle.Normal;
				// Shell execution must be off for standard error to be redirected.
				_process.StartInfo.UseShellExecute	= false;
				_process.StartInfo.RedirectStandardError
													= true;
				_process.ErrorDataReceived		+= new DataReceivedEventHandler(process_ErrorDataReceived);
				_process.Start();
				// From here ErrorDataReceived fires asynchronously for each line, alongside this
				// thread.
				_process.BeginErrorReadLine();
			}
			catch (Exception) {
				// A tool that cannot start, or an old output that cannot be removed, fails the job.
				_status = JobStatus.Failed;
				OnCompleted();
				return;
			}
			// Status is set only after Start returns; Cancel acts from then on.
			_status	= JobStatus.Active;
			OnStarted();
			_process.WaitForExit();
			if (_status == JobStatus.Active) {
				// Success is judged only by the output file existing; the process exit code is not
				// looked at.
				if (!File.Exists(_outputFilename)) {
					_status	= JobStatus.Failed;
				}
				else {
					_status	= JobStatus.Completed;
				}
			}
			_process.Close();
			_process.Dispose();
			_process = null;

			OnCompleted();
		}
	}
}
