/*
 * Signs in at the signin endpoint with an auth_code string and receives user data plus a
 * session_id string. SigninRequest.auth_code has the same name and type as the single field of
 * SignupResponse. The request packs its one field with SerializationUtil. In either Call path, the
 * reply callback records the error, the header and the unpacked SigninResponse on the request,
 * where GetResponse returns it.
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
    public class SigninRequest : RequestBase<SigninRequest, SigninResponse>
    {
        [MessagePackMember(0)]
        public string auth_code;

        private SigninResponse _response;


        static SigninRequest()
        {
            MsgPackManager.PrepareType<SigninRequest>();
        }

        public SigninRequest()
        {
        }

        /// <summary>
        /// A null auth_code is stored unchanged; this class does no validation before packing.
        /// </summary>
        public SigninRequest(string auth_code)
        {
            this.auth_code = auth_code;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/signin";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = SigninResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<SigninRequest> callback)
        {
            // Delegates with a null progress callback; all of the work happens in the two-argument
            // overload.
            Call(callback, null);
        }

        public override void Call(Action<SigninRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = SigninResponse.UnPack(bytes, this.GetSerializeType());
                // Invoked after the response is stored, so the callback can read session_id
                // through GetResponse.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack<SigninRequest>(this, this.GetSerializeType());
        }

        public override SigninResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class SigninResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        /// <summary>
        /// When the reply has no bytes there is no response object, so callers must null-check
        /// GetResponse before reading session_id.
        /// </summary>
        [MessagePackMember(1)]
        public string session_id;

        static SigninResponse()
        {
            MsgPackManager.PrepareType<SigninResponse>();
        }

        public SigninResponse()
        {

        }

        public static SigninResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null payload returns null without calling SerializationUtil.Unpack.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<SigninResponse>(bytes, serializeType);
        }
    }

}
