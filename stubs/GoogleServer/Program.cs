// Stand-in for Google's servers (sign-in, Drive v2 with uploads and downloads, Admin Directory v1):
// answers the stand-in client library (stubs/GoogleApis) and the writer's own resumable upload requests
// over HTTP on 127.0.0.1, keeping everything on disk under a data folder (see DriveStore).
// Start: mono GoogleServer.exe <dataFolder> [port]        (port 8790 when not given)
// Also: POST /admin/import?account=A&path=F/G/name.ext[&mimeType=T][&modifiedDate=D][&trashed=true]
// with the content as body puts a file into A's drive (folders on the path are made as needed).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GoogleServer
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono GoogleServer.exe <dataFolder> [port]");
                return 2;
            }
            string l_Data = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(l_Data);
            int l_Port = args.Length > 1 ? int.Parse(args[1]) : 8790;
            Server l_Server = new Server(new DriveStore(l_Data));
            HttpListener l_Listener = new HttpListener();
            // Listens on plain HTTP on the loopback address only, whereas Google's API and token
            // endpoints take HTTPS.
            l_Listener.Prefixes.Add("http://127.0.0.1:" + l_Port + "/");
            l_Listener.Start();
            Console.WriteLine("Google stand-in server on http://127.0.0.1:" + l_Port + "/, data in " + l_Data);
            while (true)
            {
                HttpListenerContext l_Context = l_Listener.GetContext();
                new Thread(() => l_Server.Handle(l_Context)) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>An answer: status, headers and body, written after the store's lock is released.</summary>
    internal class Reply
    {
        internal int Status = 200;
        internal string Description;
        internal string ContentType = "application/json; charset=UTF-8";
        internal byte[] Body = new byte[0];
        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        internal static Reply Json(JToken p_Json, int p_Status = 200)
        {
            return new Reply { Status = p_Status, Body = Encoding.UTF8.GetBytes(p_Json.ToString(Formatting.None)) };
        }
    }

    internal class Server
    {
        private const string UploadPath = "upload/drive/v2/files";
        private readonly DriveStore m_Store;

        internal Server(DriveStore p_Store)
        {
            m_Store = p_Store;
        }

        internal void Handle(HttpListenerContext p_Context)
        {
            Reply l_Reply;
            try
            {
                MemoryStream l_Body = new MemoryStream();
                p_Context.Request.InputStream.CopyTo(l_Body);
                lock (m_Store.Gate)
                    l_Reply = Route(p_Context.Request, l_Body.ToArray());
            }
            catch (ApiError l_Error)
            {
                l_Reply = Error(l_Error);
            }
            catch (Exception l_Exception)
            {
                Console.Error.WriteLine(l_Exception);
                l_Reply = Error(new ApiError(500, "backendError", l_Exception.Message));
            }
            try
            {
                HttpListenerResponse l_Response = p_Context.Response;
                l_Response.StatusCode = l_Reply.Status;
                if (l_Reply.Description != null)
                    l_Response.StatusDescription = l_Reply.Description;
                foreach (KeyValuePair<string, string> l_Header in l_Reply.Headers)
                    l_Response.Headers[l_Header.Key] = l_Header.Value;
                l_Response.ContentType = l_Reply.ContentType;
                l_Response.ContentLength64 = l_Reply.Body.Length;
                l_Response.OutputStream.Write(l_Reply.Body, 0, l_Reply.Body.Length);
                l_Response.Close();
            }
            catch (Exception l_Exception)
            {
                Console.Error.WriteLine(l_Exception.Message);
            }
        }

        private static Reply Error(ApiError p_Error)
        {
            JObject l_Item = new JObject(new JProperty("domain", "global"), new JProperty("reason", p_Error.Reason), new JProperty("message", p_Error.Message));
            return Reply.Json(new JObject(new JProperty("error", new JObject(new JProperty("errors", new JArray(l_Item)),
                new JProperty("code", p_Error.Code), new JProperty("message", p_Error.Message)))), p_Error.Code);
        }

        private Reply Route(HttpListenerRequest p_Request, byte[] p_Body)
        {
            string[] l_Path = p_Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            string l_Route = string.Join("/", l_Path.Take(4));
            string l_Method = p_Request.HttpMethod;
            NameValueCollection l_Query = p_Request.QueryString;
            string l_Base = "http://" + p_Request.Headers["Host"] + "/";

            if (l_Route == "oauth2/token" && l_Method == "POST")
                return Token(Form(p_Body));
            if (l_Route == "admin/import" && l_Method == "POST")
                return Import(l_Query, p_Body, l_Base);
            if (l_Route == UploadPath && l_Path.Length <= 5 && (l_Method == "PUT" || l_Method == "POST"))
            {
                if (l_Query["upload_id"] != null)
                    return Chunk(l_Query["upload_id"], p_Request.Headers["Content-Range"], p_Body, l_Base);
                return OpenUpload(Caller(p_Request), l_Path.Length == 5 ? l_Path[4] : null, l_Query, p_Request.Headers["X-Upload-Content-Type"], p_Body, l_Base);
            }
            if (l_Route == "admin/directory/v1/users" && l_Path.Length == 5 && l_Method == "GET")
            {
                Caller(p_Request);
                string l_User = m_Store.FindAccount(l_Path[4]);
                if (l_User == null)
                    throw new ApiError(404, "notFound", "Resource Not Found: userKey");
                // Only a handful of user fields come back, and the full name is the address
                // itself; the Directory API returns the stored given and family names along with
                // many more fields.
                return Reply.Json(new JObject(new JProperty("kind", "admin#directory#user"), new JProperty("id", DriveStore.PermissionId(l_User)),
                    new JProperty("primaryEmail", l_User), new JProperty("name", new JObject(new JProperty("fullName", l_User)))));
            }
            if (l_Path.Length >= 3 && l_Path[0] == "drive" && l_Path[1] == "v2")
            {
                string l_Caller = Caller(p_Request);
                if (l_Path[2] == "about" && l_Path.Length == 3 && l_Method == "GET")
                    return About(l_Caller);
                if (l_Path[2] == "files" && l_Path.Length == 3 && l_Method == "GET")
                    return List(l_Caller, l_Query, l_Base);
                if (l_Path[2] == "files" && l_Path.Length == 3 && l_Method == "POST")
                    return Reply.Json(m_Store.Resource(m_Store.Insert(Json(p_Body), l_Caller, null), l_Caller, l_Base));
                if (l_Path[2] == "files" && l_Path.Length >= 4)
                {
                    JObject l_File = m_Store.Find(l_Path[3], l_Caller);
                    string l_Sub = l_Path.Length == 5 ? l_Path[4] : l_Path.Length == 4 ? "" : null;
                    if (l_Sub == "" && l_Method == "GET")
                        return l_Query["alt"] == "media" ? Download(p_Request, l_File) : Reply.Json(m_Store.Resource(l_File, l_Caller, l_Base));
                    if (l_Sub == "" && l_Method == "DELETE")
                    {
                        m_Store.Delete(l_File, l_Caller);
                        return new Reply { Status = 204 };
                    }
                    if (l_Sub == "export" && l_Method == "GET")
                        return Export(p_Request, l_File, l_Query["mimeType"]);
                    if (l_Sub == "permissions" && l_Method == "GET")
                        return Reply.Json(new JObject(new JProperty("kind", "drive#permissionList"), new JProperty("items", new JArray(m_Store.PermissionList(l_File)))));
                    if (l_Sub == "permissions" && l_Method == "POST")
                        return Reply.Json(m_Store.AddPermission(l_File, Json(p_Body), l_Caller));
                }
            }
            throw new ApiError(404, "notFound", "Not Found: " + l_Method + " " + p_Request.Url.AbsolutePath);
        }

        #region sign-in

        /// <summary>The account a request's bearer token signs in, or 401.</summary>
        private string Caller(HttpListenerRequest p_Request)
        {
            string l_Header = p_Request.Headers["Authorization"];
            string l_Grant;
            // The bearer token is only looked up for its account, and no scope is checked here;
            // Google answers 403 when a token lacks a scope that the call needs.
            string l_Account = l_Header != null && l_Header.StartsWith("Bearer ") ? m_Store.TokenAccount(l_Header.Substring(7).Trim(), out l_Grant) : null;
            if (l_Account == null)
                throw new ApiError(401, "authError", "Invalid Credentials");
            return l_Account;
        }

        /// <summary>
        /// The token endpoint. grant_type sign_in (user=address): the stand-in's sign-in, no browser;
        /// refresh_token: the same tokens again while the server still takes them; jwt-bearer: a
        /// service account's token for the user it acts for (sub), issued when that account exists.
        /// </summary>
        private Reply Token(Dictionary<string, string> p_Form)
        {
            string l_Grant = p_Form.ContainsKey("grant_type") ? p_Form["grant_type"] : null;
            string l_Scope = p_Form.ContainsKey("scope") ? p_Form["scope"] : null;
            if (l_Grant == "sign_in")
            {
                // Any existing address is enough to get tokens, with no password or consent step;
                // Google's token endpoint has no such grant and takes an authorization code from a
                // browser sign-in instead.
                string l_Account = m_Store.FindAccount(p_Form.ContainsKey("user") ? p_Form["user"] : null);
                if (l_Account == null)
                    return OAuthError("invalid_grant", "No account for " + (p_Form.ContainsKey("user") ? p_Form["user"] : "(none)") + ".");
                return Reply.Json(m_Store.Grant(l_Account, "user", l_Scope));
            }
            if (l_Grant == "refresh_token")
            {
                string l_Id;
                string l_Account = m_Store.TokenAccount(p_Form.ContainsKey("refresh_token") ? p_Form["refresh_token"] : null, out l_Id);
                if (l_Account == null)
                    return OAuthError("invalid_grant", "Token has been expired or revoked.");
                return Reply.Json(DriveStore.TokenAnswer(l_Account, l_Id, null));
            }
            if (l_Grant == "urn:ietf:params:oauth:grant-type:jwt-bearer")
            {
                JObject l_Claims;
                try
                {
                    // Only the payload part of the assertion is decoded, and its signature,
                    // audience and expiry are never checked; Google verifies the JWT against the
                    // service account's key before it issues a token.
                    l_Claims = DriveStore.Parse(Encoding.UTF8.GetString(DriveStore.FromBase64Url(p_Form["assertion"].Split('.')[1])));
                }
                catch (Exception)
                {
                    return OAuthError("invalid_grant", "Invalid JWT assertion.");
                }
                string l_Account = m_Store.FindAccount((string)l_Claims["sub"] ?? (string)l_Claims["iss"]);
                if (l_Account == null)
                    return OAuthError("invalid_grant", "Invalid email or User ID");
                return Reply.Json(m_Store.Grant(l_Account, "service " + (string)l_Claims["iss"], l_Scope));
            }
            return OAuthError("unsupported_grant_type", "Invalid grant_type: " + l_Grant);
        }

        private static Reply OAuthError(string p_Error, string p_Description)
        {
            return Reply.Json(new JObject(new JProperty("error", p_Error), new JProperty("error_description", p_Description)), 400);
        }

        #endregion

        #region drive

        private Reply About(string p_Caller)
        {
            long? l_Quota = m_Store.Quota(p_Caller);
            long l_Used = m_Store.UsedBytes(p_Caller, null);
            return Reply.Json(new JObject(new JProperty("kind", "drive#about"), new JProperty("name", p_Caller),
                new JProperty("user", DriveStore.UserResource(p_Caller, p_Caller)), new JProperty("permissionId", DriveStore.PermissionId(p_Caller)),
                new JProperty("rootFolderId", (string)m_Store.Root(p_Caller)["id"]),
                new JProperty("quotaBytesTotal", (l_Quota ?? 16106127360L).ToString()), new JProperty("quotaBytesUsed", l_Used.ToString()),
                new JProperty("quotaBytesUsedAggregate", l_Used.ToString())));
        }

        private Reply List(string p_Caller, NameValueCollection p_Query, string p_Base)
        {
            DriveQuery l_Query = new DriveQuery(m_Store, p_Query["q"]);
            string[] l_Spaces = (p_Query["spaces"] ?? "drive").Split(',').Select(s => s.Trim()).ToArray();
            int l_Max = Math.Max(1, Math.Min(1000, p_Query["maxResults"] == null ? 100 : int.Parse(p_Query["maxResults"])));
            // The page token is a plain offset into the sorted list, unlike Drive's opaque tokens.
            // A token that is not a number makes int.Parse throw, and Handle turns that into a
            // 500.
            int l_Offset = p_Query["pageToken"] == null ? 0 : int.Parse(p_Query["pageToken"]);
            List<JObject> l_Files = new List<JObject>();
            foreach (string l_Account in m_Store.Accounts())
            {
                bool l_Own = l_Account == p_Caller;
                foreach (JObject l_File in m_Store.OwnedFiles(l_Account))
                {
                    bool l_AppData = m_Store.ParentIds(l_File).Contains(DriveStore.AppDataFolder);
                    if (!l_Spaces.Contains(l_AppData ? DriveStore.AppDataFolder : "drive") || (l_AppData && !l_Own))
                        continue;
                    if ((l_Own || m_Store.CanRead(l_File, p_Caller)) && l_Query.Matches(l_File, p_Caller))
                        l_Files.Add(l_File);
                }
            }
            l_Files = l_Files.OrderBy(f => (string)f["createdDate"], StringComparer.Ordinal).ThenBy(f => (string)f["id"], StringComparer.Ordinal).ToList();
            JObject l_List = new JObject(new JProperty("kind", "drive#fileList"),
                new JProperty("items", new JArray(l_Files.Skip(l_Offset).Take(l_Max).Select(f => m_Store.Resource(f, p_Caller, p_Base)))));
            if (l_Offset + l_Max < l_Files.Count)
                l_List["nextPageToken"] = (l_Offset + l_Max).ToString();
            return Reply.Json(l_List);
        }

        private Reply Download(HttpListenerRequest p_Request, JObject p_File)
        {
            string l_MimeType = (string)p_File["mimeType"];
            if (l_MimeType == DriveStore.FolderMimeType || DriveStore.ExportTypes.ContainsKey(l_MimeType))
                throw new ApiError(403, "fileNotDownloadable", "Only files with binary content can be downloaded. Use Export with Docs Editors files.");
            return Ranged(p_Request, m_Store.Content(p_File), l_MimeType);
        }

        private Reply Export(HttpListenerRequest p_Request, JObject p_File, string p_MimeType)
        {
            string l_Office;
            // Each Docs Editors type converts only to its single mapped type here. Drive also
            // exports further formats, such as PDF or plain text.
            if (!DriveStore.ExportTypes.TryGetValue((string)p_File["mimeType"], out l_Office) || l_Office != p_MimeType)
                throw new ApiError(400, "badRequest", "The requested conversion is not supported.");
            return Ranged(p_Request, m_Store.Content(p_File), p_MimeType);
        }

        /// <summary>The bytes, or the part a "Range: bytes=a-b" header asks for (206).</summary>
        private static Reply Ranged(HttpListenerRequest p_Request, byte[] p_Bytes, string p_MimeType)
        {
            Reply l_Reply = new Reply { ContentType = p_MimeType, Body = p_Bytes };
            string l_Range = p_Request.Headers["Range"];
            if (l_Range == null)
                return l_Reply;
            string[] l_Ends = l_Range.Trim().StartsWith("bytes=") ? l_Range.Trim().Substring(6).Split('-') : new string[0];
            long l_First, l_Last;
            if (l_Ends.Length != 2)
                throw new ApiError(400, "badRequest", "Invalid Range: " + l_Range);
            if (l_Ends[0] == "")
            {
                l_First = Math.Max(0, p_Bytes.Length - long.Parse(l_Ends[1]));
                l_Last = p_Bytes.Length - 1;
            }
            else
            {
                l_First = long.Parse(l_Ends[0]);
                l_Last = l_Ends[1] == "" ? p_Bytes.Length - 1 : Math.Min(long.Parse(l_Ends[1]), p_Bytes.Length - 1);
            }
            if (l_First >= p_Bytes.Length || l_First > l_Last)
            {
                l_Reply = Error(new ApiError(416, "requestedRangeNotSatisfiable", "Request range not satisfiable"));
                l_Reply.Headers["Content-Range"] = "bytes */" + p_Bytes.Length;
                return l_Reply;
            }
            l_Reply.Status = 206;
            l_Reply.Body = p_Bytes.Skip((int)l_First).Take((int)(l_Last - l_First + 1)).ToArray();
            l_Reply.Headers["Content-Range"] = "bytes " + l_First + "-" + l_Last + "/" + p_Bytes.Length;
            return l_Reply;
        }

        #endregion

        #region resumable upload

        /// <summary>Opens a session (PUT or POST upload url[/id]?uploadType=resumable, body = optional metadata).</summary>
        private Reply OpenUpload(string p_Caller, string p_FileId, NameValueCollection p_Query, string p_ContentType, byte[] p_Body, string p_Base)
        {
            if (p_Query["uploadType"] != "resumable")
                throw new ApiError(400, "badRequest", "The stand-in takes uploadType=resumable only.");
            JObject l_Metadata = Json(p_Body);
            string l_Owner = p_Caller;
            if (p_FileId != null)
            {
                JObject l_File = m_Store.FindWritable(p_FileId, p_Caller);
                p_FileId = (string)l_File["id"];
                l_Owner = m_Store.Owner(l_File);
            }
            bool l_SetModifiedDate = p_Query["setModifiedDate"] == "true" || (p_FileId == null && l_Metadata != null && l_Metadata["modifiedDate"] != null);
            // Sessions stay on disk with no expiry, whereas Drive's resumable session URIs expire
            // after a time.
            JObject l_Session = new JObject(new JProperty("id", Guid.NewGuid().ToString("N")), new JProperty("caller", p_Caller),
                new JProperty("owner", l_Owner), new JProperty("fileId", p_FileId), new JProperty("metadata", l_Metadata),
                new JProperty("contentType", p_ContentType), new JProperty("setModifiedDate", l_SetModifiedDate),
                new JProperty("received", 0L), new JProperty("completed", false));
            SaveSession(l_Session);
            File.WriteAllBytes(PartFile(l_Session), new byte[0]);
            Reply l_Reply = new Reply();
            l_Reply.Headers["Location"] = p_Base + UploadPath + (p_FileId == null ? "" : "/" + p_FileId) + "?uploadType=resumable&upload_id=" + (string)l_Session["id"];
            return l_Reply;
        }

        /// <summary>
        /// A chunk (Content-Range: bytes a-b/total or a-b/*), or a progress question (bytes */*).
        /// Until the last byte: 308 Resume Incomplete with Range: bytes=0-N; then 200 with the file.
        /// </summary>
        private Reply Chunk(string p_SessionId, string p_ContentRange, byte[] p_Body, string p_Base)
        {
            JObject l_Session = FindSession(p_SessionId);
            string l_Caller = (string)l_Session["caller"];
            if ((bool)l_Session["completed"])
                return Reply.Json(m_Store.Resource(m_Store.Find((string)l_Session["fileId"], l_Caller), l_Caller, p_Base));
            long l_Received = (long)l_Session["received"];
            long l_First = 0;
            long? l_Total = p_Body.Length;
            if (p_ContentRange != null)
            {
                string l_Range = p_ContentRange.Trim();
                if (!l_Range.StartsWith("bytes "))
                    throw new ApiError(400, "badRequest", "Invalid Content-Range: " + p_ContentRange);
                string[] l_Parts = l_Range.Substring(6).Split('/');
                if (l_Parts.Length != 2)
                    throw new ApiError(400, "badRequest", "Invalid Content-Range: " + p_ContentRange);
                l_Total = l_Parts[1].Trim() == "*" ? (long?)null : long.Parse(l_Parts[1]);
                if (l_Parts[0].Trim() == "*")
                {
                    if (p_Body.Length > 0)
                        throw new ApiError(400, "badRequest", "Content-Range bytes */… takes no content.");
                    if (l_Total != null && l_Total == l_Received)
                        return Finish(l_Session, p_Base);
                    return Incomplete(l_Received);
                }
                string[] l_Ends = l_Parts[0].Split('-');
                l_First = long.Parse(l_Ends[0]);
                // The chunk length is only matched against the body that was sent. Drive also asks
                // for every chunk except the last to be a multiple of 256 KiB, which is not
                // enforced here.
                if (l_Ends.Length != 2 || long.Parse(l_Ends[1]) - l_First + 1 != p_Body.Length)
                    throw new ApiError(400, "badRequest", "Content-Range " + p_ContentRange + " does not match the " + p_Body.Length + " bytes sent.");
            }
            if (l_First > l_Received)
                throw new ApiError(400, "badRequest", "Content-Range starts at " + l_First + " but only " + l_Received + " bytes were received.");
            string l_Owner = (string)l_Session["owner"];
            long? l_Quota = m_Store.Quota(l_Owner);
            if (l_Quota != null && m_Store.UsedBytes(l_Owner, (string)l_Session["fileId"]) + l_First + p_Body.Length > l_Quota)
                throw new ApiError(403, "storageQuotaExceeded", "The user's Drive storage quota has been exceeded.");
            using (FileStream l_Part = new FileStream(PartFile(l_Session), FileMode.Open, FileAccess.Write))
            {
                l_Part.SetLength(l_First);
                l_Part.Seek(l_First, SeekOrigin.Begin);
                l_Part.Write(p_Body, 0, p_Body.Length);
            }
            l_Received = l_First + p_Body.Length;
            l_Session["received"] = l_Received;
            SaveSession(l_Session);
            if (l_Total != null && l_Received > l_Total)
                throw new ApiError(400, "badRequest", "More bytes than the total " + l_Total + " were sent.");
            if (l_Total != null && l_Received == l_Total)
                return Finish(l_Session, p_Base);
            return Incomplete(l_Received);
        }

        private static Reply Incomplete(long p_Received)
        {
            Reply l_Reply = new Reply { Status = 308, Description = "Resume Incomplete" };
            if (p_Received > 0)
                l_Reply.Headers["Range"] = "bytes=0-" + (p_Received - 1);
            return l_Reply;
        }

        /// <summary>The last byte arrived: the file gets the content (a new file when the session named none).</summary>
        private Reply Finish(JObject p_Session, string p_Base)
        {
            string l_Caller = (string)p_Session["caller"];
            JObject l_Metadata = p_Session["metadata"] as JObject;
            bool l_SetModifiedDate = (bool)p_Session["setModifiedDate"];
            JObject l_File;
            if (p_Session["fileId"].Type == JTokenType.String)
            {
                l_File = m_Store.FindWritable((string)p_Session["fileId"], l_Caller);
                m_Store.ApplyMetadata(l_File, l_Metadata, l_Caller, l_SetModifiedDate);
            }
            else
            {
                l_File = m_Store.Insert(l_Metadata, l_Caller, (string)p_Session["contentType"]);
            }
            m_Store.SetContent(l_File, PartFile(p_Session), l_SetModifiedDate);
            m_Store.Save(l_File);
            p_Session["completed"] = true;
            p_Session["fileId"] = l_File["id"];
            SaveSession(p_Session);
            return Reply.Json(m_Store.Resource(l_File, l_Caller, p_Base));
        }

        private string SessionFolder(string p_Account)
        {
            string l_Folder = Path.Combine(m_Store.DataFolder, p_Account, "uploads");
            Directory.CreateDirectory(l_Folder);
            return l_Folder;
        }

        private string PartFile(JObject p_Session)
        {
            return Path.Combine(SessionFolder((string)p_Session["caller"]), (string)p_Session["id"] + ".part");
        }

        private void SaveSession(JObject p_Session)
        {
            File.WriteAllText(Path.Combine(SessionFolder((string)p_Session["caller"]), (string)p_Session["id"] + ".json"), p_Session.ToString(Formatting.None));
        }

        private JObject FindSession(string p_SessionId)
        {
            if (p_SessionId.Length == 32 && p_SessionId.All(Uri.IsHexDigit))
            {
                foreach (string l_Account in m_Store.Accounts())
                {
                    string l_File = Path.Combine(m_Store.DataFolder, l_Account, "uploads", p_SessionId + ".json");
                    if (File.Exists(l_File))
                        return DriveStore.Parse(File.ReadAllText(l_File));
                }
            }
            throw new ApiError(404, "notFound", "Upload session not found: " + p_SessionId);
        }

        #endregion

        /// <summary>
        /// Puts a file into an account's drive for tests and demos (no sign-in, no quota check):
        /// POST /admin/import?account=A&amp;path=F/G/name.ext[&amp;mimeType=T][&amp;modifiedDate=D][&amp;trashed=true], body = content.
        /// Folders on the path are found or made; mimeType application/vnd.google-apps.folder makes the last one a folder.
        /// </summary>
        private Reply Import(NameValueCollection p_Query, byte[] p_Body, string p_Base)
        {
            string l_Account = m_Store.FindAccount(p_Query["account"]);
            if (l_Account == null)
                throw new ApiError(404, "notFound", "No account: " + p_Query["account"]);
            string[] l_Names = (p_Query["path"] ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (l_Names.Length == 0)
                throw new ApiError(400, "required", "path is required.");
            string l_Parent = (string)m_Store.Root(l_Account)["id"];
            for (int i = 0; i < l_Names.Length - 1; i++)
                l_Parent = (string)Folder(l_Account, l_Parent, l_Names[i])["id"];
            string l_MimeType = p_Query["mimeType"] ?? "application/octet-stream";
            if (l_MimeType == DriveStore.FolderMimeType)
                return Reply.Json(m_Store.Resource(Folder(l_Account, l_Parent, l_Names[l_Names.Length - 1]), l_Account, p_Base));
            JObject l_Metadata = new JObject(new JProperty("title", l_Names[l_Names.Length - 1]), new JProperty("mimeType", l_MimeType),
                new JProperty("parents", new JArray(new JObject(new JProperty("id", l_Parent)))),
                new JProperty("labels", new JObject(new JProperty("trashed", p_Query["trashed"] == "true"))));
            if (p_Query["modifiedDate"] != null)
                l_Metadata["modifiedDate"] = p_Query["modifiedDate"];
            JObject l_File = m_Store.Insert(l_Metadata, l_Account, null);
            string l_Content = Path.Combine(SessionFolder(l_Account), (string)l_File["id"] + ".import");
            File.WriteAllBytes(l_Content, p_Body);
            m_Store.SetContent(l_File, l_Content, p_Query["modifiedDate"] != null);
            m_Store.Save(l_File);
            return Reply.Json(m_Store.Resource(l_File, l_Account, p_Base));
        }

        private JObject Folder(string p_Account, string p_Parent, string p_Name)
        {
            JObject l_Folder = m_Store.OwnedFiles(p_Account).FirstOrDefault(f => (string)f["mimeType"] == DriveStore.FolderMimeType
                && (string)f["title"] == p_Name && m_Store.ParentIds(f).Contains(p_Parent) && !DriveStore.IsTrashed(f));
            return l_Folder ?? m_Store.Insert(new JObject(new JProperty("title", p_Name), new JProperty("mimeType", DriveStore.FolderMimeType),
                new JProperty("parents", new JArray(new JObject(new JProperty("id", p_Parent))))), p_Account, null);
        }

        private static JObject Json(byte[] p_Body)
        {
            string l_Text = Encoding.UTF8.GetString(p_Body).Trim();
            if (l_Text.Length == 0)
                return null;
            try
            {
                return DriveStore.Parse(l_Text);
            }
            catch (JsonException l_Exception)
            {
                throw new ApiError(400, "parseError", "Parse Error: " + l_Exception.Message);
            }
        }

        private static Dictionary<string, string> Form(byte[] p_Body)
        {
            Dictionary<string, string> l_Form = new Dictionary<string, string>();
            foreach (string l_Pair in Encoding.UTF8.GetString(p_Body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int l_Equals = l_Pair.IndexOf('=');
                string l_Name = l_Equals < 0 ? l_Pair : l_Pair.Substring(0, l_Equals);
                string l_Value = l_Equals < 0 ? "" : l_Pair.Substring(l_Equals + 1);
                l_Form[Uri.UnescapeDataString(l_Name.Replace('+', ' '))] = Uri.UnescapeDataString(l_Value.Replace('+', ' '));
            }
            return l_Form;
        }
    }
}
