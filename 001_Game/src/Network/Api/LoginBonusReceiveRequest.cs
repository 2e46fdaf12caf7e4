/*
 * Calls the login_bonus_receive endpoint with an empty body and keeps the reply on the instance.
 * Each Call overload hands this object to RpcHttpClient. Its handler stores the API error, the
 * response header and the unpacked LoginBonusReceiveResponse, and the callback variant then passes
 * the request to the caller.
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
	public class LoginBonusReceiveRequest : RequestBase<LoginBonusReceiveRequest, LoginBonusReceiveResponse>
	{

		private LoginBonusReceiveResponse _response = null;

		public LoginBonusReceiveRequest() {}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/login_bonus_receive";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = LoginBonusReceiveResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<LoginBonusReceiveRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<LoginBonusReceiveRequest> callback, Action<float> progressCallback)
		{
			// The callback is invoked only after the fields are assigned, and it must be non-null
			// because it is called directly.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = LoginBonusReceiveResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			// Sends an empty array as the body because this request has no fields to serialize.
			return new byte[0];
		}

		public override LoginBonusReceiveResponse GetResponse()
		{
			return _response;
		}
	}
}
