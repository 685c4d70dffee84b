/*
 * Serializable parameter and result types passed between the host and a reader. They carry the
 * creation values, the scan and download options with their filters, demo limits and
 * service-account details, and the notice raised when a mailbox is read to its end. DownloadParams
 * extends ScanParams, and ScanParams holds its filter through GetParams and FilterOption. The two
 * enums and ClsStopProcessParams are not marked Serializable.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Parameters a reader is created with.
    /// </summary>
    [Serializable]
    public class CreateParam
    {
        /// <summary>
        /// Whether the reader is created in demo mode.
        /// </summary>
        public bool m_IsDemoVersion;
        public string UserName;
        /// <summary>
        /// Path of a saved reader state to load.
        /// </summary>
        public string m_strDeSerialiseFilePath;
    }

    /// <summary>
    /// Creation parameters for a cloud source: client key and secret, domain, token path and
    /// whether impersonation is used.
    /// </summary>
    [Serializable]
    public class CreateCloudParams : CreateParam
    {
        public string ConsumerKey;
        public string ConsumerSecretKey;
        public string Domain;
        public string TokenPath;
        public bool UseImpersonation;
    }

    public enum Mode
    {
        DWNLD
    }

    public enum ScanType
    {
    }

    [Serializable]
    public class ItemDownloadlimit
    {
        /// <summary>
        /// Most documents a demo reading raises.
        /// </summary>
        public int Docdemolimit;
    }

    /// <summary>
    /// Item filter; the date range applies only when both ends are set (not DateTime.MinValue).
    /// </summary>
    [Serializable]
    public class FilterOption
    {
        /// <summary>
        /// When true, deleted items are left out.
        /// </summary>
        public bool bExcludeDelItem;
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
    }

    [Serializable]
    public class GetParams
    {
        public FilterOption ObjectFilter;
    }

    /// <summary>
    /// Service account details for the admin (impersonation) flow.
    /// </summary>
    [Serializable]
    public class POCParam
    {
        /// <summary>
        /// Key bytes and password for the service account used by the admin flow.
        /// </summary>
        public string ServiceAccountEmail;
        public byte[] ServiceAccountP12Key;
        public string ServiceAccountP12Pass;
        public string GoogleDeveloperAppName;
    }

    [Serializable]
    public class ScanParams
    {
        public ItemDownloadlimit demolimit;
        public GetParams m_objGetParams;
        public bool m_blIsDemoVersion;
        /// <summary>
        /// When false, folders are not kept and items land in one folder.
        /// </summary>
        public bool m_bMaintainFolderHierarchy;
        public List<string> IncludeFileTypes;
        public List<string> ExcludeFileTypes;
    }

    [Serializable]
    public class DownloadParams : ScanParams
    {
        public string Domain;
        public bool IsIncludeFolders;
        public List<string> IncludeFolderList;
        public Mode m_objMode;
        public ScanType m_objScanType;
        public bool ReadMetaData;
        public bool ReadPermissions;
        public bool ReadSharedFolder;
        public bool IncrementalReading;
        /// <summary>
        /// Table of items already migrated, consulted by incremental reading.
        /// </summary>
        public DataTable MigratedItemsTable;
        public POCParam POCParamObject;
        public long StartOffset;
        public long EndOffset;
    }

    /// <summary>
    /// Raised by a reader when a mailbox has been read to its end.
    /// </summary>
    [Serializable]
    public class ClsMailboxCompletion
    {
        /// <summary>
        /// Both identify the mailbox that was completed.
        /// </summary>
        public string UserName;
        public string Source;
    }

    public class ClsStopProcessParams
    {
    }
}
