// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers, written for this project:
// the request is handed on to HttpClient, and SendWebRequest is an async operation done when the
// reply is in. The reply is awaited at once, so a request takes no frames and a run of frames goes
// the same way every time.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly HttpRequestMessage message;
        private Task task;

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string url => message.RequestUri.ToString();
        public string method => message.Method.Method;
        /// <summary>Null on a 2xx reply; otherwise the status line or the transport error.</summary>
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => task != null && task.IsCompleted;

        public UnityWebRequest(string url, string method)
        {
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public void SetRequestHeader(string name, string value)
        {
            if (name == "Content-Type") return; // goes with the body
            message.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (uploadHandler != null)
                message.Content = new StringContent(Encoding.UTF8.GetString(uploadHandler.data), Encoding.UTF8, uploadHandler.contentType ?? "application/json");
            task = Send();
            task.Wait();
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Send()
        {
            try
            {
                using var reply = await client.SendAsync(message);
                responseCode = (long)reply.StatusCode;
                var text = await reply.Content.ReadAsStringAsync();
                if (downloadHandler != null) downloadHandler.text = text;
                if (!reply.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + reply.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() => message.Dispose();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        public UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone => webRequest.isDone;
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}
