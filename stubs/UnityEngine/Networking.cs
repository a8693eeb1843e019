// Stand-in for the Unity engine (UnityEngine.Networking and WWW): web requests over HttpClient.
// The host's frame waits for the requests in flight to finish, so a request takes one frame and
// runs are repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        internal byte[] payload;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success, ConnectionError, ProtocolError }
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task task;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public bool isDone => task != null && task.IsCompleted;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Run();
            var op = new UnityWebRequestAsyncOperation { done = () => isDone };
            Runtime.WaitForRequest(task, timeout > 0 ? timeout : 30, op);
            return op;
        }

        async Task Run()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                    message.Content = new ByteArrayContent(uploadHandler.payload);
                foreach (var h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                // A timeout of 0 becomes 30 seconds here, while in Unity 0 means the request never
                // times out.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                HttpResponseMessage response = await client.SendAsync(message, cts.Token);
                responseCode = (long)response.StatusCode;
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                // The error texts here are the stub's own wording; Unity reports its own messages,
                // such as the HTTP status line for a protocol error, so code that matches on
                // Unity's error strings behaves differently.
                if (!response.IsSuccessStatusCode) error = "the server answered " + responseCode;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "no answer in time" : "no server reached";
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>The old web request: http(s) over UnityWebRequest, file:// read from disk.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;
        byte[] fileBytes;
        string fileError;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path)) fileBytes = File.ReadAllBytes(path);
                else fileError = "no file at " + path;
            }
            else
            {
                request = Networking.UnityWebRequest.Get(url);
                request.SendWebRequest();
            }
        }

        public string url { get; }
        public bool isDone => request == null || request.isDone;
        public override bool keepWaiting => !isDone;
        public string error => request == null ? fileError : request.error;
        public byte[] bytes => request == null ? fileBytes : request.downloadHandler.data;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// No image is decoded here: any answer without an error gives a new 1 by 1 texture named
        /// after the url, whereas Unity builds the texture from the downloaded image data.
        /// </summary>
        public Texture2D texture => error == null && bytes != null ? new Texture2D(1, 1) { name = url } : null;
        public void Dispose() { }
    }
}
