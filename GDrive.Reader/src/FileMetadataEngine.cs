using Logger;
using System.Net.Http;
using Google.Apis.Drive.v2;
using System.Data.SqlClient;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Auth.OAuth2;
using System.Security.Cryptography;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Requests;

using System.Net.Sockets;

namespace GDrive.Reader
{
    internal partial class FileMetadataEngine
    {
        #region Private_LocalVariables

        private string ClassName = "FileMetadataEngine";

        /// <summary>
        /// Defaults to false, so the engine treats the account as a normal user unless this is set.
        /// </summary>
        internal bool m_IsAdminAccount = false;

        /// <summary>
        /// Defaults to false, so permissions are not read unless requested.
        /// </summary>
        internal bool m_ReadPermissions = false;

        internal bool m_ReadMetaData = false;

        /// <summary>
        /// This is to store UserID of the Google Account for which user has logged in
        /// This is to store UserID of the Google Account for which user is doing 
        /// Admin Flow
        /// </summary>
        internal string m_UserID = null;
        #endregion

        /// <summary>
        /// Does no setup, so every flag starts false and m_UserID starts null until the caller sets
        /// them.
        /// </summary>
        internal FileMetadataEngine()
        {
        }
    }
}
