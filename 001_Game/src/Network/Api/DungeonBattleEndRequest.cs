/*
 * Sends a dungeon battle outcome to the dungeon_battle_end endpoint and keeps the reply. The
 * outcome is a clear flag, param_1 to param_3, and two bool arrays, retires and enemy_retires.
 * Pack serializes all six fields in member order, and Call sends them through
 * RpcHttpClient.Instance. The response handler stores the error, the header and the decoded
 * DungeonBattleEndResponse for GetResponse.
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
    public class DungeonBattleEndRequest : RequestBase<DungeonBattleEndRequest, DungeonBattleEndResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before first use of the type.
        /// </summary>
        static DungeonBattleEndRequest()
        {
            MsgPackManager.PrepareType<DungeonBattleEndRequest>();
        }


        /// <summary>
        /// Positions 0 to 5 fix the wire order, so inserting a field in the middle shifts every
        /// later value for the server.
        /// </summary>
        [MessagePackMember(0)]
        public bool clear;
        [MessagePackMember(1)]
        public int param_1;
        [MessagePackMember(2)]
        public int param_2;
        [MessagePackMember(3)]
        public int param_3;
        [MessagePackMember(4)]
        public bool[] retires;
        [MessagePackMember(5)]
        public bool[] enemy_retires;
        public DungeonBattleEndRequest() {
        }
        /// <summary>
        /// Both arrays are stored by reference, not copied, so caller edits made before Pack runs
        /// are sent.
        /// </summary>
        public DungeonBattleEndRequest(bool clear, int param_1, int param_2, int param_3, bool[] retires, bool[] enemy_retires)
        {
            this.clear = clear;
            this.param_1 = param_1;
            this.param_2 = param_2;
            this.param_3 = param_3;
            this.retires = retires;
            this.enemy_retires = enemy_retires;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/dungeon_battle_end";
            return url;
        }

        public override IEnumerator Call()
        {
            // The returned enumerator comes from SendMessage with no progress callback.
            // GetResponse stays null until the handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DungeonBattleEndResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<DungeonBattleEndRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DungeonBattleEndRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Decoded with the same GetSerializeType() value that Pack uses.
                _response = DungeonBattleEndResponse.UnPack(bytes, GetSerializeType());

                // Runs after the fields are stored, so GetResponse is ready. It must not be null
                // because it is invoked directly.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private DungeonBattleEndResponse _response;

        public override DungeonBattleEndResponse GetResponse()
        {
            return _response;
        }

    }
}
