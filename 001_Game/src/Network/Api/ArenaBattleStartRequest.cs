/*
 * Sends an arena_spec_id to the arena_battle_start endpoint and keeps the reply. Pack serializes
 * the single field, and Call sends it through RpcHttpClient.Instance. The response handler stores
 * the error, the header and the decoded ArenaBattleStartResponse on this object for GetResponse to
 * return.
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
    public class ArenaBattleStartRequest : RequestBase<ArenaBattleStartRequest, ArenaBattleStartResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once per type, before first use.
        /// </summary>
        static ArenaBattleStartRequest()
        {
            MsgPackManager.PrepareType<ArenaBattleStartRequest>();
        }


        [MessagePackMember(0)]
        public int arena_spec_id;
        /// <summary>
        /// This constructor leaves arena_spec_id at 0, and 0 is packed and sent unless the field is
        /// set first.
        /// </summary>
        public ArenaBattleStartRequest() {
        }
        public ArenaBattleStartRequest(int arena_spec_id)
        {
            this.arena_spec_id = arena_spec_id;
        }

        public override string GetUrl()
        {
            // The URL is rebuilt from Config.ApiEndPoint on every call, so a change to the
            // endpoint affects later requests.
            var url = Config.ApiEndPoint + "/api/arena_battle_start";
            return url;
        }

        public override IEnumerator Call()
        {
            // Returns the enumerator from SendMessage for the caller to run, with a null progress
            // callback.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaBattleStartResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<ArenaBattleStartRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<ArenaBattleStartRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // The reply is decoded with the same GetSerializeType() value that Pack uses for
                // the request.
                _response = ArenaBattleStartResponse.UnPack(bytes, GetSerializeType());

                // Runs after the result fields are set, and must not be null because it is invoked
                // directly.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private ArenaBattleStartResponse _response;

        public override ArenaBattleStartResponse GetResponse()
        {
            return _response;
        }

    }
}
