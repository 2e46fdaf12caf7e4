/*
 * Sends an array of user present ids to the present_take endpoint and keeps the reply. Pack
 * serializes the array. Call hands the request to RpcHttpClient.Instance, and the response handler
 * stores the error, the header and the decoded PresentTakeResponse for GetResponse.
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
    public class PresentTakeRequest : RequestBase<PresentTakeRequest, PresentTakeResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before first use.
        /// </summary>
        static PresentTakeRequest()
        {
            MsgPackManager.PrepareType<PresentTakeRequest>();
        }


        [MessagePackMember(0)]
        public long[] user_present_ids;
        public PresentTakeRequest() {
        }
        /// <summary>
        /// Keeps the caller's array reference, so changes made to it before Pack runs are what the
        /// server receives.
        /// </summary>
        public PresentTakeRequest(long[] user_present_ids)
        {
            this.user_present_ids = user_present_ids;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/present_take";
            return url;
        }

        public override IEnumerator Call()
        {
            // The result fields stay unset until this handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = PresentTakeResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<PresentTakeRequest> callback)
        {
            // Same as the two-argument overload with no progress callback.
            Call(callback, null);
        }

        public override void Call(Action<PresentTakeRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = PresentTakeResponse.UnPack(bytes, GetSerializeType());

                // Invoked after the fields are stored, so GetResponse is ready; it must not be
                // null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private PresentTakeResponse _response;

        public override PresentTakeResponse GetResponse()
        {
            return _response;
        }

    }
}
