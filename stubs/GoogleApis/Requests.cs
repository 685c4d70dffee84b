// Stand-in for Google.Apis.Requests of Google's .NET client library: the base of every API request,
// which sends itself to the stand-in server through its service's HttpClient and reads the JSON answer.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Google.Apis.Services;

namespace Google.Apis.Requests
{
    public abstract class ClientServiceRequest<TResponse>
    {
        private readonly BaseClientService m_Service;
        private readonly HttpMethod m_Method;
        private readonly string m_Path;
        private readonly object m_Body;

        /// <param name="p_Path">Path under the server's address, e.g. drive/v2/files/ID.</param>
        internal ClientServiceRequest(BaseClientService p_Service, HttpMethod p_Method, string p_Path, object p_Body)
        {
            m_Service = p_Service;
            m_Method = p_Method;
            m_Path = p_Path;
            m_Body = p_Body;
        }

        /// <summary>Selector of the fields to include in the response.</summary>
        public string Fields { get; set; }

        /// <summary>Adds the request's own query parameters.</summary>
        internal virtual void AddParameters(IDictionary<string, string> p_Parameters)
        {
        }

        public TResponse Execute()
        {
            Dictionary<string, string> l_Parameters = new Dictionary<string, string>();
            if (Fields != null)
                l_Parameters["fields"] = Fields;
            AddParameters(l_Parameters);
            string l_Uri = m_Service.BaseUri + m_Path;
            if (l_Parameters.Count > 0)
                l_Uri += "?" + string.Join("&", l_Parameters.Select(p => p.Key + "=" + System.Uri.EscapeDataString(p.Value)));
            using (HttpRequestMessage l_Request = new HttpRequestMessage(m_Method, l_Uri))
            {
                if (m_Body != null)
                    l_Request.Content = new StringContent(StandInServer.ToJson(m_Body), Encoding.UTF8, "application/json");
                using (HttpResponseMessage l_Response = m_Service.HttpClient.SendAsync(l_Request).ConfigureAwait(false).GetAwaiter().GetResult())
                {
                    string l_Body = l_Response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    if (!l_Response.IsSuccessStatusCode)
                        throw StandInServer.Error(m_Service.Name, l_Response, l_Body);
                    if (typeof(TResponse) == typeof(string))
                        return (TResponse)(object)l_Body;
                    return StandInServer.FromJson<TResponse>(l_Body);
                }
            }
        }

        internal static string Escape(string p_Segment)
        {
            return System.Uri.EscapeDataString(p_Segment ?? "");
        }
    }
}
