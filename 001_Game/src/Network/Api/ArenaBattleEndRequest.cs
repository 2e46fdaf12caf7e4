/*
 * Sends a battle result made of a win flag and param_1 to param_3 to the arena_battle_end
 * endpoint, and keeps the reply on the same object. Pack serializes the four fields. Either Call
 * overload sends the request through RpcHttpClient.Instance. The response handler then stores the
 * error, the header and the decoded ArenaBattleEndResponse, and GetResponse reads that stored
 * reply.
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
    public class ArenaBattleEndRequest : RequestBase<ArenaBattleEndRequest, ArenaBattleEndResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType for this type once, before the first instance is built
        /// or any static member is used.
        /// </summary>
        static ArenaBattleEndRequest()
        {
            MsgPackManager.PrepareType<ArenaBattleEndRequest>();
        }


        /// <summary>
        /// The MessagePackMember numbers set the order of the fields on the wire, so renumbering or
        /// reordering them changes what the server receives.
        /// </summary>
        [MessagePackMember(0)]
        public bool win;
        [MessagePackMember(1)]
        public int param_1;
        [MessagePackMember(2)]
        public int param_2;
        [MessagePackMember(3)]
        public int param_3;
        public ArenaBattleEndRequest() {
        }
        public ArenaBattleEndRequest(bool win, int param_1, int param_2, int param_3)
        {
            this.win = win;
            this.param_1 = param_1;
            this.param_2 = param_2;
            this.param_3 = param_3;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/arena_battle_end";
            return url;
        }

        public override IEnumerator Call()
        {
            // The handler sets the three result fields only when it runs, so GetResponse returns
            // null until then, and it also returns null if no bytes arrived.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaBattleEndResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<ArenaBattleEndRequest> callback)
        {
            // Forwards to the two-argument overload with no progress callback.
            Call(callback, null);
        }

        public override void Call(Action<ArenaBattleEndRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaBattleEndResponse.UnPack(bytes, GetSerializeType());

                // The callback runs after the error, header and response are stored, so it can
                // read GetResponse. It is called without a null check, so it must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private ArenaBattleEndResponse _response;

        public override ArenaBattleEndResponse GetResponse()
        {
            return _response;
        }

    }
}
