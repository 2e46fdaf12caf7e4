/*
 * Sends the user's AgeType to the server and keeps the user data it returns. The request packs the
 * enum at index 0 and posts it to the user-age-set path. The completion lambda stores the error,
 * the header and the unpacked response, and GetResponse reads that response back. Both callback
 * overloads end in the same two-argument Call, which reports progress only when a progress
 * callback is supplied.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class UserAgeSetRequest : RequestBase<UserAgeSetRequest, UserAgeSetResponse>
    {
        /// <summary>
        /// The single packed member; a new instance holds the enum's default value until it is set.
        /// </summary>
        [MessagePackMember(0)]
        public AgeType age;

        /// <summary>
        /// Null until a send completes, and overwritten by each later send.
        /// </summary>
        private UserAgeSetResponse _response;

        static UserAgeSetRequest()
        {
            MsgPackManager.PrepareType<UserAgeSetRequest>();
        }

        public UserAgeSetRequest()
        {
        }

        /// <summary>
        /// Stores the age to be packed; the value is not range-checked here.
        /// </summary>
        public UserAgeSetRequest(AgeType age)
        {
            this.age = age;
        }

        /// <summary>
        /// Builds the URL from the configured endpoint and the fixed user-age-set path.
        /// </summary>
        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/user_age_set";
        }

        /// <summary>
        /// The returned enumerator must be driven before any result field is written.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<UserAgeSetRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = UserAgeSetResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<UserAgeSetRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        /// <summary>
        /// Returns at once; the lambda applies the result later.
        /// </summary>
        public override void Call(System.Action<UserAgeSetRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<UserAgeSetRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = UserAgeSetResponse.UnPack(bytes, this.GetSerializeType());

                    // Called only after the reply is stored, so the callback can read the new user
                    // data.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Packs the enum in the format GetSerializeType returns.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<UserAgeSetRequest>(this, this.GetSerializeType());
        }

        public override UserAgeSetResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class UserAgeSetResponse : MessageBase
    {

        /// <summary>
        /// User state as returned after the age was set.
        /// </summary>
        [MessagePackMember(0)]
		public UserData user_data;

        static UserAgeSetResponse()
        {
            MsgPackManager.PrepareType<UserAgeSetResponse>();
        }

        public UserAgeSetResponse()
        {
        }

        /// <summary>
        /// A null body gives a null response, so callers check it before using user_data.
        /// </summary>
        public static UserAgeSetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<UserAgeSetResponse>(bytes, serializeType);
        }
    }

}
