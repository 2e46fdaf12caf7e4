/*
 * Calls the arena_open endpoint with an empty body and keeps the reply. Call sends the request
 * through RpcHttpClient.Instance. The response handler stores the error, the header and the
 * decoded ArenaOpenResponse, which GetResponse then returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Http;
using Network.Util;
using UnityEngine;

namespace Network.Api
{
    [Serializable]
    public class ArenaOpenRequest : RequestBase<ArenaOpenRequest, ArenaOpenResponse>
    {
        public ArenaOpenRequest() {
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/arena_open";
            return url;
        }

        public override IEnumerator Call()
        {
            // GetResponse returns null until this handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // The reply is still decoded with GetSerializeType() even though no body is
                // packed.
                _response = ArenaOpenResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<ArenaOpenRequest> callback)
        {
            // Forwards with a null progress callback.
            Call(callback, null);
        }

        public override void Call(Action<ArenaOpenRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaOpenResponse.UnPack(bytes, GetSerializeType());

                // Called after the result fields are set; it must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            // The request has no fields, so it returns a fresh zero-length array and does not call
            // the serializer.
            return new byte[0];
        }


        private ArenaOpenResponse _response;

        public override ArenaOpenResponse GetResponse()
        {
            return _response;
        }

    }
}
