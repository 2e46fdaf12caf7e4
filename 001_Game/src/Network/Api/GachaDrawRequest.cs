/*
 * Requests a draw from the gacha_draw endpoint, sending a course id and a user present id. Pack
 * serializes them with GetSerializeType(). Call hands the request to RpcHttpClient.Instance as an
 * iterator or as a callback-driven coroutine. When the reply arrives, its error and header are
 * stored and the body is unpacked into a GachaDrawResponse, which GetResponse returns, or null if
 * no body came back.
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
    public class GachaDrawRequest : RequestBase<GachaDrawRequest, GachaDrawResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int32 gacha_course_id;
		/// <summary>
		/// Both ids are sent as given, including zero. No validation takes place in this class.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int64 user_present_id;

#pragma warning restore 0414, 0649

        static GachaDrawRequest()
        {
            MsgPackManager.PrepareType<GachaDrawRequest>();
        }

        public GachaDrawRequest()
        {
        }

		public GachaDrawRequest(
			Int32 gacha_course_id,
			Int64 user_present_id
		)
		{
			this.gacha_course_id = gacha_course_id;
			this.user_present_id = user_present_id;
		}

        private GachaDrawResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/gacha_draw";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // The serialize type comes from GetSerializeType, the same source Pack uses, so
                // the request and reply are read in one format.
                this._response = GachaDrawResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<GachaDrawRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<GachaDrawRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = GachaDrawResponse.UnPack(bytes, GetSerializeType());
                // Fields are assigned before the callback, so inside it GetResponse already
                // reflects this reply.
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override GachaDrawResponse GetResponse()
        {
            return this._response;
        }
    }
}
