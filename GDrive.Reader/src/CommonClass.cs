using Logger;

namespace GDrive.Reader
{
    /// <summary>
    /// Values shared by the reader's classes: the logger, the connection flag, the Google client
    /// values used when the creation parameters bring none, and the key the host must pass.
    /// </summary>
    class CommonClass
    {
        /// <summary>
        /// The host passes this key when it creates the reader; GoogleDriveReader refuses any
        /// other.
        /// </summary>
        internal static string ReaderKey = "READER-KEY-PLACEHOLDER";
        internal static ExceptionLogger ObjLogger = new ExceptionLogger("ErrorWarning.log");

        internal static string ClientID = "YOUR_CLIENT_ID";
        internal static string ClientSecret = "YOUR_CLIENT_SECRET";
        internal static string ApplicationName = "PrinoVex Google Drive Migration";
        public static bool IsConnected { get; set; }
    }
}
