// Stand-in for Unity's WWW and WWWForm: a real HTTP request made at once in the constructor.
// Setting: env GAME_SERVER_URL (e.g. http://127.0.0.1:8099). When set, the scheme, host and port of
// every http/https URL are replaced by it and the path is kept, so the game's own URLs reach the
// server stand-in on this machine; when unset, no request leaves the process and `error` says there
// is no connection. file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        internal static readonly Dictionary<string, WWW> cache = new Dictionary<string, WWW>();

        readonly string url;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }

        public Texture2D texture { get { return bytes == null ? null : Texture2D.FromPng(bytes); } }

        AssetBundle bundle;
        public AssetBundle assetBundle
        {
            get
            {
                if ((bundle == null || bundle.unloaded) && error == null && bytes != null) bundle = new AssetBundle(text);
                return bundle;
            }
        }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try { Fetch(form); }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>Keeps downloaded bodies by URL until Caching.CleanCache().</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www;
            if (cache.TryGetValue(url, out www)) return www;
            www = new WWW(url);
            if (www.error == null) cache[url] = www;
            return www;
        }

        void Fetch(WWWForm form)
        {
            if (url.StartsWith("file://"))
            {
                string path = new Uri(url).LocalPath;
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
                return;
            }
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                error = "Cannot resolve destination host: no connection";
                return;
            }
            var uri = new Uri(url);
            string target = server.TrimEnd('/') + uri.AbsolutePath + uri.Query;
            var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
            using (HttpResponseMessage response = client.Send(request))
            {
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }

        public void Dispose() { }
    }
}
