// Stand-in for UnityEngine.WWW and WWWForm (real HTTP with HttpClient) and UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        internal IEnumerable<KeyValuePair<string, string>> Fields { get { return fields; } }
        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f =>
                    Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> inflight = new List<WWW>();
        readonly Task task;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, PostHeaders(form)) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            // Any Content-Type in the headers is dropped, so the body is always sent as
            // form-urlencoded, while Unity sends the Content-Type given in the headers.
            if (headers != null)
                foreach (var h in headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(request);
            lock (inflight) inflight.Add(this);
        }

        static Dictionary<string, string> PostHeaders(WWWForm form) { return form.headers; }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>Waits for every request in flight (the engine does this before each frame).</summary>
        internal static void WaitAll()
        {
            WWW[] list;
            lock (inflight) { list = inflight.ToArray(); inflight.Clear(); }
            foreach (var w in list) w.task.Wait(TimeSpan.FromSeconds(30));
        }
        internal static void Reset() { WaitAll(); }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Progress goes straight from 0 to 1 when the request finishes, while Unity reports
        /// partial download progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(1, 1);
                t.LoadImage(bytes);
                return t;
            }
        }
        /// <summary>
        /// The downloaded bytes are not loaded: this gives an empty bundle named after the last
        /// segment of the URL, while Unity builds the bundle from the data.
        /// </summary>
        public AssetBundle assetBundle { get { return new AssetBundle { name = url.Substring(url.LastIndexOf('/') + 1) }; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame, built by the builder registered under its name.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
