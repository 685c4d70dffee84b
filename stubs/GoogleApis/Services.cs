// Stand-in for Google.Apis.Services of Google's .NET client library: the base of every API service.
// Its HttpClient sends each request with "Authorization: Bearer <token>" of the service's credential.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Http;

namespace Google.Apis.Services
{
    public abstract class BaseClientService
    {
        public class Initializer
        {
            public Initializer()
            {
                GZipEnabled = true;
            }

            public IConfigurableHttpClientInitializer HttpClientInitializer { get; set; }

            public string ApplicationName { get; set; }

            public bool GZipEnabled { get; set; }
        }

        private readonly Lazy<HttpClient> m_HttpClient;

        protected BaseClientService(Initializer initializer)
        {
            HttpClientInitializer = initializer.HttpClientInitializer;
            ApplicationName = initializer.ApplicationName;
            GZipEnabled = initializer.GZipEnabled;
            m_HttpClient = new Lazy<HttpClient>(CreateHttpClient);
        }

        public IConfigurableHttpClientInitializer HttpClientInitializer { get; private set; }

        public string ApplicationName { get; private set; }

        public bool GZipEnabled { get; private set; }

        /// <summary>The service's name in errors, e.g. drive.</summary>
        public abstract string Name { get; }

        /// <summary>Where the service's requests go (see StandInServer).</summary>
        public string BaseUri
        {
            // Every service here shares one base address, and each request path names its API. In
            // the library, each service has its own BaseUri.
            get { return StandInServer.BaseAddress; }
        }

        /// <summary>Sends requests signed with the service's credential, e.g. downloads of a file's downloadUrl.</summary>
        public HttpClient HttpClient
        {
            get { return m_HttpClient.Value; }
        }

        private HttpClient CreateHttpClient()
        {
            HttpClientHandler l_Handler = new HttpClientHandler();
            if (GZipEnabled)
                l_Handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return new HttpClient(new AuthorizingHandler(HttpClientInitializer, l_Handler));
        }

        private class AuthorizingHandler : DelegatingHandler
        {
            private readonly IConfigurableHttpClientInitializer m_Credential;

            internal AuthorizingHandler(IConfigurableHttpClientInitializer p_Credential, HttpMessageHandler p_Inner)
                : base(p_Inner)
            {
                m_Credential = p_Credential;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (m_Credential != null && request.Headers.Authorization == null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", m_Credential.GetAccessTokenForRequest());
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
