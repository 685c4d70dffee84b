/*
 * Each value exists once per process. A field set in one screen is therefore seen straight away by
 * the presenter, the managers and every other piece of code that reads it.
 */
using System;
using System.Configuration;

namespace ValbeRia
{
    /// <summary>
    /// Values shared by the form, the presenter and the managers: the migration flags and
    /// settings chosen in the wizard, the logger, and the Google client and service account
    /// values, which are read from the program's appSettings.
    /// </summary>
    internal static class StaticClass
    {
        /// <summary>
        /// Created when the class is first used, so every caller logs through this one instance to
        /// ErrorWarning.log.
        /// </summary>
        internal static Logger.ExceptionLogger ObjLogger = new Logger.ExceptionLogger("ErrorWarning.log");

        internal static string CompanyName = "PrinoVex";
        internal static string ProductName = "Google Drive Migrator";

        #region Flags

        internal static bool AdminLogin;
        internal static bool IsPause;
        internal static bool IsStop;
        internal static bool IsResume;
        /// <summary>
        /// Starts as true, while every other flag starts as false until code sets it.
        /// </summary>
        internal static bool DEMOVERSION = true;

        #endregion

        #region Migration settings

        internal static bool DateFilter;
        /// <summary>
        /// FromDT and ToDT start as DateTime.MinValue, the default value of DateTime.
        /// </summary>
        internal static DateTime FromDT;
        internal static DateTime ToDT;
        internal static bool DeletedFiles;
        internal static bool FolderHierarchy;
        internal static bool Permissions;
        internal static bool SharedFiles;

        #endregion

        #region Google client and service account

        /// <summary>
        /// These are read once, during type initialization. Edits to the configuration file after
        /// that are not picked up, and a missing key leaves its field null.
        /// </summary>
        internal static string ClientID = ConfigurationManager.AppSettings["ClientID"];
        internal static string ClientSecret = ConfigurationManager.AppSettings["ClientSecret"];
        internal static string ApplicationName = ConfigurationManager.AppSettings["ApplicationName"];
        internal static string GoogleDevAppName = ConfigurationManager.AppSettings["GoogleDevAppName"];
        internal static string SERVICE_ACCOUNT_ID = ConfigurationManager.AppSettings["SERVICE_ACCOUNT_ID"];
        internal static string SERVICE_CLIENT_ID = ConfigurationManager.AppSettings["SERVICE_CLIENT_ID"];
        internal static string P12KeyString = ConfigurationManager.AppSettings["P12KeyString"];
        internal static string P12Password = ConfigurationManager.AppSettings["P12Password"];
        internal static string JSON_KEY = ConfigurationManager.AppSettings["JSON_KEY"];

        #endregion
    }
}
