// Stand-in for Unity's WWW: a real HTTP GET that follows the standard http_proxy setting.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => Get(url));
        }

        /// <summary>
        /// The body of the reply; "" while it runs or when it failed.
        /// </summary>
        public string text { get { return request.IsCompleted ? request.Result : string.Empty; } }

        /// <summary>
        /// Why the request failed; null while it runs or when it succeeded.
        /// </summary>
        public string error { get; private set; }

        /// <summary>
        /// Form encoding: a space becomes +.
        /// </summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// The engine waits for the reply before it resumes a coroutine that yielded this.
        /// </summary>
        internal void Wait()
        {
            request.Wait();
        }

        private async Task<string> Get(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            HttpClientHandler handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy))
                handler.Proxy = new WebProxy(proxy);
            try
            {
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                    return await client.GetStringAsync(url);
            }
            catch (Exception e)
            {
                error = e.Message;
                return string.Empty;
            }
        }
    }
}
