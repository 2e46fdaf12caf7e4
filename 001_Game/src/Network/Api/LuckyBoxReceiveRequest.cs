/*
 * Calls the lucky_box_receive endpoint with no parameters and keeps the reply on the instance.
 * Pack returns an empty array. The completion handler of each Call overload stores the error, the
 * header and a LuckyBoxReceiveResponse unpacked with the serialize type from GetSerializeType.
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
	public class LuckyBoxReceiveRequest : RequestBase<LuckyBoxReceiveRequest, LuckyBoxReceiveResponse>
	{

		private LuckyBoxReceiveResponse _response = null;

		public LuckyBoxReceiveRequest() {}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/lucky_box_receive";
		}

		public override IEnumerator Call()
		{
			// GetResponse returns null until SendMessage invokes this handler, or if the handler
			// receives null bytes.
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = LuckyBoxReceiveResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<LuckyBoxReceiveRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<LuckyBoxReceiveRequest> callback, Action<float> progressCallback)
		{
			// The fields are set before callback(this) runs, so the callback can read the result
			// directly.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = LuckyBoxReceiveResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return new byte[0];
		}

		public override LuckyBoxReceiveResponse GetResponse()
		{
			return _response;
		}
	}
}
