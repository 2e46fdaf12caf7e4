/*
 * Sends one push token string to the server and checks only whether the call succeeded. The
 * request packs the token at index 0 and posts it to the push-token-regist path. The response type
 * has no members, so a reply body is never decoded. GetResponse is null when no body came back and
 * an empty instance otherwise, leaving the stored error as the real outcome.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class PushTokenRegistRequest : RequestBase<PushTokenRegistRequest, PushTokenRegistResponse>
    {
        /// <summary>
        /// The only packed member; Pack writes it whether or not it is null or empty.
        /// </summary>
        [MessagePackMember(0)]
        public string token;

        /// <summary>
        /// Null before completion and after any reply with no body.
        /// </summary>
        private PushTokenRegistResponse _response;

        static PushTokenRegistRequest()
        {
            MsgPackManager.PrepareType<PushTokenRegistRequest>();
        }

        public PushTokenRegistRequest()
        {
        }

        /// <summary>
        /// Stores the token as given.
        /// </summary>
        public PushTokenRegistRequest(string token)
        {
            this.token = token;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/push_token_regist";
        }

        /// <summary>
        /// The lambda runs, and the fields change, only when this enumerator is driven.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<PushTokenRegistRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PushTokenRegistResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<PushTokenRegistRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        /// <summary>
        /// Forwards progress to progressCallback, which is null when called through the
        /// one-argument overload.
        /// </summary>
        public override void Call(System.Action<PushTokenRegistRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<PushTokenRegistRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PushTokenRegistResponse.UnPack(bytes, this.GetSerializeType());

                    // Called after the error and header are stored, which is where success or
                    // failure shows.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Serializes the token in the format GetSerializeType gives.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<PushTokenRegistRequest>(this, this.GetSerializeType());
        }

        public override PushTokenRegistResponse GetResponse()
        {
            return _response;
        }
    }

    /// <summary>
    /// Empty, with no static constructor and no packed members.
    /// </summary>
    [System.Serializable]
    public class PushTokenRegistResponse : MessageBase
    {

        public PushTokenRegistResponse()
        {
        }

        public static PushTokenRegistResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            // A non-null body, empty or not, yields a fresh empty response; the bytes are not
            // examined.
            return new PushTokenRegistResponse();
        }
    }

}
