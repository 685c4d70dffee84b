// Stand-in for Google's Admin SDK Directory v1 .NET client library
// (Google.Apis.Admin.Directory.directory_v1): looking a user up in the stand-in server's directory.
using System.Net.Http;
using Google.Apis.Requests;
using Google.Apis.Services;
using Newtonsoft.Json;

namespace Google.Apis.Admin.Directory.directory_v1
{
    public class DirectoryService : BaseClientService
    {
        public DirectoryService(Initializer initializer)
            : base(initializer)
        {
            Users = new UsersResource(this);
        }

        public override string Name
        {
            get { return "admin"; }
        }

        public class Scope
        {
            public const string AdminDirectoryUser = "https://www.googleapis.com/auth/admin.directory.user";
        }

        public virtual UsersResource Users { get; private set; }
    }

    public class UsersResource
    {
        private readonly DirectoryService m_Service;

        public UsersResource(DirectoryService service)
        {
            m_Service = service;
        }

        /// <summary>The user with this address; the request fails (404) for an unknown user.</summary>
        public virtual GetRequest Get(string userKey)
        {
            return new GetRequest(m_Service, userKey);
        }

        public class GetRequest : ClientServiceRequest<Data.User>
        {
            public GetRequest(DirectoryService service, string userKey)
                : base(service, HttpMethod.Get, "admin/directory/v1/users/" + Escape(userKey), null)
            {
            }
        }
    }
}

namespace Google.Apis.Admin.Directory.directory_v1.Data
{
    public class User
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("primaryEmail")]
        public virtual string PrimaryEmail { get; set; }
    }
}
