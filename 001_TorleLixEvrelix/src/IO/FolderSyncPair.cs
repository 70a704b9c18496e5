/*
 * Holds the settings for one pairing of two folder paths: a name, separate shred options for files
 * and for folders, and the time of the last replication. Each property reads and writes its
 * backing field directly with no checks, so null or any path can be stored, and Clear puts every
 * field back to the same defaults its initializer gives.
 */
using System;
namespace TorleLix.Evrelix.IO
{
    public sealed class FolderSyncPair
    {
        private ShredOption _fileShredOption = ShredOption.None;
        private ShredOption _folderShredOption = ShredOption.None;
        private string _folderA = string.Empty;
        private string _folderB = string.Empty;
        /// <summary>
        /// Set from the local clock when the object is built, so a new pair reports its creation
        /// moment rather than a fixed empty time.
        /// </summary>
        private DateTime _lastReplicationTime = DateTime.Now;
        private string _name = string.Empty;

        public ShredOption FileShredOption
        {
            get { return _fileShredOption; }
            set { _fileShredOption = value; }
        }

        public string FolderA
        {
            get { return _folderA; }
            set { _folderA = value; }
        }

        public string FolderB
        {
            get { return _folderB; }
            set { _folderB = value; }
        }

        public ShredOption FolderShredOption
        {
            get { return _folderShredOption; }
            set { _folderShredOption = value; }
        }

        public DateTime LastReplicationTime
        {
            get { return _lastReplicationTime; }
            set { _lastReplicationTime = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public void Clear()
        {
            _fileShredOption = ShredOption.None;
            _folderA = string.Empty;
            _folderB = string.Empty;
            _folderShredOption = ShredOption.None;
            // Reads the clock again at each call, so clearing twice gives two different times.
            _lastReplicationTime = DateTime.Now;
            _name = string.Empty;
        }
    }
}
