/*
 * Sends a deck_id to the dungeon_start endpoint and keeps the reply. Pack serializes the id. Call
 * sends it through RpcHttpClient.Instance, and the response handler stores the error, the header
 * and the decoded DungeonStartResponse for GetResponse.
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
    public class DungeonStartRequest : RequestBase<DungeonStartRequest, DungeonStartResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the type is first used.
        /// </summary>
        static DungeonStartRequest()
        {
            MsgPackManager.PrepareType<DungeonStartRequest>();
        }


        [MessagePackMember(0)]
        public int deck_id;
        /// <summary>
        /// This constructor leaves deck_id at 0, which is sent unless the field is set.
        /// </summary>
        public DungeonStartRequest() {
        }
        public DungeonStartRequest(int deck_id)
        {
            this.deck_id = deck_id;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/dungeon_start";
            return url;
        }

        public override IEnumerator Call()
        {
            // Returns SendMessage's enumerator with no progress callback. The fields below are set
            // only when the handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DungeonStartResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<DungeonStartRequest> callback)
        {
            // Same as the two-argument overload without progress reporting.
            Call(callback, null);
        }

        public override void Call(Action<DungeonStartRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DungeonStartResponse.UnPack(bytes, GetSerializeType());

                // Invoked after the fields are stored; it must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            // Packs deck_id at position 0 with this request's serialize type.
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private DungeonStartResponse _response;

        public override DungeonStartResponse GetResponse()
        {
            return _response;
        }

    }
}
