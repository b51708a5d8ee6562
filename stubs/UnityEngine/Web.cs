// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over real HTTP. The request completes
// when the WWW is made, so a coroutine that yields it resumes the next frame with the answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, int i)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString()));
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        readonly string url;

        // Null on success.
        public string error { get; }
        public string text { get; } = "";

        public WWW(string url, WWWForm form = null)
        {
            this.url = url;
            try
            {
                using var response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().Result);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public Texture2D texture => new Texture2D(Path.GetFileName(new Uri(url).AbsolutePath));

        public void Dispose()
        {
        }
    }
}
