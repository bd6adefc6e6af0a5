// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET started at once on a background task (timeout 5 s).
// `yield return www;` waits until it is done (CustomYieldInstruction); src/ reads only its error, then disposes it.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        volatile bool done;
        string errorText;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (TaskCanceledException) { errorText = "no answer within 5 s"; }
                catch (Exception e) { errorText = e.InnerException?.Message ?? e.Message; }
                finally { done = true; }
            });
        }

        public string error => done ? errorText : null;
        public override bool keepWaiting => !done;

        /// <summary>The engine frees the request's native side here; the stand-in's response is freed when it ends.</summary>
        public void Dispose() { }
    }
}
