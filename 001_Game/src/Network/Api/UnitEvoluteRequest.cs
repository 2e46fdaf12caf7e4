/*
 * Sends a unit_evolute call carrying a single user unit id. Pack serializes that id with
 * GetSerializeType(), and either Call overload hands the request to RpcHttpClient.Instance. On
 * completion, the API error and header are kept in base-class fields and the body is unpacked into
 * _response. GetResponse returns that reply, or null before completion or when no body was
 * received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Http;
using Network.Util;

namespace Network.Api
{
    // Request
    [Serializable]
    public class UnitEvoluteRequest : RequestBase<UnitEvoluteRequest, UnitEvoluteResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_unit_id;

#pragma warning restore 0414, 0649

        static UnitEvoluteRequest()
        {
            MsgPackManager.PrepareType<UnitEvoluteRequest>();
        }

        public UnitEvoluteRequest()
        {
        }

		public UnitEvoluteRequest(
			Int64 user_unit_id
		)
		{
			// The id is sent unchecked, so zero or any other value goes to the endpoint as given.
			this.user_unit_id = user_unit_id;
		}

        private UnitEvoluteResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/unit_evolute";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UnitEvoluteResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<UnitEvoluteRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<UnitEvoluteRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // A null body leaves _response null while _apiError and _responseHeader are still
                // set.
                this._response = UnitEvoluteResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override UnitEvoluteResponse GetResponse()
        {
            return this._response;
        }
    }
}
