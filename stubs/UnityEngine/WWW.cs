// Stand-in for Unity's WWW and WWWForm over HTTP. The hosts the game names (backend.example,
// updates.example) are pointed at the stand-in server (setting ALTADOR_SERVER); ALTADOR_OFFLINE=1 fails
// every request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
    }

    public partial class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        byte[] body;
        string errorText;

        public string url { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            // With ALTADOR_OFFLINE=1 no request is made and the error is set at once, so isDone is
            // true from the start; Unity's WWW has no such setting.
            if (Settings.Offline)
            {
                errorText = "Cannot resolve destination host";
                return;
            }
            string target = Settings.MapUrl(url);
            // Requests to hosts ending in .example go to ALTADOR_SERVER, while url still gives the
            // address asked for; Unity's WWW requests the URL as given.
            request = form == null ? client.GetAsync(target) : client.PostAsync(target, new FormUrlEncodedContent(form.fields));
        }

        /// <summary>Waits for the answer (loopback only), so a frame sees the request finished.</summary>
        public bool isDone
        {
            get
            {
                // Unlike Unity's WWW, whose isDone only reports the state, this getter blocks the
                // caller on the HTTP task for up to ten seconds and gives false only when that
                // wait runs out; the first reading that sees the answer stores body and error, so
                // later readings return true at once.
                if (request == null || body != null || errorText != null) return true;
                try
                {
                    if (!request.Wait(TimeSpan.FromSeconds(10))) return false;
                    HttpResponseMessage response = request.Result;
                    body = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    errorText = (e.InnerException ?? e).Message;
                    body = new byte[0];
                }
                return true;
            }
        }

        public string error { get { return isDone ? errorText : null; } }
        public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// progress is only 0 or 1 here, unlike Unity's WWW, which reports the fraction downloaded
        /// so far.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        /// <summary>
        /// Dispose does nothing in this class; in Unity it aborts a request still running and frees
        /// the object's data.
        /// </summary>
        public void Dispose() { }

        /// <summary>Nothing decodes images here: the texture becomes a blank 1x1 placeholder.</summary>
        public void LoadImageIntoTexture(Texture2D texture) { texture.Resize(1, 1); }
    }
}
