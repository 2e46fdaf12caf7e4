/*
 * Sends a whole User object for the server to apply and keeps the user data it returns. The
 * request packs its one nested user field and posts it to the debug update-user path. The
 * completion lambda writes the error, the header and the unpacked response onto the instance, and
 * GetResponse exposes that response afterwards. Before any send completes, the stored response is
 * null.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DebugUpdateUserRequest : RequestBase<DebugUpdateUserRequest, DebugUpdateUserResponse>
    {
        /// <summary>
        /// The nested User is packed as one member at index 0, so its own member layout decides
        /// what the server receives.
        /// </summary>
        [MessagePackMember(0)]
        public User user;

        /// <summary>
        /// Replaced on every completed send and null until the first one.
        /// </summary>
        private DebugUpdateUserResponse _response;

        static DebugUpdateUserRequest()
        {
            MsgPackManager.PrepareType<DebugUpdateUserRequest>();
        }

        public DebugUpdateUserRequest()
        {
        }

        /// <summary>
        /// Keeps the reference passed in, so changes made to that User before Pack runs are
        /// included in the request.
        /// </summary>
        public DebugUpdateUserRequest(User user)
        {
            this.user = user;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_update_user";
        }

        /// <summary>
        /// The enumerator must be run for the lambda to assign the fields.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DebugUpdateUserRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugUpdateUserResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<DebugUpdateUserRequest> callback)
        {
            // Sends with no progress callback.
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<DebugUpdateUserRequest> callback, System.Action<float> progressCallback)
        {
            // Begins the coroutine send; progress goes to progressCallback when one is supplied.
            RpcHttpClient.Instance.SendMessageCoroutine<DebugUpdateUserRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugUpdateUserResponse.UnPack(bytes, this.GetSerializeType());

                    // Called after the assignments above, so the caller sees this request's fresh
                    // error, header and response.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Packs only user, in the format GetSerializeType returns.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DebugUpdateUserRequest>(this, this.GetSerializeType());
        }

        public override DebugUpdateUserResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DebugUpdateUserResponse : MessageBase
    {

        [MessagePackMember(0)]
		public UserData user_data;

        static DebugUpdateUserResponse()
        {
            MsgPackManager.PrepareType<DebugUpdateUserResponse>();
        }

        public DebugUpdateUserResponse()
        {
        }

        /// <summary>
        /// Returns null on a null body; otherwise it decodes the reply into a new response.
        /// </summary>
        public static DebugUpdateUserResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugUpdateUserResponse>(bytes, serializeType);
        }
    }

}
