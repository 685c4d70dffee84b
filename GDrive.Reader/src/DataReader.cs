/*
 * Reads one user's Google Drive through the Drive v2 API and raises what it finds as events.
 * ReadDrive signs in with GetService, then walks the folder tree from the root through ReadFolder.
 * That walk raises folders with AddFolder and passes files through the filters in AddDocument.
 * Only after the whole list is built does ReadDocument raise each document and its content, in
 * ranged chunks fetched by ReadContent. Progress is kept in m_FolderCollection, m_ReadFileIDs,
 * m_ListedFileIDs, m_LastOutput and m_DocumentCount, and is changed under m_StateLock together
 * with the events. StopProcess and SerializeReader therefore meet a consistent point, and
 * DeserializeReader followed by Resume continues from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Formatters.Binary;
using Google.Apis.Drive.v2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace GDrive.Reader
{
    /// <summary>
    /// Reads one signed-in user's drive for GoogleDriveReader: raises its folders, its documents
    /// and each document's content in chunks, and keeps where it got to so that a stopped reading
    /// can be saved, loaded and resumed.
    /// </summary>
    internal class DataReader : GServiceEngine
    {
        #region delegates and events
        /// <summary>
        /// Handlers run on the reading thread, inside m_StateLock for folders, documents and
        /// chunks, so a slow handler holds up StopProcess and SerializeReader.
        /// </summary>
        internal delegate void OnDocumentFound(DocumentItem p_DocItem);
        internal delegate void OnDocumentChunk(DocumentChunk p_DocChunk);
        internal delegate void OnFolderFound(Folder p_Folder);
        internal delegate void Percentage(int p_Percentage);
        internal delegate void OnSetLastErrorCode(LastErrorCode p_LastErrorCode);
        internal delegate void OnNetworkFailure();
        internal delegate void OnDeserialize(object p_Params);
        internal delegate void OnMailBoxCompletion(ClsMailboxCompletion p_Obj);

        /// <summary>
        /// Each event is checked for null before it is raised, so any of them may be left without a
        /// handler.
        /// </summary>
        internal event OnDocumentFound eveDocumentFound;
        internal event OnDocumentChunk eveOnDocChunk;
        internal event OnFolderFound eveOnFolderFound;
        internal event Percentage evePercentage;
        internal event OnSetLastErrorCode eveLastErrorCode;
        internal event OnNetworkFailure eveNetConnection;
        internal event OnDeserialize eveOnDeserialize;
        internal event OnMailBoxCompletion eveMailboxCompletion;
        #endregion

        #region variables
        /// <summary>Size of a content chunk: a multiple of 256 KB, as resumable uploads take it.</summary>
        private const int ChunkSize = 1024 * 1024;
        /// <summary>
        /// MIME type the Drive API gives folders; it is how listings tell a folder from a document.
        /// </summary>
        private const string FolderMimeType = "application/vnd.google-apps.folder";
        /// <summary>Google-native types, read through their export link as this Office type and extension.</summary>
        private static readonly Dictionary<string, string[]> m_ExportTypes = new Dictionary<string, string[]>
        {
            { "application/vnd.google-apps.document", new string[] { "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "docx" } },
            { "application/vnd.google-apps.spreadsheet", new string[] { "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx" } },
            { "application/vnd.google-apps.presentation", new string[] { "application/vnd.openxmlformats-officedocument.presentationml.presentation", "pptx" } }
        };

        /// <summary>
        /// Class name written into each log line by ObjLogger.
        /// </summary>
        private string ClassName = "DataReader";
        /// <summary>
        /// Guards setting the stop flag, raising folder, document and chunk events, updating
        /// m_LastOutput, m_ReadFileIDs and m_FolderCollection, and saving or loading the state.
        /// </summary>
        private object m_StateLock = new object();
        /// <summary>
        /// Volatile so the reading loops see a stop set on another thread without the lock; the
        /// flag is checked again under the lock before anything is raised.
        /// </summary>
        private volatile bool m_StopProcess = false;
        /// <summary>
        /// Receives the user and the metadata and permission flags at the start of each ReadDrive,
        /// so values loaded by DeserializeReader take effect.
        /// </summary>
        private FileMetadataEngine m_MetadataEngine = new FileMetadataEngine();

        /// <summary>
        /// Key of the root folder in m_FolderCollection; it must be present before reading, or
        /// ReadDrive fails with LastErrorCode.Other.
        /// </summary>
        internal string m_strRootFolderId = null;
        /// <summary>
        /// Within this class it is only saved and restored with the rest of the state.
        /// </summary>
        internal string m_UniqueParentID = null;
        /// <summary>The folders raised so far, by Google folder id; the root is under 000_000_000_000.</summary>
        internal Dictionary<string, CustomFolder> m_FolderCollection = new Dictionary<string, CustomFolder>();
        /// <summary>
        /// First part of each FolderID that AddFolder builds.
        /// </summary>
        internal Guid m_ReaderGUID;
        /// <summary>
        /// Its mailbox id is the second part of each FolderID that AddFolder builds, so it must be
        /// set before folders are raised.
        /// </summary>
        internal Mailbox m_MailboxObj = null;
        internal string m_UserID = null;
        /// <summary>
        /// Last code passed to SetLastErrorCode.
        /// </summary>
        internal LastErrorCode m_LastErrorCode = LastErrorCode.Other;

        /// <summary>Ids of the files read to their last chunk.</summary>
        private List<string> m_ReadFileIDs = new List<string>();
        /// <summary>Ids of the documents the first complete listing found: a resumed reading keeps to them.</summary>
        private List<string> m_ListedFileIDs = null;
        /// <summary>The last chunk raised (without its data) or, before the first, the document just raised.</summary>
        private OutputData m_LastOutput = null;
        /// <summary>
        /// Documents raised so far. Resume does not reset it, so the demo limit counts across
        /// stopped and resumed readings.
        /// </summary>
        private int m_DocumentCount = 0;

        internal DownloadParams m_ObjDownloadParams = null;
        /// <summary>
        /// With m_DemoVersion, the most documents raised; 0 means the first document already ends
        /// the reading.
        /// </summary>
        internal int m_DemoSizeLimit = 0;
        internal string m_Domainname = null;
        internal List<string> m_IncludeFolderList = null;
        internal bool m_IsIncludeFolder = false;
        internal Mode m_ScanMode;
        internal ScanType m_ScanType;
        internal bool m_ReadMetaData = false;
        internal bool m_ReadPermissions = false;
        internal bool m_IsTrashedItems = false;
        /// <summary>
        /// When true, only files whose ModifiedDate lies between m_FromDT and m_ToDT, both ends
        /// included, are read.
        /// </summary>
        internal bool m_IsDatefilter = false;
        internal DateTime m_FromDT;
        internal DateTime m_ToDT;
        internal string m_TokenPath = null;
        /// <summary>
        /// Drops the owner condition from folder queries and adds the files shared with the user to
        /// the root folder.
        /// </summary>
        internal bool m_SharedFiles = false;
        /// <summary>
        /// When false no folder is raised and every document lands in the root folder.
        /// </summary>
        internal bool m_FolderHierarchy = false;
        /// <summary>
        /// Defaults to true, so the demo limit applies unless the host turns it off.
        /// </summary>
        internal bool m_DemoVersion = true;
        /// <summary>
        /// Rows whose SourceID column equals a file id keep that file out of the reading.
        /// </summary>
        internal DataTable m_MigratedIDTable = null;
        internal bool m_IsIncremental = false;
        internal bool m_IsAdminAccount = false;
        /// <summary>
        /// Service account details for the admin flow; they are saved with the state so a resumed
        /// reading can sign in again.
        /// </summary>
        internal string m_ServiceEmailAccount = null;
        internal byte[] m_P12Key = null;
        internal string m_P12Password = null;
        /// <summary>
        /// Extensions compared with or without a leading dot and in any case; an empty include list
        /// lets every type through.
        /// </summary>
        internal List<string> m_IncludeFileTypeList = null;
        internal List<string> m_ExcludeFileTypeList = null;
        /// <summary>
        /// Inclusive byte range that FetchFileChunk reads.
        /// </summary>
        internal long m_FromOffset = 0;
        internal long m_ToOffset = 0;
        #endregion

        #region reading
        /// <summary>
        /// Reads the user's drive from the start; returns when done, stopped or disconnected.
        /// </summary>
        internal void StartDataReading(string p_UserID)
        {
            // A fresh reading forgets the files read and the recorded listing. m_FolderCollection
            // is kept, so folders raised before are looked up rather than raised again.
            m_ReadFileIDs = new List<string>();
            m_ListedFileIDs = null;
            m_LastOutput = null;
            m_DocumentCount = 0;
            m_StopProcess = false;
            ReadDrive(p_UserID);
        }

        /// <summary>
        /// Goes on after the last chunk raised: folders and files already read are not raised
        /// again.
        /// </summary>
        internal void Resume(string p_UserID)
        {
            // Unlike StartDataReading, this keeps m_ReadFileIDs, m_LastOutput, m_ListedFileIDs and
            // m_DocumentCount, which are what let the reading continue where it stopped.
            m_StopProcess = false;
            ReadDrive(p_UserID);
        }

        /// <summary>
        /// May be called from another thread while ReadDrive runs; ReadDrive returns at its next
        /// check of the flag.
        /// </summary>
        internal void StopProcess()
        {
            // Taken under the lock, so no chunk is raised after this returns.
            lock (m_StateLock)
                m_StopProcess = true;
            // Set after the lock is released. A later code from the reading thread can follow it,
            // for example a failure code if the connection drops as the loop ends.
            SetLastErrorCode(LastErrorCode.DownloadingStopExplicitly);
        }

        private void ReadDrive(string p_UserID)
        {
            try
            {
                // Set first, because AddDocument and ReadProperties read it for every file.
                m_UserID = p_UserID;
                // Uses the service-account flow when m_IsAdminAccount is true, otherwise the
                // user's own sign-in.
                DriveService l_Service = GetService(p_UserID);
                if (l_Service == null)
                {
                    // No service with the network down gives NetworkNotAvaliable through
                    // NetworkFailure; with the network up it gives LoginFailed.
                    if (!NetworkFailure(LastErrorCode.NetworkNotAvaliable))
                        SetLastErrorCode(LastErrorCode.LoginFailed);
                    return;
                }
                // Copied on every reading so that flags changed or restored since the last one are
                // used.
                m_MetadataEngine.m_UserID = p_UserID;
                m_MetadataEngine.m_IsAdminAccount = m_IsAdminAccount;
                m_MetadataEngine.m_ReadMetaData = m_ReadMetaData;
                m_MetadataEngine.m_ReadPermissions = m_ReadPermissions;

                // Every document of the tree is listed before any content is read, so the
                // percentage has a fixed total.
                List<ThreadData> l_Documents = new List<ThreadData>();
                // The indexer throws KeyNotFoundException when the root is missing; the catch
                // below logs it.
                CustomFolder l_Root = m_FolderCollection[m_strRootFolderId];
                // "root" is the Drive API alias for the user's top folder.
                ReadFolder(l_Service, "root", l_Root, l_Documents);
                if (m_SharedFiles)
                {
                    // Files shared with the user have no folder in the user's drive: they land in
                    // the root folder.
                    foreach (Google.Apis.Drive.v2.Data.File l_File in ListFiles(l_Service, "sharedWithMe" + TrashedQuery()))
                        if (l_File.MimeType != FolderMimeType)
                            AddDocument(l_File, l_Root, l_Documents);
                }
                // Files that came into the drive since (such as the destination's copies shared
                // back with the user by the permission migration) are not read.
                if (m_ListedFileIDs != null)
                    l_Documents.RemoveAll(d => !m_ListedFileIDs.Contains(d.documentFile.Id));
                else if (!m_StopProcess)
                    m_ListedFileIDs = l_Documents.ConvertAll(d => d.documentFile.Id);
                // By here m_ListedFileIDs holds the first complete listing. A walk cut short by
                // StopProcess is never recorded, because the flag is checked before the listing is
                // kept.
                for (int i = 0; i < l_Documents.Count; i++)
                {
                    if (m_StopProcess)
                        return;
                    ThreadData l_Data = l_Documents[i];
                    // True only for the document whose chunks were being raised when the reading
                    // stopped. Finished documents are in m_ReadFileIDs and were never listed
                    // again.
                    bool l_Partial = m_LastOutput != null && m_LastOutput.FileID == l_Data.documentFile.Id;
                    // Demo: reading ends once the limit of documents has been raised.
                    if (!l_Partial && m_DemoVersion && m_DocumentCount >= m_DemoSizeLimit)
                        break;
                    // False means stopped or disconnected. The method returns without
                    // DownloadCompleted, and m_LastOutput is kept for Resume.
                    if (!ReadDocument(l_Service, l_Data, l_Partial))
                        return;
                    // Example: with 3 documents it raises 33, 66 and 100, by integer division.
                    if (evePercentage != null)
                        evePercentage((i + 1) * 100 / l_Documents.Count);
                }
                // Also reached when the demo limit ends the loop early.
                SetLastErrorCode(LastErrorCode.DownloadCompleted);
                if (eveMailboxCompletion != null)
                    eveMailboxCompletion(new ClsMailboxCompletion() { UserName = p_UserID, Source = p_UserID });
            }
            catch (Exception Ex)
            {
                // Any failure is logged. The code is NetConnectionDisconnected when the connection
                // is gone, otherwise Other.
                CommonClass.ObjLogger.LogError(ClassName, "ReadDrive", Ex);
                if (!NetworkFailure(LastErrorCode.NetConnectionDisconnected))
                    SetLastErrorCode(LastErrorCode.Other);
            }
        }

        /// <summary>
        /// Raises the folders under the given drive folder (when the hierarchy is kept) and adds
        /// its documents to the list, each with the folder it lands in.
        /// </summary>
        private void ReadFolder(DriveService p_Service, string p_GoogleFolderID, CustomFolder p_Folder, List<ThreadData> p_Documents)
        {
            // Example: folder X, no shared files and no trashed items gives "'X' in parents and
            // 'me' in owners and trashed = false".
            string l_Query = "'" + p_GoogleFolderID + "' in parents" + (m_SharedFiles ? "" : " and 'me' in owners") + TrashedQuery();
            // All pages are fetched before the loop starts. Subfolders are walked depth first,
            // each as soon as it is met.
            foreach (Google.Apis.Drive.v2.Data.File l_File in ListFiles(p_Service, l_Query))
            {
                // Stops the walk early; ReadDrive then returns before reading any content.
                if (m_StopProcess)
                    return;
                // Without the hierarchy, the subfolder's documents are added with the current
                // folder, so all of them end up in the root.
                if (l_File.MimeType == FolderMimeType)
                    ReadFolder(p_Service, l_File.Id, m_FolderHierarchy ? AddFolder(p_Service, l_File, p_Folder) : p_Folder, p_Documents);
                else
                    AddDocument(l_File, p_Folder, p_Documents);
            }
        }

        /// <summary>
        /// Query suffix that leaves out trashed files unless m_IsTrashedItems is set.
        /// </summary>
        private string TrashedQuery()
        {
            return m_IsTrashedItems ? "" : " and trashed = false";
        }

        /// <summary>
        /// Returns every file matching the query. It follows NextPageToken until the token is null
        /// or empty, and a page with no Items adds nothing.
        /// </summary>
        private List<Google.Apis.Drive.v2.Data.File> ListFiles(DriveService p_Service, string p_Query)
        {
            List<Google.Apis.Drive.v2.Data.File> l_Files = new List<Google.Apis.Drive.v2.Data.File>();
            FilesResource.ListRequest l_Request = p_Service.Files.List();
            l_Request.Q = p_Query;
            do
            {
                Google.Apis.Drive.v2.Data.FileList l_List = l_Request.Execute();
                if (l_List.Items != null)
                    l_Files.AddRange(l_List.Items);
                l_Request.PageToken = l_List.NextPageToken;
            } while (!String.IsNullOrEmpty(l_Request.PageToken));
            return l_Files;
        }

        /// <summary>Raises a folder once, under its parent; a folder raised before is only looked up.</summary>
        private CustomFolder AddFolder(DriveService p_Service, Google.Apis.Drive.v2.Data.File p_File, CustomFolder p_Parent)
        {
            CustomFolder l_Folder;
            // Folders are keyed by Google id, so a folder met again is raised only once, whether
            // later in the walk or in a resumed or restarted reading.
            if (m_FolderCollection.TryGetValue(p_File.Id, out l_Folder))
                return l_Folder;
            Folder l_SysFolder = new Folder();
            // The id joins the reader GUID, the mailbox id and a new GUID, so a folder gets a new
            // id only when it is raised.
            l_SysFolder.m_objFolderID = new FolderID(m_ReaderGUID.ToString(), m_MailboxObj.m_objMailboxID.m_strMailboxID, Guid.NewGuid().ToString());
            l_SysFolder.m_strFolderName = p_File.Title;
            // Example: a parent path "Root" and the title "Docs" give "Root\Docs".
            l_SysFolder.m_folderPath = p_Parent.SysFolder.m_folderPath + "\\" + p_File.Title;
            l_SysFolder.m_parentFolderID = p_Parent.SysFolder.m_objFolderID.m_strUniqueFolderID;
            l_SysFolder.Propertydata = ReadProperties(p_File);
            l_Folder = new CustomFolder();
            l_Folder.SysFolder = l_SysFolder;
            l_Folder.GoogleFileID = p_File.Id;
            // Added and raised under one lock, so SerializeReader never saves a folder that was
            // not raised, or the reverse.
            lock (m_StateLock)
            {
                m_FolderCollection.Add(p_File.Id, l_Folder);
                if (eveOnFolderFound != null)
                    eveOnFolderFound(l_SysFolder);
            }
            return l_Folder;
        }

        private PropertyData ReadProperties(Google.Apis.Drive.v2.Data.File p_File)
        {
            // The metadata engine takes the base engine by ref, and this cannot be passed by ref,
            // so it goes through a local.
            GServiceEngine l_Engine = this;
            return m_MetadataEngine.ReadFileProperties(p_File, m_UserID, ref l_Engine);
        }

        /// <summary>
        /// Adds a file to the documents to read unless it was read already or the scan options
        /// leave it out.
        /// </summary>
        private void AddDocument(Google.Apis.Drive.v2.Data.File p_File, CustomFolder p_Folder, List<ThreadData> p_Documents)
        {
            // Skips files finished in an earlier run and files already listed in this one. A file
            // in several folders, or also shared, lands in the first folder the walk reaches.
            if (m_ReadFileIDs.Contains(p_File.Id) || p_Documents.Exists(d => d.documentFile.Id == p_File.Id))
                return;
            // Incremental reading: every row is scanned for each file, and a match leaves the file
            // out.
            if (m_MigratedIDTable != null)
                foreach (DataRow l_Row in m_MigratedIDTable.Rows)
                    if (p_File.Id.Equals(l_Row["SourceID"] as string))
                        return;
            // With the date filter on, a file without ModifiedDate is always left out.
            if (m_IsDatefilter && (p_File.ModifiedDate == null || p_File.ModifiedDate < m_FromDT || p_File.ModifiedDate > m_ToDT))
                return;
            ThreadData l_Data = new ThreadData();
            l_Data.documentFile = p_File;
            l_Data.userID = m_UserID;
            l_Data.folderID = p_Folder.SysFolder.m_objFolderID;
            l_Data.folderpath = p_Folder.SysFolder.m_folderPath;
            string l_Extension;
            // Also gives the extension that the type lists are checked against; a file with
            // nowhere to read its content from is left out.
            if (!SetDownload(ref l_Data, out l_Extension))
                return;
            // The include list applies only when it has entries; the exclude list applies whenever
            // it is set.
            if (m_IncludeFileTypeList != null && m_IncludeFileTypeList.Count > 0 && !HasType(m_IncludeFileTypeList, l_Extension))
                return;
            if (m_ExcludeFileTypeList != null && HasType(m_ExcludeFileTypeList, l_Extension))
                return;
            p_Documents.Add(l_Data);
        }

        /// <summary>
        /// Where and as what the file's content is read: its download link, or for a Google-native
        /// document its export link as the Office type. False for a file with no content to read.
        /// </summary>
        private bool SetDownload(ref ThreadData p_Data, out string p_Extension)
        {
            Google.Apis.Drive.v2.Data.File l_File = p_Data.documentFile;
            string[] l_ExportType;
            // Native documents in the table are read as their Office export. Any other type uses
            // DownloadUrl, and when that is null the file is skipped.
            if (m_ExportTypes.TryGetValue(l_File.MimeType, out l_ExportType))
            {
                p_Extension = l_ExportType[1];
                p_Data.mimetype = l_ExportType[0];
                // Export size is unknown until the first answer; ReadContent fills it in.
                p_Data.filesize = null;
                p_Data.docDownloadURL = l_File.ExportLinks == null || !l_File.ExportLinks.ContainsKey(l_ExportType[0]) ? null : l_File.ExportLinks[l_ExportType[0]];
            }
            else
            {
                // FileExtension has no dot, while Path.GetExtension returns one such as ".pdf";
                // HasType trims dots on both sides, so either form matches.
                p_Extension = l_File.FileExtension ?? Path.GetExtension(l_File.Title ?? "");
                p_Data.mimetype = l_File.MimeType;
                p_Data.filesize = l_File.FileSize;
                p_Data.docDownloadURL = l_File.DownloadUrl;
            }
            return p_Data.docDownloadURL != null;
        }

        private static bool HasType(List<string> p_Types, string p_Extension)
        {
            // Example: a list entry ".PDF" matches the extension "pdf"; null entries are skipped.
            foreach (string l_Type in p_Types)
                if (l_Type != null && l_Type.TrimStart('.').Equals(p_Extension.TrimStart('.'), StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Raises the document (unless it is the partly read one being resumed) and then its
        /// content chunk by chunk. False when reading must end: stopped or disconnected.
        /// </summary>
        private bool ReadDocument(DriveService p_Service, ThreadData p_Data, bool p_Partial)
        {
            Google.Apis.Drive.v2.Data.File l_File = p_Data.documentFile;
            // A resumed partial document was raised and counted before the stop, so it is not
            // raised again.
            if (!p_Partial)
            {
                DocumentItem l_Item = new DocumentItem();
                l_Item.Doc_ID = new DocumentID();
                l_Item.Doc_ID.m_strUniqueGenericID = Guid.NewGuid().ToString();
                l_Item.Doc_ID.m_objFolderID = p_Data.folderID;
                l_Item.FileName = l_File.Title;
                l_Item.FolderPath = p_Data.folderpath;
                l_Item.FilePath = p_Data.folderpath + "\\" + l_File.Title;
                l_Item.Propertydata = ReadProperties(l_File);
                OutputData l_Start = new OutputData();
                l_Start.FileID = l_File.Id;
                l_Start.DocumentID = l_Item.Doc_ID;
                l_Start.FolderID = p_Data.folderID;
                l_Start.Source = l_Item.FilePath;
                l_Start.FileSize = p_Data.filesize;
                // Both -1 so that the first chunk computes position 0 and range start 0.
                l_Start.position = -1;
                l_Start.rangeTo = -1;
                // Under the lock, so nothing is raised after StopProcess returns, and a saved
                // state never falls between raising the item and recording it.
                lock (m_StateLock)
                {
                    if (m_StopProcess)
                        return false;
                    if (eveDocumentFound != null)
                        eveDocumentFound(l_Item);
                    m_LastOutput = l_Start;
                    m_DocumentCount++;
                }
            }
            // Each pass continues from m_LastOutput. With ChunkSize 1048576 the ranges are
            // 0-1048575, then 1048576-2097151, and so on.
            while (true)
            {
                OutputData l_Output = new OutputData();
                l_Output.FileID = l_File.Id;
                // Taken from m_LastOutput, so after a resume the chunks continue under the saved
                // DocumentID and path.
                l_Output.DocumentID = m_LastOutput.DocumentID;
                l_Output.FolderID = m_LastOutput.FolderID;
                l_Output.Source = m_LastOutput.Source;
                l_Output.position = m_LastOutput.position + 1;
                p_Data.rangeFrom = m_LastOutput.rangeTo + 1;
                p_Data.rangeTo = p_Data.rangeFrom + ChunkSize - 1;
                try
                {
                    l_Output.Data = ReadContent(p_Service, ref p_Data);
                }
                catch (Exception Ex)
                {
                    // The file is not added to m_ReadFileIDs; the next document is then read as a
                    // new one, because its id differs from m_LastOutput's.
                    CommonClass.ObjLogger.LogError(ClassName, "ReadDocument", Ex);
                    // A file that cannot be read while the connection holds is left out.
                    return !NetworkFailure(LastErrorCode.NetConnectionDisconnected);
                }
                l_Output.rangeFrom = p_Data.rangeFrom;
                // Uses the bytes actually received. Example: 524288 bytes from 2097152 give
                // rangeTo 2621439; an empty answer gives rangeFrom - 1.
                l_Output.rangeTo = p_Data.rangeFrom + l_Output.Data.Length - 1;
                l_Output.FileSize = p_Data.filesize;
                DocumentChunk l_Chunk = NewChunk(l_Output);
                lock (m_StateLock)
                {
                    if (m_StopProcess)
                        return false;
                    if (eveOnDocChunk != null)
                        eveOnDocChunk(l_Chunk);
                    // Content is dropped before it is kept as the position, so m_LastOutput and
                    // the saved state hold no file data.
                    l_Output.Data = null;
                    m_LastOutput = l_Output;
                    // Example: a 2621440-byte file ends with its third chunk, because 2621439 + 1
                    // reaches the size.
                    if (l_Chunk.IsEOF)
                    {
                        m_ReadFileIDs.Add(l_File.Id);
                        return true;
                    }
                }
            }
        }

        private DocumentChunk NewChunk(OutputData p_Output)
        {
            DocumentChunk l_Chunk = new DocumentChunk();
            l_Chunk.FileData = p_Output.Data;
            l_Chunk.StartOffset = p_Output.rangeFrom;
            l_Chunk.EndOffset = p_Output.rangeTo;
            l_Chunk.ChunkIndex = p_Output.position;
            // Example: an empty file gives rangeTo -1 and size 0, so -1 + 1 >= 0 marks its only
            // chunk as the end.
            l_Chunk.IsEOF = p_Output.rangeTo + 1 >= p_Output.FileSize;
            l_Chunk.FileID = p_Output.FileID;
            l_Chunk.DocumentID = p_Output.DocumentID;
            l_Chunk.SourcePath = p_Output.Source;
            return l_Chunk;
        }

        /// <summary>
        /// The bytes rangeFrom to rangeTo of the file (fewer at its end); sets filesize when the
        /// answer tells it. An answer with the whole content (an export) is cut to the range.
        /// </summary>
        private byte[] ReadContent(DriveService p_Service, ref ThreadData p_Data)
        {
            // A size known to be zero is not requested; the caller's range arithmetic then marks
            // the chunk as the end.
            if (p_Data.filesize == 0)
                return new byte[0];
            using (HttpRequestMessage l_Request = new HttpRequestMessage(HttpMethod.Get, p_Data.docDownloadURL))
            {
                // Range header bounds are inclusive, as the chunk ranges are.
                l_Request.Headers.Range = new RangeHeaderValue(p_Data.rangeFrom, p_Data.rangeTo);
                // Blocks on the asynchronous send, using the service's authorised HttpClient.
                using (HttpResponseMessage l_Response = p_Service.HttpClient.SendAsync(l_Request).Result)
                {
                    // No range can be satisfied from empty content (an empty export).
                    if (l_Response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable && p_Data.rangeFrom == 0)
                    {
                        // Recording the size as zero makes this empty chunk the end of the file.
                        p_Data.filesize = 0;
                        return new byte[0];
                    }
                    // Any other error status throws here; ReadDocument and FetchFileChunk catch
                    // it.
                    l_Response.EnsureSuccessStatusCode();
                    byte[] l_Body = l_Response.Content.ReadAsByteArrayAsync().Result;
                    if (l_Response.StatusCode == HttpStatusCode.PartialContent)
                    {
                        // Example: "bytes 0-1048575/2621440" sets the size to 2621440; an answer
                        // without a total keeps the earlier size.
                        if (l_Response.Content.Headers.ContentRange != null && l_Response.Content.Headers.ContentRange.Length != null)
                            p_Data.filesize = l_Response.Content.Headers.ContentRange.Length;
                        return l_Body;
                    }
                    // A full answer, such as an export, gives the size directly. Each chunk
                    // fetches the whole body again and keeps only its range.
                    p_Data.filesize = l_Body.Length;
                    // Example: a 1500000-byte body with range 1048576-2097151 gives min(2097152,
                    // 1500000) - 1048576 = 451424 bytes. A range past the end gives 0.
                    long l_Count = Math.Max(0, Math.Min(p_Data.rangeTo + 1, l_Body.Length) - p_Data.rangeFrom);
                    byte[] l_Data = new byte[l_Count];
                    Array.Copy(l_Body, p_Data.rangeFrom, l_Data, 0, l_Count);
                    return l_Data;
                }
            }
        }

        /// <summary>Raises the bytes m_FromOffset to m_ToOffset of a file as one chunk.</summary>
        internal void FetchFileChunk(string p_DocId, string p_UserID)
        {
            // Reads one chunk on its own. It neither reads nor changes the reading's progress
            // state, and it raises the chunk without the lock or a stop check.
            try
            {
                DriveService l_Service = GetService(p_UserID);
                if (l_Service == null)
                    return;
                ThreadData l_Data = new ThreadData();
                l_Data.documentFile = l_Service.Files.Get(p_DocId).Execute();
                string l_Extension;
                if (!SetDownload(ref l_Data, out l_Extension))
                    return;
                // Inclusive bounds, like a chunk range; the size comes from the answer.
                l_Data.rangeFrom = m_FromOffset;
                l_Data.rangeTo = m_ToOffset;
                OutputData l_Output = new OutputData();
                l_Output.FileID = p_DocId;
                l_Output.Data = ReadContent(l_Service, ref l_Data);
                l_Output.rangeFrom = m_FromOffset;
                l_Output.rangeTo = m_FromOffset + l_Output.Data.Length - 1;
                // Example: offset 3145728 divided by 1048576 gives chunk index 3.
                l_Output.position = (int)(m_FromOffset / ChunkSize);
                l_Output.FileSize = l_Data.filesize;
                if (eveOnDocChunk != null)
                    eveOnDocChunk(NewChunk(l_Output));
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "FetchFileChunk", Ex);
                // With the connection up, the failure is only logged and no chunk is raised.
                NetworkFailure(LastErrorCode.NetConnectionDisconnected);
            }
        }

        /// <summary>
        /// Returns null when no service could be created; callers treat that as a failed sign-in or
        /// a lost network.
        /// </summary>
        private DriveService GetService(string p_UserID)
        {
            DriveService l_Service = null;
            if (m_IsAdminAccount)
                GetDriveServiceFromServiceAccount(p_UserID, ref l_Service, 0);
            else
                GetGoogleDriveService(p_UserID, ref l_Service, 0);
            return l_Service;
        }

        /// <summary>True, with the code set and the event raised, when the connection is lost.</summary>
        private bool NetworkFailure(LastErrorCode p_Code)
        {
            // While the connection holds, the caller handles the failure itself; nothing is set or
            // raised here.
            if (InternetConnectionCheck())
                return false;
            SetLastErrorCode(p_Code);
            if (eveNetConnection != null)
                eveNetConnection();
            return true;
        }

        /// <summary>
        /// Stores the code before raising it, so a handler that reads m_LastErrorCode sees the new
        /// value.
        /// </summary>
        private void SetLastErrorCode(LastErrorCode p_Code)
        {
            m_LastErrorCode = p_Code;
            if (eveLastErrorCode != null)
                eveLastErrorCode(p_Code);
        }
        #endregion

        #region serialization
        /// <summary>
        /// Saves what resuming needs, the user id first: the reader's identity, the folders
        /// raised, the files read, the last chunk raised and the scan options.
        /// </summary>
        internal void SerializeReader(string p_Path)
        {
            // Saved under the lock, so the state matches exactly the folders, documents and chunks
            // already raised.
            lock (m_StateLock)
            {
                // DeserializeReader reads the array by position, so a value added, removed or
                // moved here must change there in the same place.
                object[] l_State = new object[] { m_UserID, m_ReaderGUID, m_MailboxObj, m_strRootFolderId, m_UniqueParentID,
                    m_FolderCollection, m_ReadFileIDs, m_LastOutput, m_DocumentCount, m_TokenPath, m_IsAdminAccount,
                    m_ServiceEmailAccount, m_P12Key, m_P12Password, m_AppName, m_ReadMetaData, m_ReadPermissions,
                    m_IsTrashedItems, m_SharedFiles, m_FolderHierarchy, m_IsDatefilter, m_FromDT, m_ToDT,
                    m_IncludeFileTypeList, m_ExcludeFileTypeList, m_MigratedIDTable, m_DemoVersion, m_DemoSizeLimit, m_ListedFileIDs };
                // FileMode.Create replaces any earlier save at the path.
                using (FileStream l_Stream = new FileStream(p_Path, FileMode.Create))
                    new BinaryFormatter().Serialize(l_Stream, l_State);
            }
        }

        /// <summary>
        /// Not guarded: a missing file, or an array saved in another layout, throws to the caller.
        /// Otherwise it always returns true.
        /// </summary>
        internal bool DeserializeReader(string p_Path)
        {
            object[] l_State;
            using (FileStream l_Stream = new FileStream(p_Path, FileMode.Open))
                l_State = (object[])new BinaryFormatter().Deserialize(l_Stream);
            lock (m_StateLock)
            {
                // Reads each value in the order SerializeReader wrote it.
                int i = 0;
                m_UserID = (string)l_State[i++];
                m_ReaderGUID = (Guid)l_State[i++];
                m_MailboxObj = (Mailbox)l_State[i++];
                m_strRootFolderId = (string)l_State[i++];
                m_UniqueParentID = (string)l_State[i++];
                m_FolderCollection = (Dictionary<string, CustomFolder>)l_State[i++];
                m_ReadFileIDs = (List<string>)l_State[i++];
                m_LastOutput = (OutputData)l_State[i++];
                m_DocumentCount = (int)l_State[i++];
                m_TokenPath = (string)l_State[i++];
                m_IsAdminAccount = (bool)l_State[i++];
                m_ServiceEmailAccount = (string)l_State[i++];
                m_P12Key = (byte[])l_State[i++];
                m_P12Password = (string)l_State[i++];
                m_AppName = (string)l_State[i++];
                m_ReadMetaData = (bool)l_State[i++];
                m_ReadPermissions = (bool)l_State[i++];
                m_IsTrashedItems = (bool)l_State[i++];
                m_SharedFiles = (bool)l_State[i++];
                m_FolderHierarchy = (bool)l_State[i++];
                m_IsDatefilter = (bool)l_State[i++];
                m_FromDT = (DateTime)l_State[i++];
                m_ToDT = (DateTime)l_State[i++];
                m_IncludeFileTypeList = (List<string>)l_State[i++];
                m_ExcludeFileTypeList = (List<string>)l_State[i++];
                m_MigratedIDTable = (DataTable)l_State[i++];
                m_DemoVersion = (bool)l_State[i++];
                m_DemoSizeLimit = (int)l_State[i++];
                m_ListedFileIDs = (List<string>)l_State[i++];
            }
            // Raised after the lock is released, with the whole saved array as its argument.
            if (eveOnDeserialize != null)
                eveOnDeserialize(l_State);
            return true;
        }
        #endregion

        /// <summary>Forgets the signed-in user: a later read signs in again.</summary>
        internal void LogOutReader()
        {
            // Clears the base engine's credential table.
            m_UserCredentialTable.Clear();
        }
    }
}
