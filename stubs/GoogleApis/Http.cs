// Stand-in for Google.Apis.Http of Google's .NET client library: what a service's HttpClientInitializer is.
namespace Google.Apis.Http
{
    /// <summary>A credential that signs a service's requests with its access token.</summary>
    public interface IConfigurableHttpClientInitializer
    {
        /// <summary>The access token requests carry; fetched from the sign-in server when none is held yet.</summary>
        string GetAccessTokenForRequest();
    }
}
