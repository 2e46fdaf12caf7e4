/*
 * Asks /api/debug_player_level_set to set the player level to the given value and decodes a reply
 * carrying user_data. The request object is both the message body and the holder of its result.
 * Pack serializes the level field, and the reply handler writes the API error, the response header
 * and the unpacked response back onto the instance. Callers read the result through GetResponse,
 * either after the callback fires or after the enumerator from the parameterless Call has run to
 * completion.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// プレイヤーレベル設定
/// 2015/06/23
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugPlayerLevelSetRequest : RequestBase<DebugPlayerLevelSetRequest, DebugPlayerLevelSetResponse>
    {
        /// <summary>
        /// Sent without any range check on the client, so zero or negative values reach the server
        /// as they are.
        /// </summary>
        [MessagePackMember(0)]
        public int level;

        private DebugPlayerLevelSetResponse _response;

        /// <summary>
        /// Runs once before the type is first used, so MsgPackManager has prepared it before any
        /// Pack call.
        /// </summary>
        static DebugPlayerLevelSetRequest()
        {
            MsgPackManager.PrepareType<DebugPlayerLevelSetRequest>();
        }

        public DebugPlayerLevelSetRequest(){}

        public DebugPlayerLevelSetRequest(int level)
        {
            this.level = level;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_player_level_set";
        }

        /**
        * 多分使われないコルーチン
        */
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Without a callback, this assignment is the only sign of completion; read
                // GetResponse only after the enumerator has finished.
                _response = DebugPlayerLevelSetResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugPlayerLevelSetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugPlayerLevelSetRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugPlayerLevelSetResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                    return;
                },
                progressCallback
            );
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override DebugPlayerLevelSetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugPlayerLevelSetResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugPlayerLevelSetResponse()
		{
			MsgPackManager.PrepareType<DebugPlayerLevelSetResponse>();
		}

        public DebugPlayerLevelSetResponse(){}

        public static DebugPlayerLevelSetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugPlayerLevelSetResponse>(bytes, serializeType);
        }
    }
}
