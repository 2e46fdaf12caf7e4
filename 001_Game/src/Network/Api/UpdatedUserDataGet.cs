/*
 * Calls the updated_user_data_get endpoint with an empty body and unpacks a UserData reply. The
 * request defines no fields, so Pack returns an empty array and no static constructor prepares the
 * request type. The response type is prepared once in its own static constructor. In both Call
 * paths, the reply callback stores the error, header and parsed response on the request, and
 * GetResponse returns that response later.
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
    public class UpdatedUserDataGetRequest : RequestBase<UpdatedUserDataGetRequest, UpdatedUserDataGetResponse>
    {
        /// <summary>
        /// Null until a reply callback runs, and null afterwards if the payload was missing.
        /// </summary>
        private UpdatedUserDataGetResponse _response;

        public UpdatedUserDataGetRequest()
        {
        }


        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/updated_user_data_get";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UpdatedUserDataGetResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<UpdatedUserDataGetRequest> callback)
        {
            // Forwards a null progress callback, so only completion is reported to the caller.
            Call(callback, null);
        }

        public override void Call(Action<UpdatedUserDataGetRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UpdatedUserDataGetResponse.UnPack(bytes, this.GetSerializeType());
                // The user callback runs last, after the response and error are set.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // The request body is an empty array because there is nothing to serialize.
            return new byte[] { };
        }

        public override UpdatedUserDataGetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class UpdatedUserDataGetResponse : MessageBase
    {
        /// <summary>
        /// Index 0 and the only member; it is unreachable when UnPack returns null.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;

        static UpdatedUserDataGetResponse()
        {
            MsgPackManager.PrepareType<UpdatedUserDataGetResponse>();
        }

        public UpdatedUserDataGetResponse()
        {

        }

        public static UpdatedUserDataGetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response rather than reaching the deserializer.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<UpdatedUserDataGetResponse>(bytes, serializeType);
        }
    }

}
