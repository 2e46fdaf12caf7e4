/*
 * Sends a device string to the signup endpoint and receives an auth_code string, the only member
 * of SignupResponse. The device string is packed at index 0 with the request's serialize type. The
 * same type goes to SignupResponse.UnPack when the reply arrives. Each Call path stores the API
 * error, the response header and the parsed response on the request, and the callback overloads
 * then hand the request back to the caller.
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
    public class SignupRequest : RequestBase<SignupRequest, SignupResponse>
    {
        [MessagePackMember(0)]
        public string device;

        /// <summary>
        /// Null until a reply is stored, and null again if the reply had no bytes.
        /// </summary>
        private SignupResponse _response;


        /// <summary>
        /// Runs once before the type is first used, preparing it with MsgPackManager ahead of Pack.
        /// </summary>
        static SignupRequest()
        {
            MsgPackManager.PrepareType<SignupRequest>();
        }

        public SignupRequest()
        {
        }

        public SignupRequest(string device)
        {
            this.device = device;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/signup";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = SignupResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<SignupRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<SignupRequest> callback, Action<float> progressCallback)
        {
            // Both overloads end up here. Progress reports go to the supplied callback, and
            // completion goes to the user callback after the fields are set.
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = SignupResponse.UnPack(bytes, this.GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // Packs the single device member. A null device is passed to the serializer without
            // any check.
            return SerializationUtil.Pack<SignupRequest>(this, this.GetSerializeType());
        }

        public override SignupResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class SignupResponse : MessageBase
    {
        /// <summary>
        /// Index 0; this is the response's only member.
        /// </summary>
        [MessagePackMember(0)]
        public string auth_code;

        static SignupResponse()
        {
            MsgPackManager.PrepareType<SignupResponse>();
        }

        public SignupResponse()
        {

        }

        public static SignupResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Missing bytes give a null response rather than an exception from the deserializer.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<SignupResponse>(bytes, serializeType);
        }
    }

}
