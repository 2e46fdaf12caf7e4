/*
 * Carries the failure message, whether the request timed out, and the error response; HTTPRequest
 * passes null for the response when building the request itself threw.
 */
using System.Net;

namespace Engine.HTTP
{
    /* web 请求错误信息 */
    public class HTTPRequestError
    {
        public HTTPRequestError(string message, bool isTimeout, HttpWebResponse errResp)
        {
            this.message = message;
            this.response = errResp;
            this.isTimeout = isTimeout;
        }

        public string message { get; set; }
        public HttpWebResponse response { get; set; }
        public bool isTimeout { get; set; }
    }
}
