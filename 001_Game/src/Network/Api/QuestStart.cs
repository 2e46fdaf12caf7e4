/*
 * Starts a quest through the quest_start endpoint by sending a quest id, a deck id, a helper user
 * id and a helper index, and reads back a UserData snapshot. Pack serializes the four members with
 * the request's serialize type. The RPC client sends the bytes, and its reply callback stores the
 * API error, response header and unpacked QuestStartResponse on the request. Callers using the
 * callback overloads get the same request object back once those are stored.
 */
using System;
using System.Collections.Generic;

using Network.Util;
using MsgPack;
using MsgPack.Serialization;
using LZ4;

namespace Network.Api
{
    [Serializable]
    public class QuestStartRequest : RequestBase<QuestStartRequest, QuestStartResponse>
    {
        [MessagePackMember(0)]
        public int quest_id;

        [MessagePackMember(1)]
        public int deck_id;

        /// <summary>
        /// The only long member; the other three are int, so this one can hold values beyond the
        /// int range.
        /// </summary>
        [MessagePackMember(2)]
        public long helper_user_id;

        [MessagePackMember(3)]
        public int helper_index;

        /// <summary>
        /// Null until a reply callback runs, and still null if that reply had no bytes.
        /// </summary>
        private QuestStartResponse _response;


        static QuestStartRequest()
        {
            MsgPackManager.PrepareType<QuestStartRequest>();
        }

        public QuestStartRequest()
        {
        }

        /// <summary>
        /// Assigns all four packed members. The parameterless constructor leaves them all at 0.
        /// </summary>
        public QuestStartRequest(int quest_id, int deck_id, long helper_user_id, int helper_index)
        {
            this.quest_id = quest_id;
            this.deck_id = deck_id;
            this.helper_user_id = helper_user_id;
            this.helper_index = helper_index;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/quest_start";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // The error and header are stored before unpacking, so they are already set on the
                // request even if the payload is null.
                this._response = QuestStartResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<QuestStartRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<QuestStartRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = QuestStartResponse.UnPack(bytes, this.GetSerializeType());
                // The callback runs after the three fields are set and receives this same
                // instance.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // Packs indices 0 to 3 in order with the serialize type that UnPack also receives.
            return SerializationUtil.Pack<QuestStartRequest>(this, this.GetSerializeType());
        }

        public override QuestStartResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class QuestStartResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static QuestStartResponse()
        {
            MsgPackManager.PrepareType<QuestStartResponse>();
        }

        public QuestStartResponse()
        {

        }

        public static QuestStartResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Returns null for missing bytes, leaving user_data unreachable; check GetResponse for
            // null first.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<QuestStartResponse>(bytes, serializeType);
        }
    }

}
