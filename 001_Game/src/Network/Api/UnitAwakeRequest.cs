/*
 * Sends a unit_awake call made of a user unit id, an awaking board id, an index and an item id,
 * packed as members 0 to 3. Either Call overload posts the request through RpcHttpClient.Instance.
 * The shared completion step stores the error and header and unpacks the body into a
 * UnitAwakeResponse. GetResponse exposes that result once the iterator has finished or the
 * callback has fired, and returns null before then.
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
    public class UnitAwakeRequest : RequestBase<UnitAwakeRequest, UnitAwakeResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_unit_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int32 awaking_board_id;
		/// <summary>
		/// The index is an Int32 sent as given. Any range check, including on negative values, is
		/// outside this class.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public Int32 index;
		[MsgPack.Serialization.MessagePackMember(3)]
		public Int32 item_id;

#pragma warning restore 0414, 0649

        static UnitAwakeRequest()
        {
            MsgPackManager.PrepareType<UnitAwakeRequest>();
        }

        public UnitAwakeRequest()
        {
        }

		public UnitAwakeRequest(
			Int64 user_unit_id,
			Int32 awaking_board_id,
			Int32 index,
			Int32 item_id
		)
		{
			this.user_unit_id = user_unit_id;
			this.awaking_board_id = awaking_board_id;
			this.index = index;
			// Arguments map one-to-one onto fields in the same order as the member indexes, so
			// swapping two Int32 arguments would still compile but would send them to the wrong
			// members.
			this.item_id = item_id;
		}

        private UnitAwakeResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/unit_awake";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UnitAwakeResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<UnitAwakeRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<UnitAwakeRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UnitAwakeResponse.UnPack(bytes, GetSerializeType());
                // The callback receives this request, and it runs whether or not apiError reports
                // a failure.
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override UnitAwakeResponse GetResponse()
        {
            return this._response;
        }
    }
}
