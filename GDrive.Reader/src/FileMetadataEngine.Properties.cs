/*
 * Turns a Drive v2 File into a messaging-layer PropertyData. Id, title and mime type are always
 * copied. The rest of the file's metadata is copied only when m_ReadMetaData is set, and its
 * permission list is fetched only when m_ReadPermissions is set. Permissions are listed by a
 * separate request through a DriveService obtained from the GServiceEngine, and m_IsAdminAccount
 * picks which engine method supplies that service. Both the fetched permissions and the file's own
 * UserPermission pass through ToFilePermission and then ToPermission, so they come out in the same
 * shape. Failures while fetching permissions are logged and swallowed rather than thrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using Google.Apis.Drive.v2;


namespace GDrive.Reader
{
    partial class FileMetadataEngine
    {
        /// <summary>
        /// Lists the permissions of p_File with one synchronous request and converts each to a
        /// FilePermission. The list is created as the first step inside the try. If the service
        /// lookup or the request fails, the error is logged and the list is returned with whatever
        /// it holds, usually empty, so ReadFileProperties can enumerate the result either way.
        /// </summary>
        private List<FilePermission> ReadFilePermissions(Google.Apis.Drive.v2.Data.File p_File, String p_UserID, 
                                                            ref GServiceEngine p_ServiceEngine)
        {
            List<FilePermission> filePermissions = null;
            try
            {
                filePermissions = new List<FilePermission>();
                // The service is passed by ref to the engine so the engine's method can hand back
                // the service to use; the trailing 0 is passed through unchanged.
                DriveService fileService = new DriveService();
                // Admin accounts obtain the service through the service-account path for p_UserID;
                // all others use the ordinary user path.
                if (m_IsAdminAccount)
                    p_ServiceEngine.GetDriveServiceFromServiceAccount(p_UserID, ref fileService, 0);
                else
                    p_ServiceEngine.GetGoogleDriveService(p_UserID, ref fileService, 0);
                // The request is keyed only by the file id, so the permissions returned depend on
                // which service, and thus which credentials, were chosen above.
                var Request = fileService.Permissions.List(p_File.Id);

                // Execute blocks until the response arrives; a network or API error throws here
                // and lands in the outer catch.
                var Response = Request.Execute();
                // If Response.Items were null, this foreach would throw, the outer catch would log
                // it, and an empty list would be returned.
                foreach (Google.Apis.Drive.v2.Data.Permission eachPerm in Response.Items)
                {
                    // Each conversion has its own try so one bad permission is logged and skipped
                    // while the remaining ones are still added.
                    try
                    {
                        filePermissions.Add(ToFilePermission(eachPerm));
                    }
                    catch (Exception e)
                    {
                        CommonClass.ObjLogger.LogError(ClassName, "ReadFilePermissions :: foreach ::", e);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "ReadFilePermissions", ex);
            }

            // The result is the list built in the try, even after an error was logged.
            return filePermissions;
        }

        /// <summary>
        /// The file's PropertyData: id, title and mime type always, the rest of its metadata when
        /// m_ReadMetaData, its permissions when m_ReadPermissions.
        /// </summary>
        internal TORTEZA.SysMessagingItems.PropertyData ReadFileProperties(Google.Apis.Drive.v2.Data.File p_File, String p_UserID,
                                                            ref GServiceEngine p_ServiceEngine)
        {
            // These three identity fields are filled whatever the flags say, so a caller can
            // always identify the file.
            TORTEZA.SysMessagingItems.PropertyData propertyData = new TORTEZA.SysMessagingItems.PropertyData();
            propertyData.Id = p_File.Id;
            propertyData.Title = p_File.Title;
            propertyData.MimeType = p_File.MimeType;
            // When m_ReadMetaData is false, every field below keeps its default value and only id,
            // title and mime type are set.
            if (m_ReadMetaData)
            {
                propertyData.AlternateLink = p_File.AlternateLink;
                propertyData.AppDataContents = p_File.AppDataContents;
                propertyData.CanComment = p_File.CanComment;
                propertyData.CanReadRevisions = p_File.CanReadRevisions;
                propertyData.Copyable = p_File.Copyable;
                propertyData.DefaultOpenWithLink = p_File.DefaultOpenWithLink;
                propertyData.Description = p_File.Description;
                propertyData.DownloadUrl = p_File.DownloadUrl;
                propertyData.Editable = p_File.Editable;
                propertyData.EmbedLink = p_File.EmbedLink;
                propertyData.ETag = p_File.ETag;
                propertyData.ExplicitlyTrashed = p_File.ExplicitlyTrashed;
                // The export links are copied into a new Dictionary, so later edits to
                // propertyData's map do not touch the Drive object's map; a null map leaves
                // ExportLinks unset.
                if (p_File.ExportLinks != null)
                    propertyData.ExportLinks = new Dictionary<string, string>(p_File.ExportLinks);
                propertyData.FileExtension = p_File.FileExtension;
                propertyData.FolderColorRgb = p_File.FolderColorRgb;
                propertyData.FullFileExtension = p_File.FullFileExtension;
                propertyData.HeadRevisionId = p_File.HeadRevisionId;
                propertyData.IconLink = p_File.IconLink;
                if (p_File.ImageMediaMetadata != null)
                {
                    var image = p_File.ImageMediaMetadata;
                    propertyData.ImageMediaMetadata = new TORTEZA.SysMessagingItems.ImageProperties();
                    // Numeric image fields are nullable and become strings through ToString, which
                    // formats with the current culture, so an aperture of 2.8 may appear as "2.8"
                    // or "2,8" depending on the machine; null stays null.
                    propertyData.ImageMediaMetadata.ApertureValue = image.Aperture == null ? null : image.Aperture.ToString();
                    propertyData.ImageMediaMetadata.CameraMake = image.CameraMake;
                    propertyData.ImageMediaMetadata.CameraModel = image.CameraModel;
                    propertyData.ImageMediaMetadata.ColorSpace = image.ColorSpace;
                    DateTime imageDate;
                    // The image date arrives as a string; if TryParse under the current culture
                    // fails, the DateTime field is left unset instead of throwing.
                    if (DateTime.TryParse(image.Date, out imageDate))
                        propertyData.ImageMediaMetadata.DateTime = imageDate;
                    propertyData.ImageMediaMetadata.ExposureBiasValue = image.ExposureBias == null ? null : image.ExposureBias.ToString();
                    propertyData.ImageMediaMetadata.ExposureMode = image.ExposureMode;
                    propertyData.ImageMediaMetadata.ExposureTime = image.ExposureTime == null ? null : image.ExposureTime.ToString();
                    propertyData.ImageMediaMetadata.FlashUsed = image.FlashUsed;
                    propertyData.ImageMediaMetadata.FocalLength = image.FocalLength == null ? null : image.FocalLength.ToString();
                    propertyData.ImageMediaMetadata.Height = image.Height;
                    propertyData.ImageMediaMetadata.ISOSpeedRatings = image.IsoSpeed == null ? null : image.IsoSpeed.ToString();
                    propertyData.ImageMediaMetadata.Lens = image.Lens;
                    // GPS altitude, latitude and longitude are filled only when a Location object
                    // is present; each one is still null-checked on its own.
                    if (image.Location != null)
                    {
                        propertyData.ImageMediaMetadata.GPSAltitude = image.Location.Altitude == null ? null : image.Location.Altitude.ToString();
                        propertyData.ImageMediaMetadata.GPSLatitude = image.Location.Latitude == null ? null : image.Location.Latitude.ToString();
                        propertyData.ImageMediaMetadata.GPSLongitude = image.Location.Longitude == null ? null : image.Location.Longitude.ToString();
                    }
                    propertyData.ImageMediaMetadata.MaxApertureValue = image.MaxApertureValue == null ? null : image.MaxApertureValue.ToString();
                    propertyData.ImageMediaMetadata.MeteringMode = image.MeteringMode;
                    propertyData.ImageMediaMetadata.Rotation = image.Rotation == null ? null : image.Rotation.ToString();
                    // The Drive Sensor value is stored under SensingMethod, and SubjectDistance
                    // further down is stored under SubjectDistanceRange.
                    propertyData.ImageMediaMetadata.SensingMethod = image.Sensor;
                    propertyData.ImageMediaMetadata.SubjectDistanceRange = image.SubjectDistance == null ? null : image.SubjectDistance.ToString();
                    propertyData.ImageMediaMetadata.WhiteBalance = image.WhiteBalance;
                    propertyData.ImageMediaMetadata.Width = image.Width;
                }
                propertyData.IsAppAuthorized = p_File.IsAppAuthorized;
                propertyData.Kind = p_File.Kind;
                if (p_File.Labels != null)
                {
                    propertyData.Labels = new TORTEZA.SysMessagingItems.FileLabels();
                    propertyData.Labels.Hidden = p_File.Labels.Hidden;
                    propertyData.Labels.Restricted = p_File.Labels.Restricted;
                    propertyData.Labels.Starred = p_File.Labels.Starred;
                    propertyData.Labels.Trashed = p_File.Labels.Trashed;
                    propertyData.Labels.Viewed = p_File.Labels.Viewed;
                }
                // The flat LastModifyingUserName is set first as a fallback. If the
                // LastModifyingUser object exists, its DisplayName overwrites it on the next
                // lines, so this order must be kept.
                propertyData.LastModifyingUserDisplayName = p_File.LastModifyingUserName;
                if (p_File.LastModifyingUser != null)
                {
                    propertyData.LastModifyingUser = p_File.LastModifyingUser.EmailAddress;
                    propertyData.LastModifyingUserDisplayName = p_File.LastModifyingUser.DisplayName;
                    propertyData.LastmodifiedAuthenticateduser = p_File.LastModifyingUser.IsAuthenticatedUser;
                    propertyData.LastModifiedPermissionID = p_File.LastModifyingUser.PermissionId;
                }
                propertyData.LastViewedByMeDate = p_File.LastViewedByMeDate;
                propertyData.LastViewedByMeDateRaw = p_File.LastViewedByMeDateRaw;
                propertyData.MarkedViewedByMeDate = p_File.MarkedViewedByMeDate;
                propertyData.MarkedViewedByMeDateRaw = p_File.MarkedViewedByMeDateRaw;
                propertyData.Md5Checksum = p_File.Md5Checksum;
                propertyData.ModifiedByMeDate = p_File.ModifiedByMeDate;
                propertyData.ModifiedByMeDateRaw = p_File.ModifiedByMeDateRaw;
                propertyData.ModifiedDate = p_File.ModifiedDate;
                propertyData.ModifiedDateRaw = p_File.ModifiedDateRaw;
                if (p_File.OpenWithLinks != null)
                    propertyData.OpenWithLinks = new Dictionary<string, string>(p_File.OpenWithLinks);
                propertyData.OriginalFilename = p_File.OriginalFilename;
                propertyData.OwnedByMe = p_File.OwnedByMe;
                // OwnerNames is copied into a new list, and null leaves the field unset.
                if (p_File.OwnerNames != null)
                    propertyData.OwnerNames = new List<string>(p_File.OwnerNames);
                // Owners are reduced to their email addresses only; any other user fields on each
                // owner are dropped.
                if (p_File.Owners != null)
                {
                    propertyData.Owners = new List<string>();
                    foreach (Google.Apis.Drive.v2.Data.User owner in p_File.Owners)
                        propertyData.Owners.Add(owner.EmailAddress);
                }
                if (p_File.Parents != null)
                {
                    // Each parent reference is rebuilt field by field into the messaging type; a
                    // parent's own id is not among the fields copied.
                    propertyData.Parents = new List<TORTEZA.SysMessagingItems.ParentReference>();
                    foreach (Google.Apis.Drive.v2.Data.ParentReference parent in p_File.Parents)
                        propertyData.Parents.Add(new TORTEZA.SysMessagingItems.ParentReference() { IsRoot = parent.IsRoot, Kind = parent.Kind, ParentLink = parent.ParentLink, SelfLink = parent.SelfLink });
                }
                // The caller's own permission on the file goes through the same two converters as
                // the fetched list, so it has the same shape as the entries in Permissions.
                if (p_File.UserPermission != null)
                    propertyData.UserPermission = ToPermission(ToFilePermission(p_File.UserPermission));
                if (p_File.Properties != null)
                {
                    propertyData.Properties = new List<TORTEZA.SysMessagingItems.Property>();
                    // Custom properties are copied one-to-one, keeping key, value and visibility
                    // for each entry.
                    foreach (Google.Apis.Drive.v2.Data.Property property in p_File.Properties)
                        propertyData.Properties.Add(new TORTEZA.SysMessagingItems.Property() { ETag = property.ETag, Key = property.Key, Kind = property.Kind, SelfLink = property.SelfLink, Value = property.Value, Visibility = property.Visibility });
                }
                propertyData.QuotaBytesUsed = p_File.QuotaBytesUsed;
                propertyData.SelfLink = p_File.SelfLink;
                propertyData.Shareable = p_File.Shareable;
                propertyData.Shared = p_File.Shared;
                propertyData.SharedWithMeDate = p_File.SharedWithMeDate;
                propertyData.SharedWithMeDateRaw = p_File.SharedWithMeDateRaw;
                if (p_File.SharingUser != null)
                {
                    propertyData.SharingUser = new TORTEZA.SysMessagingItems.User();
                    propertyData.SharingUser.DisplayName = p_File.SharingUser.DisplayName;
                    propertyData.SharingUser.EmailAddress = p_File.SharingUser.EmailAddress;
                    propertyData.SharingUser.ETag = p_File.SharingUser.ETag;
                    propertyData.SharingUser.IsAuthenticatedUser = p_File.SharingUser.IsAuthenticatedUser;
                    propertyData.SharingUser.Kind = p_File.SharingUser.Kind;
                    propertyData.SharingUser.PermissionId = p_File.SharingUser.PermissionId;
                    // The sharing user's picture URL is read only when a Picture object exists;
                    // otherwise PictureURL stays null.
                    propertyData.SharingUser.PictureURL = p_File.SharingUser.Picture == null ? null : p_File.SharingUser.Picture.Url;
                }
                if (p_File.Spaces != null)
                    propertyData.Spaces = new List<string>(p_File.Spaces);
                // Thumbnail image and mime type are copied only when the Thumbnail object is
                // present, while ThumbnailLink on the next lines is copied either way.
                if (p_File.Thumbnail != null)
                {
                    propertyData.ThumbnailImage = p_File.Thumbnail.Image;
                    propertyData.ThumbnailMimeType = p_File.Thumbnail.MimeType;
                }
                propertyData.ThumbnailLink = p_File.ThumbnailLink;
                propertyData.Version = p_File.Version;
                // Video duration, height and width are filled only when video metadata is present.
                if (p_File.VideoMediaMetadata != null)
                {
                    propertyData.VideoDurationMillis = p_File.VideoMediaMetadata.DurationMillis;
                    propertyData.VideoHeight = p_File.VideoMediaMetadata.Height;
                    propertyData.VideoWidth = p_File.VideoMediaMetadata.Width;
                }
                propertyData.WebContentLink = p_File.WebContentLink;
                propertyData.WebViewLink = p_File.WebViewLink;
                propertyData.WritersCanShare = p_File.WritersCanShare;
            }
            // The permissions flag is independent of the metadata flag and costs one extra API
            // request per file. The Permissions list is created even when the fetch yields
            // nothing, so it ends up empty rather than null.
            if (m_ReadPermissions)
            {
                propertyData.Permissions = new List<TORTEZA.SysMessagingItems.Permission>();
                foreach (FilePermission filePermission in ReadFilePermissions(p_File, p_UserID, ref p_ServiceEngine))
                    propertyData.Permissions.Add(ToPermission(filePermission));
            }
            return propertyData;
        }

        /// <summary>
        /// Copies a Drive Permission field by field into the intermediate FilePermission. Several
        /// names differ between the two types: EmailAddress becomes EmailID, ExpirationDate becomes
        /// ExpireDate, ExpirationDateRaw becomes ExpireDTRaw, Id becomes PermissionID, and Value
        /// becomes value.
        /// </summary>
        private FilePermission ToFilePermission(Google.Apis.Drive.v2.Data.Permission eachPerm)
        {
            FilePermission filePermission = new FilePermission();
            filePermission.AdditionalRoles = eachPerm.AdditionalRoles;
            filePermission.AuthKey = eachPerm.AuthKey;
            filePermission.Domain = eachPerm.Domain;
            filePermission.EmailID = eachPerm.EmailAddress;
            filePermission.Etag = eachPerm.ETag;
            filePermission.ExpireDate = eachPerm.ExpirationDate;
            filePermission.ExpireDTRaw = eachPerm.ExpirationDateRaw;
            filePermission.PermissionID = eachPerm.Id;
            filePermission.Kind = eachPerm.Kind;
            filePermission.Name = eachPerm.Name;
            filePermission.Photolink = eachPerm.PhotoLink;
            filePermission.Role = eachPerm.Role;
            filePermission.SelfLink = eachPerm.SelfLink;
            filePermission.Type = eachPerm.Type;
            filePermission.value = eachPerm.Value;
            // WithLink is carried across unchanged, so a link-based grant keeps that marker in the
            // converted permission.
            filePermission.Withlink = eachPerm.WithLink;
            return filePermission;
        }

        /// <summary>
        /// Maps a FilePermission back onto the messaging Permission type, reversing the name
        /// changes made in ToFilePermission. AdditionalRoles is copied into a new list when present
        /// and left null otherwise.
        /// </summary>
        private TORTEZA.SysMessagingItems.Permission ToPermission(FilePermission p_FilePermission)
        {
            TORTEZA.SysMessagingItems.Permission permission = new TORTEZA.SysMessagingItems.Permission();
            if (p_FilePermission.AdditionalRoles != null)
                permission.AdditionalRoles = new List<string>(p_FilePermission.AdditionalRoles);
            permission.AuthKey = p_FilePermission.AuthKey;
            permission.Domain = p_FilePermission.Domain;
            permission.EmailAddress = p_FilePermission.EmailID;
            permission.ETag = p_FilePermission.Etag;
            permission.ExpirationDate = p_FilePermission.ExpireDate;
            permission.ExpirationDateRaw = p_FilePermission.ExpireDTRaw;
            // PermissionID returns to Id here; a permission converted by ToFilePermission and then
            // ToPermission keeps the Drive id it started with.
            permission.Id = p_FilePermission.PermissionID;
            permission.Kind = p_FilePermission.Kind;
            permission.Name = p_FilePermission.Name;
            permission.PhotoLink = p_FilePermission.Photolink;
            permission.Role = p_FilePermission.Role;
            permission.SelfLink = p_FilePermission.SelfLink;
            permission.Type = p_FilePermission.Type;
            permission.Value = p_FilePermission.value;
            permission.WithLink = p_FilePermission.Withlink;
            return permission;
        }
    }
}
