/*
 * Checks FolderSync and FolderReplicator against one fixed tree built under a unique temporary
 * root. The source holds a.txt and sub/b.txt. The destination holds an a.txt with other content,
 * gone.txt, and an orphan folder with a nested deeper folder. A full run must leave the
 * destination equal to Synced, which takes two copies, one new folder, three file deletions and
 * two folder deletions. Tree flattens a folder into sorted relative paths with file contents for
 * comparison. The tests also cover scan-only runs, shredding, cancel and pause, and kept read-only
 * entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml;
using TorleLix.Evrelix.IO;
using Xunit;

namespace TorleLix.Tests
{
    public class FolderSyncTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test instance's root apart.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"));
        private readonly string _src;
        private readonly string _dst;
        private readonly string _out;

        public FolderSyncTests()
        {
            _src = Path.Combine(_root, "src");
            _dst = Path.Combine(_root, "dst");
            _out = Path.Combine(_root, "out");
            Write(_src, "a.txt", "source a");
            Write(_src, "sub/b.txt", "source b");
            Write(_dst, "a.txt", "other content of a");
            Write(_dst, "gone.txt", "gone");
            Write(_dst, "orphan/x.txt", "x");
            Write(_dst, "orphan/deeper/y.txt", "y");
            Directory.CreateDirectory(_out);
        }

        public void Dispose()
        {
            // Read-only attributes set by the tests are cleared first, or Directory.Delete could
            // fail on them.
            foreach (string file in Directory.GetFiles(_root, "*", SearchOption.AllDirectories)) File.SetAttributes(file, FileAttributes.Normal);
            // Setting only Directory on a folder drops its ReadOnly flag.
            foreach (string folder in Directory.GetDirectories(_root, "*", SearchOption.AllDirectories)) File.SetAttributes(folder, FileAttributes.Directory);
            Directory.Delete(_root, true);
        }

        private static void Write(string root, string name, string text)
        {
            string path = Path.Combine(root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private static string[] Tree(string root)
        {
            return Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
                .Select(p => Path.GetRelativePath(root, p).Replace('\\', '/') + (File.Exists(p) ? "=" + File.ReadAllText(p) : "/"))
                .OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The expected destination after any complete run: the source's two files and the sub
        /// folder.
        /// </summary>
        private static readonly string[] Synced = { "a.txt=source a", "sub/", "sub/b.txt=source b" };

        private FolderSync NewSync()
        {
            return new FolderSync { SourcePath = _src, DestinationPath = _dst, OutputPath = _out };
        }

        private FolderReplicator NewReplicator(bool reverse, ShredOption shred = ShredOption.None)
        {
            FolderReplicatorJob job = new FolderReplicatorJob();
            // Reverse swaps the two folders and sets ReverseDirection, so either way _src is what
            // gets copied into _dst.
            job.FolderA = reverse ? _dst : _src;
            job.FolderB = reverse ? _src : _dst;
            job.FileShredOption = shred;
            job.FolderShredOption = shred;
            return new FolderReplicator(job) { ReverseDirection = reverse };
        }

        [Fact]
        public void SynchronizeMakesTheDestinationACopy()
        {
            FolderSync sync = NewSync();
            sync.Synchronize();

            Assert.Equal(Synced, Tree(_dst));
            XmlDocument log = new XmlDocument();
            log.Load(sync.ExceptionLogPath);
            // An empty exception log means no step failed.
            Assert.Empty(log.DocumentElement.ChildNodes);
            FolderSyncRunCounts counts = sync.FolderPairCounts;
            // Two copies (a.txt differs and sub/b.txt is new); one created folder (sub); two
            // deleted folders (orphan and orphan/deeper); three deleted files (gone.txt, x.txt and
            // y.txt); six scanned files, two in the source and four in the destination.
            Assert.Equal(2, counts.CopiedFilesCount);
            Assert.Equal(1, counts.CreatedFoldersCount);
            Assert.Equal(2, counts.DeletedFoldersCount);
            Assert.Equal(3, counts.DeletedFilesCount);
            Assert.Equal(3, counts.DeleteFilesCount);
            Assert.Equal(6, counts.ScannedFilesCount);
            Assert.False(sync.IsBusy);

            // A second run over identical trees copies nothing.
            sync.Synchronize();
            Assert.Equal(0, sync.FolderPairCounts.CopiedFilesCount);
            Assert.Equal(Synced, Tree(_dst));
        }

        [Fact]
        public void ScanOnlyKeepsTheScriptAndChangesNothing()
        {
            string[] before = Tree(_dst);
            FolderSync sync = NewSync();
            sync.ScanOnly();

            Assert.Equal(before, Tree(_dst));
            Assert.False(sync.IsBusy);
            new XmlDocument().Load(sync.ExceptionLogPath);
            XmlDocument script = new XmlDocument();
            script.Load(sync.ScriptPath);
            // Each script step is an element named for its action, with a path or dest attribute
            // made relative to the root.
            string[] steps = script.DocumentElement.ChildNodes.Cast<XmlElement>()
                .Select(e => e.Name + " " + Path.GetRelativePath(_root, e.GetAttribute(e.HasAttribute("path") ? "path" : "dest")).Replace('\\', '/')).ToArray();
            // Deletions come first, deepest first and each folder after its files. The copies
            // follow, with sub created before b.txt is copied into it.
            Assert.Equal(new[]
            {
                "DeleteFile dst/orphan/deeper/y.txt", "DeleteFolder dst/orphan/deeper",
                "DeleteFile dst/orphan/x.txt", "DeleteFolder dst/orphan", "DeleteFile dst/gone.txt",
                "CopyFile dst/a.txt", "CreateFolder dst/sub", "CopyFile dst/sub/b.txt",
            }, steps);

            sync.DestinationPath = _src;
            Assert.Equal(_src, sync.DestinationPath);

            // Output files that cannot be created fail the call instead of ending it silently.
            FolderSync failing = NewSync();
            // Nothing can be created in /proc, so the output files cannot be written.
            failing.OutputPath = "/proc";
            Assert.Throws<FileNotFoundException>(() => failing.ScanOnly());
            Assert.Throws<FileNotFoundException>(() => failing.Synchronize());
        }

        /// <summary>
        /// link from libc makes a second hard link, so both names share one set of bytes.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int link(string oldpath, string newpath);

        [Fact]
        public void ShreddingOverwritesBeforeDeleting()
        {
            string file = Path.Combine(_root, "secret.bin");
            string other = Path.Combine(_root, "secret.link");
            byte[] original = new byte[100000];
            File.WriteAllBytes(file, original);
            // 0 means the link was created.
            Assert.Equal(0, link(file, other));

            Utility.ShredFile(file, ShredOption.ThreePasses);

            Assert.False(File.Exists(file));
            // The surviving link still holds the file's data, which no longer matches the 100000
            // zero bytes written.
            Assert.NotEqual(original, File.ReadAllBytes(other));
            // Shredding a path that no longer exists throws.
            Assert.Throws<FileNotFoundException>(() => Utility.ShredFile(file, ShredOption.SinglePass));
        }

        [Fact]
        public void ShredOptionsGiveTheSameTree()
        {
            FolderSync sync = NewSync();
            sync.FileShredOption = ShredOption.SinglePass;
            sync.FolderShredOption = ShredOption.SinglePass;
            sync.Synchronize();
            Assert.Equal(Synced, Tree(_dst));

            // A new orphan gives the replicator a file and two folders to delete with seven
            // passes.
            Write(_dst, "orphan/deeper/y.txt", "y");
            FolderReplicator replicator = NewReplicator(false, ShredOption.SevenPasses);
            // false carries out the changes; true, used in ReplicateMakesTheDestinationACopy, only
            // scans.
            replicator.Replicate(false);
            Assert.Equal(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.Equal(Synced, Tree(_dst));
        }

        [Fact]
        public void CancelStopsTheRun()
        {
            FolderSync sync = NewSync();
            // Cancelling on the first SyncingDestination event stops the run before any change:
            // sub is not created and gone.txt is still there.
            sync.SyncingDestination += (sender, e) => sync.Cancel();
            sync.Synchronize();
            Assert.True(sync.Canceled);
            Assert.False(sync.IsBusy);
            Assert.False(Directory.Exists(Path.Combine(_dst, "sub")));
            Assert.True(File.Exists(Path.Combine(_dst, "gone.txt")));

            FolderSync scan = NewSync();
            scan.Scanning += (sender, e) => scan.Cancel();
            scan.ScanOnly();
            Assert.True(scan.Canceled);
            // A cancelled scan still leaves an exception log that loads.
            new XmlDocument().Load(scan.ExceptionLogPath);

            FolderReplicator replicator = NewReplicator(false);
            bool cancel = true;
            // Cancel is requested as file deletion begins, and one file is deleted before it takes
            // effect. Since copying comes after deletion, sub is not created.
            replicator.StatusUpdated += (sender, e) =>
            {
                if (cancel && replicator.Status == FolderReplicatorStatus.DeletingFiles) replicator.Cancel();
            };
            replicator.Replicate(false);
            Assert.True(replicator.Canceled);
            Assert.NotEqual(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.Equal(1, replicator.Statistics.DeletedFiles);
            Assert.False(Directory.Exists(Path.Combine(_dst, "sub")));

            cancel = false;
            // The same replicator runs again with cancelling switched off; it clears Canceled and
            // completes the copy.
            replicator.Replicate(false);
            Assert.False(replicator.Canceled);
            Assert.Equal(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.Equal(Synced, Tree(_dst));
        }

        [Fact]
        public void PauseThenCancelEndsTheRun()
        {
            FolderSync sync = NewSync();
            // The run is paused only once; the Canceled check stops the handler from pausing again
            // after the Paused handler cancels the run.
            sync.SyncingDestination += (sender, e) => { if (!sync.Canceled) sync.Pause(); };
            sync.Paused += (sender, e) => sync.Cancel();
            // Synchronize runs on a task with a 20-second limit, so a pause that never ends fails
            // the test instead of hanging it.
            Assert.True(Task.Run(sync.Synchronize).Wait(20000));
            Assert.True(sync.Canceled);

            FolderReplicator replicator = NewReplicator(false);
            replicator.StatusUpdated += (sender, e) =>
            {
                // The replicator is paused as deletion starts, and cancelled once its status
                // reports Paused.
                if (replicator.Status == FolderReplicatorStatus.DeletingFiles && !replicator.Paused) replicator.Pause();
                if (replicator.Status == FolderReplicatorStatus.Paused) replicator.Cancel();
            };
            Assert.True(Task.Run(() => replicator.Replicate(false)).Wait(20000));
            Assert.True(replicator.Canceled);
        }

        [Fact]
        public void ASourceFileRemovedAfterTheScanIsSkipped()
        {
            FolderReplicator replicator = NewReplicator(false);
            replicator.StatusUpdated += (sender, e) =>
            {
                // b.txt is removed after the scan has listed it for copying. The run skips it and
                // still completes, and sub is left empty.
                if (replicator.Status == FolderReplicatorStatus.DeletingFiles) File.Delete(Path.Combine(_src, "sub/b.txt"));
            };
            replicator.Replicate(false);
            Assert.Equal(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.Equal(new[] { "a.txt=source a", "sub/" }, Tree(_dst));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReplicateMakesTheDestinationACopy(bool reverse)
        {
            string[] before = Tree(_dst);
            FolderReplicator scan = NewReplicator(reverse);
            // true only scans: the destination is untouched, while the lists hold the planned
            // steps.
            scan.Replicate(true);
            Assert.Equal(before, Tree(_dst));
            Assert.Equal(2, scan.CopyFiles.Count);
            Assert.Single(scan.CopyFolders);
            Assert.Equal(3, scan.DeleteFiles.Count);
            Assert.Equal(2, scan.DeleteFolders.Count);

            // The same instance carries out the changes it scanned.
            FolderReplicator replicator = scan;
            replicator.Replicate(false);
            Assert.Equal(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.Equal(Synced, Tree(_dst));
            FolderReplicatorStatistics statistics = replicator.Statistics;
            Assert.Equal(2, statistics.CopiedFiles);
            Assert.Equal(1, statistics.CreatedFolders);
            Assert.Equal(2, statistics.DeletedFolders);
            Assert.Equal(3, statistics.DeletedFiles);
            Assert.Equal(6, statistics.ScannedFiles);
        }

        [Fact]
        public void KeepReadOnlyFilesAndFoldersKeepsThemAndTheirFolders()
        {
            string locked = Path.Combine(_dst, "locked");
            Directory.CreateDirectory(locked);
            File.SetAttributes(locked, FileAttributes.Directory | FileAttributes.ReadOnly);
            // KeepReadOnlyFilesAndFolders is set on the job, so both replicators below keep
            // read-only entries.
            FolderReplicatorJob job = new FolderReplicatorJob { FolderA = _src, FolderB = _dst, KeepReadOnlyFilesAndFolders = true };

            // A read-only folder is kept even when no read-only file is.
            new FolderReplicator(job).Replicate(false);
            Assert.True(Directory.Exists(locked));
            // orphan, which holds nothing read-only, is still removed.
            Assert.False(Directory.Exists(Path.Combine(_dst, "orphan")));

            Write(_dst, "abc/keep.txt", "keep");
            File.SetAttributes(Path.Combine(_dst, "abc/keep.txt"), FileAttributes.ReadOnly);
            // ab shares the start of its name with abc, whose keep.txt is read-only; ab holds only
            // a normal file.
            Write(_dst, "ab/y.txt", "y");
            FolderReplicator replicator = new FolderReplicator(job);
            replicator.Replicate(false);

            Assert.Equal(FolderReplicatorStatus.Completed, replicator.Status);
            Assert.True(File.Exists(Path.Combine(_dst, "abc/keep.txt")));
            Assert.True(Directory.Exists(locked));
            // abc and its read-only file remain while ab is deleted, so keeping abc does not spare
            // a folder whose name is a prefix of it.
            Assert.False(Directory.Exists(Path.Combine(_dst, "ab")));
        }
    }
}
