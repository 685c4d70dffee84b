// Stand-in for Google's .NET sign-in library (Google.Apis.Auth): user sign-in without a browser,
// service-account tokens for the user an account acts for, and the token response type. Tokens come
// from the stand-in server's token endpoint (oauth2/token).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Http;
using Google.Apis.Util.Store;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Google.Apis.Auth.OAuth2.Responses
{
    /// <summary>The token the server issued; FileDataStore keeps it as TokenResponse-&lt;user&gt;.</summary>
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public long? ExpiresInSeconds { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }
    }
}

namespace Google.Apis.Auth.OAuth2
{
    public sealed class ClientSecrets
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }
    }

    /// <summary>Asks the server's token endpoint for a token; null when the server refuses the grant.</summary>
    internal static class TokenEndpoint
    {
        internal static TokenResponse Request(IDictionary<string, string> p_Form, out string p_Error)
        {
            p_Error = null;
            using (HttpClient l_Client = new HttpClient())
            using (HttpResponseMessage l_Response = l_Client.PostAsync(StandInServer.BaseAddress + "oauth2/token",
                new FormUrlEncodedContent(p_Form.Where(p => p.Value != null))).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                string l_Body = l_Response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                if (l_Response.IsSuccessStatusCode)
                    return StandInServer.FromJson<TokenResponse>(l_Body);
                p_Error = l_Body;
                try
                {
                    JObject l_Error = JObject.Parse(l_Body);
                    p_Error = (string)l_Error["error"] + ": " + (string)l_Error["error_description"];
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        internal static string Join(IEnumerable<string> p_Scopes)
        {
            return p_Scopes == null ? null : string.Join(" ", p_Scopes);
        }

        /// <summary>An unsigned JWT-shaped assertion naming the service account, the user it acts for and the scopes.</summary>
        internal static string Assertion(string p_Issuer, string p_Subject, IEnumerable<string> p_Scopes, X509Certificate2 p_Certificate)
        {
            JObject l_Claims = new JObject();
            l_Claims["iss"] = p_Issuer;
            if (p_Subject != null)
                l_Claims["sub"] = p_Subject;
            l_Claims["scope"] = Join(p_Scopes);
            l_Claims["iat"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            JObject l_Header = new JObject();
            l_Header["alg"] = "none";
            if (p_Certificate != null)
                l_Header["x5t"] = p_Certificate.Thumbprint;
            return Base64Url(l_Header.ToString(Formatting.None)) + "." + Base64Url(l_Claims.ToString(Formatting.None)) + ".";
        }

        private static string Base64Url(string p_Text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(p_Text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }

    /// <summary>A signed-in user's credential.</summary>
    public class UserCredential : IConfigurableHttpClientInitializer
    {
        private readonly FileDataStore m_DataStore;

        internal UserCredential(ClientSecrets p_Secrets, string p_UserId, TokenResponse p_Token, FileDataStore p_DataStore)
        {
            ClientSecrets = p_Secrets;
            UserId = p_UserId;
            Token = p_Token;
            m_DataStore = p_DataStore;
        }

        internal ClientSecrets ClientSecrets { get; private set; }

        public string UserId { get; private set; }

        public TokenResponse Token { get; set; }

        /// <summary>True when the server still takes the credential's refresh token (the token is renewed and stored); false otherwise.</summary>
        public Task<bool> RefreshTokenAsync(CancellationToken taskCancellationToken)
        {
            return Task.Run(() =>
            {
                string l_Error;
                TokenResponse l_Token = TokenEndpoint.Request(new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", Token == null ? null : Token.RefreshToken },
                    { "client_id", ClientSecrets == null ? null : ClientSecrets.ClientId }
                }, out l_Error);
                if (l_Token == null)
                    return false;
                if (l_Token.RefreshToken == null)
                    l_Token.RefreshToken = Token.RefreshToken;
                Token = l_Token;
                if (m_DataStore != null)
                    m_DataStore.Store(UserId, l_Token);
                return true;
            }, taskCancellationToken);
        }

        string IConfigurableHttpClientInitializer.GetAccessTokenForRequest()
        {
            return Token == null ? null : Token.AccessToken;
        }
    }

    /// <summary>
    /// Sign-in without a browser: the user asked for is signed in by the server when its account exists.
    /// A token stored for the user is used again while the server still takes it.
    /// </summary>
    public static class GoogleWebAuthorizationBroker
    {
        public static Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user,
            CancellationToken taskCancellationToken, FileDataStore dataStore = null)
        {
            return Task.Run(() =>
            {
                TokenResponse l_Stored = dataStore == null ? null : dataStore.Get<TokenResponse>(user);
                if (l_Stored != null)
                {
                    UserCredential l_Credential = new UserCredential(clientSecrets, user, l_Stored, dataStore);
                    if (l_Credential.RefreshTokenAsync(taskCancellationToken).Result)
                        return l_Credential;
                }
                string l_Error;
                TokenResponse l_Token = TokenEndpoint.Request(new Dictionary<string, string>
                {
                    { "grant_type", "sign_in" },
                    { "user", user },
                    { "scope", TokenEndpoint.Join(scopes) },
                    { "client_id", clientSecrets == null ? null : clientSecrets.ClientId }
                }, out l_Error);
                if (l_Token == null)
                    throw new InvalidOperationException("Sign-in failed for " + user + ": " + l_Error);
                if (dataStore != null)
                    dataStore.Store(user, l_Token);
                return new UserCredential(clientSecrets, user, l_Token, dataStore);
            }, taskCancellationToken);
        }
    }

    /// <summary>A service account acting for a user (domain-wide delegation); its token is fetched on first use.</summary>
    public class ServiceAccountCredential : IConfigurableHttpClientInitializer
    {
        public class Initializer
        {
            public Initializer(string id)
            {
                Id = id;
            }

            public string Id { get; private set; }

            /// <summary>The user the service account acts for.</summary>
            public string User { get; set; }

            public IEnumerable<string> Scopes { get; set; }

            internal X509Certificate2 Certificate { get; private set; }

            public Initializer FromCertificate(X509Certificate2 certificate)
            {
                Certificate = certificate;
                return this;
            }
        }

        private readonly Initializer m_Initializer;
        private readonly object m_Lock = new object();

        public ServiceAccountCredential(Initializer initializer)
        {
            m_Initializer = initializer;
        }

        public string Id
        {
            get { return m_Initializer.Id; }
        }

        public string User
        {
            get { return m_Initializer.User; }
        }

        public TokenResponse Token { get; private set; }

        string IConfigurableHttpClientInitializer.GetAccessTokenForRequest()
        {
            lock (m_Lock)
            {
                if (Token == null)
                {
                    string l_Error;
                    Token = TokenEndpoint.Request(new Dictionary<string, string>
                    {
                        { "grant_type", "urn:ietf:params:oauth:grant-type:jwt-bearer" },
                        { "assertion", TokenEndpoint.Assertion(m_Initializer.Id, m_Initializer.User, m_Initializer.Scopes, m_Initializer.Certificate) }
                    }, out l_Error);
                    if (Token == null)
                        throw new InvalidOperationException("Service account " + Id + " got no token for " + User + ": " + l_Error);
                }
                return Token.AccessToken;
            }
        }
    }

    /// <summary>A credential read from a service account's JSON key; it acts as the key's client_email.</summary>
    public class GoogleCredential : IConfigurableHttpClientInitializer
    {
        private readonly ServiceAccountCredential m_Credential;

        private GoogleCredential(ServiceAccountCredential p_Credential)
        {
            m_Credential = p_Credential;
        }

        public static GoogleCredential FromStream(Stream stream)
        {
            JObject l_Key;
            using (StreamReader l_Reader = new StreamReader(stream))
                l_Key = JObject.Parse(l_Reader.ReadToEnd());
            return new GoogleCredential(new ServiceAccountCredential(new ServiceAccountCredential.Initializer((string)l_Key["client_email"])));
        }

        public GoogleCredential CreateScoped(IEnumerable<string> scopes)
        {
            return new GoogleCredential(new ServiceAccountCredential(new ServiceAccountCredential.Initializer(m_Credential.Id) { Scopes = scopes }));
        }

        string IConfigurableHttpClientInitializer.GetAccessTokenForRequest()
        {
            return ((IConfigurableHttpClientInitializer)m_Credential).GetAccessTokenForRequest();
        }
    }
}
