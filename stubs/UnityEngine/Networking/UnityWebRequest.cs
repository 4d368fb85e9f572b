// Stand-in for UnityEngine.Networking.UnityWebRequest (engine host): real HTTP through HttpClient; STANDIN_HOSTS maps hosts to local servers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>host → base URL ("http://127.0.0.1:5080"); a mapped host's scheme://host[:port] is replaced, path and query kept.</summary>
        public static Dictionary<string, string> HostMap = ReadHostMap(Environment.GetEnvironmentVariable("STANDIN_HOSTS"));

        /// <summary>
        /// Requests here time out after ten seconds, unlike Unity, whose timeout defaults to 0,
        /// meaning no timeout.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(10) };

        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        Task m_Task;

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get { return m_Task != null && m_Task.IsCompleted; } }
        /// <summary>
        /// Progress here is only ever 0 or 1, unlike Unity, which also reports values in between
        /// while a transfer runs.
        /// </summary>
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
            byte[] body = MultipartForm.Serialize(multipartFormSections, boundary);
            return Post(uri, body, "multipart/form-data; boundary=" + boundary);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] body = formData.Build(out string contentType);
            return Post(uri, body, contentType);
        }

        static UnityWebRequest Post(string uri, byte[] body, string contentType)
        {
            var request = new UnityWebRequest(uri, "POST");
            request.uploadHandler = new UploadHandlerRaw(body) { contentType = contentType };
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_RequestHeaders[name] = value;
        }

        /// <summary>Null until a response has arrived; names match case-insensitively.</summary>
        public Dictionary<string, string> GetResponseHeaders()
        {
            return isDone ? m_ResponseHeaders : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call here keeps the first task and returns a new operation, unlike Unity,
            // which throws an InvalidOperationException when a request is sent again.
            if (m_Task == null)
                m_Task = Send(MapUrl(url));
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Send(string target)
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), target);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                        message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
                foreach (var header in m_RequestHeaders)
                {
                    // A header that HttpClient refuses as a request header is moved to the content
                    // headers. If there is no body, it is dropped and never sent.
                    if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) || message.Content == null)
                        continue;
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using HttpResponseMessage response = await s_Client.SendAsync(message).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var header in response.Headers)
                    headers[header.Key] = string.Join(", ", header.Value);
                foreach (var header in response.Content.Headers)
                    headers[header.Key] = string.Join(", ", header.Value);
                m_ResponseHeaders = headers;
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null)
                    downloadHandler.data = body;
                if (responseCode >= 400)
                    error = "HTTP/" + response.Version.ToString(2) + " " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                if (e is TaskCanceledException || e is TimeoutException)
                    error = "Request timeout";
                else if (e.InnerException is SocketException se && se.SocketErrorCode == SocketError.HostNotFound)
                    error = "Cannot resolve destination host";
                else
                    error = "Cannot connect to destination host";
            }
        }

        static string MapUrl(string address)
        {
            int start = address.IndexOf("://", StringComparison.Ordinal);
            if (start < 0)
                return address;
            // The host-map lookup key drops any userinfo before '@' and any port, but keeps a
            // bracketed IPv6 host whole. Map entries must therefore name bare hosts. A "host:port"
            // key never matches.
            int end = address.IndexOfAny(new[] { '/', '?', '#' }, start + 3);
            if (end < 0)
                end = address.Length;
            string host = address.Substring(start + 3, end - start - 3);
            host = host.Substring(host.LastIndexOf('@') + 1);
            int colon = host.LastIndexOf(':');
            if (colon >= 0 && !host.EndsWith("]", StringComparison.Ordinal))
                host = host.Substring(0, colon);
            if (HostMap == null || !HostMap.TryGetValue(host, out string baseUrl))
                return address;
            return baseUrl.TrimEnd('/') + address.Substring(end);
        }

        static Dictionary<string, string> ReadHostMap(string setting)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string entry in (setting ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0)
                    map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
            }
            return map;
        }

        public void Dispose()
        {
            // This only drops the handler references. A request already sent keeps running, unlike
            // Unity, which aborts it on Dispose.
            uploadHandler = null;
            downloadHandler = null;
        }
    }
}
