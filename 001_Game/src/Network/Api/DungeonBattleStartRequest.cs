/*
 * Sends a Floor value to the dungeon_battle_start endpoint and keeps the reply. Pack serializes
 * the floor. Call hands the request to RpcHttpClient.Instance, and the response handler stores the
 * error, the header and the decoded DungeonBattleStartResponse for GetResponse to return.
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
    public class DungeonBattleStartRequest : RequestBase<DungeonBattleStartRequest, DungeonBattleStartResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the type is used.
        /// </summary>
        static DungeonBattleStartRequest()
        {
            MsgPackManager.PrepareType<DungeonBattleStartRequest>();
        }


        /// <summary>
        /// The Floor object is packed whole at position 0 of this request.
        /// </summary>
        [MessagePackMember(0)]
        public Floor floor;
        public DungeonBattleStartRequest() {
        }
        /// <summary>
        /// Keeps a reference to the given Floor, so changes to it before Pack runs are sent.
        /// </summary>
        public DungeonBattleStartRequest(Floor floor)
        {
            this.floor = floor;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/dungeon_battle_start";
            return url;
        }

        public override IEnumerator Call()
        {
            // The result fields, and so GetResponse, stay unset until this handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DungeonBattleStartResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<DungeonBattleStartRequest> callback)
        {
            // Forwards with a null progress callback.
            Call(callback, null);
        }

        public override void Call(Action<DungeonBattleStartRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DungeonBattleStartResponse.UnPack(bytes, GetSerializeType());

                // Runs after the fields are stored, and must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private DungeonBattleStartResponse _response;

        public override DungeonBattleStartResponse GetResponse()
        {
            return _response;
        }

    }
}
