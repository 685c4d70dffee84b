/*
 * Runs a cloud-drive download scan for one source user and relays the reader's callbacks to
 * subscribers of this class. InitializeReaderObject loads the reader from GDrive.Reader.dll in the
 * application folder and hooks its events. It then builds scan settings from StaticClass, scans,
 * and may save the reader's state to disk. StopReader saves state only while StaticClass.IsPause
 * is set. ResumeProcess reloads state from m_Serializedpath, so a Serialize call must come first.
 * Errors in every method except iCdriveReader_eGetFolder are caught and logged under ClassName
 * rather than thrown.
 */
using System;

using ValbeRia;


namespace ValbeRia.Model
{
    /// <summary>
    /// Owns a single reader in m_iCdriveReader, which stays null until InitializeReaderObject
    /// succeeds; the other public methods use it without a null check.
    /// </summary>
    class ReadManager
    {
        #region GlobalVariables

        /// <summary>
        /// Tag passed to every StaticClass.ObjLogger.LogError call; the constructor sets it.
        /// </summary>
        string ClassName;
        /// <summary>
        /// Full path of the last saved state file, set by Serialize; ResumeProcess hands it to the
        /// reader's DeSerialize.
        /// </summary>
        internal string m_Serializedpath;
        internal string m_LastErrorCodeMSG;
        /// <summary>
        /// Holds -1 from the constructor until Scan or Resume finishes and GetLastErrorCode is read
        /// into it and m_LastErrorCodeMSG.
        /// </summary>
        internal int m_LastErrorCode;
        /// <summary>
        /// Set true after a scan whose code is 1 or 3, or to StopProcess's result in StopReader;
        /// set back to false whenever a scan or resume starts.
        /// </summary>
        internal bool m_IsCompleted;

        private System.Data.DataTable migratedIDTable;
        /// <summary>
        /// Handed to the scan as MigratedItemsTable, so it must be assigned before
        /// InitializeReaderObject runs.
        /// </summary>
        public System.Data.DataTable m_MigratedIDTable { get { return migratedIDTable; } set { migratedIDTable = value; } }

        internal TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader.ICloudDriveReader m_iCdriveReader;

        #region EventsSubscribe

        /// <summary>
        /// Raised from the private iCdriveReader_* handlers below, each passing on the reader's
        /// argument unchanged (mailbox and folder objects are cast first).
        /// </summary>
        internal event OnFolderFound eGetFolder;
        internal event OnMailboxFound eGetMailbox;
        internal event OnGetPercent eGetPercentage;
        internal event OnNetworkfailure eveNetworkFailure;
        internal event OnDocumentFound eventDocumentFound;
        internal event OnMailboxCompletion eventMailboxCompletion;
        internal event OnDocumentChunk eveOnDocChunkRead;
        internal event OnLastErrorCode eveSetLastErrorCode;

        internal delegate void OnFolderFound(TORTEZA.SysMessagingItems.Folder p_ObjFolder);
        internal delegate void OnMailboxFound(TORTEZA.SysMessagingItems.Mailbox p_ObjMailbox);
        internal delegate void OnGetPercent(int p_Percentage);
        internal delegate void OnNetworkfailure();
        internal delegate void OnDocumentFound(TORTEZA.SysMessagingItems.DocumentItem p_DocItem);
        internal delegate void OnMailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_ObjComplete);
        internal delegate void OnDocumentChunk(TORTEZA.SysMessagingItems.DocumentChunk p_DocChunk);
        internal delegate void OnLastErrorCode(int p_LastErrorCode);

        #endregion
        #endregion
        /// <summary>
        /// Builds the connection settings, creates the reader and wires its events. It then fills
        /// DownloadParams from StaticClass and calls Scan. Afterwards it reads the reader's error
        /// code. If that code is 1 or 3, it serializes the state under p_SourceUser and marks the
        /// work complete.
        /// </summary>
        internal void InitializeReaderObject(string p_SourceUser, string p_SrcTokenPath, string p_DestUser)
        {
            try
            {
                // Reset first so that a failed or thrown run leaves the flag false.
                m_IsCompleted = false;

                TORTEZA.MailExaminerCommon.CreateCloudParams readerparams = new TORTEZA.MailExaminerCommon.CreateCloudParams();                

                readerparams.ConsumerKey = null;
                readerparams.ConsumerSecretKey = null;
                readerparams.Domain = null;

                readerparams.m_IsDemoVersion = StaticClass.DEMOVERSION;

                // A null token path keeps whatever TokenPath CreateCloudParams starts with.
                if (p_SrcTokenPath != null)
                    readerparams.TokenPath = p_SrcTokenPath;

                //Only for Admin
                if (StaticClass.AdminLogin)
                {
                    readerparams.UseImpersonation = true;
                }
                else
                {
                    readerparams.UseImpersonation = false;
                }
                readerparams.UserName = p_SourceUser;

                {
                    // The reader settings and a key string are passed together to GetReader, along
                    // with the factory name "GdriveFactory".
                    object[] obj = new object[2];
                    obj[0] = readerparams;
                    obj[1] = "READER-KEY-PLACEHOLDER";

                    TORTEZA.ReaderManager.ReaderManager objReaderManager = new TORTEZA.ReaderManager.ReaderManager();
                    string dllPath = System.Windows.Forms.Application.StartupPath + @"\GDrive.Reader.dll";

                    // Cleared first because the cast below throws before assigning if the returned
                    // object is not an ICloudDriveReader, leaving the field null.
                    m_iCdriveReader = null;
                    m_iCdriveReader = (TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader.ICloudDriveReader)objReaderManager.GetReader(dllPath, "GdriveFactory", obj);

                    // Removing each handler before adding it keeps one subscription per handler
                    // even when the returned reader already has these handlers attached; removing
                    // a handler that is absent does nothing.
                    m_iCdriveReader.eGetFolder -= new TORTEZA.Reader.FolderFound(iCdriveReader_eGetFolder);
                    m_iCdriveReader.eGetMailbox -= new TORTEZA.Reader.MailboxFound(iCdriveReader_eGetMailbox);
                    m_iCdriveReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(iCdriveReader_eGetPercentage);
                    m_iCdriveReader.eveNetworkFailure -= new TORTEZA.Reader.Reader2.ICloudReader.NetworkFailure(iCdriveReader_eveNetworkFailure);
                    m_iCdriveReader.eveOnDocChunkRead -= new TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader.OnDocChunkRead(iCdriveReader_eveOnDocChunkRead);
                    m_iCdriveReader.eventDocumentFound -= new TORTEZA.Reader.Reader2.ICloudReader.DocumentFound(iCdriveReader_eventDocumentFound);
                    m_iCdriveReader.eveSetLastErrorCode -= new TORTEZA.Reader.Reader2.ICloudReader.SetLastErrorCode(iCdriveReader_eveSetLastErrorCode);
                    m_iCdriveReader.eventMailboxCompletion -= new TORTEZA.Reader.Reader2.ICloudReader.MailboxCompletion(iCdriveReader_eventMailboxCompletion);

                    m_iCdriveReader.eGetFolder += new TORTEZA.Reader.FolderFound(iCdriveReader_eGetFolder);
                    m_iCdriveReader.eGetMailbox += new TORTEZA.Reader.MailboxFound(iCdriveReader_eGetMailbox);
                    m_iCdriveReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(iCdriveReader_eGetPercentage);
                    m_iCdriveReader.eveNetworkFailure += new TORTEZA.Reader.Reader2.ICloudReader.NetworkFailure(iCdriveReader_eveNetworkFailure);
                    m_iCdriveReader.eventDocumentFound += new TORTEZA.Reader.Reader2.ICloudReader.DocumentFound(iCdriveReader_eventDocumentFound);
                    m_iCdriveReader.eventMailboxCompletion += new TORTEZA.Reader.Reader2.ICloudReader.MailboxCompletion(iCdriveReader_eventMailboxCompletion);
                    m_iCdriveReader.eveOnDocChunkRead += new TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader.OnDocChunkRead(iCdriveReader_eveOnDocChunkRead);
                    m_iCdriveReader.eveSetLastErrorCode += new TORTEZA.Reader.Reader2.ICloudReader.SetLastErrorCode(iCdriveReader_eveSetLastErrorCode);
                }


                TORTEZA.MailExaminerCommon.DownloadParams ObjScanParam = new TORTEZA.MailExaminerCommon.DownloadParams();
                //ScanParams
                {


                    // Caps documents at 50 through the demo limit object; m_blIsDemoVersion below
                    // carries the demo flag itself.
                    ObjScanParam.demolimit = new TORTEZA.MailExaminerCommon.ItemDownloadlimit();
                    ObjScanParam.demolimit.Docdemolimit = 50;
                    ObjScanParam.IsIncludeFolders = false;                    
                    ObjScanParam.m_blIsDemoVersion = StaticClass.DEMOVERSION;
                    ObjScanParam.m_bMaintainFolderHierarchy = StaticClass.FolderHierarchy;
                    ObjScanParam.m_objMode = TORTEZA.MailExaminerCommon.Mode.DWNLD;
                    ObjScanParam.ReadMetaData = false;
                    ObjScanParam.ReadPermissions = StaticClass.Permissions;
                    ObjScanParam.ReadSharedFolder = StaticClass.SharedFiles;
                    //GetParams
                    {
                        ObjScanParam.m_objGetParams = new TORTEZA.MailExaminerCommon.GetParams();
                        ObjScanParam.m_objGetParams.ObjectFilter = new TORTEZA.MailExaminerCommon.FilterOption();
                        ObjScanParam.m_objGetParams.ObjectFilter.bExcludeDelItem = StaticClass.DeletedFiles;
                        // Date bounds are set only when the date filter is on; otherwise the
                        // filter keeps its default dates.
                        if (StaticClass.DateFilter)
                        {
                            ObjScanParam.m_objGetParams.ObjectFilter.ObjDateMailFrom = StaticClass.FromDT;
                            ObjScanParam.m_objGetParams.ObjectFilter.ObjDateMailTo = StaticClass.ToDT;
                        }
                    }

                    ObjScanParam.IncrementalReading = false;

                    ObjScanParam.MigratedItemsTable = m_MigratedIDTable;


                    //Only for Admin
                    if (StaticClass.AdminLogin)
                    {
                        // Service-account settings are filled only for admin logins, matching
                        // UseImpersonation above.
                        ObjScanParam.POCParamObject = new TORTEZA.MailExaminerCommon.POCParam();

                        // Convert.FromBase64String throws FormatException on a malformed key
                        // string, which the outer catch logs, and then Scan never runs.
                        ObjScanParam.POCParamObject.ServiceAccountP12Key = Convert.FromBase64String(StaticClass.P12KeyString);
                        ObjScanParam.POCParamObject.ServiceAccountP12Pass = StaticClass.P12Password;
                        ObjScanParam.POCParamObject.ServiceAccountEmail = StaticClass.SERVICE_CLIENT_ID;
                        ObjScanParam.POCParamObject.GoogleDeveloperAppName = StaticClass.GoogleDevAppName;
                    }
                }

                // The error code is read as soon as Scan returns; events raised during the scan
                // reach subscribers through the handlers wired above.
                m_iCdriveReader.Scan(ObjScanParam);
                m_LastErrorCode = m_iCdriveReader.GetLastErrorCode(out m_LastErrorCodeMSG);

                // Only codes 1 and 3 lead to saving; any other code leaves m_IsCompleted false and
                // m_Serializedpath unchanged.
                if (m_LastErrorCode == 1 || m_LastErrorCode == 3)
                {
                    Serialize(p_SourceUser);
                    m_IsCompleted = true;
                }
            }
            catch (System.Exception ex)
            {
                // After an exception the reader may exist and be subscribed even though the scan
                // did not finish.
                StaticClass.ObjLogger.LogError(ClassName, "InitializeReaderObject", ex);
            }
        }

        private void iCdriveReader_eveSetLastErrorCode(int p_errorCode)
        {
        }

        /// <summary>
        /// Passes each document chunk on unchanged; any exception, including one from a subscriber,
        /// is logged and not re-thrown to the reader.
        /// </summary>
        private void iCdriveReader_eveOnDocChunkRead(TORTEZA.SysMessagingItems.DocumentChunk objDocumentChunk)
        {
            try
            {
                eveOnDocChunkRead(objDocumentChunk);
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "iCdriveReader_eveOnDocChunkRead", ex);
            }
        }

        private void iCdriveReader_eventMailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_MailboxComplParams)
        {
            try
            {
                eventMailboxCompletion(p_MailboxComplParams);
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "iCdriveReader_eventMailboxCompletion", ex);
            }
        }

        private void iCdriveReader_eventDocumentFound(TORTEZA.SysMessagingItems.DocumentItem p_objDocItem)
        {
            try
            {
                eventDocumentFound(p_objDocItem);
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "iCdriveReader_eventDocumentFound", ex);
            }
        }

        private void iCdriveReader_eveNetworkFailure(string p_userName, string p_ErrorMess)
        {
        }

        private void iCdriveReader_eGetPercentage(int p_iPercentage)
        {
        }

        /// <summary>
        /// The reader passes an object; a value that is not a Mailbox throws InvalidCastException,
        /// which is logged.
        /// </summary>
        private void iCdriveReader_eGetMailbox(object p_obj)
        {
            try
            {
                eGetMailbox((TORTEZA.SysMessagingItems.Mailbox)p_obj);
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "iCdriveReader_eGetMailbox", ex);
            }
        }

        /// <summary>
        /// This relay has no try/catch, so a bad cast or subscriber exception propagates back into
        /// the reader's event call.
        /// </summary>
        private void iCdriveReader_eGetFolder(object p_obj)
        {
            eGetFolder((TORTEZA.SysMessagingItems.Folder)p_obj);
        }

        internal void Serialize(string userid)
        {
            try
            {
                string path = System.Windows.Forms.Application.StartupPath + @"\Serialize\" + userid;

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                {
                    // Each delete failure is swallowed, so a locked file stays behind and the save
                    // goes ahead.
                    string[] arr_dir_files = System.IO.Directory.GetFiles(path);
                    foreach (string curr_file in arr_dir_files)
                    {
                        try
                        {
                            System.IO.File.Delete(curr_file);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }              

                path = path + @"\" + userid + ".dat";

                // Recorded before the reader writes, so the path is set even if the reader's
                // Serialize then throws.
                m_Serializedpath = path;

                m_iCdriveReader.Serialize(path);      
           }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "Serialize", ex);
            }
        }

        /// <summary>
        /// Takes an object so it can run as a thread start with a parameter; p_userID must be a
        /// string, otherwise the cast throws and is logged.
        /// </summary>
        internal void StopReader(Object p_userID)
        {


            bool issuccess = false;
            string userid = null;

            try
            {
                userid = (string)p_userID;
                issuccess = m_iCdriveReader.StopProcess();

                // State is saved only while pausing; a plain stop keeps no resumable state on
                // disk.
                if (StaticClass.IsPause)
                {
                    Serialize(userid);
                }

                // Completion reflects StopProcess's result, not the scan's error code.
                m_IsCompleted = issuccess;
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "StopReader", ex);
            }
        }

        /// <summary>
        /// Needs m_Serializedpath from an earlier Serialize; the reader's state is restored from it
        /// before Resume is called.
        /// </summary>
        internal void ResumeProcess()
        {
            try
            {
                m_IsCompleted = false;

                // On a false result Resume is skipped, m_LastErrorCode keeps its old value and
                // m_IsCompleted stays false.
                if (m_iCdriveReader.DeSerialize(m_Serializedpath))
                {
                    m_iCdriveReader.Resume();
                    // Unlike InitializeReaderObject, this path never sets m_IsCompleted true or
                    // re-serializes, whatever code comes back.
                    m_LastErrorCode = m_iCdriveReader.GetLastErrorCode(out m_LastErrorCodeMSG);
                }
                else
                {
                    StaticClass.ObjLogger.LogError(ClassName, "ResumeProcess", "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX Deserialize Unsucessful ");
                }
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "ResumeProcess", ex);
            }
        }

        /// <summary>
        /// Starts with no reader and no saved path, and uses -1 as the error code so a value read
        /// from the reader can be told apart.
        /// </summary>
        public ReadManager()
        {
            ClassName = "ReadManager";
            m_Serializedpath = null;
            m_LastErrorCodeMSG = null;
            m_LastErrorCode = -1;
            m_IsCompleted = false;
            m_iCdriveReader = null;
        }
    }
}
