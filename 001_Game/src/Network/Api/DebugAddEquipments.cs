/*
 * Sends a server request that grants the equipment ids listed, with the given amount, level and
 * experience, and keeps the decoded reply. Pack serializes the four public fields in the format
 * GetSerializeType picks. A Call overload sends the packed request to the address from GetUrl
 * through RpcHttpClient. The completion lambda then stores the error, the header and the unpacked
 * response on this same instance. Callers read the result through GetResponse, which stays null
 * until that lambda has run.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DebugAddEquipmentsRequest : RequestBase<DebugAddEquipmentsRequest, DebugAddEquipmentsResponse>
    {
        /// <summary>
        /// The member index sets each field's slot in the packed message, so renumbering or reusing
        /// an index changes the layout the receiver decodes.
        /// </summary>
        [MessagePackMember(0)]
        public int[] equipment_ids;

        [MessagePackMember(1)]
        public int amount;

        [MessagePackMember(2)]
        public int level;

        [MessagePackMember(3)]
        public int exp;

        /// <summary>
        /// Written only by the send callbacks below, so it reads null before completion and also
        /// when the reply has no body.
        /// </summary>
        private DebugAddEquipmentsResponse _response;

        /// <summary>
        /// A static constructor runs once, before the type is first used, so MsgPackManager has
        /// prepared the type before any Pack call.
        /// </summary>
        static DebugAddEquipmentsRequest()
        {
            MsgPackManager.PrepareType<DebugAddEquipmentsRequest>();
        }

        public DebugAddEquipmentsRequest()
        {
        }

        public DebugAddEquipmentsRequest(int[] equipment_ids, int amount, int level, int exp)
        {
            this.equipment_ids = equipment_ids;
            this.amount = amount;
            this.level = level;
            this.exp = exp;
        }

        public override string GetUrl()
        {
            // The path is appended as is, so an endpoint that ends in '/' would give a URL with
            // '//api/...'.
            return Config.ApiEndPoint + "/api/debug_add_equipments";
        }

        /// <summary>
        /// Hands back SendMessage's enumerator without running it here; the instance fields change
        /// only when that send calls the lambda.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DebugAddEquipmentsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // Decodes with the same GetSerializeType result that Pack encodes with, so the
                    // request and the reply share one format.
                    _response = DebugAddEquipmentsResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<DebugAddEquipmentsRequest> callback)
        {
            // Forwards with a null progress callback, so no progress is reported.
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<DebugAddEquipmentsRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<DebugAddEquipmentsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddEquipmentsResponse.UnPack(bytes, this.GetSerializeType());

                    // Runs after all three fields are assigned, so the callback can read
                    // GetResponse and the error state at once; a null callback would throw here
                    // because it is called with no check.
                    callback(this);
                },
                progressCallback
                );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DebugAddEquipmentsRequest>(this, this.GetSerializeType());
        }

        public override DebugAddEquipmentsResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DebugAddEquipmentsResponse : MessageBase
    {

        [MessagePackMember(0)]
		public UserData user_data;

        static DebugAddEquipmentsResponse()
        {
            MsgPackManager.PrepareType<DebugAddEquipmentsResponse>();
        }

        public DebugAddEquipmentsResponse()
        {
        }

        public static DebugAddEquipmentsResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null body yields a null response, which GetResponse then passes on unchanged.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugAddEquipmentsResponse>(bytes, serializeType);
        }
    }

}
