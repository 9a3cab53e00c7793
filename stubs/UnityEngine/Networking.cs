// Stand-in for UnityWebRequest: no network; each request is handed in process to the storage-server
// stand-in (stubs/StorageServer), and is done when SendWebRequest returns.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { isDone = true; }
    }

    public class UnityWebRequest : System.IDisposable
    {
        readonly string _method;
        readonly string _url;
        readonly byte[] _body;
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        UnityWebRequest(string method, string url, byte[] body)
        {
            _method = method;
            _url = url;
            _body = body;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest("GET", uri, null); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest("PUT", uri, bodyData); }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Always false in this stub, since no request leaves the process, while Unity sets it on
        /// connection failures.
        /// </summary>
        public bool isNetworkError { get { return false; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        public void SetRequestHeader(string name, string value) { _headers[name] = value; }
        public void Dispose() { }

        /// <summary>
        /// The request is finished before this returns, unlike Unity, which completes it over later
        /// frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var (status, body) = StorageServer.BlobStore.Handle(_method, _url, _headers, _body == null ? null : Encoding.UTF8.GetString(_body));
            responseCode = status;
            downloadHandler.text = body;
            if (isHttpError) error = "HTTP/1.1 " + status + " " + body;
            return new UnityWebRequestAsyncOperation();
        }
    }
}
