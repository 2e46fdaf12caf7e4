/*
 * Sends a list of quest ids to /api/debug_open_quests and decodes a reply carrying the updated
 * user_data. The request serializes quest_ids through SerializationUtil in the format from
 * GetSerializeType, and the same format is used to unpack the reply. Both Call forms route through
 * RpcHttpClient.Instance. The callback form reports completion by passing this instance back once
 * the error, header and response are stored.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// クエストをキャンプにする
/// 2015/12/16
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugOpenQuestsRequest : RequestBase<DebugOpenQuestsRequest, DebugOpenQuestsResponse>
    {
        /// <summary>
        /// The constructor keeps the caller's array reference, so changes made to that array before
        /// packing affect the body; a null array is handed to the serializer unchanged.
        /// </summary>
        [MessagePackMember(0)]
        public int[] quest_ids;

        private DebugOpenQuestsResponse _response;

		static DebugOpenQuestsRequest()
		{
			MsgPackManager.PrepareType<DebugOpenQuestsRequest>();
		}

        public DebugOpenQuestsRequest(){}

        public DebugOpenQuestsRequest(int[] quest_ids)
        {
            this.quest_ids = quest_ids;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_open_quests";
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
                _response = DebugOpenQuestsResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugOpenQuestsRequest> callback)
        {
            // Delegates with a null progress handler, so both callback overloads share one code
            // path.
            Call(callback, null);
        }

        public override void Call(Action<DebugOpenQuestsRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugOpenQuestsResponse.UnPack(bytes, GetSerializeType());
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

        public override DebugOpenQuestsResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugOpenQuestsResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugOpenQuestsResponse()
		{
			MsgPackManager.PrepareType<DebugOpenQuestsResponse>();
		}

        public DebugOpenQuestsResponse(){}

        public static DebugOpenQuestsResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response instead of an error; GetResponse then returns null
            // even though the callback still fires.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugOpenQuestsResponse>(bytes, serializeType);
        }
    }
}
