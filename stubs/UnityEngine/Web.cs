// A plain stand-in for the Unity engine: WWW, WWWForm and UnityEngine.Networking's UnityWebRequest, doing real HTTP (and file://) with HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// One request on a worker thread; the frame loop polls done.
    internal sealed class HttpFetch
    {
        /// <summary>
        /// Every request gives up after 60 seconds, while Unity's UnityWebRequest has no timeout by
        /// default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task task;
        internal byte[] data = new byte[0];
        internal long status;
        internal string error;
        internal bool networkError;

        internal static int inFlight;

        internal HttpFetch(string url, HttpMethod method, HttpContent content)
        {
            Interlocked.Increment(ref inFlight);
            task = Task.Run(() => Run(url, method, content));
        }
        internal bool done { get { return task.IsCompleted; } }
        internal void Wait() { task.Wait(); }

        async Task Run(string url, HttpMethod method, HttpContent content)
        {
            try
            {
                if (url.StartsWith("file://") || !url.Contains("://"))
                {
                    string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
                    if (!File.Exists(path)) { networkError = true; error = "Cannot open file " + path; return; }
                    data = File.ReadAllBytes(path);
                    status = 200;
                    return;
                }
                using (var request = new HttpRequestMessage(method, url) { Content = content })
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    status = (int)response.StatusCode;
                    if (status >= 400) error = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                networkError = true;
                error = "Cannot connect to destination host: " + ex.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpFetch fetch;
        public string url { get; }
        public WWW(string url) { this.url = url; fetch = new HttpFetch(url, HttpMethod.Get, null); }
        public WWW(string url, WWWForm form) { this.url = url; fetch = new HttpFetch(url, HttpMethod.Post, form.Content()); }

        public override bool keepWaiting { get { return !fetch.done; } }
        public bool isDone { get { return fetch.done; } }
        /// <summary>
        /// Only 0 or 1 here, where Unity reports the share already downloaded.
        /// </summary>
        public float progress { get { return fetch.done ? 1f : 0f; } }
        public string error { get { fetch.Wait(); return fetch.error; } }
        public byte[] bytes { get { fetch.Wait(); return fetch.data; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { return error == null ? AssetBundle.FromBytes(bytes) : null; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
        internal virtual void Receive(byte[] bytes) { data = bytes; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }
        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        HttpFetch fetch;
        HttpContent content;
        bool delivered;
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri) { method = "POST", content = formData.Content(), downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            fetch = new HttpFetch(url, new HttpMethod(method), content);
            return new UnityWebRequestAsyncOperation { webRequest = this, done = () => isDone };
        }

        /// Done once the answer has come and been handed to the download handler.
        public bool isDone
        {
            get
            {
                if (fetch == null || !fetch.done) return false;
                // The handler gets the data only when isDone is first read after the fetch ends;
                // Unity fills it as the reply arrives.
                if (!delivered) { delivered = true; downloadHandler?.Receive(fetch.data); }
                return true;
            }
        }
        public bool isNetworkError { get { return isDone && fetch.networkError; } }
        public bool isHttpError { get { return isDone && !fetch.networkError && fetch.status >= 400; } }
        public string error { get { return isDone ? fetch.error : null; } }
        /// <summary>
        /// Aborts nothing here, unlike Unity, where Dispose aborts an unfinished request.
        /// </summary>
        public void Dispose() { }
    }
}
