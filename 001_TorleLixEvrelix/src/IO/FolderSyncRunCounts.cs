/*
 * Holds one set of fifteen running totals for a folder sync run, four byte totals as long and
 * eleven counts as int. Code outside the assembly can only read them, because every setter is
 * internal. Totals from a separate instance are merged in with Add. Clear returns everything to
 * zero so the instance can be reused.
 */
#region Using Directives

using System;
using System.Security;
using System.Security.Permissions;
using System.Timers;
using Microsoft.Win32.SafeHandles;

#endregion

namespace TorleLix.Evrelix.IO {
	#region Class: FolderSyncRunCounts
	public sealed class FolderSyncRunCounts {
		#region Public Properties

		/// <summary>
		/// Each property reads and writes its backing field directly, with no validation, so
		/// negative or inconsistent values are stored as given.
		/// </summary>
		public long CopiedBytes {
			get {
				return _copiedBytes;
			}
			internal set {
				_copiedBytes = value;
			}
		}
		public int CopiedFilesCount {
			get {
				return _copiedFilesCount;
			}
			internal set {
				_copiedFilesCount = value;
			}
		}
		public long CopyBytes {
			get {
				return _copyBytes;
			}
			internal set {
				_copyBytes = value;
			}
		}
		public int CopyFilesCount {
			get {
				return _copyFilesCount;
			}
			internal set {
				_copyFilesCount = value;
			}
		}
		public int CreatedFoldersCount {
			get {
				return _createdFoldersCount;
			}
			internal set {
				_createdFoldersCount = value;
			}
		}
		public int CreateFoldersCount {
			get {
				return _createFoldersCount;
			}
			internal set {
				_createFoldersCount = value;
			}
		}
		public long DeleteBytes {
			get {
				return _deleteBytes;
			}
			internal set {
				_deleteBytes = value;
			}
		}
		public long DeletedBytes {
			get {
				return _deletedBytes;
			}
			internal set {
				_deletedBytes = value;
			}
		}
		public int DeletedFilesCount {
			get {
				return _deletedFilesCount;
			}
			internal set {
				_deletedFilesCount = value;
			}
		}
		public int DeletedFoldersCount {
			get {
				return _deletedFoldersCount;
			}
			internal set {
				_deletedFoldersCount = value;
			}
		}
		public int DeleteFilesCount {
			get {
				return _deleteFilesCount;
			}
			internal set {
				_deleteFilesCount = value;
			}
		}
		public int DeleteFoldersCount {
			get {
				return _deleteFoldersCount;
			}
			internal set {
				_deleteFoldersCount = value;
			}
		}
		public int ExceptionsCount {
			get {
				return _exceptionsCount;
			}
			internal set {
				_exceptionsCount = value;
			}
		}
		public int ScannedFilesCount {
			get {
				return _scannedFilesCount;
			}
			internal set {
				_scannedFilesCount = value;
			}
		}
		public int ScannedFoldersCount {
			get {
				return _scannedFoldersCount;
			}
			internal set {
				_scannedFoldersCount = value;
			}
		}
		#endregion

		#region Public Methods

		#region Method(s): Internal
		/// <summary>
		/// Adds every field of the given instance into this one, field by field, and leaves the
		/// argument untouched; for example, CopiedBytes of 100 plus 50 becomes 150. A null argument
		/// throws before any field changes, so a failed call never leaves a partial merge. Passing
		/// this instance to itself doubles every total.
		/// </summary>
		internal void Add(FolderSyncRunCounts counts) {
			if (counts == null) {
				throw new ArgumentNullException("counts");
			}
			// The additions use the project's default overflow checking, which in C# is unchecked
			// unless enabled, so an int count past int.MaxValue would wrap to a negative number
			// rather than throw.
			_copiedBytes +=counts._copiedBytes;
			_copiedFilesCount +=counts._copiedFilesCount;
			_copyBytes +=counts._copyBytes;
			_copyFilesCount +=counts._copyFilesCount;
			_createdFoldersCount +=counts._createdFoldersCount;
			_createFoldersCount +=counts._createFoldersCount;
			_deleteBytes +=counts._deleteBytes;
			_deletedBytes +=counts._deletedBytes;
			_deletedFilesCount +=counts._deletedFilesCount;
			_deletedFoldersCount +=counts._deletedFoldersCount;
			_deleteFilesCount +=counts._deleteFilesCount;
			_deleteFoldersCount +=counts._deleteFoldersCount;
			_exceptionsCount +=counts._exceptionsCount;
			_scannedFilesCount +=counts._scannedFilesCount;
			_scannedFoldersCount +=counts._scannedFoldersCount;
		}
		#endregion
		/// <summary>
		/// Sets all fifteen fields to zero, giving the same state as a freshly constructed
		/// instance; any new field added to the class must also be reset here and summed in Add.
		/// </summary>
		public void Clear() {
			_copiedBytes =0;
			_copiedFilesCount =0;
			_copyBytes =0;
			_copyFilesCount =0;
			_createdFoldersCount =0;
			_createFoldersCount =0;
			_deleteBytes =0;
			_deletedBytes =0;
			_deletedFilesCount =0;
			_deletedFoldersCount =0;
			_deleteFilesCount =0;
			_deleteFoldersCount =0;
			_exceptionsCount =0;
			_scannedFilesCount =0;
			_scannedFoldersCount =0;
		}
		#endregion

		#region Private Members
		/// <summary>
		/// These explicit zero initialisers match the values the runtime already assigns to numeric
		/// fields.
		/// </summary>
		private long	_copiedBytes = 0;
		private int		_copiedFilesCount = 0;
		private long	_copyBytes = 0;
		private int		_copyFilesCount = 0;
		private int		_createdFoldersCount = 0;
		private int		_createFoldersCount = 0;
		private long	_deleteBytes = 0;
		private long	_deletedBytes = 0;
		private int		_deletedFilesCount = 0;
		private int		_deletedFoldersCount = 0;
		private int		_deleteFilesCount = 0;
		private int		_deleteFoldersCount = 0;
		private int		_exceptionsCount = 0;
		private int		_scannedFilesCount = 0;
		private int		_scannedFoldersCount = 0;
		#endregion

	}  // class FolderSyncRunCounts
	#endregion

}
