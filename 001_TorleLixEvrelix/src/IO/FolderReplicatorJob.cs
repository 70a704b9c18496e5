using System;
using System.IO;

namespace TorleLix.Evrelix.IO
{
	/// <summary>
	/// Represents a replicator job.
	/// </summary>
	public sealed class FolderReplicatorJob
	{
		#region methods

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// Clear writes the fields directly and bypasses the folder setters, so FolderA and
			// FolderB end up empty rather than "\".
			_fileShredOption = ShredOption.None;
			_folderA = String.Empty;
			_folderB = String.Empty;
			_folderShredOption = ShredOption.None;
			_keepReadOnlyFilesAndFolders = true;
			// The reset time is the current local time, not DateTime.MinValue.
			_lastReplicationTime = DateTime.Now;
			_name = String.Empty;
		}

		/// <summary>
		/// Copies the from the specified FolderReplicatorJob instance.
		/// </summary>
		/// <param name="job">The source FolderReplicatorJob.</param>
		public void Copy(FolderReplicatorJob job)
		{
			// Copy takes each field as the source holds it, so the trailing-separator rule is not
			// applied again. A null job throws NullReferenceException.
			_fileShredOption = job._fileShredOption;
			_folderA = job._folderA;
			_folderB = job._folderB;
			_folderShredOption = job._folderShredOption;
			_keepReadOnlyFilesAndFolders = job._keepReadOnlyFilesAndFolders;
			_lastReplicationTime = job._lastReplicationTime;
			_name = job._name;
		}

		#endregion methods

		#region properties

		/// <summary>
		/// Gets or sets the file shred option.
		/// </summary>
		/// <value>The file shred option.</value>
		public ShredOption FileShredOption
		{
			get
			{
				return _fileShredOption;
			}
			set
			{
				_fileShredOption = value;
			}
		}

		/// <summary>
		/// Gets or sets the source folder.
		/// </summary>
		/// <value>The source folder.</value>
		public string FolderA
		{
			get
			{
				return _folderA;
			}
			set
			{
				// Stored folders always end with a separator, for example "C:\Data" becomes
				// "C:\Data\" and "" becomes "\". A null value throws NullReferenceException.
				if (!value.EndsWith(Path.DirectorySeparatorChar)) value += Path.DirectorySeparatorChar;
				_folderA = value;
			}
		}

		/// <summary>
		/// Gets or sets the replica of folder A.
		/// </summary>
		/// <value>The replica of folder A.</value>
		public string FolderB
		{
			get
			{
				return _folderB;
			}
			set
			{
				if (!value.EndsWith(Path.DirectorySeparatorChar)) value += Path.DirectorySeparatorChar;
				_folderB = value;
			}
		}

		/// <summary>
		/// Gets or sets the folder shred option.
		/// </summary>
		/// <value>The folder shred option.</value>
		public ShredOption FolderShredOption
		{
			get
			{
				return _folderShredOption;
			}
			set
			{
				_folderShredOption = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether keep read-only files and folders.
		/// </summary>
		/// <value>
		/// <c>true</c> if to keep read-only files and folders; otherwise, <c>false</c>.
		/// </value>
		public bool KeepReadOnlyFilesAndFolders
		{
			get
			{
				return _keepReadOnlyFilesAndFolders;
			}
			set
			{
				_keepReadOnlyFilesAndFolders = value;
			}
		}

		/// <summary>
		/// Gets or sets the last replication time.
		/// </summary>
		/// <value>The last replication time.</value>
		public DateTime LastReplicationTime
		{
			get
			{
				return _lastReplicationTime;
			}
			set
			{
				_lastReplicationTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		#endregion properties

		#region fields

		private ShredOption _fileShredOption = ShredOption.None;
		private string _folderA = String.Empty;
		private string _folderB = String.Empty;
		private ShredOption _folderShredOption = ShredOption.None;
		private bool _keepReadOnlyFilesAndFolders = true;
		/// <summary>
		/// DateTime.Now is read once per instance, when it is constructed.
		/// </summary>
		private DateTime _lastReplicationTime = DateTime.Now;
		private string _name = String.Empty;

		#endregion fields
	}
}
