/*
 * Requests user data from the user_data_get endpoint, passing an array of UserDataType values, and
 * unpacks a UserData reply. Pack serializes the types array with the request's serialize type, and
 * UnPack decodes the reply with the same type. Either Call path sends through the shared
 * RpcHttpClient instance. The reply callback stores the API error, response header and parsed
 * UserDataGetResponse on the request before any user callback sees it.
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
    public class UserDataGetRequest : RequestBase<UserDataGetRequest, UserDataGetResponse>
    {
        /// <summary>
        /// Packed at index 0 as given; this class rejects neither an empty nor a null array.
        /// </summary>
        [MessagePackMember(0)]
        public UserDataType[] types;

        /// <summary>
        /// Set only by the reply callbacks, so it is null before a reply and when the reply had no
        /// bytes.
        /// </summary>
        private UserDataGetResponse _response;


        static UserDataGetRequest()
        {
            MsgPackManager.PrepareType<UserDataGetRequest>();
        }

        public UserDataGetRequest()
        {
        }

        /// <summary>
        /// Keeps the caller's array reference rather than a copy, so changes to that array before
        /// Pack reach the packed bytes.
        /// </summary>
        public UserDataGetRequest(UserDataType[] types)
        {
            this.types = types;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/user_data_get";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // The error and header are stored before unpacking, so they are set even when the
                // payload is null.
                this._response = UserDataGetResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<UserDataGetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<UserDataGetRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UserDataGetResponse.UnPack(bytes, this.GetSerializeType());
                // Invoked only after the response is stored, so the callback can read it through
                // GetResponse.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // Serializes the types array with the serialize type that is also used when unpacking
            // the reply.
            return SerializationUtil.Pack<UserDataGetRequest>(this, this.GetSerializeType());
        }

        public override UserDataGetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class UserDataGetResponse : MessageBase
    {
        /// <summary>
        /// Index 0 and the only member of the response.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;

        static UserDataGetResponse()
        {
            MsgPackManager.PrepareType<UserDataGetResponse>();
        }

        public UserDataGetResponse()
        {

        }

        public static UserDataGetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null payload yields a null response, so check GetResponse before reading
            // user_data.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<UserDataGetResponse>(bytes, serializeType);
        }
    }

}
