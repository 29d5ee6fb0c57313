// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// WWW, WWWForm and UnityWebRequest: real HTTP (HttpClient) and file:// reads, done at once so runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        /// <summary>
        /// Requests give up after ten seconds and report "Request timeout"; Unity's web requests
        /// set no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal struct Result { public byte[] body; public string error; public long code; }

        internal static Result Send(string url, string method, byte[] body, string contentType, Dictionary<string, string> headers)
        {
            var r = new Result { body = Array.Empty<byte>() };
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    // Extra slashes after the scheme name the same local path, as the engine reads them.
                    string path = Uri.UnescapeDataString("/" + url.Substring(7).TrimStart('/'));
                    if (File.Exists(path)) { r.body = File.ReadAllBytes(path); r.code = 200; }
                    else r.error = "Cannot find file " + path;
                    return r;
                }
                var uri = new Uri(url);
                var req = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = client.Send(req);
                r.code = (long)resp.StatusCode;
                r.body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { r.error = e is TaskCanceledException ? "Request timeout" : e.Message; }
            return r;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        internal byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                    sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : IDisposable
    {
        readonly Http.Result result;
        /// <summary>
        /// The request runs to its end inside the constructor, so isDone is true and progress is 1
        /// at once, unlike Unity's WWW, which fetches in the background and starts with isDone
        /// false.
        /// </summary>
        public WWW(string url) { this.url = url; result = Http.Send(url, "GET", null, null, null); }
        public WWW(string url, WWWForm form) { this.url = url; result = Http.Send(url, "POST", form.data, "application/x-www-form-urlencoded", null); }

        public string url { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string error => result.error;
        public byte[] bytes => result.body;
        public string text => Encoding.UTF8.GetString(result.body);

        // A body that is not a PNG gives the engine's small 8×8 placeholder.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (!t.LoadImage(result.body)) { t = new Texture2D(8, 8); Array.Fill(t.Pixels, Color.red); }
                return t;
            }
        }

        /// <summary>
        /// All three arguments are ignored and only PCM WAV decodes, while Unity picks the decoder
        /// from audioType.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => Wav.Read(result.body, Path.GetFileNameWithoutExtension(new Uri(url).LocalPath));
        public void Dispose() { }
    }

    // PCM WAV (8 or 16 bit) into a clip; anything else gives null.
    internal static class Wav
    {
        internal static AudioClip Read(byte[] b, string name)
        {
            if (b == null || b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int channels = 0, rate = 0, bits = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int len = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ")
                {
                    if (BitConverter.ToInt16(b, i + 8) != 1) return null;
                    channels = BitConverter.ToInt16(b, i + 10); rate = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22);
                }
                else if (id == "data" && channels > 0 && (bits == 16 || bits == 8))
                {
                    len = Math.Min(len, b.Length - i - 8);
                    int count = len / (bits / 8);
                    var samples = new float[count - count % channels];
                    for (int s = 0; s < samples.Length; s++)
                        samples[s] = bits == 16 ? BitConverter.ToInt16(b, i + 8 + s * 2) / 32768f : (b[i + 8 + s] - 128) / 128f;
                    var clip = AudioClip.Create(name, Math.Max(1, samples.Length / channels), channels, rate, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                i += 8 + len + (len & 1);
            }
            return null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = Array.Empty<byte>();
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        byte[] body;
        string contentType;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, "POST") { body = form.data, contentType = "application/x-www-form-urlencoded" };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => isDone && error != null && responseCode == 0;
        public bool isHttpError => responseCode >= 400;

        /// <summary>
        /// Sends and waits for the reply before returning, so the operation comes back already
        /// done; in Unity the request finishes over later frames, which callers wait for through
        /// the async operation.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var r = Http.Send(url, method, body, contentType, null);
            downloadHandler.bytes = r.body;
            error = r.error;
            responseCode = r.code;
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true, progress = 1f };
        }
        public void Dispose() { }
    }
}
