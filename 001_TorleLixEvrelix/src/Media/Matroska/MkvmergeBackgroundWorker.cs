using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using TorleLix.Evrelix.IO;

namespace TorleLix.Evrelix.Media.Matroska
{
	// User-configurable variables were made fields out of practical consideration for threading.

	public sealed class MkvmergeBackgroundWorker
	{
		#region Fields and Properties

		/// <summary>
		/// The argument string is built once in the constructor; later field changes do not alter
		/// it.
		/// </summary>
		private string _appFilename = string.Empty;
		private StringBuilder _arguments = new StringBuilder();
		private int[] _audioDelays = null;
		private string[] _audioFilenames = null;
		private DateTime _lastRaisedDateTime = DateTime.Now;
		private string _outputFilename = string.Empty;
		private Process _process = null;
		private int _progressPercent = 0;
		private string _sourceFilename = string.Empty;
		private VideoFramerate _sourceFramerate = VideoFramerate.Fps25;
		private int _sourceHeight = 0;
		private int _sourceWidth = 0;
		private JobStatus _status = JobStatus.Inactive;
		private BackgroundWorker _worker = null;

		public string Arguments
		{
			get { return _arguments.ToString(); }
		}

		public int ProgressPercent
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

		#endregion


		#region Constructors

		public MkvmergeBackgroundWorker(string appFilename, string source, string output, int width, int height, VideoFramerate frameRate, string[] audioFilenames, int[] audioDelays)
		{
			if (string.IsNullOrEmpty(appFilename))
				throw new ArgumentException("appFilename is null or empty.");
			if (string.IsNullOrEmpty(source))
				throw new ArgumentException("source is null or empty.");
			if (!File.Exists(appFilename))
				throw new FileNotFoundException("'" + appFilename + "' not found.");
			if (!File.Exists(source))
				throw new FileNotFoundException("'" + source + "' not found.");
			if (string.IsNullOrEmpty(output))
				throw new ArgumentException("output is null or empty.");
			// Null audio arrays throw NullReferenceException here; pass empty arrays for a mux
			// without audio.
			if (audioFilenames.Length != audioDelays.Length)
				throw new ArgumentException("audioFilenames and audioDelays must have identical lengths.");

			if (audioFilenames.Length > 0)
			{
				for (int i = 0; i < audioFilenames.Length; i++)
				{
					if (string.IsNullOrEmpty(audioFilenames[i]))
						throw new ArgumentException("audioFilenames[" + i.ToString() + "] is null or empty.");
					if (!File.Exists(audioFilenames[i]))
						throw new FileNotFoundException("audioFilenames[" + i.ToString() + "] not found.");
				}

				// Copies keep later changes to the caller's arrays out of this job.
				_audioDelays = new int[audioDelays.Length];
				audioDelays.CopyTo(_audioDelays, 0);

				_audioFilenames = new string[audioFilenames.Length];
				audioFilenames.CopyTo(_audioFilenames, 0);
			}

			_appFilename = appFilename;
			_outputFilename = output;
			_sourceFilename = source;
			_sourceFramerate = frameRate;
			_sourceHeight = height;
			_sourceWidth = width;

			// Build argument string.

			_arguments.Append("-o \"" + _outputFilename + "\"");

			// Set display properties.
			_arguments.Append(" --default-duration 0:" + Utility.ConvertVideoFramerateToValue(_sourceFramerate, true).ToString("0.000") + "fps");
			// Width and height are not checked; zero gives 0:0x0. The single track of the video
			// source has the id 0.
			_arguments.Append(" --display-dimensions 0:" + _sourceWidth.ToString() + "x" + _sourceHeight.ToString());

			// Append video filename.
			_arguments.Append(" \"" + _sourceFilename + "\"");

			// Append audio filenames and delays.
			if (audioFilenames.Length > 0)
			{
				for (int i = 0; i < _audioFilenames.Length; i++)
				{
					// Each --sync applies to the file after it, so the delay must stay before its
					// file name. The delay is a bare number of milliseconds. With a frame rate value
					// of 25 a full line reads -o "out.mkv" --default-duration 0:25.000fps
					// --display-dimensions 0:1280x720 "video.264" --sync 0:-120 "a.ogg".
					_arguments.Append(" --sync 0:" + _audioDelays[i].ToString() + " \"" + _audioFilenames[i] + "\"");
				}
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Does nothing until the job is Active. Canceled is set before the kill so worker_DoWork
		/// does not overwrite the status; worker_DoWork releases the process.
		/// </summary>
		public void Cancel()
		{
			if ((_worker != null) && (_process != null) && (_status == JobStatus.Active))
			{
				_status = JobStatus.Canceled;
				_worker.CancelAsync();

				_process.CancelOutputRead();
				_process.OutputDataReceived -= new DataReceivedEventHandler(process_OutputDataReceived);
				_process.Kill();
			}
		}

		/// <summary>
		/// Each call creates a new worker and process over the same fields, so start a job only
		/// once per instance.
		/// </summary>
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
		/// Completed, Progress and Started are raised on background threads; the sleep below is
		/// shared by all three through _lastRaisedDateTime and blocks the raising thread.
		/// </summary>
		public event EventHandler Completed;

		public void OnCompleted()
		{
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

		private void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.Data) || (_process == null) || (_status == JobStatus.Canceled))
			{
				// Do nothing.
			}
			else
			{
				//"Progress: 100%"
				if (e.Data.StartsWith("Progress:") && e.Data.Contains("%"))
				{
					// For "Progress: 100%" the number runs from after the first space to '%',
					// giving 100; a failed parse sets the percentage to 0.
					int pos = e.Data.IndexOf(' ') + 1;
					int.TryParse(e.Data.Substring(pos, e.Data.IndexOf('%') - pos), out _progressPercent);
					OnProgress();
				}
			}
		}

		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				if (File.Exists(_outputFilename))
					File.Delete(_outputFilename);

				_process = new Process();
				_process.StartInfo.CreateNoWindow = true;
				_process.StartInfo.FileName = _appFilename;
				_process.StartInfo.Arguments = _arguments.ToString();
				_process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				_process.StartInfo.UseShellExecute = false;
				// Progress is read from standard output here, unlike the Vorbis worker, which reads
				// standard error.
				_process.StartInfo.RedirectStandardOutput = true;
				_process.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);

				_process.Start();
				_process.BeginOutputReadLine();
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
			// Blocks this worker thread with no timeout until the tool exits or Cancel kills it.
			_process.WaitForExit();

			// If the process was NOT cancelled...
			if (_status == JobStatus.Active)
			{
				// If exit code is greater than 1 (a value of 1 represents warnings, which we're ignoring)...
				if (!File.Exists(_outputFilename) || (_process.ExitCode > 1))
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
