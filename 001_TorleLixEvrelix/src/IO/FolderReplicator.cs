using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel.Design;
using System.Security.AccessControl;
using System.Threading;

namespace TorleLix.Evrelix.IO
{
	#region 'FolderReplicator' Class Code

	/// <summary>
	/// FolderReplicator class.
	/// </summary>
	public class FolderReplicator
	{

		#region Private Member Variables

		private bool _active = false;

		private bool _canceled = false;

		private List<string> _copyFiles = new List<string>();

		private List<string> _copyFolders = new List<string>();

		private List<string> _deleteFiles = new List<string>();

		private List<string> _deleteFolders = new List<string>();

		private FolderReplicatorJob _job = null;

		private DateTime _lastRaisedDateTime = DateTime.Now;

		private bool _paused = false;

		private int _progress = 0;

		private List<string> _readOnlyFiles = new List<string>();

		private List<string> _readOnlyFolders = new List<string>();

		private bool _reverseDirection = false;

		private FolderReplicatorStatus _status = FolderReplicatorStatus.Inactive;

		private FolderReplicatorStatistics _statistics = new FolderReplicatorStatistics();

		#endregion 'Private Member Variables'

		#region Public Properties

		/// <summary>
		/// Gets value indicating if copy replicator is currently processing a job.
		/// </summary>
		public bool Active
		{
			get { return _active; }
		}

		/// <summary>
		/// Gets value indicating if the copy replicator job has been canceled.
		/// </summary>
		public bool Canceled
		{
			get { return _canceled; }
		}

		/// <summary>
		/// Gets the list of files to copy.
		/// </summary>
		public List<string> CopyFiles
		{
			get { return _copyFiles; }
		}


		public List<string> CopyFolders
		{
			get { return _copyFolders; }
		}


		public List<string> DeleteFiles
		{
			get { return _deleteFiles; }
		}


		public List<string> DeleteFolders
		{
			get { return _deleteFolders; }
		}

		public bool Paused
		{
			get { return _paused; }
		}

		public int Progress
		{
			get { return _progress; }
		}

		public List<string> ReadOnlyFiles
		{
			get { return _readOnlyFiles; }
		}

		public List<string> ReadOnlyFolders
		{
			get { return _readOnlyFolders; }
		}

		public bool ReverseDirection
		{
			get { return _reverseDirection; }
			set { _reverseDirection = value; }
		}

		public FolderReplicatorStatus Status
		{
			get { return _status; }
		}

		public FolderReplicatorStatistics Statistics
		{
			get { return _statistics; }
		}

		/// <summary>
		/// The folder copied from: FolderA, or FolderB with ReverseDirection set.
		/// </summary>
		private string SourceFolder
		{
			get { return _reverseDirection ? _job.FolderB : _job.FolderA; }
		}

		/// <summary>
		/// The folder copied to: FolderB, or FolderA with ReverseDirection set.
		/// </summary>
		private string DestinationFolder
		{
			get { return _reverseDirection ? _job.FolderA : _job.FolderB; }
		}

		#endregion 'Public Properties'

		#region 'Constructors' Region

		/// <summary>
		/// Initializes a new instance of the 'FolderReplicator' class.
		/// </summary>
		/// <param name="job">'FolderReplicationJob' object.</param>
		public FolderReplicator(FolderReplicatorJob job)
		{
			if (job == null) { throw new ArgumentNullException("job"); }

			if (string.IsNullOrEmpty(job.FolderA)) { throw new ArgumentException("job.FolderA is null or empty."); }

			if (string.IsNullOrEmpty(job.FolderB)) { throw new ArgumentException("job.FolderB is null or empty."); }

			if (job.FolderA == job.FolderB) { throw new ArgumentException("job.FolderA and job.FolderB paths are the same."); }

			_job = job;

		}

		#endregion 'Constructors' Region

		#region Public Methods

		/// <summary>
		/// Cancels copy/replication job.
		/// </summary>
		public void Cancel()
		{
			if (_status != FolderReplicatorStatus.Inactive)
			{
				_active = false;
				_canceled = true;
			}
		}

		private void FindDestinationFilesAndFoldersToDelete(string path)
		{
			if (string.IsNullOrEmpty(path)) { throw new ArgumentException("path is null or empty.", "path"); }

			string[] folders = Directory.GetDirectories(path);

			foreach (string folder in folders)
			{
				if (_canceled) { break; }

				FindDestinationFilesAndFoldersToDelete(folder);

				_status = FolderReplicatorStatus.ScanningDestination;
				OnStatusUpdated();
			}

			string[] files = Directory.GetFiles(path);

			foreach (string file in files)
			{
				_statistics.ScannedFiles += 1;

				// A destination file with no counterpart in the source is marked for deletion,
				// since the path is mapped by replacing the destination prefix with the source one.
				if (!File.Exists(file.Replace(DestinationFolder, SourceFolder)))
				{
					FileInfo destinationFileInfo = new FileInfo(file);

					// With KeepReadOnlyFilesAndFolders set, a read-only destination file is kept,
					// and its parent folder is recorded so that folder is not deleted later.
					if (_job.KeepReadOnlyFilesAndFolders && (destinationFileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						_readOnlyFiles.Add(file);

						if (!_readOnlyFolders.Contains(Path.GetDirectoryName(file))) { _readOnlyFolders.Add(Path.GetDirectoryName(file)); }
					}
					else
					{
						_deleteFiles.Add(file);

						_statistics.DeleteFiles += 1;
						_statistics.DeleteBytes += destinationFileInfo.Length;
					}
				}

				if (_canceled) { break; }
			}

			// This check runs after the subfolders have been scanned, so deeper folders always
			// enter the delete list before their parents.
			if (!Directory.Exists(path.Replace(DestinationFolder, SourceFolder)))
			{
				_deleteFolders.Add(path);

				_statistics.DeleteFolders += 1;

				DirectoryInfo destinationDirectory = new DirectoryInfo(path);

				// A read-only folder stays in the delete list here; it is taken out later by
				// RemoveFoldersContainingReadOnlyFilesFromList.
				if (_job.KeepReadOnlyFilesAndFolders && (destinationDirectory.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) { _readOnlyFolders.Add(path); }
			}

			if (_canceled) { return; }

			if (_paused)
			{
				_status = FolderReplicatorStatus.Paused;
				OnStatusUpdated();

				// This blocks the scanning thread until Pause is called again or the job is
				// canceled, raising StatusUpdated about every 100 ms while it waits.
				while (_paused && !_canceled)
				{
					Thread.Sleep(100);
					OnStatusUpdated();
				}

				_status = FolderReplicatorStatus.ScanningDestination;
				OnStatusUpdated();
			}

			_statistics.ScannedFolders += 1;

			_status = FolderReplicatorStatus.ScanningDestination;
			OnStatusUpdated();
		}

		private void FindSourceFilesAndFoldersToCopy(string path)
		{
			if (string.IsNullOrEmpty(path)) { throw new ArgumentException("path is null or empty.", "path"); }

			// A source folder missing from the destination is stored as "source|destination" so
			// the create step can copy its timestamps.
			if (!Directory.Exists(path.Replace(SourceFolder, DestinationFolder)))
			{
				_copyFolders.Add(path + "|" + path.Replace(SourceFolder, DestinationFolder));

				_statistics.CreateFolders += 1;
			}

			string[] files = Directory.GetFiles(path);

			foreach (string file in files)
			{
				_statistics.ScannedFiles += 1;

				FileInfo sourceFileInfo = new FileInfo(file);

				Boolean copyFile = false;

				#region Verify destination file exists.

				// A file is copied when it is missing from the destination, when the lengths
				// differ, or when the source has a newer write time.
				if (!File.Exists(file.Replace(SourceFolder, DestinationFolder)))
				{
					copyFile = true;
				}
				else
				{
					FileInfo destinationFileInfo = new FileInfo(file.Replace(SourceFolder, DestinationFolder));

					// verify length

					if (sourceFileInfo.Length != destinationFileInfo.Length)
					{
						copyFile = true;
					}

					// verify write time

					if (DateTime.Compare(sourceFileInfo.LastWriteTime, destinationFileInfo.LastWriteTime) > 0)
					{
						copyFile = true;
					}
				}

				#endregion 'Verify destination file exists.'

				if (copyFile)
				{
					// Each entry is stored as "source|destination" and split on '|' in the copy
					// step.
					_copyFiles.Add(file + "|" + file.Replace(SourceFolder, DestinationFolder));

					_statistics.CopyBytes += sourceFileInfo.Length;
					_statistics.CopyFiles += 1;

					_status = FolderReplicatorStatus.ScanningSource;
					OnStatusUpdated();
				}

				if (_canceled) { break; }
			}

			if (_canceled) { return; }

			if (_paused)
			{
				_status = FolderReplicatorStatus.Paused;
				OnStatusUpdated();

				while (_paused && !_canceled)
				{
					Thread.Sleep(100);
					OnStatusUpdated();
				}

				_status = FolderReplicatorStatus.ScanningSource;
				OnStatusUpdated();
			}

			_statistics.ScannedFolders += 1;

			_status = FolderReplicatorStatus.ScanningSource;
			OnStatusUpdated();

			// Subfolders are scanned after this folder's entries, so parent folders always come
			// before children in the create list.
			string[] folders = Directory.GetDirectories(path);

			foreach (string folder in folders)
			{
				if (_canceled) { return; }

				FindSourceFilesAndFoldersToCopy(folder);

				_status = FolderReplicatorStatus.ScanningSource;
				OnStatusUpdated();
			}
		}

		/// <summary>
		/// Pauses copy/replication job.
		/// </summary>
		public void Pause()
		{
			// Each call toggles the state, so the same call both pauses and resumes.
			_paused = !_paused;
		}

		/// <summary>
		/// Removes from the delete list every folder that holds a kept read-only item, and every
		/// ancestor of one, found by prefix match on the folder path and a separator.
		/// </summary>
		private void RemoveFoldersContainingReadOnlyFilesFromList()
		{
			int i = 0;
			int x = 0;

			// With nothing kept there is nothing to protect, so the delete list stays as it is.
			if (_readOnlyFiles.Count == 0 && _readOnlyFolders.Count == 0) { return; }

			for (i = 0; i < _readOnlyFolders.Count; i++)
			{
				// The loop runs backwards so RemoveAt does not shift entries that have not been
				// checked yet.
				for (x = (_deleteFolders.Count - 1); x >= 0; x--)
				{
					if (_deleteFolders[x] == _readOnlyFolders[i] || (_deleteFolders[x].Length < _readOnlyFolders[i].Length && _readOnlyFolders[i].StartsWith(_deleteFolders[x] + Path.DirectorySeparatorChar))) { _deleteFolders.RemoveAt(x); }
				}
			}
		}

		/// <summary>
		/// Replicates copies from source folder to destination folder.
		/// </summary>
		/// <param name="scanOnly">True to only scan without changing any files or folders.</param>
		public void Replicate(bool scanOnly)
		{
			int x = 0;

			string[] folders;

			_progress = 0;
			_lastRaisedDateTime = DateTime.Now;

			_active = true;

			// Each run starts from empty lists and statistics, and a cancel of an earlier run no
			// longer holds.
			_canceled = false;
			_statistics = new FolderReplicatorStatistics();
			_copyFiles.Clear();
			_copyFolders.Clear();
			_deleteFiles.Clear();
			_deleteFolders.Clear();
			_readOnlyFiles.Clear();
			_readOnlyFolders.Clear();

			try
			{

				// With ReverseDirection set, FolderA becomes the destination and FolderB the
				// source.
				if (!_reverseDirection)
				{
					FindDestinationFilesAndFoldersToDelete(_job.FolderB);
					FindSourceFilesAndFoldersToCopy(_job.FolderA);
				}
				else
				{
					FindDestinationFilesAndFoldersToDelete(_job.FolderA);
					FindSourceFilesAndFoldersToCopy(_job.FolderB);
				}

				// This must run after both scans and before any deletion, or folders holding kept
				// read-only files would be deleted.
				RemoveFoldersContainingReadOnlyFilesFromList();

				// In scan-only mode the lists and statistics are filled and nothing on disk
				// changes; a canceled scan changes nothing either.
				if (scanOnly || _canceled) { return; }

				// The sum of all planned operations is the denominator for progress; for example,
				// 3 deletes and 7 copies give 10, and after 5 steps progress is 50.
				int totalCount = _statistics.CopyFiles + _statistics.CreateFolders + _statistics.DeleteFiles + _statistics.DeleteFolders;

				int totalComplete = 0;

				#region Delete Files from Destination

				_status = FolderReplicatorStatus.DeletingFiles;
				OnStatusUpdated();

				for (x = 0; x < _deleteFiles.Count; x++)
				{
					if (File.Exists(_deleteFiles[x]))
					{
						FileInfo fileInfo = new FileInfo(_deleteFiles[x]);

						_statistics.DeletedBytes += fileInfo.Length;

						if (_job.FileShredOption != ShredOption.None)
						{
							Utility.ShredFile(_deleteFiles[x], _job.FileShredOption);
						}
						else
						{
							File.Delete(_deleteFiles[x]);
						}
					}

					_statistics.DeletedFiles += 1;

					totalComplete += 1;

					// A canceled job stops here, so later phases do not run.
					if (_canceled) { return; }

					if (_paused)
					{
						_status = FolderReplicatorStatus.Paused;
						OnStatusUpdated();

						while (_paused && !_canceled)
						{
							Thread.Sleep(100);
							OnStatusUpdated();
						}

						_status = FolderReplicatorStatus.DeletingFiles;
						OnStatusUpdated();
					}

					// The guard prevents a division by zero when nothing is planned.
					if (totalCount > 0)
					{
						_progress = Convert.ToInt32(decimal.Divide(totalComplete, totalCount) * 100);
						OnStatusUpdated();
					}
				}

				#endregion 'Delete Files from Destination'

				#region Delete Folders from Destination

				_status = FolderReplicatorStatus.DeletingFolders;

				for (x = 0; x < _deleteFolders.Count; x++)
				{
					if (Directory.Exists(_deleteFolders[x]))
					{
						if (_job.FolderShredOption != ShredOption.None)
						{
							Utility.ShredFolder(_deleteFolders[x], _job.FolderShredOption);
						}
						else
						{
							// A non-recursive delete relies on files and deeper folders having
							// been removed first, which the delete-list order provides.
							Directory.Delete(_deleteFolders[x], false);
						}
					}

					_statistics.DeletedFolders += 1;

					totalComplete += 1;

					// A canceled job stops here, so later phases do not run.
					if (_canceled) { return; }

					if (_paused)
					{
						_status = FolderReplicatorStatus.Paused;
						OnStatusUpdated();

						while (_paused && !_canceled)
						{
							Thread.Sleep(100);
							OnStatusUpdated();
						}

						_status = FolderReplicatorStatus.DeletingFolders;
						OnStatusUpdated();
					}

					if (totalCount > 0)
					{
						_progress = Convert.ToInt32(decimal.Divide(totalComplete, totalCount) * 100);
						OnStatusUpdated();
					}
				}

				#endregion

				#region Create folders

				_status = FolderReplicatorStatus.CreatingFolders;

				// Folders are created in scan order, parents first, so each parent already exists.
				for (x = 0; x < _copyFolders.Count; x++)
				{
					folders = _copyFolders[x].Split('|');

					if (!Directory.Exists(folders[1]))
					{
						Directory.CreateDirectory(folders[1]);

						DirectoryInfo sourceFolderInfo = new DirectoryInfo(folders[0]);

						Directory.SetCreationTimeUtc(folders[1], sourceFolderInfo.CreationTimeUtc);
						Directory.SetLastAccessTimeUtc(folders[1], sourceFolderInfo.LastAccessTimeUtc);
						Directory.SetLastWriteTimeUtc(folders[1], sourceFolderInfo.LastWriteTimeUtc);
					}

					_statistics.CreatedFolders += 1;

					totalComplete += 1;

					// A canceled job stops here, so later phases do not run.
					if (_canceled) { return; }

					if (_paused)
					{
						_status = FolderReplicatorStatus.Paused;
						OnStatusUpdated();

						while (_paused && !_canceled)
						{
							Thread.Sleep(100);
							OnStatusUpdated();
						}

						_status = FolderReplicatorStatus.CreatingFolders;
						OnStatusUpdated();
					}

					if (totalCount > 0)
					{
						_progress = Convert.ToInt32(decimal.Divide(totalComplete, totalCount) * 100);
						OnStatusUpdated();
					}
				}

				#endregion 'Create folders'

				#region Copy Files

				_status = FolderReplicatorStatus.CopyingFiles;

				for (x = 0; x < _copyFiles.Count; x++)
				{
					string[] files = _copyFiles[x].Split('|');

					// A source file that vanished after the scan is skipped, but it is still
					// counted as copied.
					if (File.Exists(files[0])) { File.Copy(files[0], files[1], true); }

					FileInfo sourceFileInfo = new FileInfo(files[0]);

					_statistics.CopiedBytes += sourceFileInfo.Exists ? sourceFileInfo.Length : 0;
					_statistics.CopiedFiles += 1;

					totalComplete += 1;

					// A canceled job stops here, so later phases do not run.
					if (_canceled) { return; }

					if (_paused)
					{
						_status = FolderReplicatorStatus.Paused;
						OnStatusUpdated();

						while (_paused && !_canceled)
						{
							Thread.Sleep(100);
							OnStatusUpdated();
						}

						_status = FolderReplicatorStatus.CopyingFiles;
						OnStatusUpdated();
					}

					if (totalCount > 0)
					{
						_progress = Convert.ToInt32(decimal.Divide(totalComplete, totalCount) * 100);
						OnStatusUpdated();
					}
				}

				#endregion 'Copy Files'

				_status = FolderReplicatorStatus.Completed;
			}
			catch (Exception)
			{
				_status = FolderReplicatorStatus.Failed;
			}
			finally
			{
				// Active and Progress are reset on every exit, including a return in scan-only
				// mode.
				_active = false;
				_progress = 0;
				OnStatusUpdated();
			}
		}

		#endregion 'Public Methods'

		#region 'StatusUpdated' Event

		/// <summary>
		/// Occurs when status is updated.
		/// </summary>
		public event EventHandler StatusUpdated;

		/// <summary>
		/// OnStatusUpdated() protected virutal method.
		/// </summary>
		protected virtual void OnStatusUpdated()
		{
			if (StatusUpdated != null)
			{
				// Events raised within 50 ms of the previous one are delayed, which throttles the
				// handler and slows the calling thread.
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}

				_lastRaisedDateTime = DateTime.Now;

				StatusUpdated(this, new EventArgs());
			}
		}

		#endregion 'StatusUpdated' Event

	}

	#endregion 'FolderReplicator' Class Code

}
