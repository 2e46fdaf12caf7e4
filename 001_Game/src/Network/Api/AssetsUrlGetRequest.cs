/*
 * Sends a bodyless request to the assets_url_get endpoint and keeps the server's reply on the
 * instance. Both Call routes go through RpcHttpClient, and their completion handler stores the API
 * error, the response header and the unpacked AssetsUrlGetResponse before anything reads them.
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
	public class AssetsUrlGetRequest : RequestBase<AssetsUrlGetRequest, AssetsUrlGetResponse>
	{

		private AssetsUrlGetResponse _response = null;

		public AssetsUrlGetRequest() {}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/assets_url_get";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = AssetsUrlGetResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<AssetsUrlGetRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<AssetsUrlGetRequest> callback, Action<float> progressCallback)
		{
			// The callback runs only after all three fields are set, so it can read GetResponse
			// directly. A null bytes payload leaves the response null.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = AssetsUrlGetResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return new byte[0];
		}

		public override AssetsUrlGetResponse GetResponse()
		{
			return _response;
		}
	}
}
