using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using TorleLix.Evrelix.IO;

namespace TorleLix.Evrelix.Media.Vorbis
{
	// User-configurable variables were made fields out of practical consideration for threading.

	public sealed class OggEncoderBackgroundWorker
	{
		#region Fields and Properties

		/// <summary>
		/// One encode per instance. The argument string is fixed at construction and the source and
		/// output names are read back from it, so they stay empty when it doesn't follow the layout
		/// GetFilenames expects.
		/// </summary>
		private string _appFilename = string.Empty;
		private string _arguments = string.Empty;
		private DateTime _lastRaisedDateTime = DateTime.Now;
		private string _outputFilename = string.Empty;
		private Process _process = null;
		private double _progressPercent = 0.00;
		private string _sourceFilename = string.Empty;
		private JobStatus _status = JobStatus.Inactive;
		private TimeSpan _timeRemaining = new TimeSpan();
		private BackgroundWorker _worker = null;

		public string Arguments
		{
			get { return _arguments; }
		}

		public string OutputFilename
		{
			get { return _outputFilename; }
		}

		public double ProgressPercent
		{
			get { return _progressPercent; }
		}

		public string SourceFilename
		{
			get { return _sourceFilename; }
		}

		public JobStatus Status
		{
			get { return _status; }
		}

		public TimeSpan TimeRemaining
		{
			get { return _timeRemaining; }
		}

		#endregion


		#region Constructors

		public OggEncoderBackgroundWorker(string appFilename, string arguments)
		{
			if (string.IsNullOrEmpty(appFilename))
				throw new ArgumentException("appFilename is null or empty.");
			if (string.IsNullOrEmpty(arguments))
				throw new ArgumentException("arguments is null or empty.");
			if (!File.Exists(appFilename))
				throw new FileNotFoundException("'" + appFilename + "' not found.");

			_appFilename = appFilename;
			_arguments = arguments;

			// Only the quoted GenerateArguments layout or exactly five space-separated tokens
			// yield names; output is always taken before source.
			Utility.GetFilenames(_arguments, ref _sourceFilename, ref _outputFilename);
		}

		#endregion


		#region Methods

		/// <summary>
		/// Does nothing until the job is Active. Status becomes Canceled
		/// before the kill so worker_DoWork keeps it instead of deciding Completed or Failed, and
		/// late stderr lines are ignored.
		/// </summary>
		public void Cancel()
		{
			if ((_worker != null) && (_process != null) && (_status == JobStatus.Active))
			{
				_status = JobStatus.Canceled;
				_worker.CancelAsync();

				_process.CancelErrorRead();
				_process.ErrorDataReceived -= new DataReceivedEventHandler(process_ErrorDataReceived);
				_process.Kill();
			}
		}

		public void Start()
		{
			_worker = new BackgroundWorker();
			_worker.WorkerSupportsCancellation = true;
			_worker.DoWork += new DoWorkEventHandler(worker_DoWork);

			_worker.RunWorkerAsync();
		}

		#endregion


		#region Completed Event

		/// <summary>
		/// Completed, Progress and Started are raised on background threads, not on the thread that
		/// called Start, and only after Start has created the worker.
		/// </summary>
		public event EventHandler Completed;

		public void OnCompleted()
		{
			// The sleep before raising is shared by all three events through _lastRaisedDateTime
			// and blocks the raising thread.
			if ((Completed != null) && (_worker != null))
			{
				//Workaround:
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
					Thread.Sleep(50);

				_lastRaisedDateTime = DateTime.Now;

				Completed.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion


		#region Progress Event

		public event EventHandler Progress;

		public void OnProgress()
		{
			if ((Progress != null) && (_worker != null))
			{
				//Workaround:
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
					Thread.Sleep(50);

				_lastRaisedDateTime = DateTime.Now;

				Progress.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion


		#region Started Event

		public event EventHandler Started;

		public void OnStarted()
		{
			if ((Started != null) && (_worker != null))
			{
				//Workaround:
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
					Thread.Sleep(50);

				_lastRaisedDateTime = DateTime.Now;

				Started.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion


		#region Events Handlers and Delegates

		private void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.Data) || (_process == null) || (_status == JobStatus.Canceled))
			{
				// Do nothing.
			}
			else if (e.Data.Contains("%") && e.Data.Contains("remaining"))
			{
				//"[ 70.4%] [ 0m06s remaining]"

				int pos = e.Data.IndexOf('[') + 1;
				if (pos != -1)
				{
					// For "[ 70.4%] [ 0m06s remaining]" this gives 70.4; a failed parse sets the
					// percentage to 0.
					double.TryParse(e.Data.Substring(pos, e.Data.IndexOf('%') - pos).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _progressPercent);
				}

				pos = e.Data.IndexOf('[', pos) + 1;
				if (pos != -1)
				{
					int minutes = 0;
					// Minutes end at the first 'm' and seconds at the first 's' in the line,
					// giving 0 min 6 s for the example.
					int.TryParse(e.Data.Substring(pos, e.Data.IndexOf('m') - pos).Trim(), out minutes);

					pos = e.Data.IndexOf('m') + 1;
					int seconds = 0;
					int.TryParse(e.Data.Substring(pos, e.Data.IndexOf('s') - pos).Trim(), out seconds);

					_timeRemaining = new TimeSpan(0, minutes, seconds);
				}

				OnProgress();
			}
		}

		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			//oggenc2.exe -b 320 -o "13 - The Spell Remains (FAK).ogg" "13 - The Spell Remains (FAK).wav"
			//oggenc2.exe -b 192 -o "13 - The Spell Remains (FAK).ogg" "13 - The Spell Remains (FAK).wav"
			//oggenc2.exe -b 128 -o "13 - The Spell Remains (FAK).ogg" "13 - The Spell Remains (FAK).wav"
			//oggenc2.exe -b 96 -o "13 - The Spell Remains (FAK).ogg" "13 - The Spell Remains (FAK).wav"
			//oggenc2.exe -b 64 -o "13 - The Spell Remains (FAK).ogg" "13 - The Spell Remains (FAK).wav"

			try
			{
				if (File.Exists(_outputFilename))
					File.Delete(_outputFilename);

				// The old output file was deleted first so the File.Exists check after exit reflects
				// only this run.
				_process = new Process();
				_process.StartInfo.CreateNoWindow = true;
				_process.StartInfo.FileName = _appFilename;
				_process.StartInfo.Arguments = _arguments;
				_process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				_process.StartInfo.UseShellExecute = false;
				// Progress lines are read from standard error, which needs UseShellExecute set to
				// false.
				_process.StartInfo.RedirectStandardError = true;
				_process.ErrorDataReceived += new DataReceivedEventHandler(process_ErrorDataReceived);

				_process.Start();
				_process.BeginErrorReadLine();
			}
			catch (Exception)
			{
				// A tool that cannot start, or an old output that cannot be removed, fails the job.
				_status = JobStatus.Failed;
				OnCompleted();
				return;
			}

			// From here the job is Active and Cancel can stop it.
			_status = JobStatus.Active;
			OnStarted();
			_process.WaitForExit();

			// Any status other than Active here was set by Cancel and is kept. Success is judged
			// only by the output file existing; the exit code is not read.
			if (_status == JobStatus.Active)
			{
				if (!File.Exists(_outputFilename))
				{
					_status = JobStatus.Failed;
				}
				else
				{
					_status = JobStatus.Completed;
				}
			}

			_process.Close();
			_process.Dispose();
			_process = null;

			OnCompleted();
		}

		#endregion
	}
}
