/*
 * Calls the master_get endpoint, whose response holds a raw byte array and a version string. The
 * request has no serialized members, so Pack returns an empty array and this class prepares only
 * the response type with MsgPackManager. Both Call paths go through the shared RpcHttpClient
 * instance. In each, the reply callback stores the error, the header and the unpacked
 * MasterGetResponse on the request before any user callback runs.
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
    public class MasterGetRequest : RequestBase<MasterGetRequest, MasterGetResponse>
    {
        /// <summary>
        /// This stays null until a reply arrives, and afterwards too if the reply had no bytes.
        /// Check GetResponse for null before use.
        /// </summary>
        private MasterGetResponse _response;

        public MasterGetRequest()
        {
        }


        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/master_get";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = MasterGetResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<MasterGetRequest> callback)
        {
            // A null progress callback is forwarded, so callers of this overload supply no
            // progress handler.
            Call(callback, null);
        }

        public override void Call(Action<MasterGetRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = MasterGetResponse.UnPack(bytes, this.GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // The result is an empty array rather than packed bytes, because this request defines
            // no fields.
            return new byte[] { };
        }

        public override MasterGetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class MasterGetResponse : MessageBase
    {
        /// <summary>
        /// Kept as raw bytes; this class does no decoding of the contents.
        /// </summary>
        [MessagePackMember(0)]
        public byte[] data;

        [MessagePackMember(1)]
        public string version;

        static MasterGetResponse()
        {
            MsgPackManager.PrepareType<MasterGetResponse>();
        }

        public MasterGetResponse()
        {

        }

        public static MasterGetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<MasterGetResponse>(bytes, serializeType);
        }
    }

}
