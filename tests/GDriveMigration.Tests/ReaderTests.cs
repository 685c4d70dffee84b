using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace GDriveMigration.Tests
{
    /// <summary>
    /// The reader plug-in (GDrive.Reader.dll) on drives of the stand-in server, created the way the
    /// program creates it.
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// The factory returns a reader only for this key. Factory_RefusesAWrongKey shows a
        /// different key gives null.
        /// </summary>
        private const string ReaderKey = "READER-KEY-PLACEHOLDER";
        /// <summary>
        /// This is the folder id the reader raises for the drive's root. Files in the root carry it
        /// as their folder id.
        /// </summary>
        private const string RootId = "000_000_000_000";
        /// <summary>
        /// The reader's chunk size. A file one byte longer than this comes in two chunks.
        /// </summary>
        private const int ChunkSize = 1024 * 1024;

        /// <summary>Everything one reader raised, in order.</summary>
        private class Run
        {
            public readonly List<object> Events = new List<object>();
            public readonly ICloudDriveReader Reader;

            public Run(ICloudDriveReader p_Reader)
            {
                Reader = p_Reader;
                Reader.eGetMailbox += o => Events.Add(o);
                Reader.eGetFolder += o => Events.Add(o);
                // All these events go into one list, so tests can check the order across kinds:
                // mailbox, then folder, document, its chunks, then completion.
                Reader.eventDocumentFound += d => Events.Add(d);
                Reader.eveOnDocChunkRead += c => Events.Add(c);
                Reader.eventMailboxCompletion += m => Events.Add(m);
                Reader.eGetPercentage += p => Percentages.Add(p);
                // The error-code and network-failure events are subscribed with handlers that do
                // nothing.
                Reader.eveSetLastErrorCode += c => { };
                Reader.eveNetworkFailure += (u, m) => { };
            }

            /// <summary>
            /// Field initializers run before the constructor body wherever they are declared, so
            /// Percentages is not null when the handler is attached above.
            /// </summary>
            public readonly List<int> Percentages = new List<int>();

            public List<T> Of<T>()
            {
                return Events.OfType<T>().ToList();
            }

            public List<DocumentChunk> Chunks(string p_FileId)
            {
                return Of<DocumentChunk>().Where(c => c.FileID == p_FileId).ToList();
            }

            public byte[] Content(string p_FileId)
            {
                return Chunks(p_FileId).SelectMany(c => c.FileData).ToArray();
            }

            public DocumentItem Document(string p_Name)
            {
                return Of<DocumentItem>().Single(d => d.FileName == p_Name);
            }

            public string[] DocumentNames()
            {
                return Of<DocumentItem>().Select(d => d.FileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            }
        }

        private static object Create(string p_User, string p_TokenPath, string p_Key)
        {
            CreateCloudParams l_Params = new CreateCloudParams { UserName = p_User, TokenPath = p_TokenPath, m_IsDemoVersion = true };
            // The plug-in is loaded from the test output folder, by factory name, with the
            // parameters and key as constructor-style arguments.
            return new TORTEZA.ReaderManager.ReaderManager().GetReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GDrive.Reader.dll"),
                "GdriveFactory", new object[] { l_Params, p_Key });
        }

        private static Run NewRun(string p_User)
        {
            return new Run((ICloudDriveReader)Create(p_User, StandIn.SignIn(p_User), ReaderKey));
        }

        /// <summary>The options the program scans with by default.</summary>
        private static DownloadParams Options()
        {
            DownloadParams l_Options = new DownloadParams();
            // The demo limit is 50 documents. Scan_InDemoEndsAfterTheDemoLimit relies on it.
            l_Options.demolimit = new ItemDownloadlimit { Docdemolimit = 50 };
            l_Options.m_blIsDemoVersion = true;
            l_Options.m_bMaintainFolderHierarchy = true;
            l_Options.m_objMode = Mode.DWNLD;
            l_Options.m_objGetParams = new GetParams { ObjectFilter = new FilterOption() };
            return l_Options;
        }

        private static Run Scan(string p_User, DownloadParams p_Options)
        {
            Run l_Run = NewRun(p_User);
            l_Run.Reader.Scan(p_Options);
            return l_Run;
        }

        private static void AssertCompleted(Run p_Run, string p_User)
        {
            // The completion must be the very last event and be raised once, for this user as both
            // name and source.
            ClsMailboxCompletion l_Completion = Assert.IsType<ClsMailboxCompletion>(p_Run.Events.Last());
            Assert.Equal(p_User, l_Completion.UserName);
            Assert.Equal(p_User, l_Completion.Source);
            Assert.Single(p_Run.Of<ClsMailboxCompletion>());
            string l_Message;
            // Code 2 means the download completed, as GetLastErrorCode_TellsTheStateInWords shows.
            Assert.Equal(2, p_Run.Reader.GetLastErrorCode(out l_Message));
        }

        [Fact]
        public void Scan_RaisesTheTreeAndTheExactBytes()
        {
            string l_User = StandIn.NewAccount("reader");
            // The big file is ChunkSize + 300000 bytes. It comes in two chunks: 1048576 bytes,
            // then 300000 bytes.
            byte[] l_Big = StandIn.Bytes(ChunkSize + 300000, 1), l_Small = StandIn.Bytes(1000, 2), l_Doc = StandIn.Bytes(5000, 3), l_Top = StandIn.Bytes(10, 4);
            string l_BigId = StandIn.Put(l_User, "A/B/big.bin", l_Big);
            string l_SmallId = StandIn.Put(l_User, "A/small.txt", l_Small);
            string l_DocId = StandIn.Put(l_User, "Notes", l_Doc, StandIn.DocumentMimeType);
            string l_TopId = StandIn.Put(l_User, "top.txt", l_Top);
            // This file is in the trash, and default options leave it out. It is missing from the
            // expected names.
            StandIn.Put(l_User, "old.txt", StandIn.Bytes(10, 5), p_Trashed: true);

            Run l_Run = NewRun(l_User);
            Assert.True(l_Run.Reader.Scan(Options()));

            Assert.Equal(l_User, Assert.IsType<Mailbox>(l_Run.Events[0]).m_strMailboxName);
            Folder l_Root = Assert.IsType<Folder>(l_Run.Events[1]);
            Assert.Equal(RootId, l_Root.m_objFolderID.m_strUniqueFolderID);
            Assert.Equal(l_User, l_Root.m_folderPath);
            List<Folder> l_Folders = l_Run.Of<Folder>();
            Assert.Equal(3, l_Folders.Count);
            Folder l_A = l_Folders.Single(f => f.m_strFolderName == "A"), l_B = l_Folders.Single(f => f.m_strFolderName == "B");
            Assert.Equal(RootId, l_A.m_parentFolderID);
            Assert.Equal(l_User + "\\A", l_A.m_folderPath);
            Assert.Equal(l_A.m_objFolderID.m_strUniqueFolderID, l_B.m_parentFolderID);
            Assert.Equal(l_User + "\\A\\B", l_B.m_folderPath);

            // Names are compared in ordinal order, so "Notes" sorts before the lowercase names.
            Assert.Equal(new[] { "Notes", "big.bin", "small.txt", "top.txt" }, l_Run.DocumentNames());
            Dictionary<string, Folder> l_FolderOf = new Dictionary<string, Folder> { { "big.bin", l_B }, { "small.txt", l_A }, { "Notes", l_Root }, { "top.txt", l_Root } };
            foreach (DocumentItem l_Item in l_Run.Of<DocumentItem>())
            {
                Folder l_Folder = l_FolderOf[l_Item.FileName];
                Assert.Equal(l_Folder.m_objFolderID.m_strUniqueFolderID, l_Item.Doc_ID.m_objFolderID.m_strUniqueFolderID);
                Assert.Equal(l_Folder.m_folderPath + "\\" + l_Item.FileName, l_Item.FilePath);
                // Each folder must be raised before any document in it, and each document before
                // its first chunk.
                Assert.True(l_Run.Events.IndexOf(l_Folder) < l_Run.Events.IndexOf(l_Item));
                List<DocumentChunk> l_Chunks = l_Run.Chunks(l_Item.Propertydata.Id);
                Assert.True(l_Run.Events.IndexOf(l_Item) < l_Run.Events.IndexOf(l_Chunks[0]));
                long l_Offset = 0;
                for (int i = 0; i < l_Chunks.Count; i++)
                {
                    Assert.Equal(i, l_Chunks[i].ChunkIndex);
                    Assert.Equal(l_Offset, l_Chunks[i].StartOffset);
                    // EndOffset is inclusive. A 1000-byte chunk starting at 0 ends at 999.
                    Assert.Equal(l_Offset + l_Chunks[i].FileData.Length - 1, l_Chunks[i].EndOffset);
                    Assert.Equal(i == l_Chunks.Count - 1, l_Chunks[i].IsEOF);
                    Assert.Equal(l_Item.Doc_ID.m_strUniqueGenericID, l_Chunks[i].DocumentID.m_strUniqueGenericID);
                    Assert.Equal(l_Item.FilePath, l_Chunks[i].SourcePath);
                    l_Offset += l_Chunks[i].FileData.Length;
                }
            }
            Assert.Equal(2, l_Run.Chunks(l_BigId).Count);
            Assert.Equal(l_Big, l_Run.Content(l_BigId));
            Assert.Equal(l_Small, l_Run.Content(l_SmallId));
            Assert.Equal(l_Doc, l_Run.Content(l_DocId));
            Assert.Equal(l_Top, l_Run.Content(l_TopId));
            Assert.Equal(StandIn.DocumentMimeType, l_Run.Document("Notes").Propertydata.MimeType);
            Assert.Equal(100, l_Run.Percentages.Last());
            AssertCompleted(l_Run, l_User);
        }

        [Fact]
        public void Scan_WithTrashedItemsAndNoHierarchy_RaisesTrashedFilesAllInTheRoot()
        {
            string l_User = StandIn.NewAccount("reader");
            StandIn.Put(l_User, "A/B/deep.txt", StandIn.Bytes(10, 1));
            StandIn.Put(l_User, "A/gone.txt", StandIn.Bytes(10, 2), p_Trashed: true);
            StandIn.Put(l_User, "old.txt", StandIn.Bytes(10, 3), p_Trashed: true);
            DownloadParams l_Options = Options();
            l_Options.m_bMaintainFolderHierarchy = false;
            // Even with bExcludeDelItem set, both trashed files are still raised here. Without the
            // hierarchy, every file lands in the root.
            l_Options.m_objGetParams.ObjectFilter.bExcludeDelItem = true;

            Run l_Run = Scan(l_User, l_Options);

            // The only folder raised is the root.
            Assert.Single(l_Run.Of<Folder>());
            Assert.Equal(new[] { "deep.txt", "gone.txt", "old.txt" }, l_Run.DocumentNames());
            foreach (DocumentItem l_Item in l_Run.Of<DocumentItem>())
            {
                Assert.Equal(RootId, l_Item.Doc_ID.m_objFolderID.m_strUniqueFolderID);
                Assert.Equal(l_User + "\\" + l_Item.FileName, l_Item.FilePath);
            }
            AssertCompleted(l_Run, l_User);
        }

        [Fact]
        public void Scan_LeavesOutFilesByDateTypeAndMigratedId()
        {
            string l_User = StandIn.NewAccount("reader");
            DateTime l_In = new DateTime(2021, 6, 1), l_Out = new DateTime(2019, 6, 1);
            // Expected result: b.txt is dropped by ExcludeFileTypes even though "txt" is also
            // included; c.pdf falls outside the From/To window; d.doc is not in IncludeFileTypes;
            // e.pdf's id is in MigratedItemsTable. Only a.pdf is left.
            StandIn.Put(l_User, "a.pdf", StandIn.Bytes(10, 1), p_Modified: l_In);
            StandIn.Put(l_User, "b.txt", StandIn.Bytes(10, 2), p_Modified: l_In);
            StandIn.Put(l_User, "c.pdf", StandIn.Bytes(10, 3), p_Modified: l_Out);
            StandIn.Put(l_User, "d.doc", StandIn.Bytes(10, 4), p_Modified: l_In);
            string l_MigratedId = StandIn.Put(l_User, "e.pdf", StandIn.Bytes(10, 5), p_Modified: l_In);
            DownloadParams l_Options = Options();
            l_Options.m_objGetParams.ObjectFilter.ObjDateMailFrom = new DateTime(2021, 1, 1);
            l_Options.m_objGetParams.ObjectFilter.ObjDateMailTo = new DateTime(2021, 12, 31);
            l_Options.IncludeFileTypes = new List<string> { "pdf", "txt" };
            l_Options.ExcludeFileTypes = new List<string> { ".txt" };
            l_Options.MigratedItemsTable = new DataTable();
            l_Options.MigratedItemsTable.Columns.Add("SourceID", typeof(string));
            l_Options.MigratedItemsTable.Rows.Add(l_MigratedId);

            Run l_Run = Scan(l_User, l_Options);

            Assert.Equal(new[] { "a.pdf" }, l_Run.DocumentNames());
            AssertCompleted(l_Run, l_User);
        }

        [Fact]
        public void Scan_ReadsSharedFilesMetadataAndPermissionsOnlyWhenAsked()
        {
            string l_Owner = StandIn.NewAccount("owner"), l_User = StandIn.NewAccount("reader");
            string l_OwnerToken = StandIn.SignIn(l_Owner), l_UserToken = StandIn.SignIn(l_User);
            byte[] l_Shared = StandIn.Bytes(2000, 1);
            string l_SharedId = StandIn.Put(l_Owner, "Theirs/shared.txt", l_Shared);
            StandIn.Share(l_Owner, l_OwnerToken, l_SharedId, l_User);
            string l_OwnId = StandIn.Put(l_User, "own.txt", StandIn.Bytes(10, 2));
            // The user's own file is shared with the owner as writer. The full scan must show that
            // permission.
            StandIn.Share(l_User, l_UserToken, l_OwnId, l_Owner, "writer");

            Run l_Plain = Scan(l_User, Options());
            DownloadParams l_Options = Options();
            l_Options.ReadSharedFolder = l_Options.ReadMetaData = l_Options.ReadPermissions = true;
            Run l_Full = Scan(l_User, l_Options);

            Assert.Equal(new[] { "own.txt" }, l_Plain.DocumentNames());
            PropertyData l_PlainData = l_Plain.Document("own.txt").Propertydata;
            Assert.Equal(l_OwnId, l_PlainData.Id);
            // ModifiedDate and Permissions stay null unless ReadMetaData and ReadPermissions are
            // set.
            Assert.Null(l_PlainData.ModifiedDate);
            Assert.Null(l_PlainData.Permissions);

            Assert.Equal(new[] { "own.txt", "shared.txt" }, l_Full.DocumentNames());
            // The shared file is raised at the user's root, not under the owner's "Theirs" folder.
            Assert.Equal(l_User + "\\shared.txt", l_Full.Document("shared.txt").FilePath);
            Assert.Equal(l_Shared, l_Full.Content(l_SharedId));
            PropertyData l_FullData = l_Full.Document("own.txt").Propertydata;
            Assert.NotNull(l_FullData.ModifiedDate);
            Assert.Contains(l_FullData.Permissions, p => p.EmailAddress == l_Owner && p.Role == "writer");
            AssertCompleted(l_Full, l_User);
        }

        [Fact]
        public void Scan_InDemoEndsAfterTheDemoLimit()
        {
            string l_User = StandIn.NewAccount("reader");
            // 51 files, one more than the demo limit. Each file is 5 bytes, so it comes in one
            // chunk.
            for (int i = 0; i < 51; i++)
                StandIn.Put(l_User, "f" + i.ToString("00") + ".txt", StandIn.Bytes(5, i));
            DownloadParams l_Full = Options();
            l_Full.m_blIsDemoVersion = false;

            Run l_Demo = Scan(l_User, Options());
            Run l_All = Scan(l_User, l_Full);

            Assert.Equal(50, l_Demo.Of<DocumentItem>().Count);
            // One chunk per document, so the demo run also stops at 50 chunks.
            Assert.Equal(50, l_Demo.Of<DocumentChunk>().Count);
            AssertCompleted(l_Demo, l_User);
            Assert.Equal(51, l_All.Of<DocumentItem>().Count);
        }

        [Fact]
        public void StopSerializeDeserializeResume_RaisesEveryChunkOnce()
        {
            string l_User = StandIn.NewAccount("reader");
            Dictionary<string, byte[]> l_Files = new Dictionary<string, byte[]>();
            // 3 * ChunkSize + 12345 bytes gives four chunks, the last one 12345 bytes.
            byte[] l_Big = StandIn.Bytes(3 * ChunkSize + 12345, 1);
            string l_BigId = StandIn.Put(l_User, "A/big.bin", l_Big);
            l_Files[l_BigId] = l_Big;
            l_Files[StandIn.Put(l_User, "A/B/x.txt", StandIn.Bytes(100, 2))] = StandIn.Bytes(100, 2);
            l_Files[StandIn.Put(l_User, "y.txt", StandIn.Bytes(200, 3))] = StandIn.Bytes(200, 3);
            l_Files[StandIn.Put(l_User, "Notes", StandIn.Bytes(300, 4), StandIn.DocumentMimeType)] = StandIn.Bytes(300, 4);
            Run l_Run = NewRun(l_User);
            // This handler was added after the one in Run, so chunk 1 is already recorded when
            // StopProcess runs. That makes two chunks before the stop.
            l_Run.Reader.eveOnDocChunkRead += c =>
            {
                if (c.FileID == l_BigId && c.ChunkIndex == 1)
                    l_Run.Reader.StopProcess();
            };
            string l_State = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");
            string l_Message;

            DownloadParams l_Options = Options();
            // An empty table with the SourceID column leaves no file out as migrated.
            l_Options.MigratedItemsTable = new DataTable();
            l_Options.MigratedItemsTable.Columns.Add("SourceID", typeof(string));

            l_Run.Reader.Scan(l_Options);
            // Code 5 means stopped forcefully. No completion has been raised yet.
            Assert.Equal(5, l_Run.Reader.GetLastErrorCode(out l_Message));
            Assert.Empty(l_Run.Of<ClsMailboxCompletion>());
            Assert.Equal(2, l_Run.Chunks(l_BigId).Count);
            Assert.True(l_Run.Reader.Serialize(l_State));
            // The state goes through a file and back before Resume, so what resumes is the
            // reloaded state.
            Assert.True(l_Run.Reader.DeSerialize(l_State));
            Assert.True(l_Run.Reader.Resume());

            AssertCompleted(l_Run, l_User);
            Assert.Equal(3, l_Run.Of<Folder>().Count);
            Assert.Equal(4, l_Run.Of<DocumentItem>().Count);
            Assert.Equal(l_Files.Count, l_Run.Of<DocumentItem>().Select(d => d.Propertydata.Id).Distinct().Count());
            foreach (KeyValuePair<string, byte[]> l_File in l_Files)
            {
                // After Resume, each file's chunk indexes run from 0 with no repeat. The big file
                // ends with its four chunks, not six.
                Assert.Equal(Enumerable.Range(0, l_Run.Chunks(l_File.Key).Count), l_Run.Chunks(l_File.Key).Select(c => c.ChunkIndex));
                Assert.Equal(l_File.Value, l_Run.Content(l_File.Key));
            }
            Assert.Equal(4, l_Run.Chunks(l_BigId).Count);
            File.Delete(l_State);
        }

        [Fact]
        public void GetDocumentChunk_RaisesTheAskedRange()
        {
            string l_User = StandIn.NewAccount("reader");
            byte[] l_Big = StandIn.Bytes(ChunkSize + 5000, 1), l_Doc = StandIn.Bytes(3000, 2);
            string l_BigId = StandIn.Put(l_User, "big.bin", l_Big);
            string l_DocId = StandIn.Put(l_User, "Notes", l_Doc, StandIn.DocumentMimeType);
            Run l_Run = Scan(l_User, Options());
            GDrive.Reader.GoogleDriveReader l_Reader = (GDrive.Reader.GoogleDriveReader)l_Run.Reader;
            // Clearing the scan's events leaves only the chunks asked for below.
            l_Run.Events.Clear();

            DownloadParams l_Ask = Options();
            l_Ask.StartOffset = 1000;
            // The range is inclusive: 1000 to 1999 is 1000 bytes.
            l_Ask.EndOffset = 1999;
            l_Reader.GetDocumentChunk(l_Ask, l_BigId);
            l_Ask.StartOffset = l_Big.Length - 100;
            // An end past the file is cut to Length - 1. That gives the last 100 bytes, with IsEOF
            // set.
            l_Ask.EndOffset = l_Big.Length + 1000;
            l_Reader.GetDocumentChunk(l_Ask, l_BigId);
            l_Ask.StartOffset = 0;
            l_Ask.EndOffset = 99;
            // A range can also be read from a file of the document MIME type.
            l_Reader.GetDocumentChunk(l_Ask, l_DocId);

            List<DocumentChunk> l_Chunks = l_Run.Of<DocumentChunk>();
            Assert.Equal(3, l_Chunks.Count);
            Assert.Equal(l_Big.Skip(1000).Take(1000), l_Chunks[0].FileData);
            Assert.Equal(new object[] { l_BigId, 1000L, 1999L, false }, new object[] { l_Chunks[0].FileID, l_Chunks[0].StartOffset, l_Chunks[0].EndOffset, l_Chunks[0].IsEOF });
            Assert.Equal(l_Big.Skip(l_Big.Length - 100), l_Chunks[1].FileData);
            Assert.Equal(new object[] { (long)l_Big.Length - 1, true }, new object[] { l_Chunks[1].EndOffset, l_Chunks[1].IsEOF });
            Assert.Equal(l_Doc.Take(100), l_Chunks[2].FileData);
            Assert.Equal(l_DocId, l_Chunks[2].FileID);
        }

        [Fact]
        public void GetLastErrorCode_TellsTheStateInWords()
        {
            string l_User = StandIn.NewAccount("reader");
            Run l_Run = NewRun(l_User);
            string l_Message;

            Assert.Equal(0, l_Run.Reader.GetLastErrorCode(out l_Message));
            // Before any scan the code is 0. Each message starts with a space.
            Assert.Equal(" Unknown error.", l_Message);
            l_Run.Reader.Scan(Options());
            Assert.Equal(2, l_Run.Reader.GetLastErrorCode(out l_Message));
            Assert.Equal(" Download completed successfully.", l_Message);
            l_Run.Reader.StopProcess();
            Assert.Equal(5, l_Run.Reader.GetLastErrorCode(out l_Message));
            Assert.Equal(" Downloading stopped forcefully.", l_Message);
        }

        [Fact]
        public void Factory_RefusesAWrongKey()
        {
            string l_User = StandIn.NewAccount("reader");
            string l_TokenPath = StandIn.SignIn(l_User);

            // A wrong key makes the factory return null rather than throw.
            Assert.Null(Create(l_User, l_TokenPath, "WRONG-KEY"));
            Assert.IsAssignableFrom<ICloudDriveReader>(Create(l_User, l_TokenPath, ReaderKey));
        }
    }
}
