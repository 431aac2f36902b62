// Stand-in for Unity's WWW: a real HTTP POST of the given body and headers, run as a Task that a coroutine waits on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Send(url, postData, headers);
        }

        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;

        // The request and response are released when the task ends; nothing else is held.
        public void Dispose() { }

        static async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var h in headers)
            {
                // HttpClient sets Content-Length itself; Content-Type belongs to the body.
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                else if (!h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            // A request that fails ends the task all the same: the coroutine goes on, as with Unity's WWW error.
            using var response = await client.SendAsync(request).ConfigureAwait(false);
        }
    }
}
