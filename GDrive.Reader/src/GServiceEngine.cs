/*
 * Keeps Google Drive credentials per user in a keyed in-memory table and builds DriveService
 * clients from them. AuthenticateGoogleUser (OAuth with tokens saved in a folder) or
 * AuthenticateServiceAccount (P12 certificate impersonating a user) must run first for a user id,
 * because each adds the row that GetGoogleDriveService and GetDriveServiceFromServiceAccount later
 * look up and cast. Every table read and write happens under one lock object. The two getters
 * probe DNS first and set CommonClass.IsConnected to false when it fails. They retry
 * AggregateException failures up to ten times, five seconds apart.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Net;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Util.Store;
using Google.Apis.Services;
using System.Security.Cryptography.X509Certificates;
using System.Data;
#endregion

namespace GDrive.Reader
{
    internal class GServiceEngine
    {

        /// <summary>
        /// Keyed by UserId. Column 2 holds either a UserCredential (OAuth path) or a
        /// ServiceAccountCredential (service-account path), and each getter casts it back to the
        /// type it expects.
        /// </summary>
        internal DataTable m_UserCredentialTable = new DataTable();

        /// <summary>
        /// Application name only for clients built by GetDriveServiceFromServiceAccount. The OAuth
        /// paths use CommonClass.ApplicationName, and AuthenticateServiceAccount takes its own name
        /// as an argument.
        /// </summary>
        internal string m_AppName = null;


        #region variable
        /// <summary>
        /// Source tag passed with every log entry from this class.
        /// </summary>
        private string ClassName = "GServiceEngine";
        /// <summary>
        /// Serialises access to m_UserCredentialTable; every Find and Add in this class runs inside
        /// it.
        /// </summary>
        private object m_LockObject = new object();
        #endregion

        #region constructor
        /// The constructor to GServiceEngine
        internal GServiceEngine()
        {
            m_UserCredentialTable.Columns.Add("UserId", typeof(string));
            m_UserCredentialTable.Columns.Add("TokenPath", typeof(string));
            m_UserCredentialTable.Columns.Add("UserCredential", typeof(Object));
            // The primary key on UserId is what lets Rows.Find look a user up, and it rejects a
            // second row for the same id.
            m_UserCredentialTable.PrimaryKey = new DataColumn[] { m_UserCredentialTable.Columns[0] };
        }
        #endregion

        /// <summary>
        /// This method Authenticates the Service Account.
        /// </summary>
        /// <param name="p_UserId">Service Acoount UserId</param>
        /// <param name="p_DriveService">Drive Services</param>
        internal void GetDriveServiceFromServiceAccount(string p_UserId, ref DriveService p_DriveService, int Counter)
        {
            // Counter counts retries. Starting from 0, a call made with 10 that fails again raises
            // it to 11 and stops, so there are at most eleven attempts and fifty seconds of sleep.
            try
            {
                // With no connectivity the method returns at once, and p_DriveService keeps
                // whatever the caller passed in.
                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return;
                }
                lock (m_LockObject)
                {
                    // If no row exists, Find returns null and indexing it throws; if the row holds
                    // a UserCredential, the cast throws. Both end in the general catch with
                    // p_DriveService unchanged.
                    p_DriveService = new DriveService(new BaseClientService.Initializer()
                    {
                        ApplicationName = m_AppName,
                        HttpClientInitializer = ((ServiceAccountCredential)m_UserCredentialTable.Rows.Find(p_UserId)[2])
                    });
                }
            }
            catch (AggregateException exception)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetDriveServiceFromServiceAccount::AggregateException=> ", exception);
                // Connectivity is checked again before retrying, so a lost network ends the loop
                // instead of sleeping through it.
                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return;
                }
                Counter++;
                if (Counter > 10)
                {
                    return;
                }
                // After a five-second pause the method calls itself through the same ref argument,
                // so a success on a later attempt still reaches the caller.
                Thread.Sleep(new TimeSpan(0, 0, 5));
                GetDriveServiceFromServiceAccount(p_UserId, ref p_DriveService, Counter);
            }
            catch (Exception p_Exception)
            {
                // Any other exception is logged and not retried.
                CommonClass.ObjLogger.LogError(this.ClassName, " GetDriveServiceFromServiceAccount ", p_Exception);
            }
        }

        /// <summary>
        /// This method Authenticates the User Account.
        /// </summary>
        /// <param name="p_GDriveService">Drive Services</param>
        internal void GetGoogleDriveService(string p_Userid, ref DriveService p_GDriveService, int counter)
        {
            UserCredential UserCred;
            Boolean Status;
            try
            {
                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return;
                }
                // Holding the lock through the blocking refresh serialises token refreshes and
                // table access across all users.
                lock (m_LockObject)
                {
                    // The cast needs a UserCredential row, which only AuthenticateGoogleUser adds.
                    UserCred = (UserCredential)m_UserCredentialTable.Rows.Find(p_Userid)[2];
                    // Blocking on Result wraps token refresh failures in AggregateException, which
                    // is what sends them to the retry path below. A refused refresh builds no
                    // client, so the caller sees the ref argument unchanged.
                    Status = UserCred.RefreshTokenAsync(CancellationToken.None).Result;
                    if (!Status)
                        return;
                    p_GDriveService = new DriveService
                    (   new BaseClientService.Initializer()
                        {
                            HttpClientInitializer = UserCred,
                            ApplicationName = CommonClass.ApplicationName
                        }
                    );
                }
            }
            catch (AggregateException Aex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "GetGoogleDriveService::AggregateException=> ", Aex);
                if (!InternetConnectionCheck())
                {
                    CommonClass.IsConnected = false;
                    return;
                }
                // Same budget as the service-account getter: at most ten retries after the first
                // attempt, five seconds apart.
                counter++;
                if (counter > 10)
                {
                    return;
                }
                Thread.Sleep(new TimeSpan(0, 0, 5));
                GetGoogleDriveService(p_Userid, ref p_GDriveService, counter);
            }
            catch (Exception P_Exception)
            {
                CommonClass.ObjLogger.LogError(this.ClassName, "GetGoogleDriveService", P_Exception);
            }
        }
        /// <summary>
        /// This method authenticates the user through OAuth2.0.
        /// </summary>
        /// <param name="p_userID">User email Id</param>
        /// <param name="p_TokenPath">Path of the server.</param>
        /// <param name="p_ClientID">Client ID provided by the Google service account</param>
        /// <param name="p_ClientSecret">Client secret key for Authentication</param>
        /// <returns>Returns the boolean deciding the Authentication is successfull.</returns>
        internal Boolean AuthenticateGoogleUser
            (string p_userID, string p_TokenPath, string p_ClientID, string p_ClientSecret)
        {
            // Stays false unless the token refresh succeeds; an exception is logged and also
            // yields false.
            Boolean l_status = false;
            List<string> _listofServices = new List<string>();
            UserCredential _credential = null;
            FileDataStore _datastore = null;
            DataRow _row = null;
            DriveService _UserService = null;
            try
            {
                // The token folder is created if missing so the data store can write the user's
                // token file into it.
                if (!Directory.Exists(p_TokenPath))
                    Directory.CreateDirectory(p_TokenPath);
                // These are the same four Drive scopes that AuthenticateServiceAccount requests.
                _listofServices.Add(DriveService.Scope.Drive);
                _listofServices.Add(DriveService.Scope.DriveMetadata);
                _listofServices.Add(DriveService.Scope.DriveAppdata);
                _listofServices.Add(DriveService.Scope.DriveFile);
                ClientSecrets _cs = new ClientSecrets();
                // Both arguments must be non-null to be used. If either is null, the pair from
                // CommonClass replaces both.
                if (p_ClientID != null && p_ClientSecret != null)
                {
                    _cs.ClientId = p_ClientID;
                    _cs.ClientSecret = p_ClientSecret;
                }
                else
                {
                    _cs.ClientId = CommonClass.ClientID;
                    _cs.ClientSecret = CommonClass.ClientSecret;
                }
                // The true flag makes p_TokenPath a full path rather than one relative to the
                // user's application-data folder.
                _datastore = new FileDataStore(p_TokenPath, true);
                // Blocks until the library either loads a token stored for p_userID or completes
                // the interactive consent flow, saving the result in the data store.
                _credential = GoogleWebAuthorizationBroker.AuthorizeAsync
                    (_cs, _listofServices, p_userID, CancellationToken.None, _datastore).Result;
                if (_credential != null)
                {
                    // Refreshing up front proves the refresh token still works before the
                    // credential is cached.
                    if (_credential.RefreshTokenAsync(CancellationToken.None).Result)
                    {
                        l_status = true;
                        _UserService = new DriveService(
                            new BaseClientService.Initializer()
                            {
                                HttpClientInitializer = _credential,
                                ApplicationName = CommonClass.ApplicationName
                            }
                            );
                        // The lock covers the whole if statement. If a row already exists for the
                        // id, it is kept with its first credential and token path, and the method
                        // still returns true.
                        lock (m_LockObject)
                        if (this.m_UserCredentialTable.Rows.Find(p_userID) == null)
                        {
                            _row = this.m_UserCredentialTable.NewRow();
                            _row["UserId"] = p_userID;
                            _row["TokenPath"] = p_TokenPath;
                            _row["UserCredential"] = _credential;
                            this.m_UserCredentialTable.Rows.Add(_row);
                        }
                    }
                }
            }
            catch (Exception P_Exception)
            {
                CommonClass.ObjLogger.LogError(this.ClassName, "AuthenticateGoogleUser", P_Exception);
            }
            return l_status;
        }

        /// <summary>
        /// This method authenticates the user through Service account.
        /// </summary>
        /// <param name="p_ServiceAccountEmail">Services Email, Project Account Email</param>
        /// <param name="p_UserID">Users Email</param>
        /// <param name="p_AppName"> Application Name, it should be a name of the application created in the Project Account. </param>
        /// <param name="p_P12Password">P12 Key password string</param>
        /// <param name="p_p12Key">P12 key as byte array</param>
        /// <returns>DriveService associated with the user.</returns>
        internal DriveService AuthenticateServiceAccount
            (string p_ServiceAccountEmail, string p_UserID, string p_AppName, string p_P12Password, Byte[] p_p12Key)
        {
            DriveService l_DriveService = null;
            List<string> _listofServices = new List<string>();
            try
            {
                _listofServices.Add(DriveService.Scope.Drive);
                _listofServices.Add(DriveService.Scope.DriveMetadata);
                _listofServices.Add(DriveService.Scope.DriveAppdata);
                _listofServices.Add(DriveService.Scope.DriveFile);
                // Loads the P12 bytes with the password. MachineKeySet puts the private key in the
                // machine key store rather than the user profile.
                X509Certificate2 _X509Key = new X509Certificate2(
                    p_p12Key,
                    p_P12Password,
                    X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet);
                ServiceAccountCredential _serviceAccountCredential = null;
                try
                {
                    // User sets the account to impersonate, so Drive calls act as p_UserID rather
                    // than as the service account.
                    _serviceAccountCredential = new ServiceAccountCredential(
                        new ServiceAccountCredential.Initializer(p_ServiceAccountEmail)
                        {
                            User = p_UserID,
                            Scopes = _listofServices
                        }.FromCertificate(_X509Key));
                }
                catch (Exception p_Exception)
                {
                    // On failure the credential stays null and execution continues to the access
                    // test below.
                    l_DriveService = null;
                    CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", p_Exception);
                }


                try
                {
                    // Create the service, user our service account credentials.
                    l_DriveService = new DriveService(new BaseClientService.Initializer()
                    {
                        ApplicationName = p_AppName,
                        HttpClientInitializer = _serviceAccountCredential
                    });
                    // Now test to see if the service-account has access to GDrive. Get GDrive root folder details.
                    l_DriveService.Files.Get("root").Execute();
                }
                catch (Exception p_Exception)
                {
                    // Any failure of the root lookup makes the method return null, and no table
                    // row is added.
                    CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", p_Exception);
                    l_DriveService = null;
                }
                // A row is added only for a working client and only for a new id. An existing row
                // keeps its earlier credential, though the freshly built client is still returned.
                lock (m_LockObject)
                if (this.m_UserCredentialTable.Rows.Find(p_UserID) == null)
                {
                    if (l_DriveService != null)
                    {
                        DataRow _row = this.m_UserCredentialTable.NewRow();
                        _row[0] = p_UserID;
                        // Service-account rows have no token folder.
                        _row[1] = null;
                        _row[2] = _serviceAccountCredential;
                        this.m_UserCredentialTable.Rows.Add(_row);
                    }
                }
            }
            catch (Exception p_Exception)
            {
                CommonClass.ObjLogger.LogError(ClassName, " AuthenticateServiceAccount ", p_Exception);
            }
            return l_DriveService;
        }


        /// <summary>
        /// This method would check if the machine is connected to internet.
        /// </summary>
        /// Return status if its connected to the Internet.
        /// <returns>Status =>true-connected, false-not connected.</returns>
        private bool CheckInternet()
        {
            // Makes three DNS attempts with a ten-second sleep after each failure, so it gives up
            // after about thirty seconds.
            bool status = false;
            try
            {
                int i = 0;

                while (i < 3)
                {
                    try
                    {
                        Dns.GetHostEntry("www.google.com");
                        status = true;
                        break;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(10000);
                        i++;
                    }
                }
            }
            catch (Exception p_Exception)
            {
                CommonClass.ObjLogger.LogError(ClassName, "checkInternet", p_Exception);
            }

            return status;
        }

        /// <summary>
        /// Checks for Internet connection availability.
        /// </summary>
        /// <returns>Whether Internet connection is available or not.</returns>
        internal bool InternetConnectionCheck()
        {
            try
            {
                // During a full outage this lookup and the three in CheckInternet all fail, so
                // false comes back after about thirty seconds of sleeping.
                Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception exc)
            {
                CommonClass.ObjLogger.LogError(ClassName, "InternetConnectionCheck", exc);
                // The slower retry decides once the first lookup fails.
                return CheckInternet();
            }
        }
    }

}
