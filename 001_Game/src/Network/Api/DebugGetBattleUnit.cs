/*
 * Requests one battle unit from the server by its user unit id and holds the decoded result. The
 * request packs the single id and sends it to the debug get-battle-unit path through
 * RpcHttpClient. When the send finishes, the completion lambda stores the error, the header and a
 * response carrying one BattleUnit. Callers either drive the returned enumerator and then read
 * GetResponse, or pass a callback that receives the finished request.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DebugGetBattleUnitRequest : RequestBase<DebugGetBattleUnitRequest, DebugGetBattleUnitResponse>
    {
        /// <summary>
        /// A long, not an int, and the only packed member, written at index 0.
        /// </summary>
        [MessagePackMember(0)]
        public long user_unit_id;

        /// <summary>
        /// Null until a completed send delivers a body; each later send overwrites it.
        /// </summary>
        private DebugGetBattleUnitResponse _response;

        /// <summary>
        /// Prepares the type with MsgPackManager before its first use.
        /// </summary>
        static DebugGetBattleUnitRequest()
        {
            MsgPackManager.PrepareType<DebugGetBattleUnitRequest>();
        }

        public DebugGetBattleUnitRequest()
        {
        }

        public DebugGetBattleUnitRequest(long user_unit_id)
        {
            this.user_unit_id = user_unit_id;
        }

        /// <summary>
        /// Joins the configured endpoint and the fixed path with no separator handling.
        /// </summary>
        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_get_battle_unit";
        }

        /// <summary>
        /// Running the returned enumerator is what triggers the lambda that fills the fields.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DebugGetBattleUnitRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugGetBattleUnitResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        /// <summary>
        /// Shorthand for the overload below with no progress reporting.
        /// </summary>
        public override void Call(System.Action<DebugGetBattleUnitRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<DebugGetBattleUnitRequest> callback, System.Action<float> progressCallback)
        {
            // Starts the send as a coroutine and returns right away; the result arrives later
            // through the lambda.
            RpcHttpClient.Instance.SendMessageCoroutine<DebugGetBattleUnitRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugGetBattleUnitResponse.UnPack(bytes, this.GetSerializeType());

                    // Fires after the response is stored, so GetResponse is valid inside the
                    // callback.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Serializes only user_unit_id, in the format GetSerializeType chooses.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DebugGetBattleUnitRequest>(this, this.GetSerializeType());
        }

        public override DebugGetBattleUnitResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DebugGetBattleUnitResponse : MessageBase
    {

        /// <summary>
        /// The unit the server returned; this response carries no user data, unlike the add-style
        /// replies.
        /// </summary>
        [MessagePackMember(0)]
		public BattleUnit battle_unit;

        static DebugGetBattleUnitResponse()
        {
            MsgPackManager.PrepareType<DebugGetBattleUnitResponse>();
        }

        public DebugGetBattleUnitResponse()
        {
        }

        /// <summary>
        /// Null bytes give a null response; a body is deserialized in the caller's chosen format.
        /// </summary>
        public static DebugGetBattleUnitResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugGetBattleUnitResponse>(bytes, serializeType);
        }
    }

}
