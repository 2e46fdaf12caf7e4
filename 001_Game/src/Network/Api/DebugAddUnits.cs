/*
 * Asks the server to add the listed unit ids at a set level and experience, and keeps the returned
 * user data. Fields are packed by member index and posted to the debug add-units path. Either Call
 * overload writes the error, the header and the unpacked response onto the request before anything
 * reads them. GetResponse returns whatever the most recent completed send stored, or null if none
 * has completed.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DebugAddUnitsRequest : RequestBase<DebugAddUnitsRequest, DebugAddUnitsResponse>
    {
        /// <summary>
        /// Slots 0 to 2 fix the order in which ids, level and exp are written; changing them breaks
        /// agreement with the receiver.
        /// </summary>
        [MessagePackMember(0)]
        public int[] unit_ids;

        [MessagePackMember(1)]
        public int level;

        [MessagePackMember(2)]
        public int exp;

        /// <summary>
        /// Each completed call overwrites this, so reusing one instance for a second send replaces
        /// the earlier reply.
        /// </summary>
        private DebugAddUnitsResponse _response;

        /// <summary>
        /// Runs once per type before first use, so the serializer is ready for the first Pack.
        /// </summary>
        static DebugAddUnitsRequest()
        {
            MsgPackManager.PrepareType<DebugAddUnitsRequest>();
        }

        public DebugAddUnitsRequest()
        {
        }

        /// <summary>
        /// Assigns the fields only; ranges for level and exp are not checked on this side.
        /// </summary>
        public DebugAddUnitsRequest(int[] unit_ids, int level, int exp)
        {
            this.unit_ids = unit_ids;
            this.level = level;
            this.exp = exp;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_add_units";
        }

        /// <summary>
        /// Returns the send enumerator; no field changes until that send invokes its completion
        /// lambda.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DebugAddUnitsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // Decodes with this request's GetSerializeType, the same format Pack uses.
                    _response = DebugAddUnitsResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        /// <summary>
        /// Passes a null progress callback on to the two-argument overload.
        /// </summary>
        public override void Call(System.Action<DebugAddUnitsRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<DebugAddUnitsRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<DebugAddUnitsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddUnitsResponse.UnPack(bytes, this.GetSerializeType());

                    // Invoked only after the stored fields are set, so reading GetResponse inside
                    // it returns the new reply.
                    callback(this);
                },
                progressCallback
                );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DebugAddUnitsRequest>(this, this.GetSerializeType());
        }

        /// <summary>
        /// Returns null until a send completes with a body.
        /// </summary>
        public override DebugAddUnitsResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DebugAddUnitsResponse : MessageBase
    {

        [MessagePackMember(0)]
		public UserData user_data;

        static DebugAddUnitsResponse()
        {
            MsgPackManager.PrepareType<DebugAddUnitsResponse>();
        }

        public DebugAddUnitsResponse()
        {
        }

        /// <summary>
        /// A null body maps to a null response; any other body goes to SerializationUtil.Unpack.
        /// </summary>
        public static DebugAddUnitsResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugAddUnitsResponse>(bytes, serializeType);
        }
    }

}
