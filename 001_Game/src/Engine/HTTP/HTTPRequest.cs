/*
 * Sends HTTP GET or POST requests as Unity coroutines through a Curl object, polling once per
 * frame until it finishes. StartRequest repeats SendRequest until the request description reports
 * success or the retries run out. SendRequest builds the call through SendWWW, decodes the body
 * with an optional codec, fills the response object from JSON and reports through the callbacks
 * set by SetEventCallback. SendWWW turns the description's public fields into a query string for
 * GET or a form body for POST, and records the headers that SendRequest later hands to the codec's
 * Decode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Engine.HTTP
{
    /* www http请求实现 */
    public class HTTPRequest : IHTTPRequest
    {
        /// <summary>
        /// Receives the decoded response text and the status code after a successful attempt.
        /// </summary>
        private Action<string, int> _onFinish;
        private Action<int, HTTPRequestError> _onError;
        /// <summary>
        /// Headers of the latest attempt, set in SendWWW and passed to the codec's Decode for that
        /// attempt's reply.
        /// </summary>
        private Dictionary<string, object> _headers;
        private IBodyCodec _codec;

        public HTTPRequest() { }

        public void SetEventCallback(Action<string, int> onFinish, Action<int, HTTPRequestError> onError)
        {
            _onFinish = onFinish;
            _onError = onError;
        }

        public void SetCodec(IBodyCodec codec)
        {
            _codec = codec;
        }

        public IEnumerator StartRequest(string url, bool isGET, RequestDescription request, ResponseObject response = null, OnRecieveCallback onRecieve = null, int retryCount = 0, int timeoutMSec = 100000)
        {
            var retry = retryCount;
            IEnumerator enm = SendRequest(url, isGET, request, response, onRecieve, timeoutMSec);

            // Allows retryCount + 1 attempts: with retryCount 2, SendRequest can run three times,
            // stopping early once request.isSuccess is true. The error callback fires on every
            // failed attempt, not only the last.
            while (retry >= 0)
            {
                while (enm.MoveNext())
                {
                    yield return enm.Current;
                }

                retry--;

                if (request.isSuccess)
                {
                    break;
                }

                enm = SendRequest(url, isGET, request, response, onRecieve, timeoutMSec);
            }
        }

        private IEnumerator SendRequest(string url, bool isGET, RequestDescription request, ResponseObject response, OnRecieveCallback onRecieve, int timeoutMSec)
        {
            Dordania.Curl www = SendWWW(request, url, isGET, onRecieve, timeoutMSec);

            // SendWWW returns null only after it has already reported the failure through OnError.
            if (www == null) yield break;

            request.SetRawData(www);

            while (!www.isDone)
            {
                yield return null;
            }

            // Reset before the result is checked, so every attempt that reaches here starts out as
            // failed.
            request.isSuccess = false;

            if (www.error != null)
            {
                UnityEngine.Debug.LogWarning(www.error);
                OnError(www.error, www.status, www.isTimeout, www.errorResponse);
                yield break;
            }

            try
            {
                byte[] outBytes;
                if (null != _codec)
                {
                    outBytes = _codec.Decode(www.bytes, url, _headers);
                }
                else
                {
                    outBytes = www.bytes;
                }

                var jsonResult = System.Text.Encoding.UTF8.GetString(outBytes);
                if (response != null)
                {
                    UnityEngine.Debug.Log(url + "  response=" + jsonResult);
                    // Parsing into JsonData and back normalizes the text before BuildFromJson;
                    // malformed JSON throws here and is reported through OnError.
                    JsonData data = JsonMapper.ToObject(jsonResult);
                    string jsonStr = data.ToJson();

                    response.BuildFromJson(jsonStr);
                }
                request.isSuccess = true;

                // Runs inside the try, so an exception from the finish callback is also logged and
                // passed to OnError even though isSuccess is already true.
                if (null != _onFinish) _onFinish(jsonResult, www.status);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e);
                OnError(e.Message, www.status, www.isTimeout, www.errorResponse);
                yield break;
            }
        }

        private void OnError(string errorStr, int statusCode, bool isTimeout, System.Net.HttpWebResponse errResp)
        {
            if (null != _onError)
            {
                _onError(statusCode, new HTTPRequestError(errorStr, isTimeout, errResp));
            }
        }

        private Dordania.Curl SendWWW(RequestDescription request, string url, bool isGET, OnRecieveCallback onRecieve, int timeoutMSec)
        {
            Dictionary<string, object> param = request.ToRequestParam();
            Dictionary<string, object> headers = new Dictionary<string, object>();
            string paramStr = string.Empty;
            _headers = headers;

            if (null != param)
            {
                foreach (var key in param.Keys)
                {
                    // Null values are left out of both the query string and the POST form.
                    if (param[key] == null) continue;

                    paramStr += "&" + key + "=" + UnityEngine.WWW.EscapeURL(param[key].ToString());
                }

                if (paramStr.Length > 0)
                {
                    // For example, a=1 and c=2 build "&a=1&c=2", which becomes "?a=1&c=2"; only
                    // the values are escaped, not the keys.
                    paramStr = "?" + paramStr.Substring(1); // 去掉"&" 替换为"?"
                }
            }

            try
            {
                if (isGET)
                {
                    Debug.Log(url + paramStr);
                    return new Dordania.Curl(url + paramStr, new byte[] { }, headers, true, timeoutMSec);
                }
                else
                {
                    UnityEngine.WWWForm form = new UnityEngine.WWWForm();
                    if (null != param)
                    {
                        foreach (var key in param.Keys)
                        {
                            if (param[key] == null) continue;
                            form.AddField(key, param[key].ToString());
                        }
                    }
                    byte[] sendBytes;
                    if (null != _codec)
                    {
                        // With a codec, the form bytes are encoded and sent as binary; Encode
                        // receives the same headers dictionary that is later given to Decode.
                        headers.Add("Content-Type", "application/octet-stream");
                        sendBytes = _codec.Encode(form.data, url, headers);
                    }
                    else
                    {
                        headers.Add("Content-Type", "application/x-www-form-urlencoded");
                        sendBytes = form.data;
                    }
                    Debug.Log(url + "|" + System.Text.Encoding.UTF8.GetString(form.data));
                    return new Dordania.Curl(url, sendBytes, headers, false, timeoutMSec);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e);
                OnError(e.Message, 500, false, null);
                return null;
            }
        }
    }
}
