/*
 * Sends an array of user unit ids to the arena_deck_save endpoint and keeps the reply. Pack
 * serializes the array. Call hands the request to RpcHttpClient.Instance, and the response handler
 * stores the error, the header and the decoded ArenaDeckSaveResponse for GetResponse to read.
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
    public class ArenaDeckSaveRequest : RequestBase<ArenaDeckSaveRequest, ArenaDeckSaveResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the type is first used.
        /// </summary>
        static ArenaDeckSaveRequest()
        {
            MsgPackManager.PrepareType<ArenaDeckSaveRequest>();
        }


        [MessagePackMember(0)]
        public long[] user_unit_ids;
        public ArenaDeckSaveRequest() {
        }
        /// <summary>
        /// Stores the caller's array reference, not a copy, so changes the caller makes to it
        /// before Pack runs are what gets sent.
        /// </summary>
        public ArenaDeckSaveRequest(long[] user_unit_ids)
        {
            this.user_unit_ids = user_unit_ids;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/arena_deck_save";
            return url;
        }

        public override IEnumerator Call()
        {
            // GetResponse stays null until this handler has run.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaDeckSaveResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<ArenaDeckSaveRequest> callback)
        {
            // Same as the two-argument overload with a null progress callback.
            Call(callback, null);
        }

        public override void Call(Action<ArenaDeckSaveRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ArenaDeckSaveResponse.UnPack(bytes, GetSerializeType());

                // Invoked after the fields are stored, so it can read GetResponse; it must not be
                // null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            // Packs user_unit_ids at position 0 using this request's serialize type.
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private ArenaDeckSaveResponse _response;

        public override ArenaDeckSaveResponse GetResponse()
        {
            return _response;
        }

    }
}
