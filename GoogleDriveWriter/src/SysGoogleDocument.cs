/*
 * Migrates documents and folders into a user's Google Drive. It authenticates either an OAuth user
 * or a service account, recreates the source folder tree, creates each file's Drive entry and
 * resumable upload session, and then streams the file's bytes in chunks. Callers create folders
 * and items first, then push DocumentChunk objects into a queue; a dedicated thread drains that
 * queue, uploading multi-chunk files inline and in order and handing single-chunk files to the
 * thread pool. Every created item's source-to-Drive id pair goes to a second thread that rewrites
 * mapping files in the hidden appDataFolder, which a later run reloads so finished items are
 * skipped. Tables, queues and mappings are shared between these threads under several lock objects
 * and a spin flag, and can be saved to disk and restored so an interrupted run resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Threading;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using Google.Apis.Sheets.v4;
using Google.Apis.Requests;
using Google.Apis.Sheets.v4.Data;
using System.Threading.Tasks;

using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using static GoogleDriveWriter.CommonClass;
namespace GoogleDriveWriter
{
    /// <summary>
    /// Holds all upload state for one user's migration. Apart from DeserializeWriter, nothing in
    /// this class assigns m_UserID, m_SourceID, m_IsAdminLogin or m_SerializePAth, so they must be
    /// set from outside before any Drive call runs.
    /// </summary>
    class SysGoogleDocument
    {

        #region Members
        private int f_thcount = 0;
        int m_RetryCount = 0;
        int m_RetryAddItem = 0;
        int m_Counter = 0;
        /// <summary>
        /// Upper bound for the single-chunk upload throttle in DequeFileChunks. The constructor
        /// replaces it from the UploadThreadLimit setting and forces it back to 3 when that gives
        /// zero or less.
        /// </summary>
        int m_MaxThreadLimit = 3;
        /// <summary>
        /// Per-request timeout for chunk PUTs, in milliseconds; 300000 ms is five minutes.
        /// </summary>
        int m_TimeOut = 300000;
        int m_netCounter = 0;

        /// <summary>
        /// Counts single-chunk uploads handed to the thread pool, plus the one waiting to be handed
        /// over. DequeFileChunks increments it and UploadSingleCall decrements it, both through
        /// Interlocked.
        /// </summary>
        internal int m_ThreadCounter = 0;
        /// <summary>
        /// UploadSingleCall sets this when it finishes. The throttle loop in DequeFileChunks then
        /// rechecks m_ThreadCounter without waiting out its full 500 ms.
        /// </summary>
        private ManualResetEvent m_ResetEvent = new ManualResetEvent(false);

        internal object m_LockObject = new object();
        /// <summary>
        /// Guards m_CurrentFiles and the session-URL reads and writes of m_WebResponseCollection
        /// made by UploadDataRequest and, through AddItem and ChangemimeType, by
        /// InitiateResumeRequest.
        /// </summary>
        internal object m_Lock = new object();


        private string ClassName = "SysGoogleDocument";
        /// <summary>
        /// Setting this ends the chunk consumer loop. It also ends EnqueFileChunk's back-pressure
        /// wait, blocks the retry in UploadDataRequest and stops AddFolderToDrive before its
        /// insert.
        /// </summary>
        internal bool m_StopProcess = false;
        internal bool m_IsUploading = false;
        internal byte[] m_P12KeyBytes = null;
        /// <summary>
        /// File path that DequeFileChunks passes to SerializeWriter when it stops after the network
        /// went away.
        /// </summary>
        internal string m_SerializePAth = null;
        internal string m_SourceID = null;
        internal string m_ServiceAccID = null;
        internal string m_P12Password = null;
        internal string m_GDevAppName = null;
        /// <summary>
        /// Id of the tracking spreadsheet, found by GetSheet or made by CreateSpreadSheet;
        /// AppendtoSheet writes rows into it.
        /// </summary>
        internal string m_SpreadSheetID = null;
        /// <summary>
        /// Drive id of the appDataFolder text file that holds the source-file to Drive-file id
        /// pairs. ReadAppDataFolder finds or creates it and AppendToAppdata rewrites it.
        /// </summary>
        internal string m_AppDataFileID = null;
        /// <summary>
        /// Drive id of the matching appDataFolder text file that holds the source-folder to
        /// Drive-folder id pairs.
        /// </summary>
        internal string m_AppDataFolderID = null;
        internal Stream m_LargeFileStream = null;
        /// <summary>
        /// With this flag and m_IsProperties cleared, AssignPermission and AssignProperties return
        /// without doing anything. Both flags are saved and restored with the writer state.
        /// </summary>
        internal bool m_IsPermissions = true;
        internal bool m_IsProperties = true;
        internal bool m_SkipFile = false;
        /// <summary>
        /// Chooses between ServiceAccountCredential and UserCredential wherever a credential is
        /// cast from m_UserCredentialTable or an access token is read from a service. A value that
        /// does not match the stored credential makes those casts throw InvalidCastException.
        /// </summary>
        internal bool m_IsAdminLogin = false;
        /// <summary>
        /// Last network condition seen. While it holds a network-loss value, DequeFileChunks and
        /// UploadSingleCall put a failed chunk back in the queue instead of reporting it.
        /// InternetConnectionCheck clears it to Other once the host resolves again.
        /// </summary>
        internal LastErrorCode m_LastErrorCode;

        /// <summary>
        /// Non-null source ids read by GetSheet from column A of the GappsData sheet.
        /// </summary>
        internal List<Object> m_migratedFileIDList = null;
        /// <summary>
        /// Maps a unique document id to the end offset, as a string, of the last chunk sent, for
        /// files whose upload is in progress. An entry starts at "0" and is removed when the final
        /// chunk is handled. CreateResumeRequest walks these keys after a restart.
        /// </summary>
        internal Dictionary<String, String> m_CurrentFiles = new Dictionary<string, string>();
        /// <summary>
        /// Maps a source folder id to a Drive folder id. ReadAppDataFolder or GetSheet load it,
        /// AppendToAppdata extends it, and CreateFolder uses it to reuse folders made in an earlier
        /// run.
        /// </summary>
        internal Dictionary<object, object> m_CreatedfolderMapping = null;
        internal Dictionary<object, object> m_CreatedFileMapping = null;
        /// <summary>
        /// Maps a source file id to a Drive file id for items already migrated. AddItem skips a
        /// source file found here whose Drive copy still exists, and DequeFileChunks drops chunks
        /// whose FileID is a key.
        /// </summary>
        internal Dictionary<string, string> m_MigratedFileIDMapping = null;
        /// <summary>
        /// Maps a unique document id to the resumable session URL taken from the Location header.
        /// UploadDataRequest sends every chunk of that document to this URL.
        /// </summary>
        internal Dictionary<string, string> m_WebResponseCollection = null;
        /// <summary>
        /// One row per user: UserId as primary key, TokenPath, and the credential object that
        /// GetGoogleDriveService and the Sheets setup cast back according to the login type.
        /// </summary>
        internal DataTable m_UserCredentialTable = null;
        /// <summary>
        /// Created folders keyed by source folder id, with the Drive id in column 1 and the source
        /// parent id in column 2. CreateFolder and AddItem look up parents here.
        /// </summary>
        internal DataTable m_DriveFoldersTable = null;
        /// <summary>
        /// Maps a unique document id to its Drive file id. AddItem fills it, and the upload paths
        /// read it when a file's last chunk succeeds.
        /// </summary>
        internal DataTable m_FileIDTable = null;
        /// <summary>
        /// DocumentChunk objects waiting to be uploaded. EnqueFileChunk adds them and
        /// DequeFileChunks takes them out, both under m_QueueLock.
        /// </summary>
        internal Queue m_ChunkQueue = null;
        /// <summary>
        /// object[] entries of {source id, Drive id, isFolder} waiting for DequeAppdata to write
        /// them to the appDataFolder files.
        /// </summary>
        internal Queue m_AppDataQueue = null;
        internal TORTEZA.Writer.SysWriterCommon.CreateMailboxWriterParams m_MailboxParam = null;

        internal ManualResetEvent m_DequeResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Sheets client built by GetSheet or CreateSpreadSheet; AppendtoSheet needs it to be set
        /// first.
        /// </summary>
        internal SheetsService m_SheetService = null;
        /// <summary>
        /// Drive client used only for the appDataFolder mapping files. ReadAppDataFolder creates it
        /// and DequeAppdata rebuilds it every three minutes.
        /// </summary>
        internal DriveService m_AppdataDriveService = null;
        /// <summary>
        /// Times the interval between those rebuilds in DequeAppdata.
        /// </summary>
        internal Stopwatch m_StopWatch = new Stopwatch();
        /// <summary>
        /// Plain flag used as a spin lock. AppendToAppdata waits in 100 ms steps while it is set,
        /// and DequeAppdata sets it around its service rebuild.
        /// </summary>
        internal bool m_ProcessingLock = false;

        // object field for lock
        private object m_LockFileID = new object();
        /// <summary>
        /// Guards m_FileIDTable lookups and inserts on the upload threads.
        /// </summary>
        private object m_DTLock = new object();
        /// <summary>
        /// Serializes credential reads and token refreshes in GetGoogleDriveService.
        /// </summary>
        private object m_DTCredLock = new object();
        /// <summary>
        /// Guards both m_ChunkQueue and m_AppDataQueue, including rebuilding the chunk queue to put
        /// a failed chunk back at its head.
        /// </summary>
        private object m_QueueLock = new object();
        /// <summary>
        /// EnqueFileChunk blocks while m_ChunkQueue holds more than this many chunks.
        /// </summary>
        private int m_MaxChunkCount = 7;

        internal string m_ClientID { get; set; }
        internal string m_ClientSecret { get; set; }
        /// <summary>
        /// Key into m_UserCredentialTable for every Drive and Sheets call; it is also part of the
        /// hashed appDataFolder file titles.
        /// </summary>
        internal string m_UserID { get; set; }
        internal string m_TempPath { get; set; }
        internal string m_TokenPath { get; set; }
        internal string m_AppName { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the three keyed DataTables, the queues and the mappings, then reads the upload
        /// thread limit. Every Rows.Find in the class relies on the single primary-key column
        /// declared here for each table.
        /// </summary>
        internal SysGoogleDocument()
        {
            m_UserCredentialTable = new DataTable();
            m_UserCredentialTable.Columns.Add("UserId", typeof(string));
            m_UserCredentialTable.Columns.Add("TokenPath", typeof(string));
            m_UserCredentialTable.Columns.Add("UserCredential", typeof(object));
            m_UserCredentialTable.PrimaryKey = new DataColumn[1] { m_UserCredentialTable.Columns[0] };

            m_DriveFoldersTable = new DataTable();
            m_DriveFoldersTable.Columns.Add("FolderID", typeof(string));
            m_DriveFoldersTable.Columns.Add("GoogleID", typeof(string));
            m_DriveFoldersTable.Columns.Add("ParentID", typeof(string));
            m_DriveFoldersTable.Columns.Add("FolderPath", typeof(string));
            m_DriveFoldersTable.Columns.Add("Folder", typeof(Folder));
            m_DriveFoldersTable.PrimaryKey = new DataColumn[1] { m_DriveFoldersTable.Columns[0] };
            // Makes BinaryFormatter store this table in binary rather than XML form when
            // SerializeWriter saves it.
            m_DriveFoldersTable.RemotingFormat = SerializationFormat.Binary;

            m_FileIDTable = new DataTable();
            m_FileIDTable.Columns.Add("UniqueID", typeof(string));
            m_FileIDTable.Columns.Add("GoogleID", typeof(string));
            m_FileIDTable.PrimaryKey = new DataColumn[1] { m_FileIDTable.Columns[0] };

            m_ChunkQueue = new Queue();
            m_AppDataQueue = new Queue();
            m_WebResponseCollection = new Dictionary<string, string>();
            m_CreatedfolderMapping = new Dictionary<object, object>();
            m_MigratedFileIDMapping = new Dictionary<string, string>();
            m_CreatedFileMapping = new Dictionary<object, object>();

            try
            {
                // A missing UploadThreadLimit setting yields null, which Convert.ToInt32 turns
                // into 0. A non-numeric value throws and leaves the default of 3 in place.
                m_MaxThreadLimit = Convert.ToInt32(ConfigurationManager.AppSettings["UploadThreadLimit"]);
            }
            catch (Exception ex)
            {

            }
            // Zero or a negative value, including the missing-setting case, falls back to 3.
            if (m_MaxThreadLimit <= 0)
            {
                m_MaxThreadLimit = 3;
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Raised per chunk with the unique document id, the chunk's index, and whether the upload
        /// step succeeded. The id is null when the dequeued chunk lacked its ids.
        /// </summary>
        internal delegate void OnUploadChunk(string p_FileId, int p_ChunkIndex, bool p_status);
        /// <summary>
        /// Raised once per file after its final chunk succeeds; the ItemInfo carries only the
        /// source path.
        /// </summary>
        internal event OnExportSuccess eveOnExportSuccess;
        internal delegate void OnexportFailure(ItemInfo p_ItemInfo);
        internal event OnexportFailure eveOnExportfailure;
        internal delegate void OnExportSuccess(ItemInfo p_ItemInfo);
        internal event OnUploadChunk eveOnUploadChunk;
        /// <summary>
        /// Raised by UploadDataRequest when Drive answers 403 with storageQuotaExceeded; it is the
        /// only event checked for null before it is raised.
        /// </summary>
        internal event OnDriveFull eveDriveFull;
        internal delegate void OnDriveFull();
        #endregion


        #region SSL_Certificate
        /// <summary>
        /// Matches the RemoteCertificateValidationCallback signature. It accepts a server
        /// certificate only when there are no SSL policy errors, the same rule as default
        /// validation.
        /// </summary>
        public bool AcceptValidCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        #endregion


        #region FileUpload_Methods
        /// <summary>
        /// Runs DequeFileChunks on a new thread. The thread is a foreground thread by default, so
        /// it keeps the process alive until that loop ends through m_StopProcess.
        /// </summary>
        internal void RunDequeThread()
        {
            try
            {
                Thread th = new Thread(DequeFileChunks);
                th.Start();
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "RunDequeThread", ex);
            }
        }

        /// <summary>
        /// Sole consumer of m_ChunkQueue. Single-chunk files go to the thread pool through
        /// UploadSingleCall under a throttle. Chunks of larger files are uploaded here one after
        /// another, so they reach the resumable session in queue order. A failure during a stop or
        /// a network loss puts the chunk back at the head of the queue.
        /// </summary>
        internal void DequeFileChunks()
        {
            bool expstatus;
            bool retstatus;
            expstatus = true;
            retstatus = false;
            try
            {
                // expstatus is never cleared, so the loop ends only through the m_StopProcess
                // break.
                while (expstatus)
                {
                    try
                    {
                        if (m_StopProcess)
                        {

                            break;
                        }
                        if (m_ChunkQueue != null && m_ChunkQueue.Count > 0)
                        {
                            DocumentChunk m_ObjDocChunk = new DocumentChunk();
                            try
                            {
                                lock (m_QueueLock)
                                    m_ObjDocChunk = (DocumentChunk)m_ChunkQueue.Dequeue();
                                retstatus = false;
                                // A source file already in the migrated map is not uploaded again:
                                // its chunk is reported with status false and dropped.
                                if (m_MigratedFileIDMapping.Keys.Contains(m_ObjDocChunk.FileID))
                                {
                                    eveOnUploadChunk(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, m_ObjDocChunk.ChunkIndex, retstatus);
                                    continue;
                                }

                            }
                            catch (Exception ex)
                            {
                                CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", ex);
                                // When the chunk or one of its ids is missing, the callback still
                                // fires, with a null id, so the caller's per-chunk count can move
                                // on. The checks that follow log which part was null.
                                if (m_ObjDocChunk == null || m_ObjDocChunk.FileID == null || m_ObjDocChunk.DocumentID == null || m_ObjDocChunk.DocumentID.m_strUniqueGenericID == null)
                                {
                                    if (m_ObjDocChunk != null)
                                        eveOnUploadChunk(null, m_ObjDocChunk.ChunkIndex, retstatus);
                                    else
                                        eveOnUploadChunk(null, 0, retstatus);


                                }
                                if (m_ObjDocChunk == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "f_ObjDocChunk == null");
                                if (m_ObjDocChunk != null && m_ObjDocChunk.FileID == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "f_ObjDocChunk.FileID == null");
                                if (m_ObjDocChunk != null && m_ObjDocChunk.DocumentID == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "f_ObjDocChunk.DocumentID == null");
                                if (m_ObjDocChunk != null && m_ObjDocChunk.DocumentID != null && m_ObjDocChunk.DocumentID.m_strUniqueGenericID == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "f_ObjDocChunk.DocumentID.m_strUniqueGenericID == null");
                                if (m_MigratedFileIDMapping == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "m_MigratedFileIDMapping==null");
                                if (m_MigratedFileIDMapping != null && m_MigratedFileIDMapping.Keys == null)
                                    CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While :: Check ::", "m_MigratedFileIDMapping==null");
                            }
                            // A chunk that starts at offset 0, is marked EOF and has index 0 holds
                            // a whole file, and is uploaded on the thread pool.
                            if (m_ObjDocChunk.StartOffset == 0 && m_ObjDocChunk.IsEOF && m_ObjDocChunk.ChunkIndex == 0)
                            {
                                m_RetryCount = 0;
                                // Worked throttle with a limit of 3: two uploads running give a
                                // counter of 2, and this increment makes 3, so the loop waits.
                                // When one upload finishes the counter drops to 2 and this chunk
                                // is queued. With limit 3, at most two such uploads run at once.
                                Interlocked.Increment(ref m_ThreadCounter);
                                if (m_ThreadCounter >= m_MaxThreadLimit)
                                {
                                    while (!(m_ThreadCounter < m_MaxThreadLimit))
                                    {
                                        // Resets and waits up to 500 ms. UploadSingleCall sets the
                                        // event in its finally block, so the wait ends early when
                                        // a slot frees.
                                        m_ResetEvent.Reset();
                                        m_ResetEvent.WaitOne(500);
                                    }
                                }
                                // UploadSingleCall decrements m_ThreadCounter whatever the
                                // outcome, and that decrement is what releases the throttle.
                                ThreadPool.QueueUserWorkItem(new WaitCallback(UploadSingleCall), m_ObjDocChunk);
                            }
                            else
                            {

                                m_RetryCount = 0;
                                int l_RetryCounter = 0;

                                // Registers the document as in progress, at offset "0", the first
                                // time one of its chunks is seen.
                                lock (m_Lock)
                                    if (!m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                                        m_CurrentFiles.Add(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, "0");
                                m_IsUploading = true;
                                // Runs on this thread, so the next queued chunk waits for this
                                // one. Retries inside UploadDataRequest can hold the whole queue
                                // for several seconds.
                                retstatus = UploadDataRequest(m_ObjDocChunk, false, ref l_RetryCounter);
                                m_IsUploading = false;
                                // Last chunk accepted: the in-progress entry is dropped, the
                                // source-to-Drive id pair is queued for the appDataFolder file,
                                // success is reported, and any temporary copy of the file is
                                // deleted.
                                if (m_ObjDocChunk.IsEOF && retstatus)
                                {
                                    lock (m_Lock)
                                        if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                                            m_CurrentFiles.Remove(m_ObjDocChunk.DocumentID.m_strUniqueGenericID);
                                    string p_newFileID = null;
                                    lock (m_DTLock)
                                        p_newFileID = m_FileIDTable.Rows.Find(m_ObjDocChunk.DocumentID.m_strUniqueGenericID)[1].ToString();
                                    EnqueAppData(m_ObjDocChunk.FileID, p_newFileID, false);
                                    ItemInfo p_ItemInfo = new ItemInfo();
                                    p_ItemInfo.OriginalFilePath = m_ObjDocChunk.SourcePath;
                                    eveOnExportSuccess(p_ItemInfo);
                                    // Deletion errors are ignored, because the upload already
                                    // counts as done.
                                    if (m_ObjDocChunk.TempFilePath != null)
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(m_ObjDocChunk.TempFilePath);
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    GC.Collect();
                                }
                                // Last chunk failed: the entry is dropped as well, so
                                // CreateResumeRequest does not try to resume this file later.
                                if (m_ObjDocChunk.IsEOF && !retstatus)
                                {
                                    lock (m_Lock)
                                        if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                                            m_CurrentFiles.Remove(m_ObjDocChunk.DocumentID.m_strUniqueGenericID);
                                    GC.Collect();
                                }

                                // For a non-final chunk the entry survives and records this
                                // chunk's EndOffset whatever the outcome. For example, it becomes
                                // "262143" after a chunk covering bytes 0 to 262143.
                                lock (m_Lock)
                                    if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                                    {
                                        m_CurrentFiles[m_ObjDocChunk.DocumentID.m_strUniqueGenericID] = m_ObjDocChunk.EndOffset.ToString();
                                    }
                                // On failure during a stop or a network loss, the queue is rebuilt
                                // with this chunk first, so it is retried before later chunks.
                                // Example: queue [B, C] plus failed A becomes [A, B, C]. The
                                // per-chunk callback is not raised in this case.
                                if ((m_StopProcess || m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_LastErrorCode == LastErrorCode.NetConnectionDisconnected) && (!retstatus))
                                {
                                    lock (m_QueueLock)
                                    {
                                        var tmpArr = m_ChunkQueue.ToArray();
                                        m_ChunkQueue.Clear();
                                        m_ChunkQueue.Enqueue(m_ObjDocChunk);
                                        foreach (var val in tmpArr)
                                            m_ChunkQueue.Enqueue(val);
                                    }
                                }
                                else
                                {
                                    // Every other outcome, success or failure, is reported per
                                    // chunk.
                                    eveOnUploadChunk(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, m_ObjDocChunk.ChunkIndex, retstatus);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks :: While ::", ex);
                    }
                }
                // After the loop ends, a network-loss code makes the stop final. The whole writer
                // state, including any re-queued chunk, is then saved to m_SerializePAth so
                // DeserializeWriter can pick it up.
                if (m_LastErrorCode == LastErrorCode.NetConnectionDisconnected || m_LastErrorCode == LastErrorCode.NetworkNotAvaliable)
                {
                    m_StopProcess = true;
                    SerializeWriter(m_SerializePAth);
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "DequeFileChunks", ex);
            }
        }

        /// <summary>
        /// Handles a chunk the way the inline branch of DequeFileChunks does, but without locks
        /// around m_CurrentFiles or m_FileIDTable and without re-queueing on network loss. It
        /// reports every outcome through eveOnUploadChunk and decrements f_thcount at the end.
        /// </summary>
        private void UploadCall(object state)
        {
            try
            {
                bool retstatus = false;
                DocumentChunk m_ObjDocChunk = (DocumentChunk)state;
                m_RetryCount = 0;
                int l_RetryCounter = 0;
                if (!m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                    m_CurrentFiles.Add(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, "0");
                m_IsUploading = true;
                // Passing false for p_SingleRequest lets the chunk's own IsEOF decide whether the
                // total size is sent.
                retstatus = UploadDataRequest(m_ObjDocChunk, false, ref l_RetryCounter);
                m_IsUploading = false;
                if (m_ObjDocChunk.IsEOF && retstatus)
                {
                    if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                        m_CurrentFiles.Remove(m_ObjDocChunk.DocumentID.m_strUniqueGenericID);
                    string p_newFileID = m_FileIDTable.Rows.Find(m_ObjDocChunk.DocumentID.m_strUniqueGenericID)[1].ToString();
                    EnqueAppData(m_ObjDocChunk.FileID, p_newFileID, false);
                    ItemInfo p_ItemInfo = new ItemInfo();
                    p_ItemInfo.OriginalFilePath = m_ObjDocChunk.SourcePath;
                    eveOnExportSuccess(p_ItemInfo);
                    if (m_ObjDocChunk.TempFilePath != null)
                    {
                        try
                        {
                            System.IO.File.Delete(m_ObjDocChunk.TempFilePath);
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                }
                if (m_ObjDocChunk.IsEOF && !retstatus)
                {
                    if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                        m_CurrentFiles.Remove(m_ObjDocChunk.DocumentID.m_strUniqueGenericID);


                }

                if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                    m_CurrentFiles[m_ObjDocChunk.DocumentID.m_strUniqueGenericID] = m_ObjDocChunk.EndOffset.ToString();
                eveOnUploadChunk(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, m_ObjDocChunk.ChunkIndex, retstatus);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref f_thcount);
            }

        }

        /// <summary>
        /// Replaces the whole content of the document's existing Drive file with this chunk's bytes
        /// through a media update, keeping the file's metadata and mime type. Returns true when
        /// Upload returns without throwing.
        /// </summary>
        private bool UpdateFileData(DocumentChunk f_ObjDocChunk)
        {
            bool retstatus = false;
            try
            {
                Google.Apis.Drive.v2.DriveService l_ObjGoogleDriveService = new DriveService();
                GetGoogleDriveService(m_UserID, ref l_ObjGoogleDriveService, 0);

                // Column 1 of m_FileIDTable holds the Drive id for this unique document id.
                string p_newFileID = m_FileIDTable.Rows.Find(f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[1].ToString();

                var g_file = l_ObjGoogleDriveService.Files.Get(p_newFileID).Execute();


                MemoryStream l_ChunkStream = new MemoryStream(f_ObjDocChunk.FileData);

                Google.Apis.Drive.v2.FilesResource.UpdateMediaUpload request = l_ObjGoogleDriveService.Files.Update(g_file, g_file.Id, l_ChunkStream, g_file.MimeType);
                // With NewRevision false, Drive replaces the content of the head revision instead
                // of keeping a new revision.
                request.NewRevision = false;
                request.Upload();
                retstatus = true;
            }
            catch (Exception ex)
            { }
            return retstatus;
        }

        /// <summary>
        /// Thread-pool worker for a file that fits in one chunk. It sends the chunk as the final
        /// piece of its resumable session; on success it queues the id pair, reports export success
        /// and deletes the temporary file. The finally block frees a throttle slot in every case,
        /// including exceptions.
        /// </summary>
        private void UploadSingleCall(object p_docChunk)
        {
            DocumentChunk m_ObjDocChunk = new DocumentChunk();
            bool retstatus = false;
            try
            {

                int l_RetryCounter = 0;
                m_ObjDocChunk = (DocumentChunk)p_docChunk;
                lock (m_Lock)
                    if (!m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                        m_CurrentFiles.Add(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, "0");

                // With p_SingleRequest true, UploadDataRequest treats this chunk as final and
                // sends the total size in Content-Range.
                retstatus = UploadDataRequest(m_ObjDocChunk, true, ref l_RetryCounter);
                if (retstatus)
                {
                    string p_newFileID;
                    lock (m_DTLock)
                        p_newFileID = m_FileIDTable.Rows.Find(m_ObjDocChunk.DocumentID.m_strUniqueGenericID)[1].ToString();
                    EnqueAppData(m_ObjDocChunk.FileID, p_newFileID, false);
                    ItemInfo p_ItemInfo = new ItemInfo();
                    p_ItemInfo.OriginalFilePath = m_ObjDocChunk.SourcePath;
                    eveOnExportSuccess(p_ItemInfo);
                    if (m_ObjDocChunk.TempFilePath != null)
                    {
                        try
                        {
                            System.IO.File.Delete(m_ObjDocChunk.TempFilePath);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

                // Same re-queue rule as in DequeFileChunks: on a stop or a lost network the chunk
                // returns to the head of m_ChunkQueue, where the consumer loop picks it up again.
                if ((m_StopProcess || m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_LastErrorCode == LastErrorCode.NetConnectionDisconnected) && (!retstatus))
                {
                    lock (m_QueueLock)
                    {
                        var tmpArr = m_ChunkQueue.ToArray();
                        m_ChunkQueue.Clear();
                        m_ChunkQueue.Enqueue(m_ObjDocChunk);
                        foreach (var val in tmpArr)
                            m_ChunkQueue.Enqueue(val);
                    }
                }
                else
                {
                    eveOnUploadChunk(m_ObjDocChunk.DocumentID.m_strUniqueGenericID, m_ObjDocChunk.ChunkIndex, retstatus);
                }
                // The in-progress entry is removed whatever the result, because a single-chunk
                // file has no later chunk to resume from.
                lock (m_Lock)
                    if (m_CurrentFiles.Keys.Contains(m_ObjDocChunk.DocumentID.m_strUniqueGenericID))
                        m_CurrentFiles.Remove(m_ObjDocChunk.DocumentID.m_strUniqueGenericID);

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "UploadSingleCall", ex);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref m_ThreadCounter);
                m_ResetEvent.Set();
            }

        }

        /// <summary>
        /// Sends one chunk to the resumable session AddItem opened for its document. A middle chunk
        /// is taken with 308 Resume Incomplete, the last one (sent with the file's total) with 200
        /// or 201. A 403 storageQuotaExceeded raises eveDriveFull; other failures are retried while
        /// p_Counter stays under 3, and a lost connection sets m_LastErrorCode.
        /// </summary>
        private bool UploadDataRequest(DocumentChunk f_ObjDocChunk, bool p_SingleRequest, ref int p_Counter)
        {
            bool retstatus = false;
            bool l_DriveFull = false;
            HttpWebResponse httpResponse = null;
            try
            {
                String l_SessionURL = null;
                // AddItem must already have stored the session URL through InitiateResumeRequest.
                // A missing key throws, is logged, and leads to the retry step below.
                lock (m_Lock)
                    l_SessionURL = m_WebResponseCollection[f_ObjDocChunk.DocumentID.m_strUniqueGenericID];
                // A single-request upload is final even when the chunk's IsEOF flag is not set.
                bool l_LastChunk = p_SingleRequest || f_ObjDocChunk.IsEOF;
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(l_SessionURL);
                httpRequest.Method = "PUT";
                httpRequest.Timeout = m_TimeOut;
                // Auto-redirect is off, so a 308 answer reaches this code as a status instead of
                // being followed as a redirect.
                httpRequest.AllowAutoRedirect = false;
                httpRequest.ContentLength = f_ObjDocChunk.FileData.Length;
                if (f_ObjDocChunk.FileData.Length == 0)
                    httpRequest.Headers["Content-Range"] = "bytes */" + (l_LastChunk ? f_ObjDocChunk.StartOffset.ToString() : "*");
                else
                    httpRequest.Headers["Content-Range"] = "bytes " + f_ObjDocChunk.StartOffset + "-" + f_ObjDocChunk.EndOffset + "/" + (l_LastChunk ? (f_ObjDocChunk.EndOffset + 1).ToString() : "*");
                // No Authorization header is added to this request; only the session URL is used.
                using (Stream requestStream = httpRequest.GetRequestStream())
                {
                    requestStream.Write(f_ObjDocChunk.FileData, 0, f_ObjDocChunk.FileData.Length);
                }
                try
                {
                    // Error statuses arrive as a WebException. The catch recovers the response
                    // from it, so its status is checked the same way as a normal response.
                    httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                }
                catch (WebException we)
                {
                    httpResponse = (HttpWebResponse)we.Response;
                    // With no response at all, such as a timeout or a refused connection, the
                    // exception is rethrown and handled below as a lost connection.
                    if (httpResponse == null)
                        throw;
                }
                int l_Status = (int)httpResponse.StatusCode;
                // A 308 means the server stored the chunk and expects more, which counts as
                // success only for a middle chunk. A 200 or 201 means the upload is complete,
                // which counts only for the last chunk.
                if (l_Status == 308)
                    retstatus = !l_LastChunk;
                else if (l_Status == 200 || l_Status == 201)
                    retstatus = l_LastChunk;
                else
                {
                    string l_Answer;
                    using (StreamReader l_Reader = new StreamReader(httpResponse.GetResponseStream()))
                        l_Answer = l_Reader.ReadToEnd();
                    CommonClass.ObjLogger.LogError(ClassName, "UploadDataRequest", "(" + l_Status + ") " + l_Answer);
                    // Only a 403 whose body names storageQuotaExceeded counts as drive full; that
                    // also stops the retries below.
                    l_DriveFull = l_Status == 403 && l_Answer.Contains("storageQuotaExceeded");
                    if (l_DriveFull && eveDriveFull != null)
                        eveDriveFull();
                }
            }
            catch (WebException we)
            {
                // Any transport failure is recorded as a lost connection. InternetConnectionCheck
                // in the retry step clears it again if the host still resolves.
                m_LastErrorCode = LastErrorCode.NetConnectionDisconnected;
                CommonClass.ObjLogger.LogError(ClassName, "UploadDataRequest", we);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "UploadDataRequest", ex);
            }
            finally
            {
                // Closing the response, including one taken from a WebException, frees the
                // connection for the next chunk.
                if (httpResponse != null)
                    httpResponse.Close();
            }
            // Retry trace from a counter of 0: the first failure makes it 1, sleeps 1 s and
            // retries; the second makes it 2, sleeps 2 s and retries; the third makes it 3 and
            // stops, so there are three attempts at most. The counter is passed by ref into the
            // recursion, so nested calls share this budget. A failed connection check ends the
            // retries early.
            if (!retstatus && !l_DriveFull && !m_StopProcess && ++p_Counter < 3)
            {
                Thread.Sleep(1000 * p_Counter);
                if (InternetConnectionCheck())
                    retstatus = UploadDataRequest(f_ObjDocChunk, p_SingleRequest, ref p_Counter);
            }
            return retstatus;
        }

        /// <summary>
        /// Copies the chunk into m_LargeFileStream, then reads the response of the request passed
        /// in. Returns true on 200, or, for a multi-request upload, when the exception text names
        /// 308 Resume Incomplete. Both true paths reset p_RetryCount.
        /// </summary>
        [Obsolete]
        private bool UploadLargeFileData(DocumentChunk f_ObjDocChunk, bool p_SingleReqUpload, ref int p_RetryCount, ref HttpWebRequest httpRequest)
        {
            bool retstatus = false;
            try
            {
                MemoryStream m_ObjMemStream = null;
                m_ObjMemStream = new MemoryStream(f_ObjDocChunk.FileData);
                m_ObjMemStream.CopyTo(m_LargeFileStream);
                m_ObjMemStream.Close();

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        p_RetryCount = 0;
                        httpResponse.Close();
                        return retstatus = true;
                    }
                }
            }
            catch (WebException we)
            {
                try
                {
                    if (!p_SingleReqUpload)
                    {
                        if (we.Message.Contains("(308) Resume Incomplete"))
                        {
                            {
                                p_RetryCount = 0;
                                retstatus = true;
                                we.Response.Close();
                                return retstatus;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }
            return retstatus;
        }

        /// <summary>
        /// Replaces a document's Drive file with a new, empty file of the matching Office type in
        /// the same parents. It then deletes the old file, reapplies permissions, points
        /// m_FileIDTable at the new id, and opens a fresh resumable session with p_Update true so
        /// the old session URL is overwritten. Any failure is swallowed.
        /// </summary>
        private void ChangemimeType(DocumentChunk f_ObjDocChunk)
        {
            try
            {
                
                String l_RequestURL = null;
                String l_ResumableAccessCode = null;
                String l_RefName = null;
                Google.Apis.Drive.v2.Data.File l_gfile = new Google.Apis.Drive.v2.Data.File();
                Google.Apis.Drive.v2.Data.File gfile = new Google.Apis.Drive.v2.Data.File();
                DriveService l_ObjGoogleDriveService = new DriveService();
                GetGoogleDriveService(m_UserID, ref l_ObjGoogleDriveService, 0);
                var l_gfileId = m_FileIDTable.AsEnumerable().SingleOrDefault(dtr => dtr[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[1].ToString();
                l_gfile = l_ObjGoogleDriveService.Files.Get(l_gfileId).Execute();
                var l_title = (string)m_FileIDTable.AsEnumerable().SingleOrDefault(dtr => dtr[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[2];
                var l_converttype = (string)m_FileIDTable.AsEnumerable().SingleOrDefault(dtr => dtr[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[3];
                var l_Permissions = (List<TORTEZA.SysMessagingItems.Permission>)m_FileIDTable.AsEnumerable().SingleOrDefault(dtr => dtr[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[4];
                var l_UserPermission = (TORTEZA.SysMessagingItems.Permission)m_FileIDTable.AsEnumerable().SingleOrDefault(dtr => dtr[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID)[5];
                TORTEZA.SysMessagingItems.PropertyData l_PropertyData = new TORTEZA.SysMessagingItems.PropertyData();
                l_PropertyData.Title = l_title;
                l_PropertyData.MimeType = l_converttype;
                l_PropertyData.Permissions = l_Permissions;
                l_PropertyData.UserPermission = l_UserPermission;
                string l_OfficeMimeType = null;

                // Maps a Google Docs type to its Office Open XML counterpart; for example, a
                // Google spreadsheet becomes the .xlsx type. Any other type leaves
                // l_OfficeMimeType null.
                switch (l_PropertyData.MimeType)
                {
                    case "application/vnd.google-apps.presentation":
                        l_OfficeMimeType = "application/vnd.openxmlformats-officedocument.presentationml.presentation";
                        break;
                    case "application/vnd.google-apps.spreadsheet":
                        l_OfficeMimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                        break;
                    case "application/vnd.google-apps.document":
                        l_OfficeMimeType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                        break;
                }
                gfile.MimeType = l_PropertyData.MimeType = l_OfficeMimeType;
                gfile.Title = l_PropertyData.Title;
                gfile.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                gfile.Parents = l_gfile.Parents;

                // The new file is inserted before the old one is deleted, so the parents copied
                // from the old file still exist at insert time.
                FilesResource.InsertRequest request = l_ObjGoogleDriveService.Files.Insert(gfile);
                gfile = request.Execute();
                var strq = l_ObjGoogleDriveService.Files.Delete(l_gfile.Id).Execute();
                AssignPermission(ref gfile, l_PropertyData);
                
                m_FileIDTable.AsEnumerable().Where(p => p[0] == f_ObjDocChunk.DocumentID.m_strUniqueGenericID).ToList().ForEach(x => x[1] = gfile.Id);
                l_RequestURL = CommonClass.DriveUploadURL + "/" + gfile.Id + "?uploadType=resumable";
            
              if (m_IsAdminLogin)
                    l_ResumableAccessCode = ((ServiceAccountCredential)l_ObjGoogleDriveService.HttpClientInitializer).Token.AccessToken;
                else
                    l_ResumableAccessCode = ((UserCredential)l_ObjGoogleDriveService.HttpClientInitializer).Token.AccessToken;

                l_RefName = f_ObjDocChunk.DocumentID.m_strUniqueGenericID;

                lock (m_Lock)
                {
                    int retrycount = 0;
                    // With p_Update true the stored session URL for this document is replaced,
                    // unlike AddItem, which keeps an existing one.
                    InitiateResumeRequest(l_RequestURL, l_ResumableAccessCode, l_RefName, true, ref retrycount);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Opens a resumable upload session for an existing Drive file. It sends an empty,
        /// authorized PUT to the upload URL with uploadType=resumable, and a 200 response carries
        /// the session URL in its Location header. That URL is stored under the document's unique
        /// id for UploadDataRequest.
        /// </summary>
        private void InitiateResumeRequest(String p_RequestUri, String p_AccessToken, String p_UniqueFileid, bool p_Update, ref int p_trycount)
        {
            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(p_RequestUri);
                httpRequest.Headers["Authorization"] = "Bearer " + p_AccessToken;
                httpRequest.Method = "PUT";

                // With no connection the method returns without a session and without retrying.
                if (!InternetConnectionCheck())
                    return;
                // Opening and closing the request stream sends the empty body before the response
                // is read.
                using (var requestStream = httpRequest.GetRequestStream())
                {
                }
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        {
                            String l_locationResponseHeaders = httpResponse.Headers["Location"].ToString();
                            // With p_Update set, an existing session URL is overwritten; otherwise
                            // the first URL stored for the id is kept.
                            if (p_Update)
                            {
                                m_WebResponseCollection[p_UniqueFileid] = l_locationResponseHeaders;
                            }
                            else
                            {
                                if (!m_WebResponseCollection.Keys.Contains(p_UniqueFileid))
                                {
                                    m_WebResponseCollection.Add(p_UniqueFileid, l_locationResponseHeaders);
                                }
                            }


                        }


                    }
                }
            }
            catch (Exception ex)
            {

                // Retry trace: the first failure raises p_trycount to 1 and calls again, the
                // second raises it to 2 and calls again, and the third raises it to 3 and stops,
                // so there are three attempts at most. A failed connection check ends the retries
                // without logging.
                if (!InternetConnectionCheck())
                    return;
                CommonClass.ObjLogger.LogError(ClassName, "InitiateResumeRequest", ex);
                p_trycount = p_trycount + 1;
                if (p_trycount < 3)
                    InitiateResumeRequest(p_RequestUri, p_AccessToken, p_UniqueFileid, p_Update, ref p_trycount);
            }
        }

        /// <summary>
        /// Opens a session the same way as InitiateResumeRequest, but never replaces a stored URL
        /// and returns the request object. Errors are logged, and the request is returned whatever
        /// happened.
        /// </summary>
        private HttpWebRequest StartResumableRequest(String p_RequestUri, String p_MimeType, String p_FileLength, String p_AccessToken, String p_UniqueFileid)
        {
            HttpWebRequest httpRequest = null;
            try
            {
                HttpWebResponse httpResponse = null;
                Stream requestStream = null;


                httpRequest = (HttpWebRequest)WebRequest.Create(p_RequestUri);
                httpRequest.Headers["Authorization"] = "Bearer " + p_AccessToken;
                httpRequest.Method = "PUT";

                requestStream = httpRequest.GetRequestStream();
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    String l_locationResponseHeaders = httpResponse.Headers["Location"].ToString();
                    if (!m_WebResponseCollection.Keys.Contains(p_UniqueFileid))
                    {
                        m_WebResponseCollection.Add(p_UniqueFileid, l_locationResponseHeaders);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "StartResumableRequest", ex);
            }

            return httpRequest;
        }

        /// <summary>
        /// Builds a fresh DriveService from the credential stored for the user in
        /// m_UserCredentialTable. A service-account credential is used as is; a user credential has
        /// its token refreshed first. The service goes back through p_GDriveService. When offline,
        /// that reference is left as the caller passed it and CommonClass.IsConnected is cleared.
        /// </summary>
        private void GetGoogleDriveService(String p_Userid, ref Google.Apis.Drive.v2.DriveService p_GDriveService, int counter)
        {
            try
            {

                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return;
                }
                // Serializes credential reads and token refreshes between the upload and appdata
                // threads.
                lock (m_DTCredLock)
                {
                    if (m_IsAdminLogin)
                    {
                        p_GDriveService = new DriveService(new BaseClientService.Initializer
                        {
                            HttpClientInitializer = (ServiceAccountCredential)m_UserCredentialTable.Rows.Find(p_Userid)[2],
                            ApplicationName = CommonClass.ApplicationName
                        });
                    }
                    else
                    {

                        UserCredential gdriveTokenResult = (UserCredential)m_UserCredentialTable.Rows.Find(p_Userid)[2];
                        // Blocks on the refresh, so the access token later read by AddItem and
                        // CreateResumeRequest is current.
                        var result = gdriveTokenResult.RefreshTokenAsync(CancellationToken.None).Result;

                        p_GDriveService = new DriveService(new BaseClientService.Initializer
                        {
                            HttpClientInitializer = gdriveTokenResult,
                            ApplicationName = CommonClass.ApplicationName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Retry trace: attempts run with counter 0 through 10, five seconds apart, so
                // there are eleven tries at most. Each error is logged after the nested call
                // returns, and the last attempt returns before it logs.
                counter++;
                if (counter > 10) return;
                Thread.Sleep(new TimeSpan(0, 0, 5));
                GetGoogleDriveService(p_Userid, ref p_GDriveService, counter);
                CommonClass.ObjLogger.LogError(ClassName, "GetGoogleDriveService", ex);
            }
        }
        #endregion

        #region Google_Methods

        /// <summary>
        /// Runs the installed-app OAuth flow for a user with Drive, appData, per-file and Sheets
        /// scopes, keeping tokens in p_TokenPath so later runs reuse them. The credential is then
        /// stored in m_UserCredentialTable. Returns true only when the token refresh after
        /// authorization succeeds.
        /// </summary>
        internal bool AuthenticateGoogleUser(String p_userID, String p_TokenPath, String p_ClientID, String p_ClientSecret)
        {
            bool returnStatus = false;
            UserCredential credential = null;
            try
            {

                if (!Directory.Exists(p_TokenPath))
                    Directory.CreateDirectory(p_TokenPath);

                string[] scopes = new string[] {DriveService.Scope.Drive, 
                                                    DriveService.Scope.DriveAppdata,
                                                    DriveService.Scope.DriveFile,
                                                    SheetsService.Scope.Spreadsheets};
                ClientSecrets m_Client = new ClientSecrets();

                // Both client values must be given; if either is empty, the pair held in
                // CommonClass is used instead.
                if (!String.IsNullOrEmpty(p_ClientID) && !String.IsNullOrEmpty(p_ClientSecret))
                {
                    m_Client.ClientId = p_ClientID;
                    m_Client.ClientSecret = p_ClientSecret;
                }
                else
                {
                    m_Client.ClientId = CommonClass.ClientID;
                    m_Client.ClientSecret = CommonClass.ClientSecret;

                }
                InternetConnectionCheck();

                // True marks p_TokenPath as a full directory path rather than a folder name under
                // the user's application-data directory.
                FileDataStore l_Store = new FileDataStore(p_TokenPath, true);
                // Blocks on the async flow; with no stored token, the broker runs the browser
                // consent step.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(m_Client, scopes, p_userID, CancellationToken.None, l_Store).Result;
                if (credential != null)
                {

                    if (credential.RefreshTokenAsync(CancellationToken.None).Result)
                    {
                        returnStatus = true;
                        DriveService l_Service = new DriveService(new BaseClientService.Initializer
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = CommonClass.ApplicationName
                        });

                        // A user already in the table keeps their first credential row.
                        if (m_UserCredentialTable.Rows.Find(p_userID) == null)
                        {
                            DataRow l_Row = m_UserCredentialTable.NewRow();
                            l_Row["UserId"] = p_userID;
                            l_Row["TokenPath"] = p_TokenPath;
                            l_Row["UserCredential"] = credential;
                            m_UserCredentialTable.Rows.Add(l_Row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AuthenticateGoogleUser", ex);
            }
            return returnStatus;
        }

        /// <summary>
        /// Creates an empty text/plain file with the given title in the hidden appDataFolder and
        /// stores its id. With p_ContainerFile false the id goes to m_AppDataFileID (file pairs);
        /// with true it goes to m_AppDataFolderID (folder pairs).
        /// </summary>
        private void CreateAppdataFile(bool p_ContainerFile, string p_filename)
        {
            try
            {
                DriveService l_Driveservice = new DriveService();
                if (!InternetConnectionCheck())
                    return;
                GetGoogleDriveService(m_UserID, ref l_Driveservice, 0);
                Google.Apis.Drive.v2.Data.ParentReference l_parentReference = new Google.Apis.Drive.v2.Data.ParentReference();
                // appDataFolder is the alias Drive accepts for the application's hidden data
                // folder.
                l_parentReference.Id = "appDataFolder";
                if (!p_ContainerFile)
                {
                    Google.Apis.Drive.v2.Data.File l_Metadata = new Google.Apis.Drive.v2.Data.File();
                    l_Metadata.Title = p_filename;
                    l_Metadata.MimeType = "text/plain";
                    l_Metadata.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                    l_Metadata.Parents.Add(l_parentReference);
                    l_Metadata.Spaces = new List<string>();
                    l_Metadata.Spaces.Add("appDataFolder");

                    FilesResource.InsertMediaUpload request;
                    if (!InternetConnectionCheck())
                        return;
                    // The empty stream gives a zero-length file; AppendToAppdata later replaces
                    // its content.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        request = l_Driveservice.Files.Insert(l_Metadata, stream, "text/plain");
                        request.Upload();
                    }
                    Google.Apis.Drive.v2.Data.File file = request.ResponseBody;
                    m_AppDataFileID = file.Id;
                }
                else
                {
                    Google.Apis.Drive.v2.Data.File l_Metadata = new Google.Apis.Drive.v2.Data.File();
                    l_Metadata.Title = p_filename;
                    l_Metadata.MimeType = "text/plain";
                    l_Metadata.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                    l_Metadata.Parents.Add(l_parentReference);
                    l_Metadata.Spaces = new List<string>();
                    l_Metadata.Spaces.Add("appDataFolder");
                    FilesResource.InsertMediaUpload request = null;
                    if (!InternetConnectionCheck())
                        return;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        request = l_Driveservice.Files.Insert(l_Metadata, stream, "text/plain");
                        request.Upload();
                    }
                    Google.Apis.Drive.v2.Data.File file = request.ResponseBody;
                    m_AppDataFolderID = file.Id;

                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateAppdataFile", ex);
            }
        }

        /// <summary>
        /// Creates the tracking spreadsheet with two grid sheets whose titles match the ranges used
        /// by AppendtoSheet and GetSheet. GappsData holds file ids in column A, and GappsContainer
        /// holds folder id pairs in columns A and B. The Sheets client is built from the stored
        /// credential, cast according to the login type.
        /// </summary>
        private void CreateSpreadSheet()
        {
            try
            {

                Spreadsheet l_Spreadsheet = new Spreadsheet();
                l_Spreadsheet.Properties = new SpreadsheetProperties();
                l_Spreadsheet.Properties.Title = "IMPORTANT_GappsMigration_Data";

                Sheet l_Sheet1 = new Sheet();
                l_Sheet1.Properties = new SheetProperties();
                l_Sheet1.Properties.Title = "GappsData";
                l_Sheet1.Properties.SheetId = 34213312;
                l_Sheet1.Properties.SheetType = "GRID";

                Sheet l_Sheet2 = new Sheet();
                l_Sheet2.Properties = new SheetProperties();
                l_Sheet2.Properties.Title = "GappsContainer";
                l_Sheet2.Properties.SheetId = 34213313;
                l_Sheet2.Properties.SheetType = "GRID";

                List<Sheet> l_SheetList = new List<Sheet>();
                l_SheetList.Add(l_Sheet1);
                l_SheetList.Add(l_Sheet2);
                l_Spreadsheet.Sheets = l_SheetList;

                if (!m_IsAdminLogin)
                {
                    m_SheetService = new SheetsService(new BaseClientService.Initializer
                    {

                        HttpClientInitializer = (UserCredential)m_UserCredentialTable.Rows.Find(m_UserID)[2],
                        ApplicationName = CommonClass.ApplicationName
                    });
                }
                else
                {
                    m_SheetService = new SheetsService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = (ServiceAccountCredential)m_UserCredentialTable.Rows.Find(m_UserID)[2],
                        ApplicationName =CommonClass.ApplicationName
                    });
                }

                var response = m_SheetService.Spreadsheets.Create(l_Spreadsheet).Execute();
                // A new spreadsheet has no migrated ids, so the list starts empty.
                m_SpreadSheetID = response.SpreadsheetId;
                m_migratedFileIDList = new List<object>();

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateSpreadSheet", ex);
            }
        }

        /// <summary>
        /// Records one id pair and rewrites the whole mapping file in appDataFolder. The pair is
        /// set in the in-memory map, replacing any earlier value for the key. Every pair is then
        /// written as "key  value" on its own line in ASCII, and that text replaces the file's
        /// content. Returns false when offline or on any error, which makes DequeAppdata queue the
        /// pair again.
        /// </summary>
        internal bool AppendToAppdata(string p_fileid, string p_newid, bool p_IsFolder)
        {
            bool retstatus = false;
            try
            {
                FilesResource.UpdateMediaUpload request = null;
                Google.Apis.Drive.v2.Data.File t_File = null;
                // Fallback content holding just this pair, used only if the flag check below finds
                // m_ProcessingLock set again.
                string content = System.Environment.NewLine + p_fileid + "  " + p_newid;
                byte[] bytes = null;

                if (p_IsFolder)
                {
                    // Waits in 100 ms steps while DequeAppdata rebuilds m_AppdataDriveService.
                    while (m_ProcessingLock)
                    {
                        Thread.Sleep(100);
                    }
                    
                        if (!m_ProcessingLock)
                        {
                            m_ProcessingLock = true;
                            if (m_CreatedfolderMapping.Keys.Contains(p_fileid))
                            {
                                m_CreatedfolderMapping[p_fileid] = p_newid;
                            }
                            else
                            {
                                m_CreatedfolderMapping.Add(p_fileid, p_newid);
                            }
                            // Example: a map {F1→D1, F2→D2} becomes "F1  D1", a newline, then "F2
                            // D2". ReadAppDataFolder parses this format back.
                            content = string.Join(System.Environment.NewLine, m_CreatedfolderMapping.Select(x => x.Key + "  " + x.Value));
                            m_ProcessingLock = false;
                        }

                        if (!InternetConnectionCheck())
                            return false;
                        // Needs m_AppDataFolderID, set by ReadAppDataFolder. The full file object
                        // is fetched so Update can send it back together with the new content.
                        t_File = m_AppdataDriveService.Files.Get(m_AppDataFolderID).Execute();
                        // Encoding.ASCII replaces any non-ASCII character in an id with '?'.
                        bytes = System.Text.Encoding.ASCII.GetBytes(content);
                        using (MemoryStream stream = new MemoryStream(bytes))
                        {
                            request = m_AppdataDriveService.Files.Update(t_File, t_File.Id, stream, "text/plain");
                            request.Upload();
                        }
                        Google.Apis.Drive.v2.Data.File file = request.ResponseBody;
                        retstatus = true;
                }
                else
                {
                    while (m_ProcessingLock)
                        Thread.Sleep(100);
                    {
                        if (!m_ProcessingLock)
                        {
                            m_ProcessingLock = true;
                            // The same lock guards the reads of this map in AddItem.
                            lock (m_LockFileID)
                            {
                                if (m_MigratedFileIDMapping.Keys.Contains(p_fileid))
                                {
                                    m_MigratedFileIDMapping[p_fileid] = p_newid;
                                }
                                else
                                {
                                    m_MigratedFileIDMapping.Add(p_fileid, p_newid);
                                }
                                content = string.Join(System.Environment.NewLine, m_MigratedFileIDMapping.Select(x => x.Key + "  " + x.Value));
                            }
                            m_ProcessingLock = false;
                        }
                        if (!InternetConnectionCheck())
                            return false;
                        // Same rewrite for the file map, into the file whose id ReadAppDataFolder
                        // stored in m_AppDataFileID.
                        t_File = m_AppdataDriveService.Files.Get(m_AppDataFileID).Execute();
                        bytes = System.Text.Encoding.ASCII.GetBytes(content);
                        using (MemoryStream stream = new MemoryStream(bytes))
                        {
                            request = m_AppdataDriveService.Files.Update(t_File, t_File.Id, stream, "text/plain");
                            request.Upload();
                        }
                        Google.Apis.Drive.v2.Data.File file = request.ResponseBody;
                        retstatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AppendToAppdata", ex);
            }
            return retstatus;

        }

        /// <summary>
        /// Appends one row to the tracking spreadsheet. A file adds only its source id to GappsData
        /// column A; a folder adds its source and Drive ids to GappsContainer columns A and B.
        /// INSERT_ROWS adds new rows after the existing data instead of overwriting, and
        /// USER_ENTERED lets Sheets parse the values as if they were typed.
        /// </summary>
        internal bool AppendtoSheet(String p_FileiD, String p_newFileID, bool p_Isfile)
        {
            bool retstatus = false;
            try
            {
                String spreadsheetId = m_SpreadSheetID;
                String range = null;

                if (p_Isfile)
                {
                    range = "GappsData!A:A";
                }
                else
                {
                    range = "GappsContainer!A:B";
                }


                SpreadsheetsResource.ValuesResource.AppendRequest.ValueInputOptionEnum valueInputOption = SpreadsheetsResource.ValuesResource.AppendRequest.ValueInputOptionEnum.USERENTERED;
                SpreadsheetsResource.ValuesResource.AppendRequest.InsertDataOptionEnum insertDataOption = SpreadsheetsResource.ValuesResource.AppendRequest.InsertDataOptionEnum.INSERTROWS;

                ValueRange valueRange = new ValueRange();
                IList<Object> objectList = new List<Object>();
                if (p_Isfile)
                    objectList.Add(p_FileiD);
                else
                {
                    objectList.Add(p_FileiD);
                    objectList.Add(p_newFileID);
                }
                valueRange.Values = new List<IList<Object>>();
                valueRange.Values.Add(objectList);

                SpreadsheetsResource.ValuesResource.AppendRequest request = m_SheetService.Spreadsheets.Values.Append(valueRange, spreadsheetId, range);
                request.ValueInputOption = valueInputOption;
                request.InsertDataOption = insertDataOption;
                AppendValuesResponse response = request.Execute();
                retstatus = true;
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AppendtoSheet", ex);
                // Retries recursively on the shared m_Counter. Starting from 0, attempts run with
                // the counter at 0 through 6, seven in all, and the counter goes back to 0 after
                // the last. The counter persists between calls, so a later failure starts from
                // whatever value earlier failures left.
                if (!retstatus && m_Counter <= 5)
                {
                    m_Counter++;
                    retstatus = AppendtoSheet(p_FileiD, p_newFileID, p_Isfile);
                }
                if (m_Counter >= 5)
                {
                    m_Counter = 0;
                }
            }
            return retstatus;
        }
        #endregion

        #region General_Methods

        /// <summary>
        /// Builds a Drive client for a service account acting as p_UserID, using a P12 certificate.
        /// The credential is stored in m_UserCredentialTable with a null token path, so
        /// GetGoogleDriveService can rebuild the service later. Returns null when offline.
        /// </summary>
        internal Google.Apis.Drive.v2.DriveService AuthenticateServiceAccount(String p_ServiceAccountEmail, String p_UserID, String p_AppName, String p_P12Password, byte[] p_p12Key)
        {
            DriveService returnService = null;

            string p12FullPath = string.Empty;
            String[] scopes = new string[] {DriveService.Scope.Drive, 
                                            DriveService.Scope.DriveMetadata, 
                                            DriveService.Scope.DriveAppdata,
                                            DriveService.Scope.DriveFile
                                           };
            try
            {

                // MachineKeySet stores the imported key in the machine key store rather than the
                // user profile, and Exportable marks the key as exportable.
                X509Certificate2 certificate = new X509Certificate2(p_p12Key, p_P12Password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return null;
                }
                ServiceAccountCredential sao = null;
                try
                {
                    // User sets the account to impersonate, so the Drive calls act on p_UserID's
                    // own drive.
                    sao = new ServiceAccountCredential(
                  new ServiceAccountCredential.Initializer(p_ServiceAccountEmail)
                  {
                      User = p_UserID,
                      Scopes = scopes
                  }.FromCertificate(certificate));
                }
                catch (Exception ex)
                {
                    CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", ex);
                }
                try
                {
                    returnService = new DriveService(new BaseClientService.Initializer
                  {
                      ApplicationName = p_AppName,
                      HttpClientInitializer = sao
                  });
                }
                catch (Exception ex)
                {
                    CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", ex);
                    returnService = null;
                }
                // checks that the certificate is accepted
                var t_file = returnService.Files.Get("root").Execute();
                // Reached only when the root lookup above succeeded; an existing row for the user
                // is kept.
                if (m_UserCredentialTable.Rows.Find(p_UserID) == null)
                {
                    if (returnService != null)
                    {
                        DataRow dr = m_UserCredentialTable.NewRow();
                        dr[0] = p_UserID;
                        dr[1] = null;
                        dr[2] = sao;
                        m_UserCredentialTable.Rows.Add(dr);
                    }
                }

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", ex);
            }
            return returnService;
        }

        /// <summary>
        /// Creates one Drive folder named p_Name under p_ParentID, or at the root when that is
        /// null, and queues its id pair. When source metadata exists it copies permissions and
        /// properties. It then records the folder in m_DriveFoldersTable and hands the new id back
        /// through p_ParentID, so a caller can nest the next folder under it.
        /// </summary>
        private bool AddFolderToDrive(String p_Name, ref String p_ParentID, DriveService p_DriveService, Folder p_Folder)
        {
            bool returnStatus = false;
            DataRow row = null;
            try
            {

                Google.Apis.Drive.v2.Data.File fileMetadata = new Google.Apis.Drive.v2.Data.File();
                Google.Apis.Drive.v2.DriveService l_DriveService = new DriveService();
                if (!InternetConnectionCheck())
                    return false;
                GetGoogleDriveService(m_UserID, ref l_DriveService, 0);
                if (p_ParentID != null)
                {
                    fileMetadata.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                    Google.Apis.Drive.v2.Data.ParentReference parent = new Google.Apis.Drive.v2.Data.ParentReference();
                    Google.Apis.Drive.v2.Data.File l_Temp = new Google.Apis.Drive.v2.Data.File();
                    if (!InternetConnectionCheck())
                        return false;
                    // The parent is fetched so its ETag and kind can be copied into the reference;
                    // this also fails early if the parent no longer exists.
                    l_Temp = l_DriveService.Files.Get(p_ParentID).Execute();
                    parent.ETag = l_Temp.ETag;
                    parent.Id = p_ParentID;
                    parent.Kind = l_Temp.Kind;
                    parent.ParentLink = l_Temp.DefaultOpenWithLink;
                    parent.SelfLink = l_Temp.DefaultOpenWithLink;
                    fileMetadata.Parents.Add(parent);
                }

                fileMetadata.MimeType = "application/vnd.google-apps.folder";
                fileMetadata.Title = p_Name;
                fileMetadata.OriginalFilename = p_Name;
                if (!InternetConnectionCheck())
                    return false;
                // Checked just before the insert, so a stop request creates no further folders.
                if (m_StopProcess)
                    return false;
                fileMetadata = l_DriveService.Files.Insert(fileMetadata).Execute();
                // The pair is queued right after creation, so a rerun finds the folder again even
                // if the steps below fail.
                EnqueAppData(p_Folder.m_objFolderID.m_strUniqueFolderID, fileMetadata.Id, true);
                if (p_Folder.Propertydata != null)
                {
                    AssignPermission(ref fileMetadata, p_Folder.Propertydata);
                    AssignProperties(ref fileMetadata, p_Folder.Propertydata, p_ParentID);
                    MemoryStream l_OMemStream = new MemoryStream();

                    // Sends the metadata set above with an empty content stream, so only the
                    // folder's properties change.
                    FilesResource.UpdateMediaUpload l_ObjReqFilesUpdate = l_DriveService.Files.Update(fileMetadata, fileMetadata.Id, l_OMemStream, fileMetadata.MimeType);

                    Google.Apis.Upload.IUploadProgress m_UpdateAttribute = l_ObjReqFilesUpdate.Upload();
                }

                row = m_DriveFoldersTable.NewRow();
                row[0] = p_Folder.m_objFolderID.m_strUniqueFolderID;
                row[1] = fileMetadata.Id;
                // Column 2 holds the source parent id, the key CreateFolder searches by.
                row[2] = p_Folder.m_parentFolderID.ToString();
                row[3] = p_Folder.m_folderPath;
                row[4] = p_Folder;
                m_DriveFoldersTable.Rows.Add(row);
                p_ParentID = fileMetadata.Id;
                returnStatus = true;
            }
            catch (Exception e)
            {
                CommonClass.ObjLogger.LogError(ClassName, " AddFolderToDrive ", e);
            }
            return returnStatus;
        }

        private void AssignProperties(ref Google.Apis.Drive.v2.Data.File p_GoogleFile, TORTEZA.SysMessagingItems.PropertyData p_PropertyData, string p_ParentID)
        {
            try
            {
                if (m_IsProperties)
                {
                    p_GoogleFile.Title = p_PropertyData.Title;
                    p_GoogleFile.MimeType = p_PropertyData.MimeType;
                    p_GoogleFile.AlternateLink = p_PropertyData.AlternateLink;
                    p_GoogleFile.AppDataContents = p_PropertyData.AppDataContents;
                    p_GoogleFile.CanComment = p_PropertyData.CanComment;
                    p_GoogleFile.CanReadRevisions = p_PropertyData.CanReadRevisions;
                    p_GoogleFile.Copyable = p_PropertyData.Copyable;
                    p_GoogleFile.DefaultOpenWithLink = p_PropertyData.DefaultOpenWithLink;
                    p_GoogleFile.Description = p_PropertyData.Description;
                    p_GoogleFile.DownloadUrl = p_PropertyData.DownloadUrl;
                    p_GoogleFile.Editable = p_PropertyData.Editable;
                    p_GoogleFile.EmbedLink = p_PropertyData.EmbedLink;
                    p_GoogleFile.ETag = p_PropertyData.ETag;
                    p_GoogleFile.ExplicitlyTrashed = p_PropertyData.ExplicitlyTrashed;
                    p_GoogleFile.ExportLinks = p_PropertyData.ExportLinks;
                    p_GoogleFile.FileExtension = p_PropertyData.FileExtension;
                    p_GoogleFile.FolderColorRgb = p_PropertyData.FolderColorRgb;

                    p_GoogleFile.FullFileExtension = p_PropertyData.FullFileExtension;
                    p_GoogleFile.HeadRevisionId = p_PropertyData.HeadRevisionId;
                    p_GoogleFile.IconLink = p_PropertyData.IconLink;
                    if (p_PropertyData.ImageMediaMetadata != null)
                    {
                        p_GoogleFile.ImageMediaMetadata = new Google.Apis.Drive.v2.Data.File.ImageMediaMetadataData();
                        // Each optional EXIF value is converted only when present; absent values
                        // stay unset on the Drive object.
                        if (p_PropertyData.ImageMediaMetadata.ApertureValue != null)
                            p_GoogleFile.ImageMediaMetadata.Aperture = (float)Convert.ToDouble(p_PropertyData.ImageMediaMetadata.ApertureValue);
                        p_GoogleFile.ImageMediaMetadata.CameraMake = p_PropertyData.ImageMediaMetadata.CameraMake;
                        p_GoogleFile.ImageMediaMetadata.CameraModel = p_PropertyData.ImageMediaMetadata.CameraModel;
                        p_GoogleFile.ImageMediaMetadata.ColorSpace = p_PropertyData.ImageMediaMetadata.ColorSpace;
                        p_GoogleFile.ImageMediaMetadata.Date = p_PropertyData.ImageMediaMetadata.DateTime.ToString();
                        if (null != p_PropertyData.ImageMediaMetadata.ExposureBiasValue)
                            p_GoogleFile.ImageMediaMetadata.ExposureBias = (float)Convert.ToDouble(p_PropertyData.ImageMediaMetadata.ExposureBiasValue);
                        p_GoogleFile.ImageMediaMetadata.ExposureMode = p_PropertyData.ImageMediaMetadata.ExposureMode;
                        if (null != p_PropertyData.ImageMediaMetadata.ExposureTime)
                            p_GoogleFile.ImageMediaMetadata.ExposureTime = (float)Convert.ToDouble(p_PropertyData.ImageMediaMetadata.ExposureTime);
                        p_GoogleFile.ImageMediaMetadata.FlashUsed = p_PropertyData.ImageMediaMetadata.FlashUsed;
                        if (null != p_PropertyData.ImageMediaMetadata.FocalLength)
                            p_GoogleFile.ImageMediaMetadata.FocalLength = (float)Convert.ToDouble(p_PropertyData.ImageMediaMetadata.FocalLength);
                        p_GoogleFile.ImageMediaMetadata.Height = p_PropertyData.ImageMediaMetadata.Height;
                        if (null != p_PropertyData.ImageMediaMetadata.ISOSpeedRatings)
                            p_GoogleFile.ImageMediaMetadata.IsoSpeed = Convert.ToInt32(p_PropertyData.ImageMediaMetadata.ISOSpeedRatings);
                        p_GoogleFile.ImageMediaMetadata.Lens = p_PropertyData.ImageMediaMetadata.Lens;


                        // A Location object is created even when no GPS value exists; its fields
                        // are then left unset.
                        p_GoogleFile.ImageMediaMetadata.Location = new Google.Apis.Drive.v2.Data.File.ImageMediaMetadataData.LocationData();
                        if (p_PropertyData.ImageMediaMetadata.GPSAltitude != null)
                            p_GoogleFile.ImageMediaMetadata.Location.Altitude = Convert.ToDouble(p_PropertyData.ImageMediaMetadata.GPSAltitude);
                        if (p_PropertyData.ImageMediaMetadata.GPSLongitude != null)
                            p_GoogleFile.ImageMediaMetadata.Location.Longitude = Convert.ToDouble(p_PropertyData.ImageMediaMetadata.GPSLongitude);
                        if (p_PropertyData.ImageMediaMetadata.GPSLatitude != null)
                            p_GoogleFile.ImageMediaMetadata.Location.Latitude = Convert.ToDouble(p_PropertyData.ImageMediaMetadata.GPSLatitude);

                        if (p_PropertyData.ImageMediaMetadata.MaxApertureValue != null)
                            p_GoogleFile.ImageMediaMetadata.MaxApertureValue = (float)Convert.ToDouble(p_PropertyData.ImageMediaMetadata.MaxApertureValue);
                        p_GoogleFile.ImageMediaMetadata.MeteringMode = p_PropertyData.ImageMediaMetadata.MeteringMode;

                        if (p_PropertyData.ImageMediaMetadata.Rotation != null)
                            p_GoogleFile.ImageMediaMetadata.Rotation = Convert.ToInt32(p_PropertyData.ImageMediaMetadata.Rotation);
                        p_GoogleFile.ImageMediaMetadata.Sensor = p_PropertyData.ImageMediaMetadata.SensingMethod;
                        if (p_PropertyData.ImageMediaMetadata.SubjectDistanceRange != null)
                            p_GoogleFile.ImageMediaMetadata.SubjectDistance = Convert.ToInt32(p_PropertyData.ImageMediaMetadata.SubjectDistanceRange);
                        p_GoogleFile.ImageMediaMetadata.WhiteBalance = p_PropertyData.ImageMediaMetadata.WhiteBalance;
                        p_GoogleFile.ImageMediaMetadata.Width = p_PropertyData.ImageMediaMetadata.Width;
                    }
                    p_GoogleFile.IsAppAuthorized = p_PropertyData.IsAppAuthorized;
                    p_GoogleFile.Kind = p_PropertyData.Kind;
                    if (p_PropertyData.Labels != null)
                    {
                        p_GoogleFile.Labels = new Google.Apis.Drive.v2.Data.File.LabelsData();
                        p_GoogleFile.Labels.Hidden = p_PropertyData.Labels.Hidden;
                        p_GoogleFile.Labels.Restricted = p_PropertyData.Labels.Restricted;
                        p_GoogleFile.Labels.Starred = p_PropertyData.Labels.Starred;
                        p_GoogleFile.Labels.Trashed = p_PropertyData.Labels.Trashed;
                        p_GoogleFile.Labels.Viewed = p_PropertyData.Labels.Viewed;
                    }
                    if (p_PropertyData.LastModifyingUser != null)
                    {
                        p_GoogleFile.LastModifyingUser = new Google.Apis.Drive.v2.Data.User();

                        p_GoogleFile.LastModifyingUser.DisplayName = p_PropertyData.LastModifyingUserDisplayName;
                        p_GoogleFile.LastModifyingUser.EmailAddress = p_PropertyData.LastModifyingUser;
                        p_GoogleFile.LastModifyingUser.IsAuthenticatedUser = p_PropertyData.LastmodifiedAuthenticateduser;
                        p_GoogleFile.LastModifyingUser.PermissionId = p_PropertyData.LastModifiedPermissionID;
                    }
                    p_GoogleFile.LastModifyingUserName = p_PropertyData.LastModifyingUserDisplayName;
                    p_GoogleFile.LastViewedByMeDate = p_PropertyData.LastViewedByMeDate;
                    p_GoogleFile.LastViewedByMeDateRaw = p_PropertyData.LastViewedByMeDateRaw;
                    p_GoogleFile.MarkedViewedByMeDate = p_PropertyData.MarkedViewedByMeDate;
                    p_GoogleFile.MarkedViewedByMeDateRaw = p_PropertyData.MarkedViewedByMeDateRaw;
                    p_GoogleFile.Md5Checksum = p_PropertyData.Md5Checksum;
                    p_GoogleFile.MimeType = p_PropertyData.MimeType;
                    p_GoogleFile.ModifiedByMeDate = p_PropertyData.ModifiedByMeDate;
                    p_GoogleFile.ModifiedByMeDateRaw = p_PropertyData.ModifiedByMeDateRaw;
                    p_GoogleFile.ModifiedDate = p_PropertyData.ModifiedDate;
                    p_GoogleFile.ModifiedDateRaw = p_PropertyData.ModifiedDateRaw;
                    p_GoogleFile.OpenWithLinks = p_PropertyData.OpenWithLinks;
                    p_GoogleFile.OriginalFilename = p_PropertyData.OriginalFilename;
                    p_GoogleFile.OwnedByMe = p_PropertyData.OwnedByMe;
                    p_GoogleFile.OwnerNames = p_PropertyData.OwnerNames;
                    if (p_PropertyData.Owners != null)
                    {
                        try
                        {
                            p_GoogleFile.Owners = new List<Google.Apis.Drive.v2.Data.User>();
                            // Only each owner's e-mail address is carried over.
                            foreach (string s in p_PropertyData.Owners.AsEnumerable())
                            {
                                Google.Apis.Drive.v2.Data.User t = new Google.Apis.Drive.v2.Data.User();
                                t.EmailAddress = s;
                                p_GoogleFile.Owners.Add(t);
                            }
                        }
                        catch (Exception ex)
                        {
                            CommonClass.ObjLogger.LogError(ClassName, "AssignProperties", ex);
                        }
                    }
                    if (p_PropertyData.Parents != null)
                    {
                        try
                        {
                            p_GoogleFile.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                            foreach (TORTEZA.SysMessagingItems.ParentReference x in p_PropertyData.Parents)
                            {
                                Google.Apis.Drive.v2.Data.ParentReference t = new Google.Apis.Drive.v2.Data.ParentReference();
                                // Every copied parent points at the destination parent id instead
                                // of the source one, so a source item with two parents gets the
                                // same new parent twice.
                                if (p_ParentID != null)
                                    t.Id = p_ParentID;
                                t.IsRoot = x.IsRoot;
                                t.Kind = x.Kind;
                                t.ParentLink = x.ParentLink;
                                t.SelfLink = x.SelfLink;
                                p_GoogleFile.Parents.Add(t);
                            }
                        }
                        catch (Exception ex)
                        {
                            CommonClass.ObjLogger.LogError(ClassName, "AssignProperties", ex);
                        }
                    }
                    if (p_PropertyData.Properties != null)
                    {
                        p_GoogleFile.Properties = new List<Google.Apis.Drive.v2.Data.Property>();
                        foreach (TORTEZA.SysMessagingItems.Property p in p_PropertyData.Properties)
                        {
                            Google.Apis.Drive.v2.Data.Property t = new Google.Apis.Drive.v2.Data.Property();
                            t.ETag = p.ETag;
                            t.Key = p.Key;
                            t.Kind = p.Kind;
                            t.SelfLink = p.SelfLink;
                            t.Value = p.Value;
                            t.Visibility = p.Visibility;
                            p_GoogleFile.Properties.Add(t);
                        }
                    }
                    p_GoogleFile.QuotaBytesUsed = p_PropertyData.QuotaBytesUsed;
                    p_GoogleFile.SelfLink = p_PropertyData.SelfLink;
                    p_GoogleFile.Shareable = p_PropertyData.Shareable;
                    p_GoogleFile.Shared = p_PropertyData.Shared;
                    p_GoogleFile.SharedWithMeDate = p_PropertyData.SharedWithMeDate;
                    p_GoogleFile.SharedWithMeDateRaw = p_PropertyData.SharedWithMeDateRaw;
                    if (p_PropertyData.SharingUser != null)
                    {
                        p_GoogleFile.SharingUser = new Google.Apis.Drive.v2.Data.User();
                        p_GoogleFile.SharingUser.DisplayName = p_PropertyData.SharingUser.DisplayName;
                        p_GoogleFile.SharingUser.EmailAddress = p_PropertyData.SharingUser.EmailAddress;
                        p_GoogleFile.SharingUser.ETag = p_PropertyData.SharingUser.ETag;
                        p_GoogleFile.SharingUser.IsAuthenticatedUser = p_PropertyData.SharingUser.IsAuthenticatedUser;
                        p_GoogleFile.SharingUser.Kind = p_PropertyData.SharingUser.Kind;
                        p_GoogleFile.SharingUser.PermissionId = p_PropertyData.SharingUser.PermissionId;
                        p_GoogleFile.SharingUser.Picture = new Google.Apis.Drive.v2.Data.User.PictureData();
                        p_GoogleFile.SharingUser.Picture.Url = p_PropertyData.SharingUser.PictureURL;
                    }
                    if (p_PropertyData.Spaces != null)
                    {
                        p_GoogleFile.Spaces = new List<string>();
                        foreach (string s in p_PropertyData.Spaces)
                        {
                            p_GoogleFile.Spaces.Add(s);
                        }
                    }
                    if (p_PropertyData.ThumbnailImage != null)
                    {
                        p_GoogleFile.Thumbnail = new Google.Apis.Drive.v2.Data.File.ThumbnailData();
                        p_GoogleFile.Thumbnail.Image = p_PropertyData.ThumbnailImage;
                        p_GoogleFile.Thumbnail.MimeType = p_PropertyData.ThumbnailMimeType;
                    }
                    p_GoogleFile.ThumbnailLink = p_PropertyData.ThumbnailLink;
                    p_GoogleFile.Title = p_PropertyData.Title;
                    p_GoogleFile.Version = p_PropertyData.Version;
                    // Video metadata is always attached, carrying whatever duration and size the
                    // source data holds.
                    p_GoogleFile.VideoMediaMetadata = new Google.Apis.Drive.v2.Data.File.VideoMediaMetadataData();
                    p_GoogleFile.VideoMediaMetadata.DurationMillis = p_PropertyData.VideoDurationMillis;
                    p_GoogleFile.VideoMediaMetadata.Height = p_PropertyData.VideoHeight;
                    p_GoogleFile.VideoMediaMetadata.Width = p_PropertyData.VideoWidth;
                    p_GoogleFile.WebContentLink = p_PropertyData.WebContentLink;
                    p_GoogleFile.WebViewLink = p_PropertyData.WebViewLink;
                    p_GoogleFile.WritersCanShare = p_PropertyData.WritersCanShare;
                }

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AssignProperties", ex);
            }
        }

        /// <summary>
        /// When m_IsPermissions is set, recreates the source item's sharing on a Drive file. Each
        /// source permission with an e-mail address is inserted through the Permissions API without
        /// notification e-mails. The user's own permission is then inserted under the running
        /// account's permission id, taken from About. Each permission is also added to
        /// p_GoogleFile.
        /// </summary>
        internal void AssignPermission(ref Google.Apis.Drive.v2.Data.File p_GoogleFile, TORTEZA.SysMessagingItems.PropertyData p_PropertyData)
        {
            try
            {
                if (m_IsPermissions)
                {
                    DriveService m_service = new DriveService();
                    GetGoogleDriveService(m_UserID, ref m_service, 0);
                    String l_PermissionId = null;
                    if (!InternetConnectionCheck())
                        return;
                    // Permission id of the account running the migration, used below for the
                    // user's own permission.
                    l_PermissionId = m_service.About.Get().Execute().PermissionId;

                    if (p_GoogleFile.Permissions == null)
                        p_GoogleFile.Permissions = new List<Google.Apis.Drive.v2.Data.Permission>();
                    if (p_PropertyData.Permissions != null)
                    {
                        foreach (TORTEZA.SysMessagingItems.Permission headpermission in p_PropertyData.Permissions)
                        {
                            try
                            {
                                Google.Apis.Drive.v2.Data.Permission newPermission = new Google.Apis.Drive.v2.Data.Permission();
                                // Permissions without an e-mail address, such as link or domain
                                // sharing, are skipped.
                                if (headpermission.EmailAddress == null)
                                {
                                    continue;
                                }
                                if (headpermission.AdditionalRoles != null)
                                {
                                    newPermission.AdditionalRoles = new List<String>();
                                    foreach (String s in headpermission.AdditionalRoles)
                                        newPermission.AdditionalRoles.Add(s);
                                }
                                newPermission.AuthKey = headpermission.AuthKey;
                                newPermission.Domain = headpermission.Domain;
                                newPermission.EmailAddress = headpermission.EmailAddress;
                                newPermission.ETag = headpermission.ETag;
                                newPermission.ExpirationDate = headpermission.ExpirationDate;
                                newPermission.ExpirationDateRaw = headpermission.ExpirationDateRaw;
                                newPermission.Id = headpermission.Id;
                                newPermission.Kind = headpermission.Kind;
                                newPermission.Name = headpermission.Name;
                                newPermission.PhotoLink = headpermission.PhotoLink;
                                // Ownership is not transferred: a source owner becomes a writer.
                                if (headpermission.Role == "owner")
                                    newPermission.Role = "writer";
                                else
                                    newPermission.Role = headpermission.Role;
                                newPermission.SelfLink = headpermission.SelfLink;
                                newPermission.Type = headpermission.Type;
                                // Value falls back to the e-mail address when the source gives
                                // none.
                                if (headpermission.Value == null)
                                    newPermission.Value = headpermission.EmailAddress;
                                else
                                    newPermission.Value = headpermission.Value;
                                newPermission.WithLink = headpermission.WithLink;
                                p_GoogleFile.Permissions.Add(newPermission);
                                PermissionsResource.InsertRequest insertReq = m_service.Permissions.Insert(newPermission, p_GoogleFile.Id);
                                insertReq.Fields = "id";
                                insertReq.SendNotificationEmails = false;
                                InternetConnectionCheck();
                                insertReq.Execute();
                            }
                            catch (Exception ex)
                            {
                                // A failed permission is logged, and the loop moves on to the next
                                // one.
                                CommonClass.ObjLogger.LogError(ClassName, "AssignPermissions::foreach ::", ex);
                            }
                        }
                    }
                    if (p_PropertyData.UserPermission != null)
                    {
                        Google.Apis.Drive.v2.Data.Permission newPermission = new Google.Apis.Drive.v2.Data.Permission();
                        if (p_PropertyData.UserPermission.AdditionalRoles != null)
                        {
                            newPermission.AdditionalRoles = new List<String>();
                            foreach (String s in p_PropertyData.UserPermission.AdditionalRoles)
                            {
                                newPermission.AdditionalRoles.Add(s);
                            }
                        }
                        newPermission.AuthKey = p_PropertyData.UserPermission.AuthKey;
                        newPermission.Domain = p_PropertyData.UserPermission.Domain;
                        newPermission.EmailAddress = p_PropertyData.UserPermission.EmailAddress;
                        newPermission.ETag = p_PropertyData.UserPermission.ETag;
                        newPermission.ExpirationDate = p_PropertyData.UserPermission.ExpirationDate;
                        newPermission.ExpirationDateRaw = p_PropertyData.UserPermission.ExpirationDateRaw;
                        newPermission.Id = l_PermissionId;
                        newPermission.Kind = p_PropertyData.UserPermission.Kind;
                        newPermission.Name = p_PropertyData.UserPermission.Name;
                        newPermission.PhotoLink = p_PropertyData.UserPermission.PhotoLink;
                        newPermission.Role = p_PropertyData.UserPermission.Role;
                        newPermission.SelfLink = p_PropertyData.UserPermission.SelfLink;
                        newPermission.Type = p_PropertyData.UserPermission.Type;
                        newPermission.Value = p_PropertyData.UserPermission.Value;
                        newPermission.WithLink = p_PropertyData.UserPermission.WithLink;
                        p_GoogleFile.UserPermission = newPermission;
                        PermissionsResource.InsertRequest insertReq = m_service.Permissions.Insert(newPermission, p_GoogleFile.Id);
                        insertReq.Fields = "id";
                        insertReq.SendNotificationEmails = false;
                        InternetConnectionCheck();
                        insertReq.Execute();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors saying the owner cannot be changed yet are expected and not logged. Any
                // error in the user-permission step ends the method here.
                if (e.Message != null && !e.Message.Contains("You can't yet change the owner of this item"))
                    CommonClass.ObjLogger.LogError(ClassName, "AssignPermissions", e);
            }
            return;
        }

        /// <summary>
        /// Makes sure a Drive folder exists for p_Folder and is recorded in m_DriveFoldersTable. It
        /// tries, in order: reuse a mapped folder id if that Drive folder still exists; accept an
        /// existing table row; create the folder under its already-created parent; or walk the path
        /// and create it under the parent found there, or at the root. Returns true when a folder
        /// is known or made.
        /// </summary>
        internal bool CreateFolder(Folder p_Folder)
        {
            bool returnStatus = false;
            string p_Path = null;
            DataRow m_CurrentFolder = null;
            DataRow m_ExistingFolderRow = null;
            string l_ExistingFolderparent = null;
            string l_GoogleParentId = null;
            string l_CurrentFolderpath = null;
            string m_strFolderid = null;
            string l_MappedFolderID = null;
            DriveService m_GoogleDriveService = new DriveService();
            Google.Apis.Drive.v2.Data.ParentReference l_parentReference = new Google.Apis.Drive.v2.Data.ParentReference();
            try
            {
                l_ExistingFolderparent = p_Folder.m_parentFolderID;
                if (!InternetConnectionCheck())
                    return false;

                GetGoogleDriveService(m_UserID, ref m_GoogleDriveService, 0);
                p_Path = p_Folder.m_folderPath;

                #region check_mapping_directory
                try
                {
                    // Reuse needs the mapped Drive folder to exist and not be trashed; otherwise
                    // control falls through to creating a new folder.
                    if (m_CreatedfolderMapping.Count > 0)
                    {
                        m_strFolderid = p_Folder.m_objFolderID.m_strUniqueFolderID;

                        if (m_CreatedfolderMapping.Keys.Contains(m_strFolderid))
                        {
                            l_MappedFolderID = (string)m_CreatedfolderMapping[m_strFolderid];
                            bool p_insertrow = false;
                            if (CheckGfile(l_MappedFolderID))
                            {
                                try { m_ExistingFolderRow = m_DriveFoldersTable.Rows.Find(p_Folder.m_objFolderID.m_strUniqueFolderID); }
                                catch { }
                                if (m_ExistingFolderRow == null)
                                {
                                    m_ExistingFolderRow = m_DriveFoldersTable.NewRow();
                                    p_insertrow = true;
                                }
                                if (m_ExistingFolderRow != null)
                                {
                                    m_ExistingFolderRow[0] = p_Folder.m_objFolderID.m_strUniqueFolderID;
                                    m_ExistingFolderRow[1] = l_MappedFolderID;
                                    m_ExistingFolderRow[2] = l_ExistingFolderparent;
                                    // l_CurrentFolderpath has not been built yet at this point, so
                                    // FolderPath is stored as null.
                                    m_ExistingFolderRow[3] = l_CurrentFolderpath;
                                    m_ExistingFolderRow[4] = p_Folder;
                                }

                                if (p_insertrow)
                                    m_DriveFoldersTable.Rows.Add(m_ExistingFolderRow);
                                l_parentReference.Id = l_MappedFolderID;
                                return returnStatus = true;
                            }
                        }
                    }
                    m_CurrentFolder = null;
                    // Single throws when no row matches, and the catch treats that as not found so
                    // control moves on. With FolderID as the primary key there is at most one
                    // match.
                    m_CurrentFolder = m_DriveFoldersTable.AsEnumerable().Where(data => data[0].ToString() == p_Folder.m_objFolderID.m_strUniqueFolderID).Single();
                    if (m_CurrentFolder != null)
                        return returnStatus = true;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    m_CurrentFolder = null;
                    // Finds the parent's row; if there is none, m_CurrentFolder stays null and the
                    // path walk below runs.
                    m_CurrentFolder = m_DriveFoldersTable.AsEnumerable().Where(data => data[0].ToString() == p_Folder.m_parentFolderID).Single();
                }
                catch (Exception ex)
                {
                }
                #endregion


                if (m_CurrentFolder != null)
                {
                    if (m_CurrentFolder != null)
                    {
                       
                        l_GoogleParentId = m_CurrentFolder[1].ToString();
                        String l_Name;
                        // Without a source title, the name is the last backslash-separated
                        // segment: "A\B\C" gives "C", and a path with no backslash is used whole.
                        if (p_Folder.Propertydata == null || p_Folder.Propertydata.Title == null)
                        {
                            l_Name = p_Path;
                            l_Name = l_Name.Substring(l_Name.LastIndexOf('\\') + 1, l_Name.Length - l_Name.LastIndexOf('\\') - 1);
                        }
                        else
                        {
                            l_Name = p_Folder.Propertydata.Title;
                        }
                        // AddFolderToDrive writes the table row itself.
                        if (AddFolderToDrive(l_Name, ref l_GoogleParentId, m_GoogleDriveService, p_Folder))
                            
                            return returnStatus = true;
                        else
                            return returnStatus = false;
                    }
                }


                // Example: for "A\B\C", l_CurrentFolderpath takes the values "A", "A\B", then
                // "A\B\C".
                foreach (string ss in p_Path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    try
                    {
                        bool find = false;
                        l_CurrentFolderpath = l_CurrentFolderpath + @"\" + ss;
                        l_CurrentFolderpath = l_CurrentFolderpath.Trim(new char[] { '\\' });
                        try
                        {
                            m_ExistingFolderRow = null;
                            // Rows are filtered to the parent's id, so a match records the
                            // parent's Drive id. find becomes true only if that row's id also
                            // equals this folder's id.
                            var l_dr = m_DriveFoldersTable.AsEnumerable().Where(dataRow => dataRow[0].ToString() == p_Folder.m_parentFolderID).Select(dataRow => dataRow);
                            if (l_dr.Count() > 0)
                            {
                                foreach (DataRow dr in l_dr)
                                {
                                    if (dr[0].ToString() == p_Folder.m_parentFolderID)
                                    {
                                        l_parentReference.Id = dr[1].ToString();
                                    }
                                    if (dr[0].ToString() == p_Folder.m_objFolderID.m_strUniqueFolderID)
                                    {
                                        l_parentReference.Id = dr[1].ToString();
                                        find = true;
                                        break;
                                    }
                                    if ((l_CurrentFolderpath == p_Path) && dr[0].ToString() == p_Folder.m_objFolderID.m_strUniqueFolderID)
                                    {
                                        find = true;
                                    }
                                }
                            }
                            if (!find)
                            {
                                m_ExistingFolderRow = null;
                                // Thrown to reach the create branch in the catch below.
                                throw new InvalidOperationException();
                            }
                        }
                        catch (InvalidOperationException ex)
                        {
                            try
                            {
                                Google.Apis.Drive.v2.Data.File g_folder = new Google.Apis.Drive.v2.Data.File();
                                g_folder.MimeType = "application/vnd.google-apps.folder";
                                // The new folder takes the last segment of the full path as its
                                // name, whichever segment the loop is on. The method returns after
                                // creating it, so at most one folder is made per call.
                                g_folder.Title = p_Path.Substring(p_Path.LastIndexOf('\\') + 1);
                                g_folder.OriginalFilename = g_folder.Title;
                                // Without a known parent the folder is created at the root of the
                                // user's drive.
                                if (l_parentReference.Id != null)
                                {
                                    g_folder.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                                    g_folder.Parents.Add(l_parentReference);
                                }
                                InternetConnectionCheck();
                                g_folder = m_GoogleDriveService.Files.Insert(g_folder).Execute();
                                EnqueAppData(p_Folder.m_objFolderID.m_strUniqueFolderID, g_folder.Id, true);
                                m_ExistingFolderRow = m_DriveFoldersTable.NewRow();
                                m_ExistingFolderRow[0] = p_Folder.m_objFolderID.m_strUniqueFolderID;
                                m_ExistingFolderRow[1] = g_folder.Id;
                                m_ExistingFolderRow[2] = l_ExistingFolderparent;
                                m_ExistingFolderRow[3] = l_CurrentFolderpath;
                                m_ExistingFolderRow[4] = p_Folder;
                                m_DriveFoldersTable.Rows.Add(m_ExistingFolderRow);
                                l_parentReference.Id = g_folder.Id;
                                return returnStatus = true;
                            }
                            catch (Exception Ex)
                            {
                                CommonClass.ObjLogger.LogError(ClassName, "CreateFolder :: InvalidOperationException :::: ", Ex);
                            }
                        }
                        if (m_ExistingFolderRow != null)
                        {
                            l_parentReference.Id = m_ExistingFolderRow[1].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonClass.ObjLogger.LogError(ClassName, "CreateFolder::foreach", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateFolder", ex);
            }
            return returnStatus;
        }

        /// <summary>
        /// Returns true when the Drive item with this id can be fetched and is not in the trash; a
        /// missing Trashed label counts as not trashed. Offline or on any error it returns false,
        /// and "File not found" errors are not logged because they are the expected miss.
        /// </summary>
        private bool CheckGfile(string f_existingId)
        {
            bool returnState = false;
            try
            {
                DriveService m_driveservice = new DriveService();
                if (!InternetConnectionCheck())
                    return false;
                GetGoogleDriveService(m_UserID, ref m_driveservice, 0);
                FilesResource.GetRequest request = m_driveservice.Files.Get(f_existingId);
                Google.Apis.Drive.v2.Data.File gfile = request.Execute();
                if (gfile != null && (gfile.Labels.Trashed == null || !(bool)gfile.Labels.Trashed))
                    returnState = true;
                else
                    returnState = false;
            }
            catch (Exception ex)
            {
                returnState = false;
                if (!ex.Message.Contains("File not found"))
                    CommonClass.ObjLogger.LogError(ClassName, "CheckGfile", ex);
            }
            return returnState;
        }

        /// <summary>
        /// Treats a successful DNS lookup of a fixed host as proof of connectivity. Success clears
        /// a network-loss code back to Other. On failure it returns false at once if the network
        /// was already known to be down, and otherwise falls back to CheckInternet.
        /// </summary>
        internal bool InternetConnectionCheck()
        {
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry("www.google.com");
                if (m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_LastErrorCode == LastErrorCode.NetConnectionDisconnected)
                    m_LastErrorCode = LastErrorCode.Other;
                return true;
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "InternetConnectionCheck", ex);
                if (m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_LastErrorCode == LastErrorCode.NetConnectionDisconnected)
                    return false;
                return CheckInternet();
            }

        }

        /// <summary>
        /// Tries the same DNS lookup up to three times, marking the network as not available and
        /// waiting 10 s after each failure, so three failures take about 30 s before false is
        /// returned. A later success returns true but leaves the error code as the earlier failure
        /// set it.
        /// </summary>
        private bool CheckInternet()
        {
            bool returnValue = false;
            try
            {
                int counter = 0;
                object k_lock = new object();
                while (counter < 3)
                {
                    try
                    {
                        IPHostEntry hostEntry = Dns.GetHostEntry("www.google.com");
                        returnValue = true;
                        break;
                    }
                    catch (Exception ex)
                    {

                        m_LastErrorCode = LastErrorCode.NetworkNotAvaliable;
                        Thread.Sleep(10000);
                        counter++;

                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "checkInternet", ex);
            }
            return returnValue;
        }
        #endregion

        #region methods accessed by dll
        /// <summary>
        /// Prepares Drive for one file before any of its chunks are uploaded. It skips a source
        /// file already migrated and still present; otherwise it reuses or creates the Drive file
        /// inside its folder and applies permissions. It then maps the document's unique id to the
        /// Drive id in m_FileIDTable and opens the resumable session that UploadDataRequest will
        /// use.
        /// </summary>
        internal bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool returnStatus = false;
            String l_ResumableAccessCode = null;
            String l_RequestURL = null;
            String l_RefName = null;

            DataRow row = null;
            string p_FolderReferenceID = null;
            string l_parentid = null;


            Google.Apis.Drive.v2.Data.ParentReference l_parentReference = new Google.Apis.Drive.v2.Data.ParentReference();
            Google.Apis.Drive.v2.Data.File gfile = new Google.Apis.Drive.v2.Data.File();

            DriveService l_DriveService = null;
            Google.Apis.Drive.v2.FilesResource.InsertRequest l_FilesInsert = null;
            TORTEZA.SysMessagingItems.PropertyData l_PropertyData;

            try
            {
                p_FolderReferenceID = p_objFolder.m_objFolderID.m_strUniqueFolderID;
                string l_SourceFileID = ((DocumentItem)p_objParams.objGenericMsgItem).Propertydata.Id;
                // an item already migrated and still present is skipped
                string l_MigratedID = null;
                lock (m_LockFileID)
                    m_MigratedFileIDMapping.TryGetValue(l_SourceFileID, out l_MigratedID);
                // A stale mapping, whose Drive copy is deleted or trashed, is dropped so the file
                // is uploaded again.
                if (l_MigratedID != null)
                {
                    if (CheckGfile(l_MigratedID))
                        return true;
                    else
                    {
                        lock (m_LockFileID)
                        {
                            m_MigratedFileIDMapping.Remove(l_SourceFileID);
                        }

                    }
                }
                if (!InternetConnectionCheck())
                    return false;
                l_DriveService = new DriveService();
                GetGoogleDriveService(m_UserID, ref l_DriveService, 0);
                bool id_exist = false;
                string existingGid_id = null;
                try
                {
                    lock (m_DTLock)
                    {
                        // Rows.Find returns null for an unknown key, so the indexer throws and the
                        // catch leaves id_exist false.
                        string existingUnique_id = m_FileIDTable.Rows.Find(l_SourceFileID)[0].ToString();
                        existingGid_id = m_FileIDTable.Rows.Find(l_SourceFileID)[1].ToString();
                        id_exist = true;
                    }
                }
                catch (Exception ex) { }
                // An existing Drive file is reused: permissions are applied again and its row is
                // refreshed before a new session is opened.
                if (id_exist && CheckGfile(existingGid_id))
                {
                        l_PropertyData = ((DocumentItem)p_objParams.objGenericMsgItem).Propertydata;
                        lock (m_DTLock)
                            gfile = l_DriveService.Files.Get(m_FileIDTable.Rows.Find(l_SourceFileID)[1].ToString()).Execute();

                        AssignPermission(ref gfile, l_PropertyData);
                        lock (m_DTLock)
                            m_FileIDTable.Rows.Find(((DocumentItem)p_objParams.objGenericMsgItem).Doc_ID.m_strUniqueGenericID)[1] = gfile.Id;
                        returnStatus = true;
                }
                else
                {

                    // The folder must already be in m_DriveFoldersTable, through CreateFolder;
                    // otherwise Single throws and AddItem returns false.
                    var dr = m_DriveFoldersTable.AsEnumerable().Where(data => data[0].ToString() == p_objFolder.m_objFolderID.m_strUniqueFolderID).Single();
                    l_parentid = dr[1].ToString();
                    l_parentReference.Id = l_parentid;
                    gfile.Parents = new List<Google.Apis.Drive.v2.Data.ParentReference>();
                    gfile.Parents.Add(l_parentReference);
                    l_PropertyData = ((DocumentItem)p_objParams.objGenericMsgItem).Propertydata;
                    gfile.Title = ((DocumentItem)p_objParams.objGenericMsgItem).FileName;
                    gfile.MimeType = ((DocumentItem)p_objParams.objGenericMsgItem).Propertydata.MimeType;
                    // Inserts metadata only; the content follows through the resumable session.
                    l_FilesInsert = l_DriveService.Files.Insert(gfile);
                    if (!InternetConnectionCheck())
                        return false;
                    gfile = l_FilesInsert.Execute();
                    returnStatus = true;
                    AssignPermission(ref gfile, l_PropertyData);
                    lock (m_DTLock)
                        m_FileIDTable.Rows.Add(new object[] { ((DocumentItem)p_objParams.objGenericMsgItem).Doc_ID.m_strUniqueGenericID, gfile.Id });
                }
                // Example: for Drive id X the session is opened at DriveUploadURL +
                // "/X?uploadType=resumable".
                l_RequestURL = CommonClass.DriveUploadURL + "/" + gfile.Id + "?uploadType=resumable";
                // The bearer token is read from the credential the service was built with, so its
                // type must match m_IsAdminLogin.
                if (m_IsAdminLogin)
                    l_ResumableAccessCode = ((ServiceAccountCredential)l_DriveService.HttpClientInitializer).Token.AccessToken;
                else
                    l_ResumableAccessCode = ((UserCredential)l_DriveService.HttpClientInitializer).Token.AccessToken;

                l_RefName = ((DocumentItem)p_objParams.objGenericMsgItem).Doc_ID.m_strUniqueGenericID;

                lock (m_Lock)
                {
                    int retrycount = 0;
                    // With p_Update false, a session URL already stored for this document is kept,
                    // such as one restored by DeserializeWriter.
                    InitiateResumeRequest(l_RequestURL, l_ResumableAccessCode, l_RefName, false, ref retrycount);
                }
            }
            catch (Exception e)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AddItem", e);
            }
            return returnStatus;

        }

        /// <summary>
        /// Queues an id pair for DequeAppdata; that thread unpacks the object[] layout {source id,
        /// Drive id, isFolder}.
        /// </summary>
        internal void EnqueAppData(string fileid, string newFileid, bool isFolder)
        {
            try
            {
                object[] l_AppDataEntry = new object[] { fileid, newFileid, isFolder };
                lock (m_QueueLock)
                    m_AppDataQueue.Enqueue(l_AppDataEntry);

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "EnqueAppData", ex);
            }

        }

        /// <summary>
        /// Back-pressure for the producer: it waits in 500 ms steps while more than m_MaxChunkCount
        /// (7) chunks are queued, so a single producer can have up to eight chunks waiting. A stop
        /// request ends the wait, and the chunk is still queued.
        /// </summary>
        internal void EnqueFileChunk(Folder p_objFolder, DocumentChunk p_DocumentChunk)
        {
            try
            {

                if (m_ChunkQueue.Count > m_MaxChunkCount)
                {
                    while (m_ChunkQueue.Count > m_MaxChunkCount)
                    {
                        if (m_StopProcess)
                        {

                            break;
                        }
                        System.Threading.Thread.Sleep(500);

                    }
                }

                lock (m_QueueLock)
                    m_ChunkQueue.Enqueue(p_DocumentChunk);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "EnqueFileChunk", ex);
            }

        }

        /// <summary>
        /// Returns the MD5 of the input's ASCII bytes as 32 upper-case hex digits, two per byte
        /// ("X2" turns byte 10 into "0A"). It is used to build the appDataFolder file titles.
        /// </summary>
        public static string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Loads the two mapping files from appDataFolder, or creates them when absent. Each title
        /// is the MD5 hash of a fixed prefix, the source id and the user id, and the folder file
        /// adds _Container, so each source and user pair has its own files. Their contents are
        /// parsed back into m_MigratedFileIDMapping and m_CreatedfolderMapping, and
        /// m_AppdataDriveService is set up for AppendToAppdata.
        /// </summary>
        internal void ReadAppDataFolder()
        {
            try
            {
                string title = null;
                m_AppdataDriveService = new DriveService();
                if (!InternetConnectionCheck())
                    return;
                GetGoogleDriveService(m_UserID, ref m_AppdataDriveService, 0);

                FileList t_FileList = null;
                Google.Apis.Drive.v2.FilesResource.ListRequest request = null;
                request = m_AppdataDriveService.Files.List();
                request.MaxResults = 1000;
                title = "PrinoVex_" + m_SourceID + "_" + m_UserID;
                title = CreateMD5(title);
                // The query matches the hashed title among text files in appDataFolder only.
                request.Q = "mimeType = 'text/plain' AND title = '" + title + "'AND 'appDataFolder' in parents";
                request.Spaces = "appDataFolder";
                t_FileList = request.Execute();
                // Follows page tokens only until a page with items appears; the first item of that
                // page is then taken as the mapping file.
                if (t_FileList != null && t_FileList.Items != null && t_FileList.NextPageToken != null)
                {
                    while (t_FileList != null && t_FileList.Items != null)
                    {
                        try
                        {
                            if (t_FileList.NextPageToken == null || t_FileList.Items.Count > 0)
                            {

                                break;
                            }
                            request.PageToken = t_FileList.NextPageToken;
                            t_FileList = request.Execute();
                        }
                        catch (Exception ex)
                        {
                            CommonClass.ObjLogger.LogError(ClassName, "ReadAppDataFolder :: while ", ex);
                            break;
                        }
                    }
                }
                if (t_FileList.Items.Count == 0)
                    CreateAppdataFile(false, title);
                else
                {
                    String ContentA = null;
                    m_AppDataFileID = t_FileList.Items[0].Id;
                    // The download goes through the service's own HttpClient, so the request
                    // carries the account's authorization.
                    System.Threading.Tasks.Task<byte[]> t = m_AppdataDriveService.HttpClient.GetByteArrayAsync(t_FileList.Items[0].DownloadUrl);
                    byte[] g = t.Result;
                    ContentA = System.Text.Encoding.ASCII.GetString(g);
                    // Each line "source  drive" is split on spaces with empty parts dropped; the
                    // first part is the key and the second the value. A duplicate key, or a line
                    // with fewer than two parts, throws; the catch logs it, and the folder file is
                    // then not read.
                    m_MigratedFileIDMapping = ContentA.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(key => key.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)[0].Trim(), key => key.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)[1].Trim());
                }
                if (!InternetConnectionCheck())
                    return;
                // Same steps for the folder mapping file.
                title = "PrinoVex_" + m_SourceID + "_" + m_UserID + "_Container";
                title = CreateMD5(title);
                request.Q = "mimeType = 'text/plain' AND title = '" + title + "'AND 'appDataFolder' in parents";
                request.Spaces = "appDataFolder";
                t_FileList = request.Execute();
                if (t_FileList != null && t_FileList.Items != null && t_FileList.NextPageToken != null)
                {
                    while (t_FileList != null && t_FileList.Items != null)
                    {
                        try
                        {
                            if (t_FileList.NextPageToken == null || t_FileList.Items.Count > 0)
                            {

                                break;
                            }
                            request.PageToken = t_FileList.NextPageToken;
                            t_FileList = request.Execute();
                        }
                        catch (Exception ex)
                        {
                            CommonClass.ObjLogger.LogError(ClassName, "ReadAppDataFolder :: while ", ex);
                            break;
                        }
                    }
                }
                if (t_FileList.Items.Count == 0)
                    CreateAppdataFile(true, title);
                else
                {
                    String ContentB = null;
                    m_AppDataFolderID = t_FileList.Items[0].Id;
                    System.Threading.Tasks.Task<byte[]> t = m_AppdataDriveService.HttpClient.GetByteArrayAsync(t_FileList.Items[0].DownloadUrl);
                    byte[] g = t.Result;
                    ContentB = System.Text.Encoding.ASCII.GetString(g);
                    m_CreatedfolderMapping = ContentB.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(key => (object)key.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)[0].Trim(), key => (object)key.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)[1].Trim());
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "ReadAppDataFolder", ex);
            }
        }

        /// <summary>
        /// Finds the tracking spreadsheet in the user's drive by title, or creates it. For an
        /// existing one it builds the Sheets client, then reads GappsData column A into
        /// m_migratedFileIDList and GappsContainer columns A to B into m_CreatedfolderMapping. Only
        /// the first spreadsheet that reads without error is used.
        /// </summary>
        internal void GetSheet()
        {
            try
            {
                Google.Apis.Drive.v2.DriveService udriveservice = new DriveService();
                GetGoogleDriveService(m_UserID, ref udriveservice, 0);
                unchecked
                {
                    FileList t_FileList = null;
                    Google.Apis.Drive.v2.FilesResource.ListRequest request = null;
                    request = udriveservice.Files.List();
                    request.MaxResults = 1000;
                    String fname = "IMPORTANT_GappsMigration_Data";
                    request.Q = @"mimeType = 'application/vnd.google-apps.spreadsheet' and title = '" + fname + @"'";
                    t_FileList = request.Execute();
                    if (t_FileList != null && t_FileList.Items != null && t_FileList.NextPageToken != null)
                    {
                        while (t_FileList != null && t_FileList.Items != null)
                        {
                            try
                            {
                                if (t_FileList.NextPageToken == null)
                                {

                                    break;
                                }
                                request.PageToken = t_FileList.NextPageToken;
                                t_FileList = request.Execute();
                            }
                            catch (Exception ex)
                            {
                                CommonClass.ObjLogger.LogError(ClassName, "GetSheet :: while ", ex);
                            }
                        }
                    }
                    if (t_FileList.Items.Count == 0)
                    {
                        CreateSpreadSheet();

                    }
                    else
                    {
                        if (!m_IsAdminLogin)
                        {
                            m_SheetService = new SheetsService(new BaseClientService.Initializer
                            {
                                HttpClientInitializer = (UserCredential)m_UserCredentialTable.Rows.Find(m_UserID)[2],
                                ApplicationName =CommonClass.ApplicationName
                            });
                        }
                        else
                        {
                            m_SheetService = new SheetsService(new BaseClientService.Initializer
                            {
                                HttpClientInitializer = (ServiceAccountCredential)m_UserCredentialTable.Rows.Find(m_UserID)[2],
                                ApplicationName =CommonClass.ApplicationName
                            });
                        }
                        #region old-block
                        foreach (Google.Apis.Drive.v2.Data.File g in t_FileList.Items)
                        {
                            try
                            {
                                Spreadsheet spreadsheet = m_SheetService.Spreadsheets.Get(g.Id).Execute();
                                m_SpreadSheetID = spreadsheet.SpreadsheetId;
                                SpreadsheetsResource.ValuesResource.GetRequest getReq = m_SheetService.Spreadsheets.Values.Get(spreadsheet.SpreadsheetId, "GappsData!A:A");
                                ValueRange getResponse = getReq.Execute();
                                if (getResponse.Values != null)
                                {
                                    m_migratedFileIDList = new List<object>();
                                    // Flattens the rows into one list of their non-null cell
                                    // values.
                                    m_migratedFileIDList.AddRange(getResponse.Values.Select(list => list).SelectMany(list => list, (list, val) => new { list, val }).Where(o => o.val != null).ToList().Select(o => o.val).ToList());
                                }
                                else
                                    m_migratedFileIDList = new List<object>();

                                getReq = m_SheetService.Spreadsheets.Values.Get(spreadsheet.SpreadsheetId, "GappsContainer!A:B");
                                getResponse = getReq.Execute();
                                if (getResponse.Values != null)
                                {

                                    foreach (List<Object> fd in getResponse.Values.AsEnumerable())
                                    {
                                        try
                                        {

                                            // A row with a duplicate key or fewer than two cells
                                            // throws and is skipped, one row at a time.
                                            m_CreatedfolderMapping.Add(fd[0], fd[1]);
                                        }
                                        catch (Exception ex)
                                        { }
                                    }
                                }
                                break;
                            }
                            catch (Exception ex)
                            {
                                CommonClass.ObjLogger.LogError(ClassName, "GetSheet:: foreach ", ex);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetSheet", ex);
            }
        }

        /// <summary>
        /// Starts DequeAppdata on a new foreground thread with no argument.
        /// </summary>
        internal void RunAppDataDeque()
        {
            try
            {
                Thread th = new Thread(DequeAppdata);
                th.Start();

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "RunAppDataDeque", ex);
            }
        }

        /// <summary>
        /// Writes queued id pairs to the appDataFolder files one at a time, putting a failed pair
        /// back at the tail. Every 180000 ms, three minutes, it rebuilds m_AppdataDriveService
        /// while holding m_ProcessingLock, so AppendToAppdata waits. The loop ends only when
        /// InternetConnectionCheck returns false.
        /// </summary>
        private void DequeAppdata(object obj)
        {
            bool p_DoRun;
            long p_TimeInterval;
            p_DoRun = true;
            p_TimeInterval = 180000;
            try
            {
                m_StopWatch.Start();
                while (p_DoRun)
                {
                    try
                    {
                        if (!m_ProcessingLock)
                        {
                            if (m_StopWatch.ElapsedMilliseconds >= p_TimeInterval)
                            {
                                m_ProcessingLock = true;
                                GetGoogleDriveService(m_UserID, ref m_AppdataDriveService, 0);
                                m_ProcessingLock = false;
                                m_StopWatch.Restart();

                            }
                        }
                        if (m_AppDataQueue != null && m_AppDataQueue.Count > 0)
                        {
                            object[] l_AppDataEntry;
                            lock (m_QueueLock)
                                l_AppDataEntry = (object[])m_AppDataQueue.Dequeue();
                            string fileid = (string)l_AppDataEntry[0];
                            string newid = (string)l_AppDataEntry[1];
                            bool isFolder = (bool)l_AppDataEntry[2];
                            if (!AppendToAppdata(fileid, newid, isFolder))
                            {
                                lock (m_QueueLock)
                                    m_AppDataQueue.Enqueue(l_AppDataEntry);
                            }
                        }
                        if (!InternetConnectionCheck())
                            break;
                    }
                    catch (Exception ex)
                    {
                        CommonClass.ObjLogger.LogError(ClassName, "DequeAppdata :: While :: ", ex);
                    }

                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "DequeAppdata", ex);
            }
        }

        /// <summary>
        /// Lists every source id already migrated in a single SourceID column, folder ids first and
        /// file ids after; an id present in both maps appears twice.
        /// </summary>
        internal DataTable GetMigratedDataTable(string p_dataFilePath)
        {
            DataTable l_MigratedTable = null;
            try
            {
                l_MigratedTable = new DataTable();
                l_MigratedTable.Columns.Add("SourceID", typeof(string));


                if (m_CreatedfolderMapping.Count() > 0)
                {
                    foreach (var val in m_CreatedfolderMapping.Keys)
                    {
                        string srcId = (string)val;
                        l_MigratedTable.Rows.Add(new object[] { srcId });

                    }
                }
                if (m_MigratedFileIDMapping.Count() > 0)
                {
                    foreach (var val in m_MigratedFileIDMapping.Keys)
                    {
                        l_MigratedTable.Rows.Add(new object[] { val });

                    }

                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetMigratedDataTable", ex);
            }
            return l_MigratedTable;
        }

        /// <summary>
        /// Saves the writer state to p_path as fifteen BinaryFormatter values in a fixed order.
        /// DeserializeWriter reads them back in exactly this order, so any change here must be made
        /// there too. Credentials and services are not saved, so a restored writer has to
        /// authenticate again.
        /// </summary>
        internal bool SerializeWriter(string p_path)
        {
            bool l_Result = false;

            Stream l_OStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter l_BinaryFormatter = null;
            try
            {
                try
                {
                    // The old file is deleted first because OpenOrCreate does not truncate; a
                    // shorter new state would otherwise leave stale bytes at the end.
                    if (System.IO.File.Exists(p_path))
                        System.IO.File.Delete(p_path);
                }
                catch (Exception ex)
                { }
                l_BinaryFormatter = new BinaryFormatter();
                l_OStream = System.IO.File.Open(p_path, FileMode.OpenOrCreate);
                if (m_SourceID == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 1=============");
                l_BinaryFormatter.Serialize(l_OStream, m_SourceID);
                if (m_UserID == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 2=============");
                l_BinaryFormatter.Serialize(l_OStream, m_UserID);
                if (m_TempPath == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 3=============");
                l_BinaryFormatter.Serialize(l_OStream, m_TempPath);
                if (m_TokenPath == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 4=============");
                l_BinaryFormatter.Serialize(l_OStream, m_TokenPath);
                l_BinaryFormatter.Serialize(l_OStream, m_IsPermissions);
                l_BinaryFormatter.Serialize(l_OStream, m_IsProperties);
                l_BinaryFormatter.Serialize(l_OStream, m_IsAdminLogin);
                if (m_CreatedfolderMapping == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 5=============");
                l_BinaryFormatter.Serialize(l_OStream, m_CreatedfolderMapping);
                if (m_MigratedFileIDMapping == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 6=============");
                l_BinaryFormatter.Serialize(l_OStream, m_MigratedFileIDMapping);
                if (m_WebResponseCollection == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 7=============");
                l_BinaryFormatter.Serialize(l_OStream, m_WebResponseCollection);
                if (m_DriveFoldersTable == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 8=============");
                l_BinaryFormatter.Serialize(l_OStream, m_DriveFoldersTable);
                if (m_FileIDTable == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 9=============");
                l_BinaryFormatter.Serialize(l_OStream, m_FileIDTable);
                if (m_ChunkQueue == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 10=============");
                // Queued chunks are saved with their data, so DocumentChunk and everything it
                // holds must be marked serializable for BinaryFormatter.
                l_BinaryFormatter.Serialize(l_OStream, m_ChunkQueue);
                if (m_AppDataQueue == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 11=============");
                l_BinaryFormatter.Serialize(l_OStream, m_AppDataQueue);
                if (m_CurrentFiles == null)
                    CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", "================= writer log 12=============");
                l_BinaryFormatter.Serialize(l_OStream, m_CurrentFiles);
                l_Result = true;
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "SerializeWriter", ex);
            }
            finally
            {
                try
                {
                    // If File.Open failed, l_OStream is null, and the Close throws into the empty
                    // catch.
                    l_OStream.Close();
                    l_OStream = null;
                }
                catch (Exception ex)
                { }
            }
            return l_Result;
        }

        /// <summary>
        /// Restores the fifteen values in the order SerializeWriter wrote them, replacing the
        /// current fields one by one. The numbered log lines mark progress, so a failure shows
        /// which value broke. Values read before a failure stay in place, and false is returned.
        /// </summary>
        internal bool DeserializeWriter(string p_Path)
        {
            bool l_Result = false;

            Stream l_OStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter l_BinaryFormatter = null;
            try
            {
                l_BinaryFormatter = new BinaryFormatter();
                // OpenOrCreate makes an empty file when none exists; the first Deserialize then
                // throws, giving false.
                l_OStream = System.IO.File.Open(p_Path, FileMode.OpenOrCreate);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 1=============");
                m_SourceID = (string)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 2=============");
                m_UserID = (string)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 3=============");
                m_TempPath = (string)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 4=============");
                m_TokenPath = (string)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 5=============");
                m_IsPermissions = (bool)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 6=============");
                m_IsProperties = (bool)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 7=============");
                m_IsAdminLogin = (bool)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 8=============");
                m_CreatedfolderMapping = (Dictionary<object, object>)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 9=============");
                m_MigratedFileIDMapping = (Dictionary<string, string>)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 10=============");
                m_WebResponseCollection = (Dictionary<string, string>)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 11=============");
                m_DriveFoldersTable = (DataTable)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 12=============");
                m_FileIDTable = (DataTable)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 13=============");
                m_ChunkQueue = (Queue)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 14=============");
                m_AppDataQueue = (Queue)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 15=============");
                m_CurrentFiles = (Dictionary<string, string>)l_BinaryFormatter.Deserialize(l_OStream);
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", "================= LOG 16=============");
                l_Result = true;

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "DeserializeWriter", ex);
            }
            finally
            {
                try
                {
                    l_BinaryFormatter = null;
                }
                catch (Exception ex)
                { }
                try
                {
                    l_OStream.Close();
                }
                catch (Exception ex)
                { }
                try
                {
                    l_OStream = null;
                }
                catch (Exception ex)
                { }
            }
            return l_Result;
        }

        internal void CreateResumeRequest()
        {
            try
            {
                if (m_CurrentFiles.Count > 0)
                {
                    HttpWebRequest httpRequest;
                    String l_AccessToken = null;
                    DriveService m_driveservice = new DriveService();
                    if (!InternetConnectionCheck())
                        return;
                    GetGoogleDriveService(m_UserID, ref m_driveservice, 0);
                    foreach (string uniqueKeyString in m_CurrentFiles.Keys)
                    {
                        String m_ResumableUploadURL = null;
                        try
                        {


                            m_ResumableUploadURL = m_WebResponseCollection[uniqueKeyString];
                            // 11 is the length of "&upload_id="; for example, a stored URL ending
                            // in "&upload_id=ABC" yields "ABC".
                            m_ResumableUploadURL = m_ResumableUploadURL.Substring(m_ResumableUploadURL.IndexOf("&upload_id=") + 11, m_ResumableUploadURL.Length - (m_ResumableUploadURL.IndexOf("&upload_id=") + 11));
                            m_ResumableUploadURL = CommonClass.DriveUploadURL + "?uploadType=resumable&upload_id=" + m_ResumableUploadURL;
                            l_AccessToken = null;
                            if (m_IsAdminLogin)
                                l_AccessToken = ((ServiceAccountCredential)m_driveservice.HttpClientInitializer).Token.AccessToken;
                            else
                                l_AccessToken = ((UserCredential)m_driveservice.HttpClientInitializer).Token.AccessToken;

                            httpRequest = (HttpWebRequest)WebRequest.Create(m_ResumableUploadURL);
                            httpRequest.Headers["Authorization"] = "Bearer " + l_AccessToken;
                            httpRequest.Method = "PUT";
                            httpRequest.ContentLength = 0;
                            httpRequest.Headers["Content-Range"] = "bytes */*";
                            if (!InternetConnectionCheck())
                                return;
                            using (Stream requestStream = httpRequest.GetRequestStream())
                            {
                            }
                            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    httpResponse.Close();
                                }
                            }

                        }
                        catch (WebException we)
                        {
                            // The unfinished case is recognized by a WebException whose message
                            // names 308 Resume Incomplete.
                            if (we.Message.Contains("(308) Resume Incomplete"))
                            {
                                string tmp = we.Response.Headers["Range"].ToString();
                            }
                        }
                        catch (Exception ex)
                        { CommonClass.ObjLogger.LogError(ClassName, "CreateResumeRequest :: foreach ", ex); }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateResumeRequest", ex);
            }

        }


        #endregion
    }
}
