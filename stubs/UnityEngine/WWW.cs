// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET started at once on a background task (timeout 5 s).
// `yield return www;` waits until it is done (CustomYieldInstruction).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        volatile bool done;
        byte[] data = new byte[0];
        string errorText;

        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url).ConfigureAwait(false);
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (TaskCanceledException) { errorText = "Request timeout"; }
                catch (Exception e) { errorText = e.InnerException?.Message ?? e.Message; }
                finally { done = true; }
            });
        }

        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public string error => done ? errorText : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(data) : "";
        public override bool keepWaiting => !done;

        public void Dispose() { }
    }
}
