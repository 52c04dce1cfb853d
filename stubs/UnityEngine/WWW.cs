// Stands in for the engine's WWW: reads file:// paths and fetches http(s) addresses in the background.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> task;
        AssetBundle bundle;
        Texture2D m_Texture;
        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // "file:///C:/x" -> "C:/x"; "file:////tmp/x" -> "/tmp/x"
                string path = url.Substring(7);
                path = Regex.IsMatch(path, "^/+[A-Za-z]:") ? path.TrimStart('/') : Regex.Replace(path, "^/+", "/");
                task = Task.Run(() => File.ReadAllBytes(path));
            }
            else task = Fetch(url);
        }

        static async Task<byte[]> Fetch(string url)
        {
            using (HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false))
            {
                if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Progress jumps from 0 to 1 with nothing between, where Unity reports the fraction
        /// received.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error
        {
            get
            {
                if (!task.IsFaulted) return null;
                Exception e = task.Exception.GetBaseException();
                return e.Message;
            }
        }
        public byte[] bytes { get { return isDone && !task.IsFaulted ? task.Result : new byte[0]; } }
        public Texture2D texture
        {
            get
            {
                // The texture is made once and kept, so a read before the download ends keeps what
                // the bytes held then, whereas Unity makes a new texture on every read.
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.name = Path.GetFileNameWithoutExtension(url);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && error == null) bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                return bundle;
            }
        }

        // yield return www waits until it is done
        public bool MoveNext() { return !isDone; }
        public object Current { get { return null; } }
        public void Reset() { }
        public void Dispose() { }
    }
}
