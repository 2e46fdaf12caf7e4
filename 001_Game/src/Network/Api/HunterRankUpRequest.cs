/*
 * Calls the hunter_rank_up endpoint with no parameters and keeps the reply on the instance. Pack
 * returns an empty array, so nothing from this object is serialized. The handler in each Call
 * overload stores the error, the header and the unpacked HunterRankUpResponse.
 */
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Network.Api
{
	[Serializable]
	public class HunterRankUpRequest : RequestBase<HunterRankUpRequest, HunterRankUpResponse>
	{

		private HunterRankUpResponse _response = null;

		public HunterRankUpRequest() {}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/hunter_rank_up";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterRankUpResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<HunterRankUpRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<HunterRankUpRequest> callback, Action<float> progressCallback)
		{
			// The handler invokes callback directly after the fields are set, so callback must be
			// non-null.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterRankUpResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return new byte[0];
		}

		public override HunterRankUpResponse GetResponse()
		{
			return _response;
		}
	}
}
