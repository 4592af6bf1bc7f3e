// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm doing real HTTP with System.Net.Http in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        Dictionary<string, string> respHeaders = new Dictionary<string, string>();
        Texture2D tex;

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var kv in headers)
                        if (!kv.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) && !req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(kv.Key);
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                if (postData != null && req.Content.Headers.ContentType == null)
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using var resp = await client.SendAsync(req).ConfigureAwait(false);
                body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var h = new Dictionary<string, string>();
                h["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                respHeaders = h;
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception ex)
            {
                err = ex.InnerException?.Message ?? ex.Message;
            }
            done = true;
        }

        public bool isDone => done;
        /// <summary>
        /// progress jumps from 0 to 1 when the request ends, where Unity reports partial progress
        /// during the download.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public string error => done ? err : null;
        public byte[] bytes => done ? body : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        public Dictionary<string, string> responseHeaders => done ? respHeaders : new Dictionary<string, string>();
        /// <summary>
        /// texture decodes nothing here: it reads only width and height from a PNG or JPEG header
        /// (1x1 for anything else) and makes a texture of that size, where Unity fills it with the
        /// decoded pixels.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (tex != null) return tex;
                var (w, h) = ImageSize(bytes);
                return done ? tex = new Texture2D(w, h) : new Texture2D(1, 1);
            }
        }
        public void Dispose() { }

        // Width and height from a PNG or JPEG header; 1x1 otherwise.
        static (int, int) ImageSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    int m = b[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                        return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
            return (1, 1);
        }

        public static string EscapeURL(string s) => s == null ? null : Escape(Encoding.UTF8.GetBytes(s));
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));

        internal static string Escape(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (var c in bytes)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append((char)c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(c.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.Escape(Encoding.UTF8.GetBytes(f.Key))).Append('=').Append(WWW.Escape(Encoding.UTF8.GetBytes(f.Value)));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
