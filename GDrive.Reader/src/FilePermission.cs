using System;
using System.Collections.Generic;

namespace GDrive.Reader
{
    /// <summary>
    /// The metadata for a permission associated with a file.
    /// </summary>
    internal class FilePermission
    {

        /// <summary>Additional roles for this user. Only commenter is currently             possible.</summary>
        internal IList<string> AdditionalRoles;

        /// <summary>The authkey parameter required for this permission.</summary>
        internal string AuthKey;

        /// <summary>The domain name of the entity this permission refers to.</summary>
        internal string Domain;

        /// <summary>The ETag of the permission.</summary>
        internal string Etag;

        /// <summary>The time at which this permission will expire.</summary>
        internal System.Nullable<DateTime> ExpireDate;

        /// <summary>
        /// Raw text of the expiry time, kept beside the parsed ExpireDate so the original value
        /// survives even when parsing gives nothing.
        /// </summary>
        internal string ExpireDTRaw;

        /// <summary>
        /// Raw date text kept as received; no parsed counterpart exists in this class, so callers
        /// must parse it themselves.
        /// </summary>
        internal string DateRaw;

        /// <summary>The ID for this permission. Values for group and domain types are well-known.</summary>
        internal string PermissionID;

        /// <summary>A link to the profile photo, if available.</summary>
        internal string Photolink;

        /// <summary>A link back to this permission.</summary>
        internal string SelfLink;
        /// <summary>
        /// Held as plain text with no parsing or checks, unlike the other typed fields.
        /// </summary>
        internal string value;

        /// <summary>This is always drive#permission.</summary>
        internal string Kind;

        /// <summary>Whether the link is required for this permission.</summary>
        internal System.Nullable<bool> Withlink;

        /// <summary>Role - The primary role for this user. While new values may be         supported in the future, the following are currently allowed:         organizer         owner         reader         writer</summary>
        internal string Role;

        /// <summary>The account type. Allowed values are:  user  group  domain the                                         default       anyone</summary>
        internal string Type;

        /// <summary>The email address of the user or group this permission refers         to.</summary>
        internal string EmailID;

        /// <summary>The name for this permission.</summary>
        internal string Name;
    }
}
