namespace TorleLix.Evrelix.IO {
    using System;

    /// <summary>
    /// Provides replication statistics for over-the-wire synchronization of folders.
    /// </summary>
    public sealed class FolderReplicatorStatistics {
        /// <summary>
        /// Gets the number of copied bytes.
        /// </summary>
        public long CopiedBytes {
            // The setter is internal, so only code in this assembly updates the totals. Outside
            // callers can only read them.
            get { return _copiedBytes; }
            internal set { _copiedBytes = value; }
        }

        /// <summary>
        /// Gets the number of copied files.
        /// </summary>
        public int CopiedFiles {
            get { return _copiedFiles; }
            internal set { _copiedFiles = value; }
        }



        /// <summary>
        /// Gets the number of bytes to copy.
        /// </summary>
        public long CopyBytes {
            // CopyBytes and CopyFiles hold what a scan planned to copy; CopiedBytes and
            // CopiedFiles hold what was actually copied.
            get { return _copyBytes; }
            internal set { _copyBytes = value; }
        }

        /// <summary>
        /// Gets the number of files to copy.
        /// </summary>
        public int CopyFiles {
            get { return _copyFiles; }
            internal set { _copyFiles = value; }
        }

        /// <summary>
        /// Gets the number of created folders.
        /// </summary>
        public int CreatedFolders {
            get { return _createdFolders; }
            internal set { _createdFolders = value; }
        }

        /// <summary>
        /// Gets the number of folders to create.
        /// </summary>
        public int CreateFolders {
            get { return _createFolders; }
            internal set { _createFolders = value; }
        }

        /// <summary>
        /// Gets the number of bytes to delete.
        /// </summary>
        public long DeleteBytes {
            get { return _deleteBytes; }
            internal set { _deleteBytes = value; }
        }

        /// <summary>
        /// Gets the number of deleted bytes.
        /// </summary>
        public long DeletedBytes {
            get { return _deletedBytes; }
            internal set { _deletedBytes = value; }
        }

        /// <summary>
        /// Gets the number of deleted files.
        /// </summary>
        public int DeletedFiles {
            get { return _deletedFiles; }
            internal set { _deletedFiles = value; }
        }

        /// <summary>
        /// Gets the number of deleted folders.
        /// </summary>
        public int DeletedFolders {
            get { return _deletedFolders; }
            internal set { _deletedFolders = value; }
        }

        /// <summary>
        /// Gets the number of files to delete.
        /// </summary>
        public int DeleteFiles {
            get { return _deleteFiles; }
            internal set { _deleteFiles = value; }
        }

        /// <summary>
        /// Gets the number of folders to delete.
        /// </summary>
        public int DeleteFolders {
            get { return _deleteFolders; }
            internal set { _deleteFolders = value; }
        }

        /// <summary>
        /// Gets the number of exceptions.
        /// </summary>
        public int Exceptions {
            get { return _exceptions; }
            internal set { _exceptions = value; }
        }

        /// <summary>
        /// Gets the number of scanned files.
        /// </summary>
        public int ScannedFiles {
            get { return _scannedFiles; }
            internal set { _scannedFiles = value; }
        }

        /// <summary>
        /// Gets the number of scanned folders.
        /// </summary>
        public int ScannedFolders {
            get { return _scannedFolders; }
            internal set { _scannedFolders = value; }
        }


        /// <summary>
        /// Adds specified <paramref name="statistics"/>.
        /// </summary>
        /// <param name="statistics">The statistics to add.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when <paramref name="statistics"/> is null.</exception>
        public void Add(FolderReplicatorStatistics statistics) {
            // The null check runs before any field changes, so a null argument leaves every total
            // as it was.
            if (statistics == null) { throw new ArgumentNullException("statistics"); }
            // Reads the other instance's fields directly. Add(this) doubles every total, and the
            // argument itself is never changed.
            _copiedBytes += statistics._copiedBytes;
            _copiedFiles += statistics._copiedFiles;
            // Byte totals are long, so summing large runs fits: 3,000,000,000 + 2,000,000,000
            // gives 5,000,000,000. The int counts below wrap to a negative value past
            // Int32.MaxValue in an unchecked context.
            _copyBytes += statistics._copyBytes;
            _copyFiles += statistics._copyFiles;
            _createdFolders += statistics._createdFolders;
            _createFolders += statistics._createFolders;
            _deleteBytes += statistics._deleteBytes;
            _deletedBytes += statistics._deletedBytes;
            _deletedFiles += statistics._deletedFiles;
            _deletedFolders += statistics._deletedFolders;
            _deleteFiles += statistics._deleteFiles;
            _deleteFolders += statistics._deleteFolders;
            // No lock guards these += steps. Callers must not run Add, Clear or the setters on one
            // instance from several threads at once.
            _exceptions += statistics._exceptions;
            _scannedFiles += statistics._scannedFiles;
            _scannedFolders += statistics._scannedFolders;
        }

        /// <summary>
        /// Clears statistics.
        /// </summary>
        public void Clear() {
            // Every counter listed in Add must also be reset here, or Clear leaves stale totals
            // behind.
            _copiedBytes = 0;
            _copiedFiles = 0;
            _copyBytes = 0;
            _copyFiles = 0;
            _createdFolders = 0;
            _createFolders = 0;
            _deleteBytes = 0;
            _deletedBytes = 0;
            _deletedFiles = 0;
            _deletedFolders = 0;
            _deleteFiles = 0;
            _deleteFolders = 0;
            _exceptions = 0;
            _scannedFiles = 0;
            _scannedFolders = 0;
        }

        /// <summary>
        /// Each field is one of the fifteen totals that Add sums and Clear resets. Starting at zero
        /// means a fresh instance matches a cleared one.
        /// </summary>
        private long _copiedBytes = 0;
        private int _copiedFiles = 0;
        private long _copyBytes = 0;
        private int _copyFiles = 0;
        private int _createdFolders = 0;
        private int _createFolders = 0;
        private long _deleteBytes = 0;
        private long _deletedBytes = 0;
        private int _deletedFiles = 0;
        private int _deletedFolders = 0;
        private int _deleteFiles = 0;
        private int _deleteFolders = 0;
        private int _exceptions = 0;
        private int _scannedFiles = 0;
        private int _scannedFolders = 0;
    }
}
