/*
 * Posts a user id to the follow_add endpoint and keeps the reply on the instance. Pack serializes
 * this object, so user_id goes out as message member 0. It uses the same serialize type that later
 * unpacks the FollowAddResponse.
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
	public class FollowAddRequest : RequestBase<FollowAddRequest, FollowAddResponse>
	{
		[MessagePackMember(0)]
		public long user_id;

		private FollowAddResponse _response = null;

		/// <summary>
		/// Runs once before the type is first used, registering it with MsgPackManager through
		/// PrepareType before Pack can encode it.
		/// </summary>
		static FollowAddRequest()
		{
			MsgPackManager.PrepareType<FollowAddRequest>();
		}

		public FollowAddRequest() {}

		public FollowAddRequest(long user_id)
		{
			this.user_id = user_id;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/follow_add";
		}

		public override IEnumerator Call()
		{
			// GetResponse returns null until SendMessage invokes this handler, and it stays null
			// if the handler receives null bytes.
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowAddResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<FollowAddRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<FollowAddRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowAddResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override FollowAddResponse GetResponse()
		{
			return _response;
		}
	}
}
