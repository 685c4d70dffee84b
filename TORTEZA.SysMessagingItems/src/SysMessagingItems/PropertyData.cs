/*
 * Carries a drive file's or folder's metadata as plain public fields, reached through Folder and
 * DocumentItem. Nested classes hold permissions, parent references, custom properties, image
 * metadata, labels and users. There is no behaviour here, only the shape of the data. Every class
 * in the graph is marked Serializable, so binary serialization of a Folder or DocumentItem reaches
 * the whole tree. A field added with a type that is not serializable would make that serialization
 * fail.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// The metadata of a drive file or folder, carried from the reader to the writer.
    /// </summary>
    [Serializable]
    public class PropertyData
    {
        public string Id;
        public string Title;
        public string MimeType;
        public string AlternateLink;
        /// <summary>
        /// Nullable flags separate "not reported" (null) from an explicit false, so readers must
        /// handle all three states, for example by testing AppDataContents == true rather than
        /// casting to bool.
        /// </summary>
        public bool? AppDataContents;
        public bool? CanComment;
        public bool? CanReadRevisions;
        public bool? Copyable;
        public string DefaultOpenWithLink;
        public string Description;
        public string DownloadUrl;
        public bool? Editable;
        public string EmbedLink;
        public string ETag;
        public bool? ExplicitlyTrashed;
        /// <summary>
        /// Nothing here creates the dictionaries, so ExportLinks and OpenWithLinks stay null until
        /// something fills them, and code that reads them must allow for null.
        /// </summary>
        public Dictionary<string, string> ExportLinks;
        public string FileExtension;
        public string FolderColorRgb;
        public string FullFileExtension;
        public string HeadRevisionId;
        public string IconLink;
        public ImageProperties ImageMediaMetadata;
        public bool? IsAppAuthorized;
        public string Kind;
        public FileLabels Labels;
        /// <summary>The last modifying user's email address.</summary>
        public string LastModifyingUser;
        public string LastModifyingUserDisplayName;
        public bool? LastmodifiedAuthenticateduser;
        public string LastModifiedPermissionID;
        /// <summary>
        /// Each date comes as a pair: a parsed nullable DateTime and a string whose name ends in
        /// Raw. They are independent fields, and nothing here keeps them in step.
        /// </summary>
        public DateTime? LastViewedByMeDate;
        public string LastViewedByMeDateRaw;
        public DateTime? MarkedViewedByMeDate;
        public string MarkedViewedByMeDateRaw;
        public string Md5Checksum;
        public DateTime? ModifiedByMeDate;
        public string ModifiedByMeDateRaw;
        public DateTime? ModifiedDate;
        public string ModifiedDateRaw;
        public Dictionary<string, string> OpenWithLinks;
        public string OriginalFilename;
        public bool? OwnedByMe;
        /// <summary>
        /// OwnerNames and Owners are separate lists, and nothing here ties an index in one to the
        /// same index in the other.
        /// </summary>
        public List<string> OwnerNames;
        /// <summary>The owners' email addresses.</summary>
        public List<string> Owners;
        public List<ParentReference> Parents;
        public List<Permission> Permissions;
        /// <summary>
        /// A single entry, kept apart from the Permissions list.
        /// </summary>
        public Permission UserPermission;
        public List<Property> Properties;
        /// <summary>
        /// Typed as long rather than int, so byte counts above 2,147,483,647 fit.
        /// </summary>
        public long? QuotaBytesUsed;
        public string SelfLink;
        public bool? Shareable;
        public bool? Shared;
        public DateTime? SharedWithMeDate;
        public string SharedWithMeDateRaw;
        public User SharingUser;
        public List<string> Spaces;
        public string ThumbnailImage;
        public string ThumbnailMimeType;
        public string ThumbnailLink;
        public long? Version;
        public long? VideoDurationMillis;
        public int? VideoHeight;
        public int? VideoWidth;
        public string WebContentLink;
        public string WebViewLink;
        public bool? WritersCanShare;
    }

    [Serializable]
    public class Permission
    {
        public List<string> AdditionalRoles;
        public string AuthKey;
        public string Domain;
        public string EmailAddress;
        public string ETag;
        /// <summary>
        /// Follows the same pair pattern as the dates of PropertyData: a parsed value beside
        /// ExpirationDateRaw.
        /// </summary>
        public DateTime? ExpirationDate;
        public string ExpirationDateRaw;
        public string Id;
        public string Kind;
        public string Name;
        public string PhotoLink;
        public string Role;
        public string SelfLink;
        public string Type;
        public string Value;
        public bool? WithLink;
    }

    [Serializable]
    public class ParentReference
    {
        public bool? IsRoot;
        public string Kind;
        public string ParentLink;
        public string SelfLink;
    }

    [Serializable]
    public class Property
    {
        public string ETag;
        public string Key;
        public string Kind;
        public string SelfLink;
        public string Value;
        public string Visibility;
    }

    /// <summary>
    /// Image metadata; the numeric values other than Height and Width are kept as text.
    /// </summary>
    [Serializable]
    public class ImageProperties
    {
        public string ApertureValue;
        public string CameraMake;
        public string CameraModel;
        public string ColorSpace;
        /// <summary>
        /// This field has the same name as the System.DateTime type, so code inside this class
        /// should write System.DateTime when it means the type.
        /// </summary>
        public DateTime? DateTime;
        public string ExposureBiasValue;
        public string ExposureMode;
        public string ExposureTime;
        public bool? FlashUsed;
        public string FocalLength;
        public int? Height;
        public string ISOSpeedRatings;
        public string Lens;
        public string GPSAltitude;
        public string GPSLatitude;
        public string GPSLongitude;
        public string MaxApertureValue;
        public string MeteringMode;
        public string Rotation;
        public string SensingMethod;
        public string SubjectDistanceRange;
        public string WhiteBalance;
        public int? Width;
    }

    [Serializable]
    public class FileLabels
    {
        /// <summary>
        /// Each label has three states: for example, Trashed set to null means the file is not
        /// known to be either trashed or not trashed.
        /// </summary>
        public bool? Hidden;
        public bool? Restricted;
        public bool? Starred;
        public bool? Trashed;
        public bool? Viewed;
    }

    [Serializable]
    public class User
    {
        public string DisplayName;
        public string EmailAddress;
        public string ETag;
        public bool? IsAuthenticatedUser;
        public string Kind;
        public string PermissionId;
        public string PictureURL;
    }
}
