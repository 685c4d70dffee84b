// Stand-in for Google's Drive v2 .NET client library (Google.Apis.Drive.v2): the service and the
// files, permissions and about resources the code calls; every request goes to the stand-in server.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;

namespace Google.Apis.Drive.v2
{
    public class DriveService : BaseClientService
    {
        public DriveService()
            : this(new Initializer())
        {
        }

        public DriveService(Initializer initializer)
            : base(initializer)
        {
            Files = new FilesResource(this);
            Permissions = new PermissionsResource(this);
            About = new AboutResource(this);
        }

        public override string Name
        {
            get { return "drive"; }
        }

        public class Scope
        {
            public const string Drive = "https://www.googleapis.com/auth/drive";
            public const string DriveAppdata = "https://www.googleapis.com/auth/drive.appdata";
            public const string DriveFile = "https://www.googleapis.com/auth/drive.file";
            public const string DriveMetadata = "https://www.googleapis.com/auth/drive.metadata";
        }

        public virtual FilesResource Files { get; private set; }

        public virtual PermissionsResource Permissions { get; private set; }

        public virtual AboutResource About { get; private set; }
    }

    public class FilesResource
    {
        private readonly DriveService m_Service;

        public FilesResource(DriveService service)
        {
            m_Service = service;
        }

        public virtual GetRequest Get(string fileId)
        {
            return new GetRequest(m_Service, fileId);
        }

        public virtual ListRequest List()
        {
            return new ListRequest(m_Service);
        }

        public virtual InsertRequest Insert(Data.File body)
        {
            return new InsertRequest(m_Service, body);
        }

        public virtual InsertMediaUpload Insert(Data.File body, Stream stream, string contentType)
        {
            return new InsertMediaUpload(m_Service, body, stream, contentType);
        }

        public virtual UpdateMediaUpload Update(Data.File body, string fileId, Stream stream, string contentType)
        {
            return new UpdateMediaUpload(m_Service, body, fileId, stream, contentType);
        }

        public virtual DeleteRequest Delete(string fileId)
        {
            return new DeleteRequest(m_Service, fileId);
        }

        public class GetRequest : ClientServiceRequest<Data.File>
        {
            public GetRequest(DriveService service, string fileId)
                : base(service, HttpMethod.Get, "drive/v2/files/" + Escape(fileId), null)
            {
            }
        }

        public class ListRequest : ClientServiceRequest<Data.FileList>
        {
            public ListRequest(DriveService service)
                : base(service, HttpMethod.Get, "drive/v2/files", null)
            {
            }

            public virtual int? MaxResults { get; set; }

            public virtual string PageToken { get; set; }

            /// <summary>Query, e.g. 'ID' in parents and trashed = false.</summary>
            public virtual string Q { get; set; }

            /// <summary>Comma-separated spaces: drive, appDataFolder.</summary>
            public virtual string Spaces { get; set; }

            internal override void AddParameters(IDictionary<string, string> p_Parameters)
            {
                if (MaxResults != null)
                    p_Parameters["maxResults"] = MaxResults.Value.ToString();
                if (PageToken != null)
                    p_Parameters["pageToken"] = PageToken;
                if (Q != null)
                    p_Parameters["q"] = Q;
                if (Spaces != null)
                    p_Parameters["spaces"] = Spaces;
            }
        }

        public class InsertRequest : ClientServiceRequest<Data.File>
        {
            public InsertRequest(DriveService service, Data.File body)
                : base(service, HttpMethod.Post, "drive/v2/files", body)
            {
            }
        }

        public class InsertMediaUpload : ResumableUpload<Data.File>
        {
            public InsertMediaUpload(DriveService service, Data.File body, Stream stream, string contentType)
                : base(service, HttpMethod.Post, "drive/v2/files", body, stream, contentType)
            {
            }
        }

        public class UpdateMediaUpload : ResumableUpload<Data.File>
        {
            public UpdateMediaUpload(DriveService service, Data.File body, string fileId, Stream stream, string contentType)
                : base(service, HttpMethod.Put, "drive/v2/files/" + ClientServiceRequest<Data.File>.Escape(fileId), body, stream, contentType)
            {
            }

            /// <summary>Whether the content becomes a new revision.</summary>
            public virtual bool? NewRevision { get; set; }

            internal override void AddParameters(IDictionary<string, string> p_Parameters)
            {
                if (NewRevision != null)
                    p_Parameters["newRevision"] = NewRevision.Value ? "true" : "false";
            }
        }

        public class DeleteRequest : ClientServiceRequest<string>
        {
            public DeleteRequest(DriveService service, string fileId)
                : base(service, HttpMethod.Delete, "drive/v2/files/" + Escape(fileId), null)
            {
            }
        }
    }

    public class PermissionsResource
    {
        private readonly DriveService m_Service;

        public PermissionsResource(DriveService service)
        {
            m_Service = service;
        }

        public virtual ListRequest List(string fileId)
        {
            return new ListRequest(m_Service, fileId);
        }

        public virtual InsertRequest Insert(Data.Permission body, string fileId)
        {
            return new InsertRequest(m_Service, body, fileId);
        }

        public class ListRequest : ClientServiceRequest<Data.PermissionList>
        {
            public ListRequest(DriveService service, string fileId)
                : base(service, HttpMethod.Get, "drive/v2/files/" + Escape(fileId) + "/permissions", null)
            {
            }
        }

        public class InsertRequest : ClientServiceRequest<Data.Permission>
        {
            public InsertRequest(DriveService service, Data.Permission body, string fileId)
                : base(service, HttpMethod.Post, "drive/v2/files/" + Escape(fileId) + "/permissions", body)
            {
            }

            public virtual bool? SendNotificationEmails { get; set; }

            internal override void AddParameters(IDictionary<string, string> p_Parameters)
            {
                if (SendNotificationEmails != null)
                    p_Parameters["sendNotificationEmails"] = SendNotificationEmails.Value ? "true" : "false";
            }
        }
    }

    public class AboutResource
    {
        private readonly DriveService m_Service;

        public AboutResource(DriveService service)
        {
            m_Service = service;
        }

        public virtual GetRequest Get()
        {
            return new GetRequest(m_Service);
        }

        public class GetRequest : ClientServiceRequest<Data.About>
        {
            public GetRequest(DriveService service)
                : base(service, HttpMethod.Get, "drive/v2/about", null)
            {
            }
        }
    }
}
