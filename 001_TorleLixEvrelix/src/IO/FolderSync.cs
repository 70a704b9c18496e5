/*
 * Compares a source folder tree with a destination tree and writes the differences to an XML
 * script under OutputPath. The script holds CopyFile, CreateFolder, DeleteFile and DeleteFolder
 * steps, and Synchronize then replays it against the destination. Synchronize and ScanOnly check
 * the paths, give both roots a trailing separator, open the script and error-log writers, and call
 * Scan. Scan walks the destination with FindOrphans, then the source with FindUpdates. Synchronize
 * then rewinds the script stream and feeds it to SyncDestination. Cancel and Pause only flip flags
 * that these loops poll, so they act when called from another thread while a run blocks.
 */
using System;
using System.IO;
using System.Security;
using System.Threading;
using System.Xml;

namespace TorleLix.Evrelix.IO
{
	public class FolderSync
	{
		public bool Canceled
		{
			get
			{
				return _canceled;
			}
		}
		
		public string DestinationPath
		{
			get
			{
				return _destinationPath;
			}
			set
			{
				// A change made while a run is in progress is dropped, so the roots used to map
				// paths between the trees stay the same for the whole walk.
				if (!_isBusy)
				{
					_destinationPath = value;
				}
			}
		}
		
		public string ExceptionLogPath
		{
			get
			{
				// Relies on the trailing separator that the OutputPath setter adds, so the
				// filename is appended straight onto the folder.
				return _outputPath + _exceptionLogFilename;
			}
		}
		
		public ShredOption FileShredOption
		{
			get
			{
				return _fileShredOption;
			}
			set
			{
				if (!_isBusy)
				{
					_fileShredOption = value;
				}
			}
		}
		
		/// <summary>
		/// Holds the counts of the current run only; Synchronize and ScanOnly clear it before
		/// scanning.
		/// </summary>
		public FolderSyncRunCounts FolderPairCounts
		{
			get
			{
				return _folderPairCounts;
			}
		}
		
		public ShredOption FolderShredOption
		{
			get
			{
				return _folderShredOption;
			}
			set
			{
				if (!_isBusy)
				{
					_folderShredOption = value;
				}
			}
		}

		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
		}
		
		public bool IsCopying
		{
			get
			{
				return _isCopying;
			}
		}

		public bool IsDeleting
		{
			get
			{
				return _isDeleting;
			}
		}
		
		public bool IsPaused
		{
			get
			{
				return _isPaused;
			}
		}

		public bool IsScanningDestination
		{
			get
			{
				return _isScanningDestination;
			}
		}
		
		public bool IsScanningSource
		{
			get
			{
				return _isScanningSource;
			}
		}

		public string OutputPath
		{
			get
			{
				return _outputPath;
			}
			set
			{
				if (!_isBusy)
				{
					_outputPath = value;
	
					// Forces a trailing separator so the script and log filenames can be appended
					// directly.
					if (!_outputPath.EndsWith(Path.DirectorySeparatorChar))
					{
						_outputPath += Path.DirectorySeparatorChar;
					}
				}
			}
		}
		
		public int Progress
		{
			get
			{
				return _progress;
			}
		}

		public string ScriptPath
		{
			get
			{
				return _outputPath + _scriptFilename;
			}
		}
		
		public string SourcePath
		{
			get
			{
				return _sourcePath;
			}
			set
			{
				if (!_isBusy)
				{
					_sourcePath = value;
				}
			}
		}
		
		/// <summary>
		/// Counts from each run that finished without cancellation are added here, and they stay
		/// until Clear is called.
		/// </summary>
		public FolderSyncRunCounts TotalCounts
		{
			get
			{
				return _totalCounts;
			}
			// Unlike the path and shred setters, this one is not blocked while a run is busy.
			set
			{
				_totalCounts = value;
			}
		}

		/// <summary>
		/// Has effect only during a run. The flag stays set afterwards, and Scan and
		/// SyncDestination return at once while it is set, so Clear must be called before the next
		/// run.
		/// </summary>
		public void Cancel()
		{
			if (_isBusy)
			{
				_canceled = true;
			}
		}
		
		/// <summary>
		/// Resets run state and counters, but not the paths or shred options.
		/// </summary>
		public void Clear()
		{
			_canceled = false;
			_folderPairCounts.Clear();
			_isPaused = false;
			_progress = 0;
			_totalCounts.Clear();
		}
		
		/// <summary>
		/// Walks the destination tree depth-first and in post-order: subfolders, then files, then
		/// the folder itself. Its DeleteFile entries and its children's DeleteFolder entries are
		/// therefore written before the folder's own DeleteFolder entry. SyncDestination relies on
		/// that order because it deletes folders non-recursively.
		/// </summary>
		private void FindOrphans(string folder, XmlWriter writer)
		{
			if (string.IsNullOrEmpty(folder))
			{
				throw new ArgumentException("folder is null or empty.", "folder");
			}
			
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			string[] subFolders = Directory.GetDirectories(folder);

			foreach (string subFolder in subFolders)
			{
				if (_canceled)
				{
					break;
				}
			
				// The Scanning event is raised after each subfolder returns, so progress is
				// reported during long recursions.
				FindOrphans(subFolder, writer);
				OnScanning();
			}

			string[] childFiles = Directory.GetFiles(folder);
			
			foreach (string childFile in childFiles)
			{
				// Every destination file is counted as scanned, whether or not it has a source
				// twin.
				_folderPairCounts.ScannedFilesCount++;

				// Maps a destination path to its source twin by replacing the destination root
				// with the source root. Both roots end in a separator at this point, so
				// "D:\Dst\a.txt" with roots "D:\Dst\" and "S:\Src\" becomes "S:\Src\a.txt".
				string sourceFile = childFile.Replace(_destinationPath, _sourcePath);

				if (!File.Exists(sourceFile))
				{
					writer.WriteStartElement("DeleteFile");
					writer.WriteAttributeString("path", childFile);
					writer.WriteEndElement();
					_folderPairCounts.DeleteFilesCount++;

					FileInfo fileInfo = new FileInfo(childFile);
					// The size comes from the destination file, because no source file exists to
					// measure.
					_folderPairCounts.DeleteBytes = _folderPairCounts.DeleteBytes + fileInfo.Length;
				}

				if (_canceled)
				{
					break;
				}
			}
			
			// For the destination root itself this gives the source root, which Synchronize has
			// already checked exists. The root is therefore never scheduled for deletion.
			string sourceFolder = folder.Replace(_destinationPath, _sourcePath);

			if (!Directory.Exists(sourceFolder))
			{
				writer.WriteStartElement("DeleteFolder");
				writer.WriteAttributeString("path", folder);
				writer.WriteEndElement();
				_folderPairCounts.DeleteFoldersCount++;
			}

			// A canceled walk returns before this folder is counted, so ScannedFoldersCount covers
			// only finished folders.
			if (_canceled)
			{
				return;
			}
			
			if (_isPaused)
			{
				OnBeginPause();
				
				// Busy-waits until Pause() is called again or the run is canceled. Each pass raises
				// Paused, which sleeps about 50 ms once a handler is attached.
				while (_isPaused && !_canceled)
				{
					OnPaused();
				}
				
				OnResume();
			}
			
			// Counted only after any pause ends, so a folder is tallied once its files and
			// subfolders are done.
			_folderPairCounts.ScannedFoldersCount++;
			OnScanning();
		}
		
		/// <summary>
		/// Walks the source tree in pre-order: this folder's CreateFolder entry is written before
		/// its files and subfolders. When the script is replayed, each parent folder therefore
		/// exists before files are copied into it.
		/// </summary>
		private void FindUpdates(string folder, XmlWriter writer)
		{
			if (string.IsNullOrEmpty(folder))
			{
				throw new ArgumentException("folder is null or empty.", "folder");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// The source root maps to the destination root, which already exists, so no
			// CreateFolder entry is ever written for it.
			string destinationFolder = folder.Replace(_sourcePath, _destinationPath);

			if (!Directory.Exists(destinationFolder))
			{
				writer.WriteStartElement("CreateFolder");
				writer.WriteAttributeString("path", folder.Replace(_sourcePath, _destinationPath));
				writer.WriteEndElement();
				_folderPairCounts.CreateFoldersCount++;
			}

			string[] childFiles = Directory.GetFiles(folder);
			
			foreach (string childFile in childFiles)
			{
				_folderPairCounts.ScannedFilesCount++;

				string destinationFile = childFile.Replace(_sourcePath, _destinationPath);

				// A file with no destination twin is always scheduled, and its source size is
				// added to CopyBytes.
				if (!File.Exists(destinationFile))
				{
					FileInfo fileInfo = new FileInfo(childFile);
					_folderPairCounts.CopyBytes += fileInfo.Length;

					writer.WriteStartElement("CopyFile");
					writer.WriteAttributeString("src", childFile);
					writer.WriteAttributeString("dest", destinationFile);
					writer.WriteEndElement();
					_folderPairCounts.CopyFilesCount++;

					OnScanning();
				}
				else
				{
					FileInfo sourceFileInfo = new FileInfo(childFile);
					FileInfo destinationFileInfo = new FileInfo(destinationFile);

					// A file is copied when the two lengths differ or the source was written
					// later. For example, both files are 100 bytes and the source is newer: copy.
					// Both are 100 bytes and the destination is as new or newer: skip. If the
					// lengths are 100 and 120, it copies whatever the times are.
					if (!((sourceFileInfo.Length == destinationFileInfo.Length) && !(DateTime.Compare(sourceFileInfo.LastWriteTime, destinationFileInfo.LastWriteTime) > 0)))
					{
						_folderPairCounts.CopyBytes += sourceFileInfo.Length;
					
						writer.WriteStartElement("CopyFile");
						writer.WriteAttributeString("src", childFile);
						writer.WriteAttributeString("dest", destinationFile);
						writer.WriteEndElement();
						_folderPairCounts.CopyFilesCount++;

						OnScanning();
					}
				}

				if (_canceled)
				{
					break;
				}
			}

			if (_canceled)
			{
				return;
			}
			
			if (_isPaused)
			{
				OnBeginPause();
				
				while (_isPaused && !_canceled)
				{
					OnPaused();
				}
				
				OnResume();
			}

			_folderPairCounts.ScannedFoldersCount++;
			OnScanning();

			// Subfolders are read only after this folder's files and its pause check, which keeps
			// the pre-order.
			string[] subFolders = Directory.GetDirectories(folder);
			
			foreach (string subFolder in subFolders)
			{
				if (_canceled)
				{
					return;
				}
			
				FindUpdates(subFolder, writer);
				OnScanning();
			}
		}
		
		/// <summary>
		/// Toggles the flag, so the first call pauses and the next call resumes. Calls made while
		/// idle are ignored.
		/// </summary>
		public void Pause()
		{
			if (_isBusy)
			{
				_isPaused = !_isPaused;
			}
		}

		public void Synchronize()
		{
			if (string.IsNullOrEmpty(_outputPath))
			{
				throw new ArgumentException("outputPath is null or empty.");
			}
			
			if (_sourcePath.Length == 0)
			{
				throw new ArgumentException("source is empty.");
			}
			
			if (_destinationPath.Length == 0)
			{
				throw new ArgumentException("destination is empty.");
			}
			
			if (!Directory.Exists(_sourcePath))
			{
				throw new DirectoryNotFoundException("'" + _sourcePath + "' not found.");
			}
			
			if (!Directory.Exists(_destinationPath))
			{
				throw new DirectoryNotFoundException("'" + _destinationPath + "' not found.");
			}

			if (_sourcePath == _destinationPath)
			{
				throw new ArgumentException("source and destination paths are the same.");
			}

			// Trailing separators are added only after the equality check, so "C:\A" and "C:\A\"
			// are not seen as the same path. Once added, they make the root-swapping string
			// replacements operate on whole folder names.
			if (!_sourcePath.EndsWith(Path.DirectorySeparatorChar))
			{
				_sourcePath += Path.DirectorySeparatorChar;
			}
			
			if (!_destinationPath.EndsWith(Path.DirectorySeparatorChar))
			{
				_destinationPath += Path.DirectorySeparatorChar;
			}
			
			// Both files sit side by side in OutputPath, whose setter guarantees the trailing
			// separator.
			string scriptFilePath = _outputPath + _scriptFilename;
			string exceptionLogFilePath = _outputPath + _exceptionLogFilename;

			// Removes files left by an earlier run. File.Delete does nothing when the file is
			// absent.
			File.Delete(scriptFilePath);
			File.Delete(exceptionLogFilePath);
			
			FileStream fileStream = null;
			FileStream exceptionLogStream = null;
			XmlWriter scriptWriter = null;
			XmlWriter exceptionLogWriter = null;
			
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;

			XmlReader scriptReader = null;
			
			try
			{
				// The script stream is opened for reading as well as writing because the same
				// stream is read back after the scan.
				fileStream = new FileStream(scriptFilePath, FileMode.Create, System.IO.FileAccess.ReadWrite);
				scriptWriter = XmlWriter.Create(fileStream, settings);

				exceptionLogStream = new FileStream(exceptionLogFilePath, FileMode.Create, System.IO.FileAccess.Write);
				exceptionLogWriter = XmlWriter.Create(exceptionLogStream, settings);

				_folderPairCounts.Clear();
				Scan(scriptWriter, exceptionLogWriter);

				// On cancel, nothing is replayed and the totals are not updated. The finally block
				// still disposes the streams and removes the script.
				if (_canceled)
				{
					return;
				}
				
				// Scan flushed the script writer, so rewinding lets the reader see the whole
				// script from its first element.
				fileStream.Seek(0, SeekOrigin.Begin);
				
				scriptReader = XmlReader.Create(fileStream);
				SyncDestination(scriptReader, exceptionLogWriter);

				// Only a sync that ran to the end adds its counts to the totals.
				_totalCounts.Add(_folderPairCounts);
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
				}
				
				if (exceptionLogStream != null)
				{
					exceptionLogStream.Dispose();
				}
				
				// The script is removed after every Synchronize run, so only the error log remains
				// in OutputPath.
				File.Delete(scriptFilePath);

				_isBusy = false;
			}
		}

		/// <summary>
		/// Runs both walks into one script and marks the object busy, which locks the path and
		/// shred setters. Each run starts from zero progress and a fresh exception count.
		/// </summary>
		private void Scan(XmlWriter deltaWriter, XmlWriter exceptionWriter)
		{
			if (deltaWriter == null)
			{
				throw new ArgumentNullException("deltaWriter");
			}
			
			if (exceptionWriter == null)
			{
				throw new ArgumentNullException("exceptionWriter");
			}
			
			if (_sourcePath.Length == 0)
			{
				throw new ArgumentException("source is empty.");
			}
			
			if (_destinationPath.Length == 0)
			{
				throw new ArgumentException("destination is empty.");
			}
			
			if (!Directory.Exists(_sourcePath))
			{
				throw new DirectoryNotFoundException("'" + _sourcePath + "' not found.");
			}
			
			if (!Directory.Exists(_destinationPath))
			{
				throw new DirectoryNotFoundException("'" + _destinationPath + "' not found.");
			}

			if (_sourcePath == _destinationPath)
			{
				throw new ArgumentException("source and destination paths are the same.");
			}
			
			if (_canceled)
			{
				return;
			}
			
			_isBusy = true;
			
			_progress = 0;
			
			try
			{
				// Opens the root elements of the script and the error log. The script root is
				// closed in the finally block, so its XML stays well formed even after an
				// IOException. The log root is closed later by SyncDestination or ScanOnly, or
				// below when the scan is canceled.
				deltaWriter.WriteStartElement(_scriptNamespace);
				exceptionWriter.WriteStartElement(_exceptionLogNamespace);

				// Resets the exception count even though the caller has already cleared the
				// counts. Later errors, including those SyncDestination logs, count from here.
				_folderPairCounts.ExceptionsCount = 0;

				_isScanningDestination = true;
				_isScanningSource = false;

				// Destination orphans are written before source updates, so all delete steps come
				// ahead of the create and copy steps in the script.
				FindOrphans(_destinationPath, deltaWriter);
				
				_isScanningDestination = false;
				_isScanningSource = true;

				FindUpdates(_sourcePath, deltaWriter);

				_isScanningDestination = false;
				_isScanningSource = false;

				// On cancel the log root is closed here, because neither caller closes it when it
				// returns early.
				if (_canceled)
				{
					exceptionWriter.WriteEndElement();
					_isBusy = false;
					return;
				}
			}
			catch (IOException exception)
			{
				// An IOException stops the walk wherever it happens and is logged as a single Scan
				// exception. Whatever was written before it stays in the script and can still be
				// replayed.
				_folderPairCounts.ExceptionsCount++;
				
				exceptionWriter.WriteStartElement("Exception");
				exceptionWriter.WriteAttributeString("type", "Scan");
				exceptionWriter.WriteString(exception.Message);
				exceptionWriter.WriteEndElement();
			}
			finally
			{
				deltaWriter.WriteEndElement();
				deltaWriter.Flush();

				exceptionWriter.Flush();
			}
		}
		
		/// <summary>
		/// Does the same setup and scan as Synchronize but skips the replay. It leaves the script
		/// file on disk, at ScriptPath, for a caller to read.
		/// </summary>
		public void ScanOnly()
		{
			if (string.IsNullOrEmpty(_outputPath))
			{
				throw new ArgumentException("outputPath is null or empty.");
			}
			
			if (_sourcePath.Length == 0)
			{
				throw new ArgumentException("source is empty.");
			}
			
			if (_destinationPath.Length == 0)
			{
				throw new ArgumentException("destination is empty.");
			}
			
			if (!Directory.Exists(_sourcePath))
			{
				throw new DirectoryNotFoundException("'" + _sourcePath + "' not found.");
			}
			
			if (!Directory.Exists(_destinationPath))
			{
				throw new DirectoryNotFoundException("'" + _destinationPath + "' not found.");
			}

			if (_sourcePath == _destinationPath)
			{
				throw new ArgumentException("source and destination paths are the same.");
			}

			if (!_sourcePath.EndsWith(Path.DirectorySeparatorChar))
			{
				_sourcePath += Path.DirectorySeparatorChar;
			}
			
			if (!_destinationPath.EndsWith(Path.DirectorySeparatorChar))
			{
				_destinationPath += Path.DirectorySeparatorChar;
			}
			
			string scriptFilePath = _outputPath + _scriptFilename;
			string exceptionLogFilePath = _outputPath + _exceptionLogFilename;

			File.Delete(scriptFilePath);
			File.Delete(exceptionLogFilePath);
			
			FileStream fileStream = null;
			FileStream exceptionLogStream = null;
			XmlWriter scriptWriter = null;
			XmlWriter exceptionLogWriter = null;
			
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;

			try
			{
				fileStream = new FileStream(scriptFilePath, FileMode.Create, System.IO.FileAccess.ReadWrite);
				scriptWriter = XmlWriter.Create(fileStream, settings);

				exceptionLogStream = new FileStream(exceptionLogFilePath, FileMode.Create, System.IO.FileAccess.Write);
				exceptionLogWriter = XmlWriter.Create(exceptionLogStream, settings);

				// Clears the counts so they describe this scan alone.
				_folderPairCounts.Clear();
				Scan(scriptWriter, exceptionLogWriter);

				if (_canceled)
				{
					return;
				}

				// Closes the log root that Scan opened, as SyncDestination does for a full sync.
				exceptionLogWriter.WriteEndElement();
				exceptionLogWriter.Flush();

				_totalCounts.Add(_folderPairCounts);
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
				}
				
				if (exceptionLogStream != null)
				{
					exceptionLogStream.Dispose();
				}

				_isBusy = false;
			}
		}
		
		/// <summary>
		/// Reads the script node by node and applies each step to the disk. Every file or folder
		/// operation is wrapped on its own, so a failed entry is logged and the loop goes on with
		/// the next one.
		/// </summary>
		private void SyncDestination(XmlReader deltaReader, XmlWriter exceptionWriter)
		{
			if (deltaReader == null)
			{
				throw new ArgumentNullException("deltaReader");
			}
			
			if (exceptionWriter == null)
			{
				throw new ArgumentNullException("exceptionWriter");
			}
			
			if (_sourcePath.Length == 0)
			{
				throw new ArgumentException("source is empty.");
			}
			
			if (_destinationPath.Length == 0)
			{
				throw new ArgumentException("destination is empty.");
			}
			
			if (!Directory.Exists(_sourcePath))
			{
				throw new DirectoryNotFoundException("'" + _sourcePath + "' not found.");
			}
			
			if (!Directory.Exists(_destinationPath))
			{
				throw new DirectoryNotFoundException("'" + _destinationPath + "' not found.");
			}

			if (_sourcePath == _destinationPath)
			{
				throw new ArgumentException("source and destination paths are the same.");
			}

			if (_canceled)
			{
				return;
			}

			_isBusy = true;
			
			_progress = 0;
			_lastRaisedDateTime = DateTime.Now;
			_isCopying = false;
			_isDeleting = false;
			
			try
			{
				// The total of planned steps from the scan is the denominator for Progress.
				int entriesCount = _folderPairCounts.CopyFilesCount + _folderPairCounts.CreateFoldersCount + _folderPairCounts.DeleteFilesCount + _folderPairCounts.DeleteFoldersCount;
				int entriesCopiedCount = 0;

				OnSyncingDestination();

				// Read visits every node, including end tags and whitespace. The name checks below
				// act only on the step elements, while the progress update runs on every node.
				while (deltaReader.Read())
				{
					_isCopying = false;
					_isDeleting = false;
				
					if (deltaReader.Name == "SynchronizeFolderScript")
					{
						continue;
					}

					if (deltaReader.Name == "CopyFile")
					{
						_isCopying = true;

						string sourceFile = deltaReader.GetAttribute("src");
						string destinationFile = deltaReader.GetAttribute("dest");

						try
						{
							if (File.Exists(sourceFile))
							{
								// Passing true to File.Copy overwrites an existing destination
								// file, which is what an update needs.
								File.Copy(sourceFile, destinationFile, true);
							}
							
							// The entry counts as done only after the copy returns without
							// throwing.
							_folderPairCounts.CopiedFilesCount++;
							entriesCopiedCount++;
							
							FileInfo fileInfo = new FileInfo(sourceFile);
							_folderPairCounts.CopiedBytes = _folderPairCounts.CopiedBytes + fileInfo.Length;
						}
						catch (IOException exception)
						{
							_folderPairCounts.ExceptionsCount++;
				
							exceptionWriter.WriteStartElement("Exception");
							exceptionWriter.WriteAttributeString("type", "CopyFile");
							exceptionWriter.WriteAttributeString("src", sourceFile);
							exceptionWriter.WriteAttributeString("dest", destinationFile);
							exceptionWriter.WriteString(exception.Message);
							exceptionWriter.WriteEndElement();
						}
					}

					if (deltaReader.Name == "CreateFolder")
					{
						_isCopying = true;
						string folder = deltaReader.GetAttribute("path");
						
						try
						{
							if (!Directory.Exists(folder))
							{
								// Directory.CreateDirectory also creates any missing parent
								// folders.
								Directory.CreateDirectory(folder);
							}
							
							_folderPairCounts.CreatedFoldersCount++;
							entriesCopiedCount++;
						}
						catch (IOException exception)
						{
							_folderPairCounts.ExceptionsCount++;
				
							exceptionWriter.WriteStartElement("Exception");
							exceptionWriter.WriteAttributeString("type", "CreateFolder");
							exceptionWriter.WriteAttributeString("path", folder);
							exceptionWriter.WriteString(exception.Message);
							exceptionWriter.WriteEndElement();
						}
					}

					if (deltaReader.Name == "DeleteFile")
					{
						_isDeleting = true;
						string file = deltaReader.GetAttribute("path");
						
						try
						{
							if (File.Exists(file))
							{
								FileInfo fileInfo = new FileInfo(file);
								_folderPairCounts.DeletedBytes += fileInfo.Length;

								// Shredding is chosen by the file shred option, and a plain delete
								// is used otherwise. Either way the size is recorded first, while
								// the file still exists.
								if (_fileShredOption != ShredOption.None)
								{
									Utility.ShredFile(file, _fileShredOption);
								}
								else
								{
									File.Delete(file);
								}
							}
								
							_folderPairCounts.DeletedFilesCount++;
							entriesCopiedCount++;
						}
						catch (IOException exception)
						{
							_folderPairCounts.ExceptionsCount++;
				
							exceptionWriter.WriteStartElement("Exception");
							exceptionWriter.WriteAttributeString("type", "DeleteFile");
							exceptionWriter.WriteAttributeString("path", file);
							exceptionWriter.WriteString(exception.Message);
							exceptionWriter.WriteEndElement();
						}
					}

					if (deltaReader.Name == "DeleteFolder")
					{
						_isDeleting = true;
						string folder = deltaReader.GetAttribute("path");
						
						try
						{
							if (Directory.Exists(folder))
							{
								if (_folderShredOption != ShredOption.None)
								{
									Utility.ShredFolder(folder, _folderShredOption);
								}
								else
								{
									// A non-recursive delete works because FindOrphans listed the
									// folder's contents before the folder. A folder that still
									// holds anything makes Directory.Delete throw an IOException,
									// which is logged.
									Directory.Delete(folder, false);
								}
							}
							
							_folderPairCounts.DeletedFoldersCount++;
							entriesCopiedCount++;
						}
						catch (IOException exception)
						{
							_folderPairCounts.ExceptionsCount++;
				
							exceptionWriter.WriteStartElement("Exception");
							exceptionWriter.WriteAttributeString("type", "DeleteFolder");
							exceptionWriter.WriteAttributeString("path", folder);
							exceptionWriter.WriteString(exception.Message);
							exceptionWriter.WriteEndElement();
						}
					}

					if (entriesCount > 0)
					{
						// Gives a percentage, for example 3 of 8 steps done is 37.5, which
						// Convert.ToInt32 rounds to the even value 38. The guard avoids dividing
						// by zero when the scan found nothing to do.
						_progress = Convert.ToInt32(decimal.Divide(entriesCopiedCount, entriesCount) * 100);
						OnSyncingDestination();
					}

					if (_canceled)
					{
						break;
					}
					
					if (_isPaused)
					{
						OnBeginPause();
						
						while (_isPaused && !_canceled)
						{
							OnPaused();
						}
						
						OnResume();
					}
				}
				
				// Closes the log root that Scan opened, so the log is well formed after a normal
				// or canceled replay.
				exceptionWriter.WriteEndElement();
				exceptionWriter.Flush();
			}
			catch (IOException exception)
			{
				_folderPairCounts.ExceptionsCount++;
				
				exceptionWriter.WriteStartElement("Exception");
				exceptionWriter.WriteAttributeString("type", "Synchronize");
				exceptionWriter.WriteString(exception.Message);
				exceptionWriter.WriteEndElement();
				// The second WriteEndElement closes the log root, which the normal path would
				// otherwise have closed.
				exceptionWriter.WriteEndElement();
				exceptionWriter.Flush();
			}
			finally
			{
				// Resets progress and raises one last event, so listeners see the run end even
				// after an exception.
				_isBusy = false;
				_progress = 0;
				OnSyncingDestination();
			}
		}
		
		private bool _canceled = false;
		private string _destinationPath = string.Empty;
		/// <summary>
		/// Filenames combined with OutputPath to give ScriptPath and ExceptionLogPath.
		/// </summary>
		private string _exceptionLogFilename = "FolderSyncErrorLog.xml";
		/// <summary>
		/// Name of the error log's root element.
		/// </summary>
		private string _exceptionLogNamespace = "FolderSyncErrorLog";
		private ShredOption _fileShredOption = ShredOption.None;
		private FolderSyncRunCounts _folderPairCounts = new FolderSyncRunCounts();
		private ShredOption _folderShredOption = ShredOption.None;
		private bool _isBusy = false;
		private bool _isCopying = false;
		private bool _isDeleting = false;
		private bool _isPaused = false;
		private bool _isScanningDestination = false;
		private bool _isScanningSource = false;
		/// <summary>
		/// Shared by all five raise methods, so the 50 ms throttle applies across event types and
		/// not per event.
		/// </summary>
		private DateTime _lastRaisedDateTime = DateTime.Now;
		private string _outputPath = string.Empty;
		private int _progress = 0;
		private string _scriptFilename = "FolderSyncScript.xml";
		/// <summary>
		/// Name of the script's root element, written by Scan.
		/// </summary>
		private string _scriptNamespace = "FolderSyncScript";
		private string _sourcePath = string.Empty;
		private FolderSyncRunCounts _totalCounts = new FolderSyncRunCounts();
			
		public event EventHandler BeginPause;
		
		/// <summary>
		/// Like the other raise methods, this sleeps 50 ms on the run's own thread when the last
		/// event of any kind was raised less than 50 ms ago. Nothing is raised and nothing sleeps
		/// when no handler is attached.
		/// </summary>
		protected virtual void OnBeginPause()
		{
			if (BeginPause != null)
			{
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}
				
				_lastRaisedDateTime = DateTime.Now;
				BeginPause(this, new EventArgs());
			}
		}
		
		public event EventHandler Paused;
		
		/// <summary>
		/// This is the method called again and again in each pause loop, so its throttle sets how
		/// often the loop checks the pause and cancel flags.
		/// </summary>
		protected virtual void OnPaused()
		{
			if (Paused != null)
			{
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}
				
				_lastRaisedDateTime = DateTime.Now;
				Paused(this, new EventArgs());
			}
		}
		
		public event EventHandler Resume;
		
		protected virtual void OnResume()
		{
			if (Resume != null)
			{
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}
				
				_lastRaisedDateTime = DateTime.Now;
				Resume(this, new EventArgs());
			}
		}
		
		public event EventHandler Scanning;
		
		/// <summary>
		/// Raised many times per folder during both walks, so with a handler attached the throttle
		/// also slows how fast the scan moves.
		/// </summary>
		protected virtual void OnScanning()
		{
			if (Scanning != null)
			{
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}
				
				_lastRaisedDateTime = DateTime.Now;
				Scanning(this, new EventArgs());
			}
		}
		
		public event EventHandler SyncingDestination;
		
		/// <summary>
		/// Raised once before replay, after each script node, and once more in SyncDestination's
		/// finally block.
		/// </summary>
		protected virtual void OnSyncingDestination()
		{
			if (SyncingDestination != null)
			{
				if (DateTime.Now.Subtract(_lastRaisedDateTime).TotalMilliseconds < 50)
				{
					Thread.Sleep(50);
				}
				
				_lastRaisedDateTime = DateTime.Now;
				SyncingDestination(this, new EventArgs());
			}
		}
	}
}
