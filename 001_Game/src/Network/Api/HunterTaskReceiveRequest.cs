/*
 * Sends a hunter_task_id to the hunter_task_receive endpoint and keeps the reply. Pack serializes
 * the id. Call sends it through RpcHttpClient.Instance, and the response handler stores the error,
 * the header and the decoded HunterTaskReceiveResponse for GetResponse to return.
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
    public class HunterTaskReceiveRequest : RequestBase<HunterTaskReceiveRequest, HunterTaskReceiveResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the type is used.
        /// </summary>
        static HunterTaskReceiveRequest()
        {
            MsgPackManager.PrepareType<HunterTaskReceiveRequest>();
        }


        [MessagePackMember(0)]
        public int hunter_task_id;
        /// <summary>
        /// This constructor leaves hunter_task_id at 0, and 0 is sent unless the field is set.
        /// </summary>
        public HunterTaskReceiveRequest() {
        }
        public HunterTaskReceiveRequest(int hunter_task_id)
        {
            this.hunter_task_id = hunter_task_id;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/hunter_task_receive";
            return url;
        }

        public override IEnumerator Call()
        {
            // GetResponse returns null until this handler has run.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = HunterTaskReceiveResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<HunterTaskReceiveRequest> callback)
        {
            // Forwards with a null progress callback.
            Call(callback, null);
        }

        public override void Call(Action<HunterTaskReceiveRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Decoded with the same GetSerializeType() value that Pack uses.
                _response = HunterTaskReceiveResponse.UnPack(bytes, GetSerializeType());

                // Called after the fields are stored; it must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private HunterTaskReceiveResponse _response;

        public override HunterTaskReceiveResponse GetResponse()
        {
            return _response;
        }

    }
}
