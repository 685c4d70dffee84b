// Stand-in for Google.Apis.Upload of Google's .NET client library: media uploads, sent through Google's
// resumable upload protocol (open a session with the metadata, then send the content to it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Google.Apis.Services;

namespace Google.Apis.Upload
{
    /// <summary>How an upload went; a failed upload carries its exception instead of throwing.</summary>
    public interface IUploadProgress
    {
        long BytesSent { get; }

        Exception Exception { get; }
    }

    public abstract class ResumableUpload<TResponse>
    {
        private class Progress : IUploadProgress
        {
            public long BytesSent { get; set; }

            public Exception Exception { get; set; }
        }

        private readonly BaseClientService m_Service;
        private readonly HttpMethod m_Method;
        private readonly string m_Path;
        private readonly object m_Body;
        private readonly Stream m_Stream;
        private readonly string m_ContentType;

        /// <param name="p_Path">Path under the server's upload address, e.g. drive/v2/files/ID.</param>
        internal ResumableUpload(BaseClientService p_Service, HttpMethod p_Method, string p_Path, object p_Body, Stream p_Stream, string p_ContentType)
        {
            m_Service = p_Service;
            m_Method = p_Method;
            m_Path = p_Path;
            m_Body = p_Body;
            m_Stream = p_Stream;
            m_ContentType = p_ContentType;
        }

        /// <summary>The server's answer once the upload completed, otherwise null.</summary>
        public TResponse ResponseBody { get; private set; }

        internal virtual void AddParameters(IDictionary<string, string> p_Parameters)
        {
        }

        public IUploadProgress Upload()
        {
            Progress l_Progress = new Progress();
            try
            {
                Dictionary<string, string> l_Parameters = new Dictionary<string, string>();
                l_Parameters["uploadType"] = "resumable";
                AddParameters(l_Parameters);
                string l_Uri = m_Service.BaseUri + "upload/" + m_Path + "?" + string.Join("&", l_Parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
                Uri l_Session;
                using (HttpRequestMessage l_Request = new HttpRequestMessage(m_Method, l_Uri))
                {
                    l_Request.Content = new StringContent(m_Body == null ? "" : StandInServer.ToJson(m_Body), Encoding.UTF8, "application/json");
                    if (m_ContentType != null)
                        l_Request.Headers.TryAddWithoutValidation("X-Upload-Content-Type", m_ContentType);
                    using (HttpResponseMessage l_Response = m_Service.HttpClient.SendAsync(l_Request).ConfigureAwait(false).GetAwaiter().GetResult())
                    {
                        string l_Answer = l_Response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                        if (!l_Response.IsSuccessStatusCode)
                            throw StandInServer.Error(m_Service.Name, l_Response, l_Answer);
                        l_Session = l_Response.Headers.Location;
                    }
                }
                MemoryStream l_Content = new MemoryStream();
                m_Stream.CopyTo(l_Content);
                byte[] l_Bytes = l_Content.ToArray();
                using (HttpRequestMessage l_Request = new HttpRequestMessage(HttpMethod.Put, l_Session))
                {
                    l_Request.Content = new ByteArrayContent(l_Bytes);
                    l_Request.Content.Headers.ContentRange = l_Bytes.Length == 0
                        ? new ContentRangeHeaderValue(0)
                        : new ContentRangeHeaderValue(0, l_Bytes.Length - 1, l_Bytes.Length);
                    using (HttpResponseMessage l_Response = m_Service.HttpClient.SendAsync(l_Request).ConfigureAwait(false).GetAwaiter().GetResult())
                    {
                        string l_Answer = l_Response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                        if (!l_Response.IsSuccessStatusCode)
                            throw StandInServer.Error(m_Service.Name, l_Response, l_Answer);
                        l_Progress.BytesSent = l_Bytes.Length;
                        ResponseBody = StandInServer.FromJson<TResponse>(l_Answer);
                    }
                }
            }
            catch (Exception l_Exception)
            {
                l_Progress.Exception = l_Exception is AggregateException ? l_Exception.InnerException : l_Exception;
            }
            return l_Progress;
        }
    }
}
