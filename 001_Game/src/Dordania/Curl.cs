// The HTTP transfer that Engine.HTTP sends through: one GET or POST, run in the background, polled through isDone.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dordania
{
    public class Curl
    {
        /// <summary>
        /// The client's own timeout is infinite, so only the per-request token built from
        /// timeoutMSec ends a slow transfer.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Task _task;

        public Curl(string url, byte[] body, Dictionary<string, object> headers, bool isGET, int timeoutMSec)
        {
            var request = new HttpRequestMessage(isGET ? HttpMethod.Get : HttpMethod.Post, url);
            if (!isGET)
            {
                request.Content = new ByteArrayContent(body);
            }
            foreach (var header in headers)
            {
                // Content headers such as Content-Type are refused by request.Headers, so they go
                // on the content instead, which only a POST has.
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value.ToString()) && null != request.Content)
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value.ToString());
                }
            }
            _task = Send(request, timeoutMSec);
        }

        private async Task Send(HttpRequestMessage request, int timeoutMSec)
        {
            try
            {
                using (var cancel = new System.Threading.CancellationTokenSource(timeoutMSec))
                using (var response = await _client.SendAsync(request, cancel.Token))
                {
                    status = (int)response.StatusCode;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    // A non-success reply still keeps its status and body in bytes; error is set
                    // as well.
                    if (!response.IsSuccessStatusCode)
                    {
                        error = status + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The only token passed is the timeout one, so a cancellation is reported as a
                // timeout.
                isTimeout = true;
                error = "timeout";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// Send catches every exception, so this turns true after success, failure and timeout
        /// alike.
        /// </summary>
        public bool isDone { get { return _task.IsCompleted; } }
        public string error { get; private set; }
        public int status { get; private set; }
        public bool isTimeout { get; private set; }
        public byte[] bytes { get; private set; }

        /// <summary>
        /// Not kept: HttpClient gives no HttpWebResponse.
        /// </summary>
        public HttpWebResponse errorResponse { get { return null; } }
    }
}
