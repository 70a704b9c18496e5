/*
 * Builds a command line for an external muxer that joins one video source with any number of audio
 * files into one output, then runs it as a child process on a BackgroundWorker thread. The
 * constructor checks that every input file exists and assembles the arguments once. Start runs
 * worker_DoWork, which removes old output, starts the process with standard output redirected,
 * raises Started, waits, sets Status and raises Completed. Lines beginning "Progress:" update an
 * integer percent and raise Progress, and Cancel kills the process while Active. Events share one
 * 50 ms spacing timestamp and fire on background threads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using TorleLix.Evrelix.IO;
using TorleLix.Evrelix.Media;

namespace TorleLix.Snapzworx.Packaging.Matroska {
	public sealed class MkvmergeBackgroundWorker {
		private string				_appFilename		= string.Empty;
		/// <summary>
		/// Filled once in the constructor and reused unchanged by every Start.
		/// </summary>
		private StringBuilder		_arguments			= new StringBuilder();
		/// <summary>
		/// Stays null when no audio files are given; otherwise holds a copy with one delay per
		/// audio file at the same index.
		/// </summary>
		private int[]				_audioDelays		= null;
		private string[]			_audioFilenames		= null;
		private DateTime			_lastRaisedDateTime	= DateTime.Now;
		private string				_outputFilename		= string.Empty;
		private Process				_process			= null;
		private int					_progressPercent	= 0;
		private string				_sourceFilename		= string.Empty;
		private VideoFramerate		_sourceFramerate	= VideoFramerate.Unknown;
		private int					_sourceHeight		= 0;
		private int					_sourceWidth		= 0;
		private JobStatus			_status				= JobStatus.Inactive;
		private BackgroundWorker	_worker				= null;
		public	string				Arguments {
			get { return _arguments.ToString(); }
		}
		public	int					ProgressPercent {
			get { return _progressPercent; }
		}
		public	string				SourceFilename {
			get { return _sourceFilename; }
		}
		public	JobStatus			Status {
			get { return _status; }
		}
		public MkvmergeBackgroundWorker(string appFilename, string source, string output, int width, int height
				, VideoFramerate framerate, string[] audioFilenames, int[] audioDelays) {
			#region "error checking"
			if (string.IsNullOrEmpty(appFilename)) {
				throw new ArgumentException("appFilename is null or empty.");
			}
			if (string.IsNullOrEmpty(source)) {
				throw new ArgumentException("source is null or empty.");
			}
			if (!File.Exists(appFilename)) {
				throw new FileNotFoundException("'" + appFilename + "' not found.");
			}
			if (!File.Exists(source)) {
				throw new FileNotFoundException("'" + source + "' not found.");
			}
			if (string.IsNullOrEmpty(output)) {
				throw new ArgumentException("output is null or empty.");
			}
			// Delays pair with files by index, so unequal lengths are refused before any file is
			// checked.
			if (audioFilenames.Length != audioDelays.Length) {
				throw new ArgumentException("audioFilenames and audioDelays must have identical lengths.");
			}
			// With zero audio files nothing is copied and both audio fields stay null, which the
			// append loop below relies on by testing the parameter's length instead.
			if (audioFilenames.Length > 0) {
				for (int i = 0; i < audioFilenames.Length; i++) {
					if (string.IsNullOrEmpty(audioFilenames[i])) {
						throw new ArgumentException("audioFilenames[" + i.ToString() + "] is null or empty.");
					}
					if (!File.Exists(audioFilenames[i])) {
						throw new FileNotFoundException("audioFilenames[" + i.ToString() + "] not found.");
					}
				}
				// Copies are kept so a caller changing its arrays after construction cannot alter
				// the stored values.
				_audioDelays = new int[audioDelays.Length];
				audioDelays.CopyTo(_audioDelays, 0);
				_audioFilenames = new string[audioFilenames.Length];
				audioFilenames.CopyTo(_audioFilenames, 0);
			}
			#endregion
			_appFilename		= appFilename;
			_outputFilename		= output;
			_sourceFilename		= source;
			_sourceFramerate	= framerate;
			_sourceHeight		= height;
			_sourceWidth		= width;
			//mkvmerge -o "output_full.mkv" --default-duration 0:29.970fps --display-dimensions 0:640x368 "AVS_VX1000.265"
			_arguments.Append("-o \"" + _outputFilename + "\" --default-duration 0:");
			// Framerate is written with three decimals, e.g. a value of 29.97 gives "29.970fps",
			// applied to track 0, the single track of the video source.
			_arguments.Append(TorleLix.Evrelix.Media.Utility.ConvertVideoFramerateToValue(_sourceFramerate, true).ToString("0.000") + "fps");
			// Width and height are written as given, with no range check, e.g. 640 and 368 give "
			// --display-dimensions 0:640x368".
			_arguments.Append(" --display-dimensions 0:" + _sourceWidth.ToString() + "x" + _sourceHeight.ToString());
			_arguments.Append(" \"" + _sourceFilename + "\"");
			if (audioFilenames.Length > 0) {
				// Each audio file is appended after the video source with its own --sync on its
				// track 0, e.g. delay -1340 and "b.ogg" give " --sync 0:-1340 "b.ogg"".
				for (int i = 0; i < _audioFilenames.Length; i++) {
					//mkvmerge -o "output.mkv" --sync 0:-1140 "AVS_VX1000.265" --sync 0:-1340 "AVS_VX440.ogg"
					_arguments.Append(" --sync 0:" + _audioDelays[i].ToString() + " \"" + _audioFilenames[i] + "\"");
				}
			}
		}
		public void					Cancel() {
			if (_worker != null && _process != null && _status == JobStatus.Active) {
				_status = JobStatus.Canceled;
				_worker.CancelAsync();
				_process.CancelOutputRead();
				_process.OutputDataReceived	-= new DataReceivedEventHandler(process_OutputDataReceived);
				_process.Kill();
			}
		}
		public void					Start() {
			_worker = new BackgroundWorker();
			_worker.WorkerSupportsCancellation	= true;
			_worker.DoWork += new DoWorkEventHandler(worker_DoWork);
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
		private void				process_OutputDataReceived(object sender, DataReceivedEventArgs e) {
			if (string.IsNullOrEmpty(e.Data) || _process == null || _status == JobStatus.Canceled) {
				return;
			}
			//Progress: 91%
			if (e.Data.StartsWith("Progress:") && e.Data.Contains("%")) {
				// For "Progress: 91%", start lands after the first space and the text up to '%' is
				// "91"; an unparsable value sets the percent to 0.
				int start	= (e.Data.IndexOf(' ') + 1);
				int.TryParse(e.Data.Substring(start, e.Data.IndexOf('%') - start), out _progressPercent);
				OnProgress();
			}
		}
		private void			worker_DoWork(object sender, DoWorkEventArgs e) {
			try {
				// Removing the old file first keeps the existence check after exit tied to this
				// run.
				if (File.Exists(_outputFilename)) {
					File.Delete(_outputFilename);
				}
				_process								= new Process();
				_process.StartInfo.CreateNoWindow		= true;
				_process.StartInfo.FileName				= _appFilename;
				_process.StartInfo.Arguments			= _arguments.ToString();
				_process.StartInfo.WindowStyle			= ProcessWindowStyle.Normal;
				_process.StartInfo.UseShellExecute		= false;
				_process.StartInfo.RedirectStandardOutput
														= true;
				// Handler is attached before Start so no early output line is missed once reading
				// begins.
				_process.OutputDataReceived		+= new DataReceivedEventHandler(process_OutputDataReceived);
				_process.Start();
				_process.BeginOutputReadLine();
			}
			catch (Exception) {
				// A tool that cannot start, or an old output that cannot be removed, fails the job.
				_status = JobStatus.Failed;
				OnCompleted();
				return;
			}
			_status	= JobStatus.Active;
			OnStarted();
			_process.WaitForExit();
			// A Canceled status set by Cancel during WaitForExit is kept as is.
			if (_status == JobStatus.Active) {
				// Success needs the output file to exist and an exit code of 0 or 1; any higher
				// code fails the job.
				if (!File.Exists(_outputFilename)
						|| (_process.ExitCode > 1)) {	// it seems mkvmerge.exe returns ExitCode == 1 after a successful mux
					_status	= JobStatus.Failed;
				}
				else {
					_status	= JobStatus.Completed;
				}
			}
			// Clearing _process afterwards makes Cancel and the output handler ignore any later
			// calls.
			_process.Close();
			_process.Dispose();
			_process = null;

			OnCompleted();
		}
	}
}
