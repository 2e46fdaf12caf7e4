/*
 * Calls the public_master_get endpoint and yields a response shaped like MasterGetResponse: a byte
 * array at member 0 and a version string at member 1. The request has no fields, so Pack returns
 * an empty array. Only the response class prepares its type with MsgPackManager in a static
 * constructor. Either Call path sends through the shared RpcHttpClient instance and records the
 * error, header and parsed response on the request itself.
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
    public class PublicMasterGetRequest : RequestBase<PublicMasterGetRequest, PublicMasterGetResponse>
    {
        /// <summary>
        /// Null until a reply callback runs, and null as well when the reply carried no bytes.
        /// </summary>
        private PublicMasterGetResponse _response;

        public PublicMasterGetRequest()
        {
        }


        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/public_master_get";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = PublicMasterGetResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<PublicMasterGetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PublicMasterGetRequest> callback, Action<float> progressCallback)
        {
            // This variant forwards the progress callback. The completion callback receives this
            // request with its results already stored.
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = PublicMasterGetResponse.UnPack(bytes, this.GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // There are no fields to serialize, so the packed form is an empty array.
            return new byte[] { };
        }

        public override PublicMasterGetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PublicMasterGetResponse : MessageBase
    {
        [MessagePackMember(0)]
        public byte[] data;

        /// <summary>
        /// Index 1 places this field after data in the packed layout. Changing an index changes
        /// which slot the field is read from.
        /// </summary>
        [MessagePackMember(1)]
        public string version;

        static PublicMasterGetResponse()
        {
            MsgPackManager.PrepareType<PublicMasterGetResponse>();
        }

        public PublicMasterGetResponse()
        {

        }

        public static PublicMasterGetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null before SerializationUtil is reached.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<PublicMasterGetResponse>(bytes, serializeType);
        }
    }

}
