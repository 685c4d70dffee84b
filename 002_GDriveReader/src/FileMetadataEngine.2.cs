using System;
using System.Collections.Generic;
using Google.Apis.Drive.v2;


namespace GDrive.Reader
{
    partial class FileMetadataEngine
    {
        private string ClassName;
        internal Boolean m_IsAdminAccount;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<FilePermission> ReadFilePermissions(Google.Apis.Drive.v2.Data.File p_File, String p_UserID, 
                                                            ref GServiceEngine p_ServiceEngine)
        {
            List<FilePermission> filePermissions = null;
            try
            {
                // Created before any call that can throw, so every failure path returns a list,
                // empty or partial, never null.
                filePermissions = new List<FilePermission>();
                DriveService fileService = new DriveService();
                // Admin accounts obtain the service through the service account acting for
                // p_UserID; other accounts connect as that user.
                if (m_IsAdminAccount)
                    p_ServiceEngine.GetDriveServiceFromServiceAccount(p_UserID, out fileService);
                else
                    p_ServiceEngine.GetGoogleDriveService(p_UserID, out fileService);
                // Only one List call is made and no page token is followed, so only the
                // permissions in this single response are collected.
                var Request = fileService.Permissions.List(p_File.Id.ToString());

                var Response = Request.Execute();
                FilePermission filePermission;
                foreach (Google.Apis.Drive.v2.Data.Permission eachPerm in Response.Items)
                {
                    // A failure on one permission is logged and skipped, so the rest of the
                    // response is still copied.
                    try
                    {
                        filePermission = new FilePermission();
                        filePermission.AdditionalRoles = eachPerm.AdditionalRoles;
                        filePermission.AuthKey = eachPerm.AuthKey;
                        filePermission.Domain = eachPerm.Domain;
                        filePermission.EmailID = eachPerm.EmailAddress;
                        filePermission.Etag = eachPerm.ETag;
                        filePermission.ExpireDate = eachPerm.ExpirationDate;
                        // The raw expiry string is kept beside the parsed date.
                        filePermission.ExpireDTRaw = eachPerm.ExpirationDateRaw;
                        filePermission.PermsionID = eachPerm.Id;
                        filePermission.Kind = eachPerm.Kind;
                        filePermission.Name = eachPerm.Name;
                        filePermission.Photolink = eachPerm.PhotoLink;
                        filePermission.Role = eachPerm.Role;
                        filePermission.SelfLink = eachPerm.SelfLink;
                        filePermission.Type = eachPerm.Type;
                        filePermission.value = eachPerm.Value;
                        filePermission.Withlink = eachPerm.WithLink;
                        filePermissions.Add(filePermission);
                    }
                    catch (Exception e)
                    {
                        CommonClass.ObjLogger.LogError(ClassName, "ReadFilePermissions :: foreach ::", e);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in connecting or listing end up here, and the records copied so far are
                // still returned.
                CommonClass.ObjLogger.LogError(ClassName, "ReadFilePermissions", ex);
            }

            return filePermissions;
        }
    }
}
