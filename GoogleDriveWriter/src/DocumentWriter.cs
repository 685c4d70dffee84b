/*
 * Exposes a Google Drive document store, held in a SysGoogleDocument, through the ImailBoxWriter2
 * mailbox-writer interface. The constructor signs in with either a service account or a user
 * token, starts the dequeue work, reads the app data folder and then subscribes to the store's
 * upload events, which it passes on as its own events. Callers create folders and items (retried
 * on failure), hand over document chunks, stop by waiting for queued work to finish, and save or
 * reload state, calling Resume to sign in again. Other interface members throw
 * NotSupportedException.
 */
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using System;
using System.Data;
using System.Linq;
using System.Net;

    using TORTEZA.Writer;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer.IMailboxWriter;
    using TORTEZA.Writer.SysWriterCommon;  
    using static GoogleDriveWriter.CommonClass;
   

namespace GoogleDriveWriter
{
    /// <summary>
    /// All Drive work goes through the single m_ObjSysGoogleDocument instance; this class adds
    /// retries, connectivity checks, logging and the relaying of that object's events.
    /// </summary>
    internal class DocumentWriter:ImailBoxWriter2
    {
        # region "Events"
        public event UserAuthentication eve_UserAuthentication;
        public event ExportCompleted OnExportCompleted;
        /// <summary>
        /// Raised when the document object reports a full drive; handler exceptions are logged, not
        /// rethrown.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;
        /// <summary>
        /// Export failure and success are relayed one item at a time from the document object's
        /// events.
        /// </summary>
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;
        public event OnChunkAppend eveChunkAppend;
        #endregion "Events"

        private string ClassName;
        private string m_SerializePath;
        private SysGoogleDocument m_ObjSysGoogleDocument;
        /// <summary>
        /// The writer's own network error state, set by the connectivity checks below; AddFolder
        /// and AddItem instead read the document object's m_LastErrorCode.
        /// </summary>
        private LastErrorCode m_LastErrorCode;
        /// <summary>
        /// Number of success events received; it is incremented even when no OnExportSuccess
        /// handler is attached.
        /// </summary>
        internal int m_ItemCount;
        /// <summary>
        /// Set by StopMailboxWriter and cleared by Resume.
        /// </summary>
        internal bool m_Stop;

        /// <summary>
        /// Throws a plain Exception when UserId or tempPath is empty, when the chosen login needs a
        /// missing token path, or when sign-in fails, so a constructed writer has always passed one
        /// sign-in.
        /// </summary>
        public DocumentWriter(CreateMailboxWriterParams p_objCreateParam) 
        {
            ClassName = "DocumentWriter";
            m_SerializePath = null;
            m_ObjSysGoogleDocument = new SysGoogleDocument();
            m_LastErrorCode = LastErrorCode.Other;
            m_ItemCount = 0;
            m_Stop = false;         
            if (String.IsNullOrEmpty(p_objCreateParam.UserId))
                throw new Exception();
            if (String.IsNullOrEmpty(p_objCreateParam.tempPath))
                throw new Exception();
            // The serialize path is copied to the document object before sign-in so that it is in
            // place for the calls that follow.
            m_SerializePath = p_objCreateParam.SerializePath;
            m_ObjSysGoogleDocument.m_SerializePAth = m_SerializePath;
            m_ObjSysGoogleDocument.m_MailboxParam = p_objCreateParam;
            m_ObjSysGoogleDocument.m_SourceID = p_objCreateParam.SourceUserID;
            // Each service-account setting falls back to the CommonClass default only when it is
            // null; an empty string is passed through as given.
            if (p_objCreateParam.IsAdminCredentials)
            {
                if (p_objCreateParam.ServiceAccID != null)
                    m_ObjSysGoogleDocument.m_ServiceAccID = p_objCreateParam.ServiceAccID;
                else
                    m_ObjSysGoogleDocument.m_ServiceAccID = CommonClass.SERVICE_ACCOUNT_ID;

                if (p_objCreateParam.P12Password != null)
                    m_ObjSysGoogleDocument.m_P12Password = p_objCreateParam.P12Password;
                else
                    m_ObjSysGoogleDocument.m_P12Password = CommonClass.P12Password;

                if (p_objCreateParam.P12keyBytes != null)
                    m_ObjSysGoogleDocument.m_P12KeyBytes = p_objCreateParam.P12keyBytes;
                else
                    m_ObjSysGoogleDocument.m_P12KeyBytes = Convert.FromBase64String(CommonClass.P12KeyString);

                if (p_objCreateParam.GoogleDevAppName != null)
                    m_ObjSysGoogleDocument.m_GDevAppName = p_objCreateParam.GoogleDevAppName;
                else
                    m_ObjSysGoogleDocument.m_GDevAppName = CommonClass.GoogleDevAppName;

                m_ObjSysGoogleDocument.m_UserID = p_objCreateParam.UserId;
                m_ObjSysGoogleDocument.m_TempPath = p_objCreateParam.tempPath;
                // A token path is optional for a service account, and null is stored as an empty
                // string.
                m_ObjSysGoogleDocument.m_TokenPath = p_objCreateParam.tokenPath ?? "";
                m_ObjSysGoogleDocument.m_IsAdminLogin = true;
                // AuthenticateServiceAccount reports failure by returning null rather than false.
                if (null == m_ObjSysGoogleDocument.AuthenticateServiceAccount(m_ObjSysGoogleDocument.m_ServiceAccID, p_objCreateParam.UserId, m_ObjSysGoogleDocument.m_GDevAppName, m_ObjSysGoogleDocument.m_P12Password, m_ObjSysGoogleDocument.m_P12KeyBytes))
                {
                    throw new Exception();
                }
               


            }
            else
            {
                // User sign-in cannot go ahead without a token path, so an empty one fails before
                // any credentials are copied.
                if (String.IsNullOrEmpty(p_objCreateParam.tokenPath))
                    throw new Exception();

                if (p_objCreateParam.ClientID != null)
                    m_ObjSysGoogleDocument.m_ClientID = p_objCreateParam.ClientID;
                else
                    m_ObjSysGoogleDocument.m_ClientID = CommonClass.ClientID;

                if (p_objCreateParam.ClientSecretKey != null)
                    m_ObjSysGoogleDocument.m_ClientSecret = p_objCreateParam.ClientSecretKey;
                else
                    m_ObjSysGoogleDocument.m_ClientSecret = CommonClass.ClientSecret;  


                m_ObjSysGoogleDocument.m_UserID = p_objCreateParam.UserId;
                m_ObjSysGoogleDocument.m_TempPath = p_objCreateParam.tempPath;
                m_ObjSysGoogleDocument.m_TokenPath = p_objCreateParam.tokenPath;
                // m_IsAdminLogin records which branch ran, and Resume reads it to choose the same
                // sign-in again.
                m_ObjSysGoogleDocument.m_IsAdminLogin = false;
                if (!m_ObjSysGoogleDocument.AuthenticateGoogleUser(p_objCreateParam.UserId, p_objCreateParam.tokenPath, p_objCreateParam.ClientID, p_objCreateParam.ClientSecretKey))
                {
                    throw new Exception();
                }
            }
            StartDequeThread();
            GetApplicationData();
            m_ObjSysGoogleDocument.RunAppDataDeque();
            m_ObjSysGoogleDocument.eveOnUploadChunk+=new SysGoogleDocument.OnUploadChunk(m_ObjSysGoogleDocument_eveOnUploadChunk);
            m_ObjSysGoogleDocument.eveOnExportfailure += new SysGoogleDocument.OnexportFailure(m_ObjSysGoogleDocument_eveOnExportfailure);
            m_ObjSysGoogleDocument.eveOnExportSuccess += new SysGoogleDocument.OnExportSuccess(m_ObjSysGoogleDocument_eveOnExportSuccess);
            m_ObjSysGoogleDocument.eveDriveFull += new SysGoogleDocument.OnDriveFull(m_ObjSysGoogleDocument_eveDriveFull);
        }

        void m_ObjSysGoogleDocument_eveDriveFull()
        {
            try
            {
                if (OnExportDriveFull != null)
                    OnExportDriveFull();
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjSysGoogleDocument_eveDriveFull", ex);
            }
        }

        /// <summary>
        /// Errors from ReadAppDataFolder are logged and swallowed, so the constructor and Resume
        /// carry on without app data.
        /// </summary>
        private void GetApplicationData()
        {
            try
            {
                
                 m_ObjSysGoogleDocument.ReadAppDataFolder();
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetApplicationData", ex);
            }           
        }


        /// <summary>
        /// Wraps GetSheet the same way: any exception is logged and nothing is returned.
        /// </summary>
        private void GetMigrationSheet()
        {
            try
            {

                m_ObjSysGoogleDocument.GetSheet();
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetMigrationSheet", ex);
            }
        }

        /// <summary>
        /// Passes the file id, chunk index and status unchanged to eveChunkAppend subscribers.
        /// </summary>
        void m_ObjSysGoogleDocument_eveOnUploadChunk(string p_FileId, int p_ChunkIndex, bool p_status)
        {
            try
            {
                if (eveChunkAppend != null)
                    eveChunkAppend(p_FileId, p_ChunkIndex, p_status);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjSysGoogleDocument_eveOnUploadChunk", ex);
            }
        }

        void m_ObjSysGoogleDocument_eveOnExportSuccess(ItemInfo p_ItemInfo)
        {
            try
            {
                // The count goes up before subscribers run, so a throwing handler still leaves the
                // item counted.
                m_ItemCount++;
                if (OnExportSuccess != null)
                {
                    OnExportSuccess(p_ItemInfo);
                }
                
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjSysGoogleDocument_eveOnExportSuccess", ex);
            }
        }

        void m_ObjSysGoogleDocument_eveOnExportfailure(ItemInfo p_ItemInfo)
        {
            try
            {
                if (OnExportFailure != null)
                {
                    OnExportFailure(p_ItemInfo);
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjSysGoogleDocument_eveOnExportfailure", ex);
            }
        }

        /// <summary>
        /// An exception from RunDequeThread is logged and not rethrown, so callers cannot tell
        /// whether the thread started.
        /// </summary>
        private void StartDequeThread()
        {
            try
            {
                m_ObjSysGoogleDocument.RunDequeThread();
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "StartDequeThread", ex);
            }
        }

        /// <summary>
        /// Clears the stop flags and signs in again using the stored credentials. It then rereads
        /// app data, rebuilds the resume request and restarts the dequeue thread. It returns
        /// whether the sign-in succeeded.
        /// </summary>
        public bool Resume()
        {
            bool l_IsSuccess = false;            
            try
            {
                // Both stop flags are cleared before the connectivity check, so they stay cleared
                // even when Resume returns false for lack of a connection.
                m_Stop = false;
                m_ObjSysGoogleDocument.m_StopProcess = false;
                if (!InternetConnectionCheck())
                {
                    return false;
                }
                if (m_ObjSysGoogleDocument.m_IsAdminLogin)
                {
                    l_IsSuccess = null != m_ObjSysGoogleDocument.AuthenticateServiceAccount
                    (m_ObjSysGoogleDocument.m_ServiceAccID,
                    m_ObjSysGoogleDocument.m_UserID,
                    m_ObjSysGoogleDocument.m_GDevAppName,
                    m_ObjSysGoogleDocument.m_P12Password,
                    m_ObjSysGoogleDocument.m_P12KeyBytes);
                }
                else
                {
                    l_IsSuccess = m_ObjSysGoogleDocument.AuthenticateGoogleUser(m_ObjSysGoogleDocument.m_UserID, m_ObjSysGoogleDocument.m_TokenPath, 
                       m_ObjSysGoogleDocument.m_ClientID, m_ObjSysGoogleDocument.m_ClientSecret);
                }

                // These steps run even when sign-in returned false; only an exception skips them,
                // and the return value reflects the sign-in alone.
                GetApplicationData();
                m_ObjSysGoogleDocument.CreateResumeRequest();
                StartDequeThread();
                
            }
            catch (Exception ex)
            {               
                l_IsSuccess = false;
                CommonClass.ObjLogger.LogError(ClassName, "Resume", ex);
            }
            return l_IsSuccess;
        }

        /// <summary>
        /// Returns whether the state was saved. Failures are only logged.
        /// </summary>
        public bool Serialize(string p_Path)
        {
            bool l_IsSuccess = false;
            try
            {
                // Any exception from SerializeWriter leaves the result false.
                l_IsSuccess = m_ObjSysGoogleDocument.SerializeWriter(p_Path);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "Serialize", ex);
            }
            return l_IsSuccess;
        }

        /// <summary>
        /// Checks connectivity before loading saved state. It returns whether the state was
        /// loaded.
        /// </summary>
        public bool Deserialize(string p_DeserializePath)
        {
            bool l_IsSuccess = false;
            try
            {
                if (!InternetConnectionCheck())
                {
                    return false;
                }
                
                // Connectivity is checked first because loading state may need the network, and no
                // load is attempted while offline.
                l_IsSuccess = m_ObjSysGoogleDocument.DeserializeWriter(p_DeserializePath);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "Deserialize", ex);
            }
            return l_IsSuccess;
        }

        /// <summary>
        /// Returns true as soon as one DNS lookup succeeds; only a failed first lookup leads to the
        /// slower retry path.
        /// </summary>
        internal bool InternetConnectionCheck()
        {
            try
            {
                // The resolved address is not used; the lookup only serves as a reachability test.
                IPHostEntry ip = Dns.GetHostEntry("www.google.com");
                // A network error that CheckInternet recorded is cleared once a lookup succeeds,
                // as SysGoogleDocument.InternetConnectionCheck does.
                if (m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_LastErrorCode == LastErrorCode.NetConnectionDisconnected )
                    m_LastErrorCode = LastErrorCode.Other;
                return true;
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "InternetConnectionCheck",ex);
                // Only the fallback retries: three DNS attempts 10 seconds apart, so this call can
                // block for about 30 seconds. A failed attempt also sets m_LastErrorCode.
                return CheckInternet();
            }
           
           
        }

        /// <summary>
        /// Tries up to three lookups. For example, with all three failing it sleeps 3 × 10 s and
        /// returns false with m_LastErrorCode set to NetworkNotAvaliable; if the second succeeds it
        /// returns true after one 10 s wait, and the error code stays at NetworkNotAvaliable until
        /// a later InternetConnectionCheck clears it.
        /// </summary>
        private bool CheckInternet()
        {
            bool l_Result = false;
            try
            {
            
                int l_retryCount = 0;
                object l_object = new object();
                while (l_retryCount < 3)
                {
                    try
                    {
                        IPHostEntry ip = Dns.GetHostEntry("www.google.com");
                        l_Result = true;
                        break;
                    }
                    catch (Exception)
                    {                       
                        m_LastErrorCode = LastErrorCode.NetworkNotAvaliable;
                        System.Threading.Thread.Sleep(10000);
                        l_retryCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "checkInternet",ex);               
            }
            return l_Result;
        }

        /// <summary>
        /// Sets both stop flags, then polls every 300 ms until the app data queue is empty, no
        /// upload is running and the document object's thread counter is zero.
        /// </summary>
        public bool StopMailboxWriter()
        {
            try
            {                
                // Setting m_StopProcess on the document object is what lets its background work
                // wind down; this loop only waits for that to happen.
                m_ObjSysGoogleDocument.m_StopProcess = m_Stop = true;
                while(!(m_ObjSysGoogleDocument.m_AppDataQueue.Count <= 0 && m_ObjSysGoogleDocument.m_IsUploading == false) ||
                    (m_ObjSysGoogleDocument.m_ThreadCounter) > 0)
                {
                    // A lost connection ends the wait early rather than waiting forever for
                    // uploads that cannot finish; each failed check can itself take about 30
                    // seconds.
                    if (!InternetConnectionCheck())
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(300);
                }                
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "StopMailboxWriter", ex);
            }
            // m_Stop was set to true above, so the result does not show whether the queues
            // actually drained.
            return m_Stop;
        }

        /// <summary>
        /// Returns the table that GetMigratedDataTable builds from the given file, or null if it
        /// throws.
        /// </summary>
        public DataTable GetMigratedIDCollection(string p_dataFilePath)
        {
            DataTable dt = null;
            try
            {
                dt = m_ObjSysGoogleDocument.GetMigratedDataTable(p_dataFilePath);

            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetMigratedIDCollection", ex);
            }
            return dt;
        }

        /// <summary>
        /// Makes one call and then up to three retries, so CreateFolder runs at most four times.
        /// For example, if the first call fails with an ordinary error and the second succeeds, the
        /// result is true after two calls; a network error code stops the retries at once.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            bool l_IsSuccess = false;
            try
            {
                int l_retryCount = 0;
                l_IsSuccess = m_ObjSysGoogleDocument.CreateFolder(p_objFolder);
                if (!l_IsSuccess)
                {
                    while (!l_IsSuccess && l_retryCount < 3)
                    {
                        // The document object's error code is read before each retry, so a network
                        // failure seen in the last attempt ends the loop without another call.
                        if (m_ObjSysGoogleDocument.m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_ObjSysGoogleDocument.m_LastErrorCode == LastErrorCode.NetConnectionDisconnected)
                        {
                            break;
                        }
                        l_IsSuccess = m_ObjSysGoogleDocument.CreateFolder(p_objFolder);
                        l_retryCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AddFolder", ex);
            }
            return l_IsSuccess;
        }

        /// <summary>
        /// Interface members this writer does not support throw NotSupportedException rather than
        /// doing nothing.
        /// </summary>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same retry pattern as AddFolder, up to four AddItem calls, except that each retry is
        /// written to the error log with its retry count.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool l_IsSuccess = false;
            try
            {
                int l_retryCount = 0;
                l_IsSuccess = m_ObjSysGoogleDocument.AddItem(p_objFolder, p_objParams);
                if (!l_IsSuccess)
                {
                    while (!l_IsSuccess && l_retryCount < 3)
                    {
                        if (m_ObjSysGoogleDocument.m_LastErrorCode == LastErrorCode.NetworkNotAvaliable || m_ObjSysGoogleDocument.m_LastErrorCode == LastErrorCode.NetConnectionDisconnected)
                        {
                            break;
                        }
                        // The logged count starts at 0, so the first retry is logged as RETRY
                        // COUNT = 0.
                        CommonClass.ObjLogger.LogError(ClassName, "AddItem", "======================= RETRY COUNT = " + l_retryCount + "============================================== ");
                        l_IsSuccess = m_ObjSysGoogleDocument.AddItem(p_objFolder, p_objParams);
                        l_retryCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AddItem", ex);
            }
            return l_IsSuccess;
        }

        /// <summary>
        /// Hands the chunk to EnqueFileChunk and returns nothing; an exception is only logged, so
        /// the caller gets no direct result here.
        /// </summary>
        public void AppendChunk(Folder p_objFolder, DocumentChunk p_DocumentChunk)
        {
            try
            {
                m_ObjSysGoogleDocument.EnqueFileChunk(p_objFolder, p_DocumentChunk);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "AppendChunk", ex);
            }
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public object GetSkippedMailList()
        {
            throw new NotSupportedException();
        }

        public Guid GetWriterID()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both accessors throw, so even reading this property fails.
        /// </summary>
        public bool DiskFullContinue
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// These Raise methods throw; the events are raised only through the handlers relayed from
        /// the document object.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            throw new NotSupportedException();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            throw new NotSupportedException();
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            throw new NotSupportedException();
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Release is unsupported, so StopMailboxWriter is the way to end this writer's work.
        /// </summary>
        public void Release()
        {
            throw new NotSupportedException();
        }
    }
}
