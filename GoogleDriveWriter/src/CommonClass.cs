/*
 * Holds the Drive writer's settings as static members: service-account credentials in JSON and P12
 * form, OAuth client values for an interactive sign-in, the upload address from the application
 * config, a shared error logger, a connection flag and a set of error codes. Static fields get
 * their values when the class is first used.
 */
using System;
using System.Net.Mail;
using Logger;


using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Util;
using Google.Apis.Requests;
using Google.Apis.Auth;
using Google.Apis.Services;
using System.Security.Cryptography.X509Certificates;
using Google.Apis.Auth.OAuth2.Responses;
using System.Security.Cryptography;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;
using System.Net.Http.Headers;
namespace GoogleDriveWriter
{
    class CommonClass
    {
        internal string WRITER_KEY = "";
        /// <summary>
        /// Built during type initialization; if its constructor throws, every later access to any
        /// CommonClass static fails with TypeInitializationException.
        /// </summary>
        internal static Logger.ExceptionLogger ObjLogger = new Logger.ExceptionLogger("ErrorWarning.log");

        /// <summary>
        /// The concatenated pieces form one JSON object with the fields of a service-account key
        /// file.
        /// </summary>
        internal static String JSON_KEY = "{\"type\": \"service_account\"," +
                            "\"project_id\": \"YOUR_PROJECT_ID\"," +

                                "\"private_key_id\": \"YOUR_PRIVATE_KEY_ID\"," +
                                "\"private_key\": \"YOUR_PRIVATE_KEY\"," +

                                "\"client_email\": \"YOUR_SERVICE_ACCOUNT_EMAIL\"," +
                                "\"client_id\": \"YOUR_SERVICE_CLIENT_ID\"," +
                                "\"auth_uri\": \"https://accounts.google.com/o/oauth2/auth\"," +
                                "\"token_uri\": \"https://accounts.google.com/o/oauth2/token\"," +
                                "\"auth_provider_x509_cert_url\": \"https://www.googleapis.com/oauth2/v1/certs\"," +
                                "\"client_x509_cert_url\": \"YOUR_CLIENT_X509_CERT_URL\"}";

        internal static string P12KeyString = "YOUR_P12_KEY_BASE64";

        internal static string P12Password = "notasecret";
        internal static string SERVICE_ACCOUNT_ID = "YOUR_SERVICE_ACCOUNT_EMAIL";
        internal static string SERVICE_ACCOUNT_KEY = "YOUR_PRIVATE_KEY_ID";
        internal static string SERVICE_CLIENT_ID = "YOUR_SERVICE_CLIENT_ID";
        internal static string GoogleDevAppName = "PrinoVex Google Drive Migration";

        internal static string ClientID = "YOUR_CLIENT_ID";
        internal static string ClientSecret = "YOUR_CLIENT_SECRET";
        internal static string ApplicationName = "PrinoVex Google Drive Migration";
        internal static string RedirectURI = "urn:ietf:wg:oauth:2.0:oob";
        /// <summary>
        /// Read once at type initialization and null when the key is missing from the config, so
        /// config edits made after that are not seen.
        /// </summary>
        internal static string DriveUploadURL = System.Configuration.ConfigurationManager.AppSettings["DriveUploadURL"];
        public static bool IsConnected { get; set; }
        /// <summary>
        /// The values are explicit, so each code keeps its number if it is stored or compared as an
        /// integer.
        /// </summary>
        public enum LastErrorCode : int
        {
            Other = 0,
            NetworkNotAvaliable = 1,
            DownloadCompleted = 2,
            NetConnectionDisconnected = 3,
            LoginFailed = 4,
            DownloadingStopExplicitly = 5
        }
    }
}
