// Stand-in for Unity's web requests (not rebuilt here): real HTTP GETs through System.Net.Http, which honours
// the proxy setting (HttpClient.DefaultProxy or the http_proxy variable).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        public string url;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        /// <summary>Starts the request; a coroutine that yields the operation resumes when it is done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task task = Task.Run(Send);
            return new UnityWebRequestAsyncOperation { done = () => task.IsCompleted };
        }

        /// <summary>
        /// Unity's timeout of 0 means no limit, but here a request fails as ConnectionError after
        /// 30 seconds, and result, error and data are written off the main thread.
        /// </summary>
        async Task Send()
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                using HttpResponseMessage response = await client.GetAsync(url);
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data = new byte[0];

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }
}
