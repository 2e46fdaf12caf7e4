/*
 * Sends a friend code to the follow_find endpoint and stores the reply, error and header on the
 * request object for the caller. Pack encodes the code as message member 0 with the serialize type
 * from GetSerializeType, and the same type decodes the FollowFindResponse.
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
	public class FollowFindRequest : RequestBase<FollowFindRequest, FollowFindResponse>
	{
		[MessagePackMember(0)]
		public string friend_code;

		private FollowFindResponse _response = null;

		static FollowFindRequest()
		{
			MsgPackManager.PrepareType<FollowFindRequest>();
		}

		public FollowFindRequest() {}

		public FollowFindRequest(string friend_code)
		{
			this.friend_code = friend_code;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/follow_find";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowFindResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<FollowFindRequest> callback)
		{
			this.Call(callback, null);
		}

		/// <summary>
		/// Each completion writes the three fields and then invokes callback with this request, so
		/// callback must not be null. The one-argument overload passes a null progress callback
		/// here.
		/// </summary>
		public override void Call(Action<FollowFindRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowFindResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override FollowFindResponse GetResponse()
		{
			return _response;
		}
	}
}
