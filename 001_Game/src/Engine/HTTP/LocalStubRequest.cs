/*
 * Serves fixed JSON without any network access: after waiting one second, it passes that text and
 * status 200 to the finish callback. It ignores the url, request, codec, retries and error
 * callback, and never fills the response object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Engine.HTTP
{
    /* http请求本地实现 用于本地单机测试 */
    public class LocalStubRequest : IHTTPRequest
    {
        private Action<string, int> _onFinish;
        private string _response;

        public LocalStubRequest(string responseJson)
        {
            _response = responseJson;
        }

        public void SetCodec(IBodyCodec codec)
        {
        }

        public void SetEventCallback(Action<string, int> onFinish, Action<int, HTTPRequestError> onError)
        {
            _onFinish = onFinish;
        }

        public IEnumerator StartRequest(string url, bool isGET, RequestDescription request, ResponseObject response = null, OnRecieveCallback onRecieve = null, int retryCount = 1, int timeoutMSec = 100000)
        {
            yield return new WaitForSeconds(1);
            // SetEventCallback must run first, since the callback is invoked without a null check.
            _onFinish(_response, 200);
        }
    }
}
