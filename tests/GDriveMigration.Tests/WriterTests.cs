/*
 * Drives the GDrive.Writer plug-in end to end through ImailBoxWriter2 against accounts made by
 * StandIn, then checks what reached the destination drive. Most tests build a Run, which creates
 * the account pair, signs in, loads the writer through WriterManager and records its export, chunk
 * and drive-full events; folders are then added and documents fed as chunks cut by Split. Uploads
 * finish on background threads, so assertions poll the recorded events with Wait before stopping
 * the writer and reading the drive. The cases cover a plain migration, a second writer skipping
 * already-migrated ids, resuming from saved state, a tiny quota and sign-in variants.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace GDriveMigration.Tests
{
    /// <summary>
    /// The writer plug-in (GDrive.Writer.dll) uploading into drives of the stand-in server, created
    /// and fed the way the program's SysWriterManager does: folders first, then each document and
    /// its chunks.
    /// </summary>
    public class WriterTests
    {
        private const string RootId = "000_000_000_000";
        /// <summary>
        /// Split cuts content into pieces of this size, so Tree's big file of 3 * 65536 - 100 bytes
        /// yields three chunks, the last one 65436 bytes long.
        /// </summary>
        private const int ChunkSize = 64 * 1024;

        /// <summary>A writer for one source/destination pair and what it raised.</summary>
        private class Run
        {
            public readonly string Source;
            public readonly string Destination;
            /// <summary>
            /// A unique folder per run so runs never share temp or saved-state files; Start puts
            /// the writer's temp path under it, and Create puts SerializePath beside that.
            /// </summary>
            public readonly string Work = Path.Combine(Path.GetTempPath(), "writer-tests", Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Null until Start signs in; a Run built from an earlier one copies it, so the second
            /// writer reuses that sign-in.
            /// </summary>
            public string TokenPath;
            public ImailBoxWriter2 Writer;
            /// <summary>
            /// Both lists are filled by writer event handlers, which lock the list on each add.
            /// </summary>
            public readonly List<string> Exported = new List<string>();
            public readonly List<bool> ChunkResults = new List<bool>();
            /// <summary>
            /// Incremented with Interlocked by the drive-full handler; tests only check it is above
            /// zero.
            /// </summary>
            public int DriveFull;

            /// <summary>Fresh accounts, or the pair (and sign-in) of an earlier run.</summary>
            public Run(Run p_SamePair = null)
            {
                // With no earlier run both accounts are new; otherwise the same pair is reused,
                // which the skip test needs to find earlier mappings.
                Source = p_SamePair == null ? StandIn.NewAccount("wsrc") : p_SamePair.Source;
                Destination = p_SamePair == null ? StandIn.NewAccount("wdst") : p_SamePair.Destination;
                TokenPath = p_SamePair == null ? null : p_SamePair.TokenPath;
            }

            public ImailBoxWriter2 Start()
            {
                // Sign-in happens once per pair; a copied TokenPath skips it.
                if (TokenPath == null)
                    TokenPath = StandIn.SignIn(Destination);
                Writer = Create(Destination, Source, TokenPath, Path.Combine(Work, "temp"));
                // The source path of each exported item is recorded so tests can compare it with
                // backslash paths built by NewDocument.
                Writer.OnExportSuccess += i => { lock (Exported) Exported.Add(i.OriginalFilePath); };
                Writer.eveChunkAppend += (f, c, s) => { lock (ChunkResults) ChunkResults.Add(s); };
                Writer.OnExportDriveFull += () => Interlocked.Increment(ref DriveFull);
                return Writer;
            }

            public Folder Root()
            {
                // The root has no parent and no Propertydata; its path and name are both the
                // source account name.
                return NewFolder(Source, RootId, null, Source);
            }

            public Folder Sub(Folder p_Parent, string p_Name)
            {
                // Subfolders get a random id and a path of the parent path, a backslash and the
                // name.
                return NewFolder(Source, Guid.NewGuid().ToString("N"), p_Parent, p_Parent.m_folderPath + "\\" + p_Name);
            }

            /// <summary>AddItem, then AppendChunk for each of the file's chunks (a file of one chunk when small).</summary>
            public void Send(Folder p_Folder, DocumentItem p_Doc, byte[] p_Content)
            {
                // AddItem must succeed before any chunk is appended; chunks carry the document id
                // and are passed with a null first argument.
                Assert.True(Writer.AddItem(p_Folder, new CreateParams { objGenericMsgItem = p_Doc, DestinationFolderPath = p_Doc.FolderPath }));
                foreach (DocumentChunk l_Chunk in Split(p_Doc, p_Content))
                    Writer.AppendChunk(null, l_Chunk);
            }

            public Dictionary<string, byte[]> Drive()
            {
                return StandIn.ReadDrive(Destination);
            }

            public int Chunks()
            {
                // Locked because the chunk handler adds to this list.
                lock (ChunkResults)
                    return ChunkResults.Count;
            }
        }

        private static ImailBoxWriter2 Create(string p_Destination, string p_Source, string p_TokenPath, string p_TempPath, Action<CreateMailboxWriterParams> p_Change = null)
        {
            CreateMailboxWriterParams l_Params = new CreateMailboxWriterParams();
            l_Params.ClientID = ConfigurationManager.AppSettings["ClientID"];
            l_Params.ClientSecretKey = ConfigurationManager.AppSettings["ClientSecret"];
            l_Params.tempPath = p_TempPath;
            l_Params.ServiceAccID = ConfigurationManager.AppSettings["SERVICE_ACCOUNT_ID"];
            l_Params.P12keyBytes = Convert.FromBase64String(ConfigurationManager.AppSettings["P12KeyString"]);
            l_Params.P12Password = ConfigurationManager.AppSettings["P12Password"];
            l_Params.IsAdminCredentials = false;
            l_Params.GoogleDevAppName = ConfigurationManager.AppSettings["GoogleDevAppName"];
            l_Params.tokenPath = p_TokenPath;
            l_Params.UserId = p_Destination;
            l_Params.SourceUserID = p_Source;
            // With a temp path of Work\temp this gives Work\Serialize\<destination>.
            l_Params.SerializePath = Path.Combine(Path.GetDirectoryName(p_TempPath), "Serialize", p_Destination);
            // Applied after all defaults, so a test can clear or override any setting, as the
            // admin test does.
            if (p_Change != null)
                p_Change(l_Params);
            // Loads the plug-in by file path and factory name, passing the parameters as the
            // single argument; a null result passes through the cast, which the unknown-account
            // test relies on.
            return (ImailBoxWriter2)new TORTEZA.WriterManager.WriterManager().GetWriter(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GDrive.Writer.dll"), "GooglDriveWriterFactory", new object[] { l_Params });
        }

        private static Folder NewFolder(string p_Source, string p_Id, Folder p_Parent, string p_Path)
        {
            Folder l_Folder = new Folder();
            l_Folder.m_objFolderID = new FolderID("reader", p_Source, p_Id);
            l_Folder.m_folderPath = p_Path;
            // The name is the text after the last backslash; for the root there is none,
            // LastIndexOf returns -1 and the whole path becomes the name.
            l_Folder.m_strFolderName = p_Path.Substring(p_Path.LastIndexOf('\\') + 1);
            // Only non-root folders get a parent id and Propertydata, the latter with a "src-" id
            // and StandIn's folder MIME type.
            if (p_Parent != null)
            {
                l_Folder.m_parentFolderID = p_Parent.m_objFolderID.m_strUniqueFolderID;
                l_Folder.Propertydata = new PropertyData { Id = "src-" + p_Id, Title = l_Folder.m_strFolderName, MimeType = StandIn.FolderMimeType };
            }
            return l_Folder;
        }

        private static DocumentItem NewDocument(Folder p_Folder, string p_Name)
        {
            DocumentItem l_Doc = new DocumentItem();
            // A new unique id per document, sharing its folder's FolderID.
            l_Doc.Doc_ID = new DocumentID { m_strUniqueGenericID = Guid.NewGuid().ToString("N"), m_objFolderID = p_Folder.m_objFolderID };
            l_Doc.FileName = p_Name;
            l_Doc.FolderPath = p_Folder.m_folderPath;
            l_Doc.FilePath = p_Folder.m_folderPath + "\\" + p_Name;
            // This Id is copied by Split into every chunk's FileID and is one of the ids the skip
            // test expects in the mapping files.
            l_Doc.Propertydata = new PropertyData { Id = "src-" + Guid.NewGuid().ToString("N"), Title = p_Name, MimeType = "application/octet-stream" };
            return l_Doc;
        }

        /// <summary>The chunks a reader raises for a document (see PROJECT.md, DocumentChunk).</summary>
        private static List<DocumentChunk> Split(DocumentItem p_Doc, byte[] p_Content)
        {
            List<DocumentChunk> l_Chunks = new List<DocumentChunk>();
            // For 196508 bytes the starts are 0, 65536 and 131072 with indexes 0 to 2; the last
            // chunk is 65436 bytes, ends at offset 196507 and alone has IsEOF set. Empty content
            // gives no chunks.
            for (int l_Start = 0, l_Index = 0; l_Start < p_Content.Length; l_Start += ChunkSize, l_Index++)
            {
                int l_Length = Math.Min(ChunkSize, p_Content.Length - l_Start);
                byte[] l_Data = new byte[l_Length];
                Array.Copy(p_Content, l_Start, l_Data, 0, l_Length);
                l_Chunks.Add(new DocumentChunk
                {
                    FileData = l_Data, StartOffset = l_Start, EndOffset = l_Start + l_Length - 1, ChunkIndex = l_Index,
                    IsEOF = l_Start + l_Length == p_Content.Length, FileID = p_Doc.Propertydata.Id, DocumentID = p_Doc.Doc_ID, SourcePath = p_Doc.FilePath
                });
            }
            return l_Chunks;
        }

        private static bool Wait(Func<bool> p_Done, int p_Seconds = 60)
        {
            // Polls every 100 ms until the deadline, then checks once more so a condition that
            // became true at the end still counts; a timeout returns false and the caller's Assert
            // fails.
            DateTime l_End = DateTime.Now.AddSeconds(p_Seconds);
            while (!p_Done() && DateTime.Now < l_End)
                Thread.Sleep(100);
            return p_Done();
        }

        /// <summary>The source ids recorded in the destination's app-data mapping files.</summary>
        private static string MappingText(Run p_Run)
        {
            // Lists files in the destination's appDataFolder space, downloads each one as ASCII
            // and joins them with newlines, so callers search the result for ids as substrings.
            Google.Apis.Drive.v2.DriveService l_Drive = StandIn.Drive(p_Run.Destination, p_Run.TokenPath);
            Google.Apis.Drive.v2.FilesResource.ListRequest l_Request = l_Drive.Files.List();
            l_Request.Spaces = "appDataFolder";
            return string.Join("\n", l_Request.Execute().Items.Select(f => Encoding.ASCII.GetString(l_Drive.HttpClient.GetByteArrayAsync(f.DownloadUrl).Result)));
        }

        /// <summary>A source tree: the root, a subfolder with a file of three chunks, and a one-chunk file in the root.</summary>
        private class Tree
        {
            public readonly Folder Root;
            public readonly Folder Sub;
            public readonly DocumentItem BigDoc;
            public readonly DocumentItem SmallDoc;
            public readonly byte[] Big = StandIn.Bytes(3 * ChunkSize - 100, 1);
            public readonly byte[] Small = StandIn.Bytes(1000, 2);

            public Tree(Run p_Run)
            {
                Root = p_Run.Root();
                Sub = p_Run.Sub(Root, "Reports");
                BigDoc = NewDocument(Sub, "data.bin");
                SmallDoc = NewDocument(Root, "note.txt");
            }

            public void Migrate(Run p_Run)
            {
                // Migrate is reused by the skip test with the same Tree, so exactly the same ids
                // are sent to the second writer.
                Assert.True(p_Run.Writer.AddFolder(Root));
                Assert.True(p_Run.Writer.AddFolder(Sub));
                p_Run.Send(Sub, BigDoc, Big);
                p_Run.Send(Root, SmallDoc, Small);
            }
        }

        [Fact]
        public void FolderAndFilesArriveByteForByte()
        {
            Run l_Run = new Run();
            l_Run.Start();
            Tree l_Tree = new Tree(l_Run);
            l_Tree.Migrate(l_Run);

            // Two exports and four chunk events: three for data.bin and one for note.txt.
            Assert.True(Wait(() => l_Run.Exported.Count == 2 && l_Run.Chunks() == 4));
            l_Run.Writer.StopMailboxWriter();

            Assert.Equal(new[] { l_Run.Source + "\\Reports\\data.bin", l_Run.Source + "\\note.txt" }, l_Run.Exported.OrderBy(p => p, StringComparer.Ordinal));
            Assert.All(l_Run.ChunkResults, Assert.True);
            Dictionary<string, byte[]> l_Drive = l_Run.Drive();
            // Drive keys use forward slashes while writer paths use backslashes, and folders
            // appear as keys alongside the files.
            Assert.Equal(new[] { l_Run.Source, l_Run.Source + "/Reports", l_Run.Source + "/Reports/data.bin", l_Run.Source + "/note.txt" },
                l_Drive.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal(l_Tree.Big, l_Drive[l_Run.Source + "/Reports/data.bin"]);
            Assert.Equal(l_Tree.Small, l_Drive[l_Run.Source + "/note.txt"]);
        }

        [Fact]
        public void SecondWriterForSamePairSkipsWhatIsThere()
        {
            Run l_Run = new Run();
            l_Run.Start();
            Tree l_Tree = new Tree(l_Run);
            l_Tree.Migrate(l_Run);
            Assert.True(Wait(() => l_Run.Exported.Count == 2 && l_Run.Chunks() == 4));
            l_Run.Writer.StopMailboxWriter();
            // The subfolder is matched by its unique folder id, not by its "src-" Propertydata id,
            // while documents are matched by their Propertydata ids.
            string[] l_Ids = { RootId, l_Tree.Sub.m_objFolderID.m_strUniqueFolderID, l_Tree.BigDoc.Propertydata.Id, l_Tree.SmallDoc.Propertydata.Id };
            // the mapping files are written in the background; the next writer reads them at its start
            Assert.True(Wait(() => l_Ids.All(MappingText(l_Run).Contains)));

            Run l_Second = new Run(l_Run);
            l_Second.Start();
            // The key is a fixed prefix plus source and destination joined by underscores; the
            // first column of each row holds one migrated id.
            DataTable l_Migrated = l_Second.Writer.GetMigratedIDCollection("PrinoVex_" + l_Run.Source + "_" + l_Run.Destination);
            Assert.Equal(l_Ids.OrderBy(i => i), l_Migrated.Rows.Cast<DataRow>().Select(r => (string)r[0]).OrderBy(i => i));
            l_Tree.Migrate(l_Second);
            // Only chunk events are awaited, since no export is expected.
            Assert.True(Wait(() => l_Second.Chunks() == 4));
            l_Second.Writer.StopMailboxWriter();

            Assert.Empty(l_Second.Exported);
            // Every chunk reports false and nothing is exported, and the drive still has four
            // entries, so nothing was uploaded twice.
            Assert.All(l_Second.ChunkResults, Assert.False);
            Assert.Equal(4, l_Run.Drive().Count);
        }

        [Fact]
        public void StopSerializeDeserializeResumeCompletesHalfSentFile()
        {
            Run l_Run = new Run();
            l_Run.Start();
            // Exactly three full chunks, the third marked EOF.
            byte[] l_Big = StandIn.Bytes(3 * ChunkSize, 5);
            Folder l_Root = l_Run.Root();
            Assert.True(l_Run.Writer.AddFolder(l_Root));
            DocumentItem l_Doc = NewDocument(l_Root, "half.bin");
            Assert.True(l_Run.Writer.AddItem(l_Root, new CreateParams { objGenericMsgItem = l_Doc, DestinationFolderPath = l_Doc.FolderPath }));
            List<DocumentChunk> l_Chunks = Split(l_Doc, l_Big);

            l_Run.Writer.AppendChunk(null, l_Chunks[0]);
            // Waits until chunk 0 has reported, so it was handled before the stop.
            Assert.True(Wait(() => l_Run.Chunks() == 1));
            Assert.True(l_Run.Writer.StopMailboxWriter());
            Thread.Sleep(500); // the upload thread sees the stop flag and ends; a chunk appended now waits in the queue
            l_Run.Writer.AppendChunk(null, l_Chunks[1]);
            // Serialize takes a file path, so its folder is created first.
            string l_SavePath = Path.Combine(l_Run.Work, "Serialize", l_Run.Destination + ".dat");
            Directory.CreateDirectory(Path.GetDirectoryName(l_SavePath));
            l_Run.Writer.Serialize(l_SavePath);
            // the saved state holds the chunk waiting in the queue (the 13th of the 15 values the writer saves)
            using (FileStream l_File = File.OpenRead(l_SavePath))
            {
                BinaryFormatter l_Formatter = new BinaryFormatter();
                // The values are read one after another from the same stream; index 12 is a Queue
                // whose head must be chunk 1.
                object[] l_Saved = Enumerable.Range(0, 15).Select(i => l_Formatter.Deserialize(l_File)).ToArray();
                Assert.Equal(1, ((DocumentChunk)((System.Collections.Queue)l_Saved[12]).Peek()).ChunkIndex);
            }
            // The file entry exists but still holds no bytes, although chunk 0 has reported.
            Assert.Empty(l_Run.Drive()[l_Run.Source + "/half.bin"]);

            // a connectivity check failed once while paused: the writer recorded a network error
            FieldInfo l_Error = l_Run.Writer.GetType().GetField("m_LastErrorCode", BindingFlags.NonPublic | BindingFlags.Instance);
            l_Error.SetValue(l_Run.Writer, Enum.Parse(l_Error.FieldType, "NetworkNotAvaliable"));
            Assert.True(l_Run.Writer.Deserialize(l_SavePath));
            // Chunk 2 is appended only after Resume; the final byte comparison shows the restored
            // chunk 1 and then chunk 2 were written after chunk 0.
            l_Run.Writer.Resume();
            l_Run.Writer.AppendChunk(null, l_Chunks[2]);
            // Three chunk events in all: chunk 0 before the stop, chunks 1 and 2 after resuming.
            Assert.True(Wait(() => l_Run.Exported.Count == 1 && l_Run.Chunks() == 3));
            l_Run.Writer.StopMailboxWriter();

            Assert.All(l_Run.ChunkResults, Assert.True);
            Assert.Equal(l_Big, l_Run.Drive()[l_Run.Source + "/half.bin"]);
        }

        [Fact]
        public void QuotaTooSmallRaisesDriveFull()
        {
            Run l_Run = new Run();
            // The quota is set before Start and is smaller than one chunk.
            StandIn.SetQuota(l_Run.Destination, 1024);
            l_Run.Start();
            Folder l_Root = l_Run.Root();
            Assert.True(l_Run.Writer.AddFolder(l_Root));
            l_Run.Send(l_Root, NewDocument(l_Root, "too-big.bin"), StandIn.Bytes(2 * ChunkSize, 6));

            // Both chunks still raise the chunk event, each with false.
            Assert.True(Wait(() => l_Run.DriveFull > 0 && l_Run.Chunks() == 2));
            l_Run.Writer.StopMailboxWriter();
            Assert.All(l_Run.ChunkResults, Assert.False);
            Assert.Empty(l_Run.Exported);
        }

        [Fact]
        public void AdminSignInTakesDefaultsForSettingsLeftEmpty()
        {
            Run l_Run = new Run();
            // Admin sign-in with no token path and three settings cleared; the test only requires
            // that a writer is returned.
            ImailBoxWriter2 l_Writer = Create(l_Run.Destination, l_Run.Source, null, Path.Combine(l_Run.Work, "temp"),
                p => { p.IsAdminCredentials = true; p.ServiceAccID = null; p.P12Password = null; p.GoogleDevAppName = null; });
            Assert.NotNull(l_Writer);
            l_Writer.StopMailboxWriter();
        }

        [Fact]
        public void SignInToUnknownAccountGivesNoWriter()
        {
            // A unique address never created through NewAccount and never signed in, so Create is
            // expected to return null.
            string l_Unknown = "nobody-" + Guid.NewGuid().ToString("N") + "@standin.test";
            string l_Work = Path.Combine(Path.GetTempPath(), "writer-tests", Guid.NewGuid().ToString("N"));
            Assert.Null(Create(l_Unknown, StandIn.NewAccount("wsrc"), Path.Combine(l_Work, "tokens"), Path.Combine(l_Work, "temp")));
        }
    }
}
