/*
 * Presents the main form's Google Drive migration: it signs in source and destination accounts
 * through OAuth, records them in DataTables, runs the copy on a BackgroundWorker through
 * ManagerClass, and writes CSV reports. Admin sign-in through GetauthToken stores the admin ID and
 * token folder that the directory lookup overload of AuthenticateUser later reuses, so that
 * sign-in must come first for each side. Per-user sign-in fills m_UserDataTable, with the source
 * row added before the destination is matched to it by source ID. The migration worker picks
 * m_DomainUserTable or m_UserDataTable by StaticClass.AdminLogin, and its completion raises
 * eveStopProcess or eveExportComplete from the pause and stop flags and the reader's last error
 * code. ManagerClass events are relayed to the form through the presenter's own events, with
 * handler exceptions logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Data;
using System.Net.Mail;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Admin.Directory.directory_v1.Data;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using System.Data.Common;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Services;
using Google.Apis.Requests;
using Google.Apis.Util.Store;
using System.Security.Cryptography.X509Certificates;
using Google.Apis.Util;
using ValbeRia.Model;
using TORTEZA.Writer;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using System.ComponentModel;

namespace ValbeRia
{
    /// <summary>
    /// This Class Perform below Task
    /// Initialize Migration
    /// Process Export 
    /// Update Status
    /// </summary>
    internal class MainFormPresenter
    {
        #region "Variable "
        string ClassName;
        /// <summary>
        /// Holds the users used when StaticClass.AdminLogin is set. It has the same five columns in
        /// the same order as m_UserDataTable, so either table can be handed to ManagerClass as
        /// m_GoogleUserTable.
        /// </summary>
        internal DataTable m_DomainUserTable;
        /// <summary>
        /// One row per signed-in source user, keyed by source ID. The first AuthenticateUser
        /// overload adds the row at source sign-in and fills the destination columns at destination
        /// sign-in.
        /// </summary>
        internal DataTable m_UserDataTable;
        /// <summary>
        /// Rows of source, destination, count and status that SaveReport writes, in column order,
        /// into the migration report.
        /// </summary>
        internal DataTable m_MigrationDT;
        internal string m_MigrationReport;
        internal string m_FailureReport;
        /// <summary>
        /// Set by GetauthToken together with m_srcAdminTokenPath. The directory lookup overload of
        /// AuthenticateUser reads both of them back to sign in again as this admin without a new
        /// prompt.
        /// </summary>
        internal string m_SourceAdminID;
        internal string m_DestinationAdminID;
        internal string m_srcAdminTokenPath;
        internal string m_destAdminTokenPath;
        internal bool m_IsadminLogin = false;
        internal bool m_IsStopProcess = false;
        internal ManagerClass m_ObjManagerClass;
        /// <summary>
        /// Replaced with a new instance on resume, because a BackgroundWorker cannot be started
        /// again while it is busy.
        /// </summary>
        BackgroundWorker m_BgWorker;

        #endregion

        #region "Delegates and Events"
        /// <summary>
        /// Raised from the ManagerClass grid event with the same user ID, column index and text.
        /// </summary>
        internal delegate void OnupdateGrid(string userid, int columnIndex, string msg);
        internal event OnupdateGrid eveUpdtGrid;

        /// <summary>
        /// Carries each item update from ManagerClass, together with its success flag.
        /// </summary>
        internal delegate void OnupdateCount(ItemInfo p_ItmInfo, bool p_Status);
        internal event OnupdateCount eveUpdateCount;

        internal delegate void OnUpdateUiGrid(string p_SrcUser, string p_Destuser, int p_Count, string p_Status);
        /// <summary>
        /// Raised only by m_ObjManagerClass_eveOnAddRowGrid, which forwards everything except the
        /// error count.
        /// </summary>
        internal event OnUpdateUiGrid eveOnUpdateGrid;

        internal delegate void OnMailboxComplete(ClsMailboxCompletion p_MboxComplete);
        internal event OnMailboxComplete eveMailboxComplete;


        internal delegate void OnExportStatus();
        internal event OnExportStatus eveExportComplete;

        internal event OnExportStatus eveExportStopped;

        /// <summary>
        /// Used for the drive-full notice, label messages and the stop notice. For eveStopProcess
        /// the argument is the worker's e.Result, which no DoWork handler here sets, so subscribers
        /// receive null.
        /// </summary>
        internal delegate void ONGenericDelegate(object p_obj);

        internal event ONGenericDelegate eveDriveFull;

        internal event ONGenericDelegate eveDelegate;
        internal event ONGenericDelegate eveStopProcess;
        #endregion
        #region  "Functions"
        /// <summary>
        /// Constructor for Presenter
        /// </summary>
        internal MainFormPresenter()
        {
            ClassName = "MainFormPresenter";
            m_MigrationReport = "Migration Report";
            m_FailureReport = "Failure Report";
            m_UserDataTable = new DataTable();
            m_DomainUserTable = new DataTable();
            m_ObjManagerClass = new ManagerClass();
            m_MigrationDT = new DataTable();
            m_BgWorker = new BackgroundWorker();
            #region "UserTable "
            // Column order matters: SrcUserID is column 0 and becomes the primary key below, so
            // Rows.Find can locate a row by source ID.
            m_UserDataTable.Columns.Add("SrcUserID", typeof(string));
            m_UserDataTable.Columns.Add("SrcTokenPath", typeof(string));
            m_UserDataTable.Columns.Add("DestUserID", typeof(string));
            m_UserDataTable.Columns.Add("DestTokenPath", typeof(string));
            m_UserDataTable.Columns.Add("MailboxComplete", typeof(bool));
            #endregion
            #region "Domain User Table"
            m_DomainUserTable.Columns.Add("SrcuserID", typeof(string));
            m_DomainUserTable.Columns.Add("SrcTokenPath", typeof(string));
            m_DomainUserTable.Columns.Add("DestuserID", typeof(string));
            m_DomainUserTable.Columns.Add("DestTokenPath", typeof(string));
            m_DomainUserTable.Columns.Add("MailboxComplete", typeof(bool));
            #endregion
            #region "Migration Datatables"
            // SaveReport reads these four columns by index, 0 to 3, in this order. Count is stored
            // as text.
            m_MigrationDT.Columns.Add("SourceUser", typeof(string));
            m_MigrationDT.Columns.Add("DestUser", typeof(string));
            m_MigrationDT.Columns.Add("Count", typeof(string));
            m_MigrationDT.Columns.Add("Status", typeof(string));
            // Primary keys on column 0 let Rows.Find look rows up by source ID. Adding a second
            // row with an existing source ID throws a ConstraintException.
            m_MigrationDT.PrimaryKey = new DataColumn[] { m_MigrationDT.Columns[0] };
            m_UserDataTable.PrimaryKey = new DataColumn[] { m_UserDataTable.Columns[0] }; // Set Primary Key of Datatble
            m_DomainUserTable.PrimaryKey = new DataColumn[] { m_DomainUserTable.Columns[0] };
            #endregion
            // Each ManagerClass event is relayed through a handler below that re-raises the
            // presenter's own event, so the form subscribes only to the presenter.
            m_ObjManagerClass.eveUpdateStatus += new ManagerClass.OnUpdateStatus(m_ObjManagerClass_eveUpdateStatus);
            m_ObjManagerClass.evemailboxComplete += new ManagerClass.OnMailboxCompletion(m_ObjManagerClass_evemailboxComplete);
            m_ObjManagerClass.eveSetMessage += new ManagerClass.OnSetMessage(m_ObjManagerClass_eveSetMessage);
            m_ObjManagerClass.eveUpdateGrid += new ManagerClass.OnupdateGrid(m_ObjManagerClass_eveUpdateGrid);
            m_ObjManagerClass.eveDriveFull += new ManagerClass.OndriveFull(m_ObjManagerClass_eveDriveFull);
        }

        /// <summary>
        /// Unlike the other relays this one checks for subscribers; exceptions from the form's
        /// handler are logged.
        /// </summary>
        void m_ObjManagerClass_eveDriveFull(string p_userid)
        {
            try
            {
                // Without this null check, raising an event with no subscriber would throw a
                // NullReferenceException, and it would only be logged.
                if (eveDriveFull != null)
                    eveDriveFull(p_userid);
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_eveDriveFull", ex);
            }
        }
        /// <summary>
        /// event Can be used to update the grid
        /// </summary>
        /// <param name="p_Userid"></param>
        /// <param name="columnIndex"></param>
        /// <param name="msg"></param>
        void m_ObjManagerClass_eveUpdateGrid(string p_Userid, int columnIndex, string msg)
        {
            try
            {

                // Raised without a null check, so if the form has not subscribed, the call throws
                // and the exception is logged.
                eveUpdtGrid(p_Userid, columnIndex, msg);
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_eveUpdateGrid", exp);
            }
        }
        /// <summary>
        /// This event can be used to set the message to label
        /// </summary>
        /// <param name="p_LblMSg"></param>
        void m_ObjManagerClass_eveSetMessage(string p_LblMSg)
        {
            try
            {
                // eveDelegate carries the message text meant for the form's label.
                eveDelegate(p_LblMSg);
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_eveSetMessage", exp);
            }
        }
        void m_ObjManagerClass_eveExportComplete()
        {
            try
            { }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_eveExportComplete", exp);
            }
        }
        /// <summary>
        /// this event is used for updating the mailbox complete status  
        /// </summary>
        /// <param name="p_MboxComplete"></param>
        void m_ObjManagerClass_evemailboxComplete(ClsMailboxCompletion p_MboxComplete)
        {
            try
            {
                eveMailboxComplete(p_MboxComplete);
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_evemailboxComplete", exp);
            }
        }
        /// <summary>
        /// This function will be used to update the UI.
        /// </summary>
        /// <param name="p_ItmInfo"></param>
        /// <param name="Status"></param>
        void m_ObjManagerClass_eveUpdateStatus(ItemInfo p_ItmInfo, bool Status)
        {
            try
            {
                // Forwards each item result from ManagerClass to the form's count handler.
                eveUpdateCount(p_ItmInfo, Status);
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjManagerClass_eveUpdateStatus", exp);
            }
        }
        /// <summary>
        /// Update Grid
        /// </summary>
        /// <param name="p_SrcUser"></param>
        /// <param name="p_Destuser"></param>
        /// <param name="p_Count"></param>
        /// <param name="p_Status"></param>
        private void m_ObjManagerClass_eveOnAddRowGrid(string p_SrcUser, string p_Destuser, int p_Count, int p_ErrorCount, string p_Status)
        {
            // The error count is not passed on, because OnUpdateUiGrid has no parameter for it.
            eveOnUpdateGrid(p_SrcUser, p_Destuser, p_Count, p_Status);
        }

        // This function will create Token Folder, and
        //Initialize the credential for passed UserID
        internal UserCredential GetauthToken(string p_AdminID, bool p_IsSourceUser, ref bool p_Result, ref string p_TokenPath)
        {
            // Returns null when sign-in fails. p_Result is then false and p_TokenPath keeps
            // whatever value the caller passed in.
            UserCredential credential = null;
            try
            {
                string tokenPath = null;
                List<string> Scopes = new List<string>();
                FileDataStore dataStore = null;
                p_Result = false;
                Scopes.Add(DirectoryService.Scope.AdminDirectoryUser);
                Scopes.Add(DriveService.Scope.Drive);
                // Source and destination admins get separate folders, SRCAD and DSTAD under the
                // startup folder, with one subfolder per admin ID. A source and a destination
                // admin with the same address therefore keep separate tokens.
                if (p_IsSourceUser)
                {
                    // These fields are written before sign-in is tried, so they hold the new admin
                    // ID and path even if the authorization below throws.
                    m_SourceAdminID = p_AdminID;
                    m_srcAdminTokenPath = tokenPath = (Application.StartupPath + "\\SRCAD\\") + p_AdminID;
                }
                else
                {
                    m_DestinationAdminID = p_AdminID;
                    m_destAdminTokenPath = tokenPath = (Application.StartupPath + "\\DSTAD\\") + p_AdminID;
                }
                if (!Directory.Exists(tokenPath))
                    Directory.CreateDirectory(tokenPath);
                ClientSecrets _clientSecret = new ClientSecrets();
                _clientSecret.ClientId = StaticClass.ClientID;
                _clientSecret.ClientSecret = StaticClass.ClientSecret;
                // With true as the second argument, FileDataStore uses tokenPath as given instead
                // of placing it under the user's application data folder.
                dataStore = new FileDataStore(tokenPath, true);
                // Blocks until authorization finishes. A token already saved in dataStore under
                // p_AdminID is reused. Otherwise the broker starts a browser sign-in and then
                // saves the new token there.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(_clientSecret, Scopes,
                              p_AdminID, CancellationToken.None, dataStore).Result;
                p_Result = true;
                p_TokenPath = tokenPath;
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "GetauthToken", ex);
            }
            return credential;
        }
        /// <summary>
        /// This function will verify if passed string is valid Email Adrress or not
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        internal bool IsValidEmail(string email)
        {
            try
            {
                MailAddress addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Signs in an admin through OAuth, checks that the signed-in account matches the typed
        /// address, then tries domain-wide delegation with the service account certificate.
        /// p_IsSameUser tells whether the account matches and p_IsScopeAdded whether delegation worked.
        /// On a mismatch the method returns true with p_IsSameUser false and deletes the saved
        /// token, so the next sign-in prompts again.
        /// </summary>
        internal bool AuthenticateAdminUser(string p_Emailid, bool p_IsSourceUser, ref bool p_IsSameUser, ref bool p_IsScopeAdded)
        {
            bool bResult = false;
            string p_TokenPath = null;
            UserCredential credential = null;
            try
            {
                credential = GetauthToken(p_Emailid, p_IsSourceUser, ref bResult, ref p_TokenPath);
                // On a failed sign-in, both flags are set true, so the caller sees a plain false
                // result rather than a mismatch or missing delegation.
                if (credential == null || bResult == false)
                {
                    bResult = false;
                    p_IsSameUser = true;
                    p_IsScopeAdded = true;
                    return bResult;
                }
                if (credential != null)
                {
                    // Forces a refresh, which shows whether the saved refresh token is still
                    // accepted before the account is compared.
                    bool IsTokenvalid = credential.RefreshTokenAsync(CancellationToken.None).Result;
                    if (IsTokenvalid)
                    {
                        var service = new DriveService(new BaseClientService.Initializer
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = StaticClass.ApplicationName,
                        });
                        // The address compare ignores letter case, as Google's addresses do.
                        if (!string.Equals(p_Emailid, service.About.Get().Execute().User.EmailAddress, StringComparison.OrdinalIgnoreCase))
                        {
                            p_IsScopeAdded = true;
                            p_IsSameUser = false;
                            if (Directory.Exists(p_TokenPath))
                                Directory.Delete(p_TokenPath, true);
                            return true;
                        }
                        else
                        {
                            p_IsSameUser = true;
                            bResult = true;
                        }
                    }
                }
                // The delegated request for the root folder only serves as a probe: if it succeeds
                // the service account has domain-wide access for this user; if it throws,
                // p_IsScopeAdded becomes false and the OAuth result still counts as success.
                try
                {
                    // The service account key is kept as a base64 PKCS#12 blob and loaded as a
                    // certificate with its password.
                    byte[] certificate = Convert.FromBase64String(StaticClass.P12KeyString);

                    // MachineKeySet places the private key in the machine key store instead of the
                    // user profile, and Exportable lets the credential read the key to sign its
                    // token requests.
                    X509Certificate2 certificateToken = new X509Certificate2(certificate, StaticClass.P12Password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);

                    // Create a ServiceAccountCredential                
                    ServiceAccountCredential interCred = new ServiceAccountCredential(new ServiceAccountCredential.Initializer(StaticClass.SERVICE_CLIENT_ID)
                    {
                        User = p_Emailid,
                        Scopes = new[] {
                        Google.Apis.Drive.v2.DriveService.Scope.Drive,
                        Google.Apis.Drive.v2.DriveService.Scope.DriveMetadata,
                        Google.Apis.Drive.v2.DriveService.Scope.DriveAppdata,
                        Google.Apis.Drive.v2.DriveService.Scope.DriveFile,
                        }
                    }.FromCertificate(certificateToken));


                    var apiService2 = new Google.Apis.Drive.v2.DriveService(new BaseClientService.Initializer
                    {
                        HttpClientInitializer = interCred,
                        ApplicationName = "PrinoVex Google Drive Migrator",
                    });
                    // "root" is the Drive API alias for the user's top folder, so this needs no
                    // folder ID.
                    Google.Apis.Drive.v2.Data.File folder = apiService2.Files.Get("root").Execute();
                    p_IsScopeAdded = true;
                }
                catch (Exception ex)
                {
                    // The account comparison has already passed when this is reached, so only the
                    // delegation flag is cleared.
                    p_IsSameUser = true;
                    bResult = true;
                    p_IsScopeAdded = false;
                    StaticClass.ObjLogger.LogError(ClassName, "AuthenticateGoogleUser", ex);
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "AuthenticateGoogleUser", ex);
            }
            return bResult;
        }
        /// <summary>
        /// this function will Authenticate to the User Input
        /// </summary>
        /// <param name="p_userID"></param>
        /// <param name="p_SrcUserid"></param>
        /// <param name="p_IsSourceUser"></param>
        /// <returns></returns>
        internal bool AuthenticateUser(string p_userID, string p_SrcUserid, bool p_IsSourceUser, ref bool p_IsSameuserID)
        {
            // Works like AuthenticateAdminUser but for one user with Drive scopes only. It records
            // the user in m_UserDataTable, and call order matters: the destination call must come
            // after its source was added.
            bool bResult = false;
            string tokenPath = null;
            List<string> Scopes = new List<string>();
            DataRow dr = null;
            UserCredential credential = null;
            FileDataStore dataStore = null;
            try
            {
                // Per-user tokens live under SRC or DST, separate from the admin folders SRCAD and
                // DSTAD.
                if (p_IsSourceUser)
                    tokenPath = Application.StartupPath + "\\SRC\\" + p_userID;
                else
                    tokenPath = Application.StartupPath + "\\DST\\" + p_userID;
                if (!Directory.Exists(tokenPath))
                    Directory.CreateDirectory(tokenPath);
                Scopes.Add(DriveService.Scope.Drive);
                Scopes.Add(DriveService.Scope.DriveMetadata);
                Scopes.Add(DriveService.Scope.DriveAppdata);
                Scopes.Add(DriveService.Scope.DriveFile);

                ClientSecrets _clientSecret = new ClientSecrets();
                _clientSecret.ClientId = StaticClass.ClientID;
                _clientSecret.ClientSecret = StaticClass.ClientSecret;
                dataStore = new FileDataStore(tokenPath, true);

                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(_clientSecret, Scopes,
                 p_userID, CancellationToken.None, dataStore).Result;
                if (credential != null)
                {
                    bool IsTokenvalid = credential.RefreshTokenAsync(CancellationToken.None).Result;
                    if (IsTokenvalid)
                    {
                        var service = new DriveService(new BaseClientService.Initializer
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = StaticClass.ApplicationName,
                        });
                        // On a mismatch, the saved token folder is deleted and true is returned
                        // with p_IsSameuserID false, so the caller can ask for sign-in again. No
                        // row is added or changed.
                        if (!string.Equals(p_userID, service.About.Get().Execute().User.EmailAddress, StringComparison.OrdinalIgnoreCase))
                        {
                            p_IsSameuserID = false;
                            if (Directory.Exists(tokenPath))
                                Directory.Delete(tokenPath, true);
                            return true;
                        }
                        else
                        {
                            // bResult is set before the table update, so if the update throws, the
                            // catch logs it and true is still returned.
                            bResult = true;
                            if (p_IsSourceUser)
                            {
                                // A second successful source sign-in for the same ID makes
                                // Rows.Add throw a ConstraintException from the primary key. The
                                // exception is caught below and logged.
                                dr = m_UserDataTable.NewRow();
                                dr["SrcUserID"] = p_userID;
                                dr["SrcTokenPath"] = tokenPath;
                                m_UserDataTable.Rows.Add(dr);
                            }
                            else
                            {
                                // Needs the source row added by an earlier source call. If no row
                                // has p_SrcUserid, mydr is null, the next line throws and the
                                // exception is only logged.
                                DataRow mydr = m_UserDataTable.Rows.Find(p_SrcUserid);
                                mydr["DestUserID"] = p_userID;
                                mydr["DestTokenPath"] = tokenPath;
                                // The mailbox flag starts false for each pair that gets a
                                // destination.
                                mydr["MailboxComplete"] = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "AuthenticateGoogleUser", ex);
                // For an expired or revoked token the method deletes the token folder and calls
                // itself once per such failure to start a fresh sign-in, and returns the result of
                // that inner call.
                if (ex.InnerException != null && ex.InnerException.Message.Contains("Token has been expired or revoked"))
                {
                    try
                    {
                        Directory.Delete(tokenPath, true);
                        // Each retry deletes the stored token first, so the inner AuthorizeAsync
                        // has nothing cached and starts a fresh sign-in.
                        bResult = AuthenticateUser(p_userID, p_SrcUserid, p_IsSourceUser, ref p_IsSameuserID);
                    }
                    catch (Exception exp)
                    { }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Checks that p_userid exists in the domain, signing in as the admin whose ID and token
        /// folder GetauthToken stored for that side. Result is true only when the Directory API
        /// lookup succeeds. A failed lookup sets p_userExist false and returns false.
        /// </summary>
        internal bool AuthenticateUser(ref bool p_userExist, bool p_isSrcUser, string p_userid, string p_Srcuserid)
        {
            bool Result = false;
            try
            {
                DataRow datarow = null;
                string tokenPath = null;
                string p_AdminID = null;
                FileDataStore dataStore = null;
                UserCredential credential = null;
                List<string> Scopes = new List<string>();
                if (p_isSrcUser)
                {
                    // These values come from the last GetauthToken call for this side, so an admin
                    // must have signed in first.
                    tokenPath = m_srcAdminTokenPath;
                    p_AdminID = m_SourceAdminID;
                }
                else
                {
                    p_AdminID = m_DestinationAdminID;
                    tokenPath = m_destAdminTokenPath;
                }
                ClientSecrets _clientSecret = new ClientSecrets();
                _clientSecret.ClientId = StaticClass.ClientID;
                _clientSecret.ClientSecret = StaticClass.ClientSecret;
                dataStore = new FileDataStore(tokenPath, true);
                // The same scopes as in GetauthToken, so the token already saved in the admin's
                // folder can be reused without a new prompt.
                Scopes.Add(DirectoryService.Scope.AdminDirectoryUser);
                Scopes.Add(DriveService.Scope.Drive);
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(_clientSecret, Scopes,
                            p_AdminID, CancellationToken.None, dataStore).Result;
                DirectoryService service = new DirectoryService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = StaticClass.ApplicationName,
                });

                Result = true;
                Google.Apis.Admin.Directory.directory_v1.Data.User directoryUser;
                try
                {
                    // Users.Get accepts the user's primary address. Any failure here, such as an
                    // unknown user or a denied request, counts as the user not existing.
                    directoryUser = service.Users.Get(p_userid).Execute();
                    p_userExist = true;
                }
                catch (Exception ex)
                {
                    p_userExist = false;
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                // Failures before the lookup leave p_userExist unchanged and return false.
                StaticClass.ObjLogger.LogError(ClassName, "AuthenticateUser", ex);
            }
            return Result;
        }

        internal void UpdateDataTable(string p_UserId)
        {
            try
            {
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "UpdateDataTable", ex);
            }
        }
        /// <summary>
        /// This function will Resume migration
        /// </summary>
        internal void ResumeMigration()
        {
            try
            {
                // A separate short-lived worker does the waiting, so the calling UI thread is not
                // blocked while the current migration worker finishes.
                BackgroundWorker bg = new BackgroundWorker();
                bg.DoWork += new DoWorkEventHandler(f_BgResumeWorker_DoWork);
                bg.RunWorkerAsync();
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "ResumeMigration", exp);
            }
        }

        void f_BgResumeWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "ResumeMigration", exp);
            }
        }

        void f_BgResumeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "f_BgResumeWorker_RunWorkerCompleted", exp);
            }
        }

        void f_BgResumeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Polls every 100 ms until the previous run has finished, then builds a new worker
                // wired the same way StartMigration wires m_BgWorker.
                if (m_BgWorker.IsBusy)
                {
                    while (m_BgWorker.IsBusy)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                m_BgWorker = null;
                m_BgWorker = new BackgroundWorker();
                // On a fresh instance, removing the handlers has no effect. The removal only
                // matters when the same worker is reused, as in StartMigration.
                m_BgWorker.DoWork -= new DoWorkEventHandler(f_BgWorker_DoWork);
                m_BgWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(f_BgWorker_RunWorkerCompleted);
                m_BgWorker.DoWork += new DoWorkEventHandler(f_BgWorker_DoWork);
                m_BgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_BgWorker_RunWorkerCompleted);
                m_BgWorker.WorkerSupportsCancellation = true;
                m_BgWorker.RunWorkerAsync();
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "f_BgResumeWorker_DoWork", exp);
            }
        }
        /// <summary>
        /// This function will Start Migration
        /// </summary>
        internal void StartMigration()
        {
            try
            {
                // Removing each handler before adding it keeps exactly one copy attached, even
                // when StartMigration is called again on the same worker. Without the removal, a
                // second call would attach the handlers twice.
                m_BgWorker.DoWork -= new DoWorkEventHandler(f_BgWorker_DoWork);
                m_BgWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(f_BgWorker_RunWorkerCompleted);
                m_BgWorker.DoWork += new DoWorkEventHandler(f_BgWorker_DoWork);
                m_BgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_BgWorker_RunWorkerCompleted);
                m_BgWorker.WorkerSupportsCancellation = true;
                // If the worker is still busy, RunWorkerAsync throws an InvalidOperationException,
                // which is caught and logged. Nothing new is started.
                m_BgWorker.RunWorkerAsync();
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "StartMigration", exp);
            }
        }

        void f_BgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Both checks run in turn. When this first branch sets IsPause, the
                // export-complete branch below is skipped. For example, error code 3 with IsPause
                // false first sets IsPause true, then raises eveStopProcess and nothing else.
                if (StaticClass.IsPause || m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 1
                    || m_ObjManagerClass.m_ReaderManager.m_LastErrorCode==3)
                {
                    StaticClass.IsPause = true;
                    // e.Result is null here because f_BgWorker_DoWork never sets it. The
                    // eveStopProcess call has no null check, so with no subscriber it throws and
                    // the exception is logged.
                    eveStopProcess(e.Result);
                }
                // Example: IsPause and IsStop false with error code 2 clears the reader and writer
                // and raises eveExportComplete. If IsStop is set instead, neither branch runs
                // here, and the stop is reported by bgStopWorker_RunWorkerCompleted.
                if (!StaticClass.IsPause && !StaticClass.IsStop && (m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 0
                    || m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 2))
                {
                    m_ObjManagerClass.m_ReaderManager.m_iCdriveReader = null;
                    m_ObjManagerClass.m_WriterManager.m_ObjMailBoxWriter = null;
                    eveExportComplete();
                }
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "f_BgWorker_RunWorkerCompleted", exp);
            }
        }

        void f_BgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The table is chosen on each run, so a resume uses whichever sign-in mode is
                // current when it starts.
                if (StaticClass.AdminLogin)
                    m_ObjManagerClass.m_GoogleUserTable = m_DomainUserTable;
                else
                    m_ObjManagerClass.m_GoogleUserTable = m_UserDataTable;
                // The code that follows decides what to wait for from the pause and stop flags and
                // the reader's last error code after this call returns.
                m_ObjManagerClass.ReadGDriveData();

                if (StaticClass.IsPause || StaticClass.IsStop ||
                     m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 1
                     || m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 3)
                {
                    // On pause, stop or error code 1 or 3, the worker waits until the reader
                    // reports completion and the writer reports it has stopped, polling every 200
                    // ms. A stop request ends the wait early.
                    while (!m_ObjManagerClass.m_ReaderManager.m_IsCompleted ||
                        !m_ObjManagerClass.m_WriterManager.m_IsStopped)
                    {
                        if (StaticClass.IsStop)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(200);
                    }
                }
                if (!StaticClass.IsPause && !StaticClass.IsStop && (m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 0
                    || m_ObjManagerClass.m_ReaderManager.m_LastErrorCode == 2))
                {
                    // On a normal finish, the worker polls once a second until CheckChunkCounter
                    // returns true, so the completion handler runs only after that point.
                    while (!m_ObjManagerClass.CheckChunkCounter())
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "f_BgWorker_DoWork", exp);
            }
        }
        /// <summary>
        /// Stop Processing
        /// </summary>
        internal void StopProcess(bool p_Flag)
        {
            try
            {
                // A worker of its own runs Stopprocess, so the caller returns at once while the
                // migration worker winds down.
                BackgroundWorker bgWorker = new BackgroundWorker();
                bgWorker.DoWork += new DoWorkEventHandler(bgStopWorker_DoWork);
                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgStopWorker_RunWorkerCompleted);
                bgWorker.RunWorkerAsync(p_Flag);

            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "StopProcess", exp);
            }
        }

        private void bgStopWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The stop notice is raised only if StaticClass.IsStop is set when this handler
                // runs. After raising it, the reader and writer are cleared, as on a normal
                // finish.
                if (StaticClass.IsStop)
                {
                    eveStopProcess(e.Result);
                    m_ObjManagerClass.m_ReaderManager.m_iCdriveReader = null;
                    m_ObjManagerClass.m_WriterManager.m_ObjMailBoxWriter = null;
                }
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "bgStopWorker_RunWorkerCompleted", exp);
            }
        }

        void bgStopWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_ObjManagerClass.Stopprocess();
            }
            catch (System.Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "bgStopWorker_DoWork", exp);
            }
        }

        /// <summary>
        /// Builds a service account credential from the JSON key in StaticClass.JSON_KEY, scoped to
        /// the four Drive scopes, and reads the About resource for that account. Failures are
        /// logged.
        /// </summary>
        internal bool ServiceAccountAuth(string p_SrcAdminId)
        {
            bool bReturns = false;
            try
            {
                GoogleCredential credential;
                var scopes = new[] { Google.Apis.Drive.v2.DriveService.Scope.Drive, Google.Apis.Drive.v2.DriveService.Scope.DriveAppdata, Google.Apis.Drive.v2.DriveService.Scope.DriveFile, Google.Apis.Drive.v2.DriveService.Scope.DriveMetadata };
                // The key text is turned into ASCII bytes, so GoogleCredential.FromStream can read
                // it as if it came from a file.
                using (Stream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(StaticClass.JSON_KEY)))
                {
                    credential = GoogleCredential.FromStream(stream).CreateScoped(scopes);
                }

                credential.CreateScoped(scopes);
                BaseClientService.Initializer initializer = new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = "My Application",
                    // GZipEnabled flag to Allow/Disallow media downloading                
                    GZipEnabled = true,
                };


                var driveService = new DriveService(initializer);

                AboutResource.GetRequest request = driveService.About.Get();
                About about = request.Execute();

                string Emailid = about.User.EmailAddress;
                #region check user
                if (p_SrcAdminId != driveService.About.Get().Execute().User.EmailAddress)
                {
                }
                #endregion
                driveService = new DriveService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = "PrinoVex Google Drive Migrator",
                });
            }
            catch (Exception exp)
            {
                StaticClass.ObjLogger.LogError(ClassName, "ServiceAccountAuth", exp);
            }
            return bReturns;
        }

        /// <summary>
        /// Writes the migration report, and a failure report if ManagerClass recorded failures, as
        /// CSV files in p_ReportPath. Both files share one timestamp, so their names pair up.
        /// </summary>
        internal void SaveReport(string p_ReportPath)
        {
            FileStream objFilestream = null;
            StreamWriter objStreamWriter = null;
            try
            {
                string filepath = p_ReportPath;
                // Hyphens take the place of colons in the time, because colons are not allowed in
                // Windows file names.
                string reportDate = System.DateTime.Now.ToString("dd-MM-yyyy HH-mm-ss");
                filepath = p_ReportPath + "\\" + m_MigrationReport + "-" + reportDate + ".csv";
                // FileMode.Create replaces any file of the same name, though the seconds in the
                // timestamp normally make each name new.
                objFilestream = new FileStream(filepath, FileMode.Create, FileAccess.Write);
                objStreamWriter = new StreamWriter(objFilestream);
                objStreamWriter.WriteLine("Source ID, Destination ID, Count, Status");
            #region "Migration"
            foreach (DataRow dr in m_MigrationDT.Rows)
            {
                // A row that fails to write is logged and skipped, so the rest of the report is
                // still written.
                try
                {
                    StringBuilder objStrBuild = new StringBuilder();
                    objStrBuild.Append(dr[0] + ","
                      + dr[1] + "," + dr[2] + "," + dr[3]);
                    objStreamWriter.WriteLine(objStrBuild);
                }
                catch (Exception ex)
                {
                    StaticClass.ObjLogger.LogError(ClassName, "SaveReport :: foreach 1 ", ex);
                }
            }
            // If a row write or the loop throws before this point, the finally below closes the
            // file.
            objStreamWriter.Close();
            objStreamWriter = null;
            objFilestream.Close();
            objFilestream = null;

            // The failure file is created only when m_ReportTable has rows. Otherwise only the
            // migration report exists.
            if (m_ObjManagerClass.m_ReportTable.Rows.Count > 0)
            {
                filepath = null;
                filepath = p_ReportPath + "\\" + m_FailureReport + "-" + reportDate + ".csv";

                objFilestream = new FileStream(filepath, FileMode.Create, FileAccess.Write);
                objStreamWriter = new StreamWriter(objFilestream);
                // The two-column header matches the fields written below, which are columns 1 and
                // 2 of m_ReportTable. Column 0 is not written.
                objStreamWriter.WriteLine("Source ID, File Path");
                foreach (DataRow dr in m_ObjManagerClass.m_ReportTable.Rows)
                {
                    try
                    {
                        StringBuilder objStrBuild = new StringBuilder();
                        objStrBuild.Append(dr[1] + "," + dr[2]);

                        objStreamWriter.WriteLine(objStrBuild);
                    }
                    catch (Exception ex)
                    {
                        StaticClass.ObjLogger.LogError(ClassName, "SaveReport :: foreach 2 ", ex);
                    }
                }

                objStreamWriter.Close();
                objStreamWriter = null;
                objFilestream.Close();
                objFilestream = null;
            }
            #endregion
            }
            catch (System.Exception exp)
            {
                        StaticClass.ObjLogger.LogError(ClassName, "SaveReport", exp);
            }
            finally
            {
                if (objFilestream != null)
                    objFilestream.Close();
            }
        }
        #endregion
    }
}
