/*
 * Runs whole migrations through MainFormPresenter on accounts made with StandIn. Each Pair fills a
 * source drive and records the bytes the destination should end up with under a folder named after
 * the source. Run puts the pairs into the presenter's user table and sets the StaticClass options.
 * It also turns the presenter's events into wait handles, per-user file counts and a drive-full
 * counter. Tests start the run, pause, resume or stop it the way the form's buttons do, and wait
 * with a three-minute limit before checking the destination drives and the reports. The
 * StaticClass flags are process-wide, shared by the presenter and every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using ValbeRia;
using ValbeRia.Model;
using Xunit;

namespace GDriveMigration.Tests
{
    /// <summary>
    /// Migration through the program's presenter and ManagerClass with the two plug-ins loaded
    /// from beside the program (Application.StartupPath), as the form drives them, on drives of
    /// the stand-in server: a complete run, pause and resume, stop, drive full and the reports.
    /// </summary>
    public class MigrationTests
    {
        /// <summary>
        /// Pair sizes its files against this: big.bin is one chunk plus 300000 bytes and two.bin is
        /// two chunks plus 5, so each one spans more than one chunk.
        /// </summary>
        private const int ChunkSize = 1024 * 1024;
        /// <summary>
        /// Bounds every wait on a presenter event, so a run that never signals fails with its
        /// message instead of hanging.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(3);

        /// <summary>One source user with a small drive and an empty destination user, both signed in.</summary>
        private class Pair
        {
            /// <summary>
            /// Field initializers run before the constructor body, so Source is already set when
            /// Put uses it; new accounts keep each Pair's drives apart.
            /// </summary>
            public readonly string Source = StandIn.NewAccount("msrc");
            public readonly string Destination = StandIn.NewAccount("mdst");
            public readonly string SourceToken;
            public readonly string DestinationToken;
            /// <summary>What the destination must hold under the folder named after the source user, by path.</summary>
            public readonly Dictionary<string, byte[]> Expected = new Dictionary<string, byte[]>();

            /// <summary>
            /// Folders two levels deep, a file larger than a chunk, a Google document, a file another
            /// user shared with the source user, and p_Extra small files more.
            /// </summary>
            public Pair(int p_Seed, int p_Extra = 0)
            {
                string l_Other = StandIn.NewAccount("mother");
                Put("A/B/big.bin", StandIn.Bytes(ChunkSize + 300000, p_Seed));
                Put("A/small.txt", StandIn.Bytes(1000, p_Seed + 1));
                Put("A/B/two.bin", StandIn.Bytes(2 * ChunkSize + 5, p_Seed + 2));
                // Expected keeps the uploaded bytes, while DestinationFiles reads a document by
                // its export, so AssertCopied needs that export to equal them.
                Put("Notes", StandIn.Bytes(5000, p_Seed + 3), StandIn.DocumentMimeType);
                Put("top.txt", StandIn.Bytes(10, p_Seed + 4));
                for (int i = 0; i < p_Extra; i++)
                    Put("C/extra" + i + ".txt", StandIn.Bytes(100 + i, p_Seed + 10 + i));
                byte[] l_Shared = StandIn.Bytes(3000, p_Seed + 5);
                string l_OtherToken = StandIn.SignIn(l_Other);
                // The file sits in the other user's drive, yet it is expected at the top of the
                // source folder, beside top.txt; Run turns SharedFiles on so that it gets copied.
                StandIn.Share(l_Other, l_OtherToken, StandIn.Put(l_Other, "shared.txt", l_Shared), Source);
                Expected[Source + "/shared.txt"] = l_Shared;
                // Both sign-ins come after the drives are filled.
                SourceToken = StandIn.SignIn(Source);
                DestinationToken = StandIn.SignIn(Destination);
            }

            /// <summary>
            /// Keys use '/' and start with the source user, the same form as the paths
            /// DestinationFiles returns, so AssertCopied can compare the two sets directly.
            /// </summary>
            private void Put(string p_Path, byte[] p_Content, string p_MimeType = null)
            {
                StandIn.Put(Source, p_Path, p_Content, p_MimeType);
                Expected[Source + "/" + p_Path] = p_Content;
            }

            /// <summary>The destination's files by path, folders left out; a Google document by its export.</summary>
            public Dictionary<string, byte[]> DestinationFiles()
            {
                return StandIn.ReadDrive(Destination).Where(f => f.Value != null).ToDictionary(f => f.Key, f => f.Value);
            }

            public void AssertCopied()
            {
                Dictionary<string, byte[]> l_Files = DestinationFiles();
                // Both key sets are sorted ordinally so dictionary order doesn't matter; a missing
                // or extra file fails here, before any content is compared.
                Assert.Equal(Expected.Keys.OrderBy(k => k, StringComparer.Ordinal), l_Files.Keys.OrderBy(k => k, StringComparer.Ordinal));
                foreach (KeyValuePair<string, byte[]> l_File in Expected)
                    Assert.True(l_File.Value.SequenceEqual(l_Files[l_File.Key]), l_File.Key + " differs");
            }
        }

        /// <summary>The presenter with the pairs signed in, and what it reported to the form.</summary>
        private class Run
        {
            /// <summary>
            /// Its user table takes source, source token, destination, destination token and a done
            /// flag; tests read the flag as column 4.
            /// </summary>
            public readonly MainFormPresenter Presenter = new MainFormPresenter();
            /// <summary>
            /// A ManualResetEvent stays set once signalled, so a wait that starts after the event
            /// still returns; Stopped must be reset before it can be reused.
            /// </summary>
            public readonly ManualResetEvent Completed = new ManualResetEvent(false);
            public readonly ManualResetEvent Stopped = new ManualResetEvent(false);
            public readonly ManualResetEvent FileExported = new ManualResetEvent(false);
            public readonly List<string> CompletedUsers = new List<string>();
            public readonly Dictionary<string, int> Counts = new Dictionary<string, int>();
            /// <summary>
            /// Raised through Interlocked so the count stays exact if the event fires from more
            /// than one thread.
            /// </summary>
            public int DriveFull;

            public Run(params Pair[] p_Pairs)
            {
                // Hierarchy and shared files are on; deleted files, the date filter and
                // permissions are off. A test that needs other options changes them after
                // construction.
                StaticClass.AdminLogin = false;
                StaticClass.IsPause = false;
                StaticClass.IsResume = false;
                StaticClass.FolderHierarchy = true;
                StaticClass.SharedFiles = true;
                StaticClass.DeletedFiles = false;
                StaticClass.DateFilter = false;
                StaticClass.Permissions = false;
                foreach (Pair l_Pair in p_Pairs)
                    Presenter.m_UserDataTable.Rows.Add(l_Pair.Source, l_Pair.SourceToken, l_Pair.Destination, l_Pair.DestinationToken, false);
                Presenter.eveExportComplete += () => Completed.Set();
                Presenter.eveStopProcess += o => Stopped.Set();
                // The lock guards against appends from another thread; the order of completion is
                // kept, and the first test checks it.
                Presenter.eveMailboxComplete += c => { lock (CompletedUsers) CompletedUsers.Add(c.Source); };
                Presenter.eveUpdateCount += (i, s) =>
                {
                    // The form counts by the source user before the first '\' of the path.
                    string l_User = i.OriginalFilePath.Substring(0, i.OriginalFilePath.IndexOf('\\'));
                    lock (Counts)
                        Counts[l_User] = (Counts.ContainsKey(l_User) ? Counts[l_User] : 0) + (s ? 1 : 0);
                    // Set on the first report, success or not, which lets a test pause or stop
                    // partway through.
                    FileExported.Set();
                };
                // Empty handlers, so every event the presenter raises has a subscriber.
                Presenter.eveUpdtGrid += (u, c, m) => { };
                Presenter.eveDelegate += o => { };
                Presenter.eveDriveFull += o => Interlocked.Increment(ref DriveFull);
            }

            public int Count(string p_User)
            {
                // Gives 0 for a user with no reports, such as a pair whose destination could not
                // sign in.
                lock (Counts)
                    return Counts.ContainsKey(p_User) ? Counts[p_User] : 0;
            }

            /// <summary>What the pause button does.</summary>
            public void Pause()
            {
                StaticClass.IsPause = true;
                StaticClass.IsResume = false;
                // Pause hands StopProcess the current IsStop, while Stop sets IsStop first and
                // passes false; the flags change before each call.
                Presenter.StopProcess(StaticClass.IsStop);
            }

            /// <summary>What the pause button does the second time.</summary>
            public void Resume()
            {
                StaticClass.IsPause = false;
                StaticClass.IsResume = true;
                Presenter.ResumeMigration();
            }

            /// <summary>What the stop button does.</summary>
            public void Stop()
            {
                StaticClass.IsPause = false;
                StaticClass.IsStop = true;
                Presenter.StopProcess(false);
            }
        }

        [Fact]
        public void Start_CopiesEachPairCompletely()
        {
            // Different seeds give the two pairs different contents, so a file copied to the wrong
            // destination fails AssertCopied.
            Pair l_First = new Pair(100), l_Second = new Pair(200);
            Run l_Run = new Run(l_First, l_Second);
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.Completed.WaitOne(Timeout), "the migration did not complete");
            l_First.AssertCopied();
            l_Second.AssertCopied();
            // Each pair is reported complete once, in the order its row was added.
            Assert.Equal(new[] { l_First.Source, l_Second.Source }, l_Run.CompletedUsers);
            Assert.Equal(l_First.Expected.Count, l_Run.Count(l_First.Source));
            Assert.Equal(l_Second.Expected.Count, l_Run.Count(l_Second.Source));
            // Column 4 is the done flag, which must be true for every row after completion.
            Assert.True(l_Run.Presenter.m_UserDataTable.Rows.Cast<DataRow>().All(r => (bool)r[4]));

            // No file failed: only the migration report, with the grid's rows.
            string l_Folder = SaveReport(l_Run, "Completed", l_First, l_Second);
            string l_Report = Assert.Single(Directory.GetFiles(l_Folder));
            Assert.Equal(new[] { "Source ID, Destination ID, Count, Status",
                l_First.Source + "," + l_First.Destination + "," + l_First.Expected.Count + ",Completed",
                l_Second.Source + "," + l_Second.Destination + "," + l_Second.Expected.Count + ",Completed" }, File.ReadAllLines(l_Report));
        }

        [Fact]
        public void PauseAndResume_EndsWithEveryFileOnceAndIntact()
        {
            // Eight more files make 14 expected in all, which leaves room to pause before the last
            // one.
            Pair l_Pair = new Pair(300, 8);
            Run l_Run = new Run(l_Pair);
            // As the Settings screen allows: the copies, shared back with the source user by the
            // permission migration, then show in the source's shared files.
            StaticClass.Permissions = true;
            l_Run.Presenter.StartMigration();
            // Waiting for the first file means the pause lands while the run is in progress.
            Assert.True(l_Run.FileExported.WaitOne(Timeout), "no file was exported");
            l_Run.Pause();
            Assert.True(l_Run.Stopped.WaitOne(Timeout), "the migration did not pause");
            // WaitOne(0) only polls: the run must not have completed while paused.
            Assert.False(l_Run.Completed.WaitOne(0));
            // Each side saved its state under Serialize\<user> beside the program.
            string l_Serialize = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Serialize");
            Assert.True(File.Exists(Path.Combine(l_Serialize, l_Pair.Source, l_Pair.Source + ".dat")));
            Assert.True(File.Exists(Path.Combine(l_Serialize, l_Pair.Destination, l_Pair.Destination + ".dat")));
            int l_Paused = l_Pair.DestinationFiles().Count;
            // If the destination already held every file, the pause would test nothing.
            Assert.True(l_Paused < l_Pair.Expected.Count, "the pause came after the last file");

            // Cleared so the run's handler can signal again after the resume.
            l_Run.Stopped.Reset();
            l_Run.Resume();
            Assert.True(l_Run.Completed.WaitOne(Timeout), "the resumed migration did not complete");
            l_Pair.AssertCopied();
            Assert.Equal(new[] { l_Pair.Source }, l_Run.CompletedUsers);
            // Both halves together report each of the 14 files once, so nothing is copied twice or
            // skipped.
            Assert.Equal(l_Pair.Expected.Count, l_Run.Count(l_Pair.Source));
        }

        [Fact]
        public void PauseBetweenTwoUsers_ResumeMigratesTheNextOne()
        {
            Pair l_First = new Pair(350), l_Second = new Pair(360);
            Run l_Run = new Run(l_First, l_Second);
            // Paused as the first user completes, before the second one starts.
            l_Run.Presenter.eveMailboxComplete += c => { if (c.Source == l_First.Source) l_Run.Pause(); };
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.Stopped.WaitOne(Timeout), "the migration did not pause");
            Assert.Empty(l_Second.DestinationFiles());

            l_Run.Resume();
            Assert.True(l_Run.Completed.WaitOne(Timeout), "the resumed migration did not complete");
            l_First.AssertCopied();
            l_Second.AssertCopied();
        }

        [Fact]
        public void Stop_EndsTheMigrationWithoutCompletingIt()
        {
            // The first pair gets eight extra files so the stop lands inside it; the second pair
            // must receive nothing.
            Pair l_First = new Pair(400, 8), l_Second = new Pair(500);
            Run l_Run = new Run(l_First, l_Second);
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.FileExported.WaitOne(Timeout), "no file was exported");
            l_Run.Stop();
            Assert.True(l_Run.Stopped.WaitOne(Timeout), "the migration did not stop");
            int l_Copied = l_First.DestinationFiles().Count;
            // The pause gives any late work time to reach the destination; the count must not
            // change.
            Thread.Sleep(3000);
            Assert.False(l_Run.Completed.WaitOne(0));
            Assert.Empty(l_Run.CompletedUsers);
            Assert.Equal(l_Copied, l_First.DestinationFiles().Count);
            Assert.True(l_Copied < l_First.Expected.Count, "the stop came after the last file");
            Assert.Empty(l_Second.DestinationFiles());
            // A stopped run leaves every row's done flag false.
            Assert.True(l_Run.Presenter.m_UserDataTable.Rows.Cast<DataRow>().All(r => !(bool)r[4]));
        }

        [Fact]
        public void DriveFull_AnsweredNo_StopsTheMigration()
        {
            Pair l_Pair = new Pair(600);
            // At 200000 bytes the small files fit (about 9000 bytes in all), but each large file
            // is over one chunk.
            StandIn.SetQuota(l_Pair.Destination, 200000);
            Run l_Run = new Run(l_Pair);
            // What the form does when the user answers NO to the drive-full alert.
            l_Run.Presenter.eveDriveFull += o => { if (!StaticClass.IsStop) l_Run.Stop(); };
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.Stopped.WaitOne(Timeout), "the migration did not stop");
            Assert.True(l_Run.DriveFull > 0);
            Thread.Sleep(2000);
            Assert.False(l_Run.Completed.WaitOne(0));
            Assert.Empty(l_Run.CompletedUsers);
        }

        [Fact]
        public void DriveFull_AnsweredYes_GoesOn_TheReportsListTheFailedFiles()
        {
            Pair l_Pair = new Pair(700);
            // Room for the small files only: each chunk of the two larger files fails.
            StandIn.SetQuota(l_Pair.Destination, 200000);
            Run l_Run = new Run(l_Pair);
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.Completed.WaitOne(Timeout), "the migration did not complete");
            Assert.True(l_Run.DriveFull > 0);
            string[] l_Large = { l_Pair.Source + "/A/B/big.bin", l_Pair.Source + "/A/B/two.bin" };
            Dictionary<string, byte[]> l_Copied = l_Pair.DestinationFiles();
            foreach (KeyValuePair<string, byte[]> l_File in l_Pair.Expected)
                Assert.Equal(!l_Large.Contains(l_File.Key), l_File.Value.SequenceEqual(l_Copied[l_File.Key]));
            // Six expected files minus the two large ones give 4.
            Assert.Equal(l_Pair.Expected.Count - 2, l_Run.Count(l_Pair.Source));

            string l_Folder = SaveReport(l_Run, "Completed", l_Pair);
            // Ordinal sorting puts "Failure Report-" before "Migration Report-".
            string[] l_Reports = Directory.GetFiles(l_Folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            Assert.Equal(2, l_Reports.Length);
            Assert.StartsWith("Failure Report-", l_Reports[0]);
            // Both reports carry the same date and time.
            Assert.Equal("Migration Report-" + l_Reports[0].Substring("Failure Report-".Length), l_Reports[1]);
            Assert.Equal(new[] { "Source ID, Destination ID, Count, Status",
                l_Pair.Source + "," + l_Pair.Destination + "," + (l_Pair.Expected.Count - 2) + ",Completed" }, File.ReadAllLines(Path.Combine(l_Folder, l_Reports[1])));
            // The header stays first and the failed lines are sorted after it; each line holds the
            // source and the path with '\', such as "<source>,<source>\A\B\big.bin".
            Assert.Equal(new[] { "Source ID, File Path" }.Concat(l_Large.Select(f => l_Pair.Source + "," + f.Replace('/', '\\')).OrderBy(l => l, StringComparer.Ordinal)),
                File.ReadAllLines(Path.Combine(l_Folder, l_Reports[0])).Take(1).Concat(File.ReadAllLines(Path.Combine(l_Folder, l_Reports[0])).Skip(1).OrderBy(l => l, StringComparer.Ordinal)));
        }

        [Fact]
        public void ADestinationThatCannotSignIn_IsNotRead_AndTheRunStillEnds()
        {
            Pair l_First = new Pair(800), l_Second = new Pair(900);
            // The second destination's account is gone by the time the migration starts.
            Directory.Delete(Path.Combine(StandIn.DataFolder, l_Second.Destination), true);
            Run l_Run = new Run(l_First, l_Second);
            l_Run.Presenter.StartMigration();
            Assert.True(l_Run.Completed.WaitOne(Timeout), "the migration did not complete");
            l_First.AssertCopied();
            Assert.Equal(new[] { l_First.Source }, l_Run.CompletedUsers);
            // No file of the second pair was reported.
            Assert.Equal(0, l_Run.Count(l_Second.Source));

            // Alone, that pair ends the run too, with nothing read.
            Run l_Alone = new Run(l_Second);
            l_Alone.Presenter.StartMigration();
            Assert.True(l_Alone.Completed.WaitOne(Timeout), "the migration of the pair alone did not end");
            Assert.Empty(l_Alone.CompletedUsers);
        }

        [Fact]
        public void WriterManager_AddFolder_ReportsAnAddedFolder()
        {
            string l_Source = StandIn.NewAccount("msrc"), l_Destination = StandIn.NewAccount("mdst");
            SysWriterManager l_Writer = new SysWriterManager();
            DataTable l_Migrated = null;
            StaticClass.AdminLogin = false;
            // The writer is created for the destination, and the table passed by ref starts out
            // null.
            Assert.True(l_Writer.CreateWriterInstance(l_Destination, l_Source, StandIn.SignIn(l_Destination), ref l_Migrated));
            Folder l_Root = new Folder();
            // A root folder named after the source user, as a reader would hand it to the writer.
            l_Root.m_objFolderID = new FolderID("reader", l_Source, "000_000_000_000");
            l_Root.m_folderPath = l_Root.m_strFolderName = l_Source;
            Assert.True(l_Writer.AddFolder(l_Root));
        }

        /// <summary>
        /// What the Save report link does: the export grid's rows (source, destination, count,
        /// status) into the presenter's table, then SaveReport into a new folder, which is returned.
        /// </summary>
        private static string SaveReport(Run p_Run, string p_Status, params Pair[] p_Pairs)
        {
            foreach (Pair l_Pair in p_Pairs)
                p_Run.Presenter.m_MigrationDT.Rows.Add(l_Pair.Source, l_Pair.Destination, p_Run.Count(l_Pair.Source).ToString(), p_Status);
            // A new folder under the temp path holds only this report, so callers can count its
            // files.
            string l_Folder = Path.Combine(Path.GetTempPath(), "migration-reports", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_Folder);
            p_Run.Presenter.SaveReport(l_Folder);
            // The report's name carries the current date in the form dd-MM-yyyy.
            string l_Date = DateTime.Now.ToString("dd-MM-yyyy");
            Assert.Contains(Directory.GetFiles(l_Folder), f => Path.GetFileName(f).StartsWith("Migration Report-" + l_Date) && f.EndsWith(".csv"));
            return l_Folder;
        }
    }
}
