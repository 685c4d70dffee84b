/*
 * Adapts a Google Drive DataReader to the cloud-reader interfaces, so a host can scan one user's
 * drive and fetch document chunks through a single object. The constructor checks the reader key
 * and keeps the user name, token path and client credentials from CreateCloudParams. Scan copies
 * the download options into the shared DataReader, checks connectivity and logs in. Login uses a
 * service account with P12 key when impersonation is on, and the user's stored token otherwise. It
 * then routes the DataReader's events to this class's events, announces a mailbox and root folder,
 * and starts reading. GetDocumentChunk, Resume, Serialize and DeSerialize work on that same
 * DataReader instance, while most mail, calendar and contact members throw NotSupportedException.
 */
using System;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader;


namespace GDrive.Reader
{
    /// <summary>
    /// One instance owns one DataReader, created in the constructor. That reader keeps the scan
    /// settings, login state, folder collection and last error code across Scan, chunk requests,
    /// serialization and Resume.
    /// </summary>
    public class GoogleDriveReader : ICloudDriveReader
    {
        #region  events

        #region inherited event
        /// <summary>
        /// Raised by the network-failure handler with the current user id and the fixed text "No
        /// Internet" when the DataReader reports a lost connection.
        /// </summary>
        public event NetworkFailure eveNetworkFailure;

        /// <summary>
        /// Receives the DataReader's LastErrorCode converted to its integer value.
        /// </summary>
        public event SetLastErrorCode eveSetLastErrorCode;

        /// <summary>
        /// Passes on each DocumentItem that the DataReader finds during a scan, unchanged.
        /// </summary>
        public event DocumentFound eventDocumentFound;

        /// <summary>
        /// Raised with the DataReader's completion object; the handler checks for a subscriber
        /// before raising it.
        /// </summary>
        public event MailboxCompletion eventMailboxCompletion;

        /// <summary>
        /// Carries each DocumentChunk produced by DataReader.FetchFileChunk, which GetDocumentChunk
        /// starts.
        /// </summary>
        public event OnDocChunkRead eveOnDocChunkRead;

        /// <summary>
        /// Raised once for the synthetic root folder in GenerateReaderAndMailboxId, then for every
        /// folder the DataReader reports.
        /// </summary>
        public event FolderFound eGetFolder;

        /// <summary>
        /// Raised once per successful GenerateReaderAndMailboxId, and only when a subscriber exists
        /// and the user id is not empty.
        /// </summary>
        public event MailboxFound eGetMailbox;

        /// <summary>
        /// Passes progress values from the DataReader through unchanged.
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        public event CalendarEntry eveCalendarEntry;

        public event ContactEntry eveContactEntry;

        public event Documentdownload eveDocumentdownload;

        public event DocumentFailure eventDocumentFailure;

        public event ItemDownloadError eventItemDownloadError;
        public event FolderItemsCompletion eFolderItemsCompletion;

        public event AttachmentFound eGetAttachment;

        public event MailFound eGetMail;
        public event CalendarFound eventCalendarFound;
        public event TORTEZA.Reader.Reader2.ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;
        #endregion       
        #endregion        

        #region Constructor and Destructor
        /// <summary>
        /// p_strkey must equal CommonClass.ReaderKey and p_objCreateInstanceParams must be a
        /// non-null CreateCloudParams; otherwise construction fails with an exception.
        /// </summary>
        public GoogleDriveReader(CreateParam p_objCreateInstanceParams, string p_strkey)//
        {
            // The catch only rethrows, so a key mismatch, null parameters or a bad cast reach the
            // caller as the original exception.
            try
            {              
                // ClassName is the source name passed to every log call in this class.
                this.ClassName = "GoogleDriveReader";               
                this.m_UserID = null;
                this.m_DeserialisePath = null;
                this.m_TokenPath = null;
                this.m_ClientId=null;
                this.m_ClientSecret=null;
                this.m_DemoLimitCount = 0;
                this.m_IsDemoVersion = true;
                this.m_StrDestpath = null;
                this.m_StrSourcePath = null;
                this.m_IsAdminCredentials = false;
                this.m_objMailbox = null;
                // The DataReader is created before the key and null checks, so it exists even on
                // instances whose construction later fails.
                m_ObjDataReader = new DataReader();
                // A wrong key throws a plain Exception with no message.
                if (CommonClass.ReaderKey != p_strkey)
                    throw new Exception();
                if (p_objCreateInstanceParams == null)
                    throw new Exception();

                // The cast throws InvalidCastException when the caller passes a CreateParam that
                // is not a CreateCloudParams.
                CreateCloudParams objCreateInstanceParams = (CreateCloudParams)p_objCreateInstanceParams;
                this.m_IsDemoVersion = p_objCreateInstanceParams.m_IsDemoVersion;
                // UseImpersonation decides, in Scan, GetDocumentChunk, GetDocument and Resume,
                // whether login goes through the service account or through the user's token.
                this.m_IsAdminCredentials = objCreateInstanceParams.UseImpersonation;
                this.m_UserID = p_objCreateInstanceParams.UserName;
                this.m_DeserialisePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                // The token path and consumer key pair are used only on the non-impersonation
                // path, by AuthenticateGoogleUser.
                this.m_TokenPath = objCreateInstanceParams.TokenPath;
                this.m_ClientId = objCreateInstanceParams.ConsumerKey;
                this.m_ClientSecret =  objCreateInstanceParams.ConsumerSecretKey;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Generate a mailbox id per gdrive reader and raise events for the mailbox and its root folder
        /// </summary>
        private void GenerateReaderAndMailboxId()
        {
            // Builds the mailbox and root folder identity for one scan and registers the root in
            // the DataReader's folder collection. Folders the DataReader finds later can then hang
            // under the fixed root key.
            MailboxID objMailboxid = null;
            try
            {
                // A new reader GUID is made on every call, even when the user id is empty, so
                // GetReaderGuid changes with each Scan.
                m_ReaderGuid = Guid.NewGuid();
           
                // With no user id the method stops here: no mailbox or root folder is raised, and
                // the DataReader never receives the new GUID, mailbox or user id.
                if (String.IsNullOrEmpty(m_UserID))
                    return;
                // The mailbox id pairs the reader GUID with a second fresh GUID; the root FolderID
                // below reuses both.
                objMailboxid = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
                m_objMailbox = new Mailbox(objMailboxid, m_UserID);
                if(eGetMailbox != null && m_objMailbox != null)
                    eGetMailbox(m_objMailbox);

               
                // This random id is only the constructor argument; the unique folder id is
                // replaced on the next lines by a fixed string.
                System.Guid p_UniqueFolderId = System.Guid.NewGuid();
                FolderID p_RootFolderId = new FolderID(m_ReaderGuid.ToString(), m_objMailbox.m_objMailboxID.m_strMailboxID, p_UniqueFolderId.ToString());
                
                // The same literal is used as the root's unique folder id, as its collection key
                // and as the DataReader's unique parent id. The three must stay identical for
                // lookups between them to match.
                p_RootFolderId.m_strUniqueFolderID = "000_000_000_000";

                Folder p_RootFolder = new Folder();
               
                // The root folder's path and name are both the user id, so the hierarchy shown to
                // subscribers starts at the account name.
                p_RootFolder.m_folderPath = m_UserID;
                p_RootFolder.m_objFolderID = p_RootFolderId;
                p_RootFolder.m_strFolderName = m_UserID;

                CustomFolder p_objCustomFolder = new CustomFolder();
                p_objCustomFolder.SysFolder = p_RootFolder;

                //NOTE:- to initialize folder collection and store root folder in folder collection
                m_ObjDataReader.m_strRootFolderId = p_RootFolder.m_objFolderID.m_strUniqueFolderID;
                
                p_objCustomFolder.GoogleFileID = "000_000_000_000";
                m_ObjDataReader.m_FolderCollection.Add(p_objCustomFolder.GoogleFileID, p_objCustomFolder);
                m_ObjDataReader.m_UniqueParentID = "000_000_000_000";

                // The root folder is announced after it is stored in the collection and before
                // StartDataReading, so subscribers see it before any child folder.
                if (eGetFolder != null)
                    eGetFolder(p_RootFolder);


                // The DataReader gets the reader GUID, mailbox and user id here; it uses them when
                // it builds items for its own events.
                m_ObjDataReader.m_ReaderGUID = m_ReaderGuid;
                m_ObjDataReader.m_MailboxObj = m_objMailbox;
                m_ObjDataReader.m_UserID = m_UserID;
            }
            catch (Exception Ex)
            {
                // Errors are logged and not rethrown, so Scan still goes on to StartDataReading
                // after a failure here.
                CommonClass.ObjLogger.LogError(ClassName, "GenerateReaderAndMailboxId", Ex);
            }
        }
        #endregion

        #region ICloudDrive Members       
        /// <summary>
        /// Backed by m_GUid; Guid.Empty until GenerateReaderAndMailboxId first runs.
        /// </summary>
        public System.Guid m_ReaderGuid 
        {
            get
            {
                return m_GUid;
            }
            set
            {
                m_GUid = value;
            }
        }
        /// <summary>
        /// Kept only on this object; nothing in this class reads it.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return m_StrDestpath;
            }
            set
            {
                m_StrDestpath = value;
            }
        }
        /// <summary>
        /// Also overwritten by the deserialize handler with the user id stored in the serialized
        /// state.
        /// </summary>
        public string m_strSrcFilePath
        {
            get
            {
                return m_StrSourcePath;
            }
            set
            {
                m_StrSourcePath = value;
            }
        }
        #endregion
        #region ICloudReader Members      
        /// <summary>
        /// Returns true only when setup, login and StartDataReading all finish without throwing. No
        /// internet or a null service-account DriveService return false without a log entry. A
        /// failed user login throws, is logged, and also gives false.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            DownloadParams p_objdownParams = null;
            bool p_BoolScan = false;
            try
            {

                #region assigning scan parameters to data reader and predefined params
                // The cast throws if the caller passed a ScanParams that is not a DownloadParams,
                // and that exception is logged by the catch.
                m_ObjDataReader.m_ObjDownloadParams = (DownloadParams)p_objScanParams;
                // The same object is kept as a DownloadParams for the option reads that follow.
                p_objdownParams = (DownloadParams)p_objScanParams;
                // The demo size limit comes from the base ScanParams, not from the DownloadParams
                // fields.
                m_ObjDataReader.m_DemoSizeLimit = p_objScanParams.demolimit.Docdemolimit;
                m_ObjDataReader.m_Domainname = p_objdownParams.Domain;
                m_ObjDataReader.m_IncludeFolderList = p_objdownParams.IncludeFolderList;
                m_ObjDataReader.m_IsIncludeFolder = p_objdownParams.IsIncludeFolders;
                m_ObjDataReader.m_ScanMode = p_objdownParams.m_objMode;
                m_ObjDataReader.m_ScanType = p_objdownParams.m_objScanType;
                m_ObjDataReader.m_ReadMetaData = p_objdownParams.ReadMetaData;
                m_ObjDataReader.m_ReadPermissions = p_objdownParams.ReadPermissions;
                // The DataReader's trashed-items flag takes the filter's bExcludeDelItem value
                // directly.
                m_ObjDataReader.m_IsTrashedItems = p_objScanParams.m_objGetParams.ObjectFilter.bExcludeDelItem;
                // The date filter turns on only when both bounds differ from DateTime.MinValue. A
                // From of 1 March with To left at MinValue gives no filter, and m_IsDatefilter
                // keeps whatever value it already had.
                if (p_objScanParams.m_objGetParams.ObjectFilter.ObjDateMailFrom != DateTime.MinValue && p_objScanParams.m_objGetParams.ObjectFilter.ObjDateMailTo != DateTime.MinValue)
                {
                    m_ObjDataReader.m_IsDatefilter = true;
                    m_ObjDataReader.m_FromDT = p_objScanParams.m_objGetParams.ObjectFilter.ObjDateMailFrom;
                    m_ObjDataReader.m_ToDT = p_objScanParams.m_objGetParams.ObjectFilter.ObjDateMailTo;
                }

                m_ObjDataReader.m_TokenPath = m_TokenPath;
                m_ObjDataReader.m_SharedFiles = p_objdownParams.ReadSharedFolder;
                m_ObjDataReader.m_FolderHierarchy = p_objScanParams.m_bMaintainFolderHierarchy;
                m_ObjDataReader.m_DemoVersion = p_objScanParams.m_blIsDemoVersion;
                m_ObjDataReader.m_MigratedIDTable = p_objdownParams.MigratedItemsTable;
                m_ObjDataReader.m_IsIncremental = p_objdownParams.IncrementalReading;
                m_ObjDataReader.m_IsAdminAccount = m_IsAdminCredentials;
                // Without POC parameters the DataReader keeps service-account values from an
                // earlier call, which the impersonation login below then uses.
                if (p_objdownParams.POCParamObject != null)
                {
                    m_ObjDataReader.m_ServiceEmailAccount = p_objdownParams.POCParamObject.ServiceAccountEmail;
                    m_ObjDataReader.m_P12Key = p_objdownParams.POCParamObject.ServiceAccountP12Key;
                    m_ObjDataReader.m_P12Password = p_objdownParams.POCParamObject.ServiceAccountP12Pass;
                    m_ObjDataReader.m_AppName = p_objdownParams.POCParamObject.GoogleDeveloperAppName;
                }
                // A null include or exclude list leaves the DataReader's previous list in place
                // and does not clear it.
                if (p_objScanParams.IncludeFileTypes != null)
                    m_ObjDataReader.m_IncludeFileTypeList = p_objScanParams.IncludeFileTypes;

                if (p_objScanParams.ExcludeFileTypes != null)
                    m_ObjDataReader.m_ExcludeFileTypeList = p_objScanParams.ExcludeFileTypes;

                #endregion

                // Connectivity is checked before any login attempt; a false result ends the scan
                // quietly.
                if (!m_ObjDataReader.InternetConnectionCheck())
                    return false;

                // With impersonation, the service account signs in as m_UserID using the P12 key
                // and password. Only the returned service's nullness is checked here.
                if (m_IsAdminCredentials == true)
                {
                    Google.Apis.Drive.v2.DriveService p_DriveService =
                        m_ObjDataReader.AuthenticateServiceAccount(m_ObjDataReader.m_ServiceEmailAccount, m_UserID, m_ObjDataReader.m_AppName, m_ObjDataReader.m_P12Password, m_ObjDataReader.m_P12Key);

                    if (p_DriveService == null)
                        return false;                    
                }
                else
                {
                    // The user path authenticates with the stored token and client id and secret,
                    // and turns a failure into an exception so the catch logs it.
                    bool isAuthSuccess = m_ObjDataReader.AuthenticateGoogleUser(m_UserID, m_TokenPath, m_ClientId, m_ClientSecret);
                    if (isAuthSuccess == false)
                        throw new Exception("XXXXXXXXXXXXXXXXXXXXXXXXXX AUTHENTICATION FAILED : " + m_UserID + "XXXXXXXXXXXXXXXXXXXXXXXXXX");
                }
                
                // The start of scanning is written through LogError together with the user id.
                CommonClass.ObjLogger.LogError(ClassName, "Scan", m_UserID + " :::::::::::::::::::::Start Scanning Documents::::::::::::::::::::");
                //Events subscription
                m_ObjDataReader.eveDocumentFound -= new DataReader.OnDocumentFound(m_ObjDataReader_eveDocumentFound);
                m_ObjDataReader.eveOnDocChunk -= new DataReader.OnDocumentChunk(m_ObjDataReader_eveOnDocChunk);
                m_ObjDataReader.eveOnFolderFound -= new DataReader.OnFolderFound(m_ObjDataReader_eveOnFolderFound);
                m_ObjDataReader.evePercentage -= new DataReader.Percentage(m_ObjDataReader_evePercentage);
                m_ObjDataReader.eveLastErrorCode -= new DataReader.OnSetLastErrorCode(m_ObjDataReader_eveLastErrorCode);
                m_ObjDataReader.eveNetConnection -= new DataReader.OnNetworkFailure(m_ObjDataReader_eveNetConnection);
                m_ObjDataReader.eveOnDeserialize -= new DataReader.OnDeserialize(m_ObjDataReader_eveOnDeserialize);
                m_ObjDataReader.eveMailboxCompletion -= new DataReader.OnMailBoxCompletion(m_ObjDataReader_eveMailboxCompletion);
                m_ObjDataReader.eveMailboxCompletion += new DataReader.OnMailBoxCompletion(m_ObjDataReader_eveMailboxCompletion);
                  
                m_ObjDataReader.eveOnDeserialize += new DataReader.OnDeserialize(m_ObjDataReader_eveOnDeserialize);
                m_ObjDataReader.eveDocumentFound += new DataReader.OnDocumentFound(m_ObjDataReader_eveDocumentFound);
                m_ObjDataReader.eveOnDocChunk += new DataReader.OnDocumentChunk(m_ObjDataReader_eveOnDocChunk);
                m_ObjDataReader.eveOnFolderFound += new DataReader.OnFolderFound(m_ObjDataReader_eveOnFolderFound);
                m_ObjDataReader.evePercentage += new DataReader.Percentage(m_ObjDataReader_evePercentage);
                m_ObjDataReader.eveLastErrorCode += new DataReader.OnSetLastErrorCode(m_ObjDataReader_eveLastErrorCode);
                m_ObjDataReader.eveNetConnection += new DataReader.OnNetworkFailure(m_ObjDataReader_eveNetConnection);
                // The mailbox and root folder are raised and handed to the DataReader before
                // reading starts, so folder and document events refer to the new identity.
                GenerateReaderAndMailboxId();
                m_ObjDataReader.StartDataReading(m_UserID);
                p_BoolScan = true;
            }
            catch (Exception Ex)
            {

                CommonClass.ObjLogger.LogError(ClassName, "Scan", Ex);
            }

            return p_BoolScan;
        }

        /// <summary>
        /// Forwards mailbox completion only when someone has subscribed.
        /// </summary>
        private void m_ObjDataReader_eveMailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_Obj)
        {
            if (eventMailboxCompletion != null)
                eventMailboxCompletion(p_Obj);
        }

        /// <summary>
        /// Expects an object array whose first element is the user id string. Anything else throws
        /// and is logged, and the current values are kept.
        /// </summary>
        private void m_ObjDataReader_eveOnDeserialize(object p_Params)
        {
            
            try
            {
                object[] p_obj = (object[])p_Params;
                // The deserialized user id replaces both the source path and m_UserID, so later
                // logins and events use the restored account.
                m_strSrcFilePath = m_UserID = (string)p_obj[0];               
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveOnDeserialize", Ex);
            }
        }

        /// <summary>
        /// Exceptions from subscribers, or from raising with none subscribed, are caught and logged
        /// so the DataReader is not interrupted.
        /// </summary>
        private void m_ObjDataReader_eveNetConnection()
        {
            try
            {
                eveNetworkFailure(m_UserID, "No Internet");
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveNetConnection", Ex);
            }
        }

        private void m_ObjDataReader_eveLastErrorCode(LastErrorCode p_LasterrorCode)
        {
            try
            {
                // The enum is sent as its integer value; GetLastErrorCode maps the same enum to
                // messages.
                eveSetLastErrorCode((int)p_LasterrorCode);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveLastErrorCode", Ex);
            }
        }

        private void m_ObjDataReader_evePercentage(int percentage)
        {
            try
            {
                // Progress passes through unchanged; any failure is logged and not returned to the
                // DataReader.
                eGetPercentage(percentage);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_evePercentage", Ex);
            }
        }

        private void m_ObjDataReader_eveOnFolderFound(Folder folder)
        {
            try
            {
                // Folders from the DataReader are forwarded as they are; the root was already
                // raised by GenerateReaderAndMailboxId.
                eGetFolder(folder);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveOnFolderFound", Ex);
            }
        }

        private void m_ObjDataReader_eveOnDocChunk(DocumentChunk p_DocChunk)
        {
            try
            {
                // Each chunk from FetchFileChunk is forwarded; a subscriber's exception is logged.
                eveOnDocChunkRead(p_DocChunk);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveOnDocChunk", Ex);
            }
           
        }

        private void m_ObjDataReader_eveDocumentFound(DocumentItem p_DocItem)
        {
            try
            {
                // Each found document is forwarded; a subscriber's exception is logged.
                eventDocumentFound(p_DocItem);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "m_ObjDataReader_eveDocumentFound", Ex);
            }
                        

        }

        /// <summary>
        /// Login is repeated on each call, using the POC parameters from this request or, without
        /// them, those stored by Scan, before the chunk range is set and the chunk is fetched.
        /// </summary>
        public void GetDocumentChunk(DownloadParams p_DownParams, string p_DocId)
        {
            try
            {
                DownloadParams p_ODownParams = null;
                p_ODownParams = p_DownParams;
                // The demo limit is stored only in m_DemoLimitCount on this object, not in the
                // DataReader.
                m_DemoLimitCount =p_ODownParams.demolimit.Docdemolimit;
                m_ObjDataReader.m_Domainname = p_ODownParams.Domain;
                m_ObjDataReader.m_IsAdminAccount = m_IsAdminCredentials;
                if (p_ODownParams.POCParamObject != null)
                {
                    m_ObjDataReader.m_ServiceEmailAccount = p_ODownParams.POCParamObject.ServiceAccountEmail;
                    m_ObjDataReader.m_P12Key = p_ODownParams.POCParamObject.ServiceAccountP12Key;
                    m_ObjDataReader.m_P12Password = p_ODownParams.POCParamObject.ServiceAccountP12Pass;
                    m_ObjDataReader.m_AppName = p_ODownParams.POCParamObject.GoogleDeveloperAppName;
                }

                // A failed login on either path returns with nothing logged and no chunk
                // requested.
                if (m_IsAdminCredentials == true)
                {
                    Google.Apis.Drive.v2.DriveService p_DriveService =
                        m_ObjDataReader.AuthenticateServiceAccount(m_ObjDataReader.m_ServiceEmailAccount, m_UserID, m_ObjDataReader.m_AppName, m_ObjDataReader.m_P12Password, m_ObjDataReader.m_P12Key);

                    if (p_DriveService == null)
                        return;                   
                }
                else
                {
                    if (!m_ObjDataReader.AuthenticateGoogleUser(m_UserID, m_TokenPath, m_ClientId, m_ClientSecret))
                        return;
                }

                // The byte range is set only after a successful login, so a failed attempt leaves
                // the DataReader's previous offsets as they were.
                m_ObjDataReader.m_FromOffset = p_ODownParams.StartOffset;
                m_ObjDataReader.m_ToOffset = p_ODownParams.EndOffset;

                // FetchFileChunk reads the range from m_FromOffset and m_ToOffset and reports the
                // data through the chunk event.
                m_ObjDataReader.FetchFileChunk(p_DocId, m_UserID);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetDocumentChunk", Ex);
            }
        }

        /// <summary>
        /// Copies the same request settings and runs the same login as GetDocumentChunk; on a
        /// failed login it returns without logging.
        /// </summary>
        public void GetDocument(DownloadParams p_DownloadParams, string p_DocID)
        {
            try
            {
                DownloadParams p_ODownParams = null;
                p_ODownParams = p_DownloadParams;
                m_DemoLimitCount = p_ODownParams.demolimit.Docdemolimit;
                m_ObjDataReader.m_Domainname = p_ODownParams.Domain;
                m_ObjDataReader.m_IsAdminAccount = m_IsAdminCredentials;
                if (p_ODownParams.POCParamObject != null)
                {
                    m_ObjDataReader.m_ServiceEmailAccount = p_ODownParams.POCParamObject.ServiceAccountEmail;
                    m_ObjDataReader.m_P12Key = p_ODownParams.POCParamObject.ServiceAccountP12Key;
                    m_ObjDataReader.m_P12Password = p_ODownParams.POCParamObject.ServiceAccountP12Pass;
                    m_ObjDataReader.m_AppName = p_ODownParams.POCParamObject.GoogleDeveloperAppName;
                }

                if (m_IsAdminCredentials == true)
                {
                    Google.Apis.Drive.v2.DriveService p_DriveService =
                        m_ObjDataReader.AuthenticateServiceAccount(m_ObjDataReader.m_ServiceEmailAccount, m_UserID, m_ObjDataReader.m_AppName, m_ObjDataReader.m_P12Password, m_ObjDataReader.m_P12Key);

                    if (p_DriveService == null)
                        return;
                 }
                else
                {
                    if (!m_ObjDataReader.AuthenticateGoogleUser(m_UserID, m_TokenPath, m_ClientId, m_ClientSecret))
                        return;
                }
                
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetDocument", Ex);
            }
       
        }

        public void LOGOUT()
        {
            // No try block here, so exceptions from LogOutReader reach the caller.
            m_ObjDataReader.LogOutReader();
        }

        public bool Resume()
        {
            bool p_blBoolResume = false;
            try
            {
                // A DataReader created here starts without the service-account fields that Scan or
                // the fetch methods would set, so the impersonation login below has only empty
                // values.
                if (m_ObjDataReader == null)
                    m_ObjDataReader = new DataReader();

                // Login uses the service-account fields the DataReader already holds. Resume
                // itself does not take POC parameters.
                if (m_IsAdminCredentials == true)
                {
                    Google.Apis.Drive.v2.DriveService p_DriveService =
                        m_ObjDataReader.AuthenticateServiceAccount(m_ObjDataReader.m_ServiceEmailAccount, m_UserID, m_ObjDataReader.m_AppName, m_ObjDataReader.m_P12Password, m_ObjDataReader.m_P12Key);

                    if (p_DriveService == null)
                        return false;
                   
                }
                else
                {
                    bool isAuthSuccess = m_ObjDataReader.AuthenticateGoogleUser(m_UserID, m_TokenPath, m_ClientId, m_ClientSecret);
                    if (isAuthSuccess == false)
                        throw new Exception("XXXXXXXXXXXXXXXXXXXXXXXXXX AUTHENTICATION FAILED : " + m_UserID + "XXXXXXXXXXXXXXXXXXXXXXXXXX");
                }

                // Resume continues reading for m_UserID, which a prior DeSerialize may have
                // replaced through the deserialize event.
                m_ObjDataReader.Resume(m_UserID);
                p_blBoolResume = true;
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "Resume", Ex);
            }
            return p_blBoolResume;
        }

        public bool StopProcess(ClsStopProcessParams p_StopProcessParams)
        {
            bool p_blBoolStopProcess = false;
            try
            {
               
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "StopProcess", Ex);
            }

            return p_blBoolStopProcess;
        }

        /// <summary>
        /// Returns the DataReader's own result; an exception gives false and a log entry.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            bool p_blBoolDeserialize = false;
            try
            {
                p_blBoolDeserialize = m_ObjDataReader.DeserializeReader(p_strDeSerialiseFilePath);
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "DeSerialize", Ex);
            }

            return p_blBoolDeserialize;
        }

        /// <summary>
        /// Returns Guid.Empty before the first Scan, and the newest reader GUID after each later
        /// Scan.
        /// </summary>
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// True when the DataReader saves without error; failures are logged and give false.
        /// </summary>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            bool p_blBoolSerialize = false;
            try
            {               
                // The DataReader writes its state to the given path; success is assumed once the
                // call returns.
                m_ObjDataReader.SerializeReader(p_strSerialiseFilePath);
                p_blBoolSerialize = true;
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "Serialize", Ex);
            }
            return p_blBoolSerialize;
        }

        /// <summary>
        /// Always returns true; an exception from the DataReader is only logged.
        /// </summary>
        public bool StopProcess()
        {
            try
            {
                m_ObjDataReader.StopProcess();
            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "StopProcess", Ex);
            }
            return true;
        }

        /// <summary>
        /// Maps the DataReader's last error to its integer code and a message. For example,
        /// LoginFailed gives that enum's value and the password message. Any value not listed
        /// leaves 0 and a null message.
        /// </summary>
        public int GetLastErrorCode(out string ErrorMsg)
        {
            ErrorMsg = null;
            int p_intErrorCode = 0;
            try
            {
                switch (m_ObjDataReader.m_LastErrorCode)
                {
                    case LastErrorCode.DownloadCompleted:
                        // Each message starts with a space and is returned as written.
                        ErrorMsg = " Download completed successfully.";
                        p_intErrorCode = (int)LastErrorCode.DownloadCompleted;
                        break;
                    case LastErrorCode.LoginFailed:
                        ErrorMsg = " Incorrect password or Username entered. Please try again.";
                        p_intErrorCode = (int)LastErrorCode.LoginFailed;
                        break;
                    case LastErrorCode.NetConnectionDisconnected:
                        ErrorMsg = " Server connection disconnected.";
                        p_intErrorCode = (int)LastErrorCode.NetConnectionDisconnected;
                        break;
                    case LastErrorCode.NetworkNotAvaliable:
                        ErrorMsg = " Network not available.";
                        p_intErrorCode = (int)LastErrorCode.NetworkNotAvaliable;
                        break;
                    case LastErrorCode.DownloadingStopExplicitly:
                        ErrorMsg = " Downloading stopped forcefully.";
                        p_intErrorCode = (int)LastErrorCode.DownloadingStopExplicitly;
                        break;
                    case LastErrorCode.Other:
                        ErrorMsg = " Unknown error.";
                        p_intErrorCode = (int)LastErrorCode.Other;
                        break;
                }

            }
            catch (Exception Ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetLastErrorCode", Ex);
            }
            return p_intErrorCode;
        }
        
        /// <summary>
        /// Both Reset overloads throw NotSupportedException on every call.
        /// </summary>
        public void Reset(ClsStopProcessParams p_StopProcessParams)
        {
            throw new NotSupportedException();
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        #region Unused Members of ICloudReader
        /// <summary>
        /// Each member in this region throws NotSupportedException, so callers must not reach them
        /// through this reader.
        /// </summary>
        public void DeleteServerMails()
        {
            throw new NotSupportedException();
        }

        public Mail GetMail(DownloadParams p_oDownloadParams, string MailId)
        {
            throw new NotSupportedException();
        }

        public System.Collections.ArrayList GetSkippedMailList()
        {
            throw new NotSupportedException();
        }

        public void SetDemoDownloadCount(int p_Count)
        {
            throw new NotSupportedException();
        }

        public bool StartDownloadingMails(DownloadParams p_oDownloadParams)
        {
            throw new NotSupportedException();
        }

        public string GetReaderSubType()
        {
            throw new NotSupportedException();
        }

        #endregion
        #region IReader2 Members

        /// <summary>
        /// Calendar, contact, distribution list, journal, mail, note and task requests all throw
        /// NotSupportedException.
        /// </summary>
        public AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotSupportedException();
        }

        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotSupportedException();
        }

        public ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.SysMessagingItems.ContactID p_objContactID)
        {
            throw new NotSupportedException();
        }

        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.SysMessagingItems.ContactID[] p_objContactIDs)
        {
            throw new NotSupportedException();
        }

        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.SysMessagingItems.DistributionListID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        public DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.SysMessagingItems.DistributionListID p_objDistributionListID)
        {
            throw new NotSupportedException();
        }

        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            throw new NotSupportedException();
        }

        public JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotSupportedException();
        }

        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotSupportedException();
        }

        public Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID p_objMailId)
        {
            throw new NotSupportedException();
        }

        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        public NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotSupportedException();
        }

        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotSupportedException();
        }

        public TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotSupportedException();
        }

        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotSupportedException();
        }

        #endregion
        #region IReader Members

        /// <summary>
        /// Mailbox, folder, attachment and mail lookups by id throw NotSupportedException; mailbox
        /// and folders are reported through events during Scan instead.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            throw new NotSupportedException();
        }

        public uint GetAllMailBoxes()
        {
            throw new NotSupportedException();
        }

        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            throw new NotSupportedException();
        }

        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotSupportedException();
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            throw new NotSupportedException();
        }

        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotSupportedException();
        }

        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotSupportedException();
        }

        #endregion
        #endregion

        #region Variable Declaration
        /// <summary>
        /// Backing store for m_ReaderGuid; it stays at its default, Guid.Empty, until
        /// GenerateReaderAndMailboxId sets it.
        /// </summary>
        private Guid m_GUid;

        string ClassName;
        /// <summary>
        /// The account name from construction. It is the subject impersonated on the
        /// service-account path and the name of the root folder, and a deserialize event can
        /// replace it.
        /// </summary>
        string m_UserID = null;
        string m_DeserialisePath = null;
        string m_TokenPath = null;
        string m_ClientId = null;
        string m_ClientSecret = null;
        string m_StrDestpath = null;
        string m_StrSourcePath = null;
        /// <summary>
        /// Updated from demolimit.Docdemolimit on each GetDocumentChunk or GetDocument call.
        /// </summary>
        int m_DemoLimitCount = 0;
        bool m_IsDemoVersion = true;
        /// <summary>
        /// Copied from UseImpersonation and used to pick the login path in every method that
        /// authenticates.
        /// </summary>
        bool m_IsAdminCredentials = false;
        /// <summary>
        /// Null until GenerateReaderAndMailboxId runs with a non-empty user id; then also given to
        /// the DataReader.
        /// </summary>
        TORTEZA.SysMessagingItems.Mailbox m_objMailbox = null;
        /// <summary>
        /// Created in the constructor; Resume recreates it only if it is null.
        /// </summary>
        DataReader m_ObjDataReader = null;
        #endregion
    }
}
