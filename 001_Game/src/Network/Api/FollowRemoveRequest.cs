/*
 * Asks the follow_remove endpoint to drop a user by id and keeps the outcome on the instance. Pack
 * encodes user_id as member 0. The reply bytes are unpacked into a FollowRemoveResponse with the
 * same serialize type, and that response may be null.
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
	public class FollowRemoveRequest : RequestBase<FollowRemoveRequest, FollowRemoveResponse>
	{
		[MessagePackMember(0)]
		public long user_id;

		private FollowRemoveResponse _response = null;

		/// <summary>
		/// The static constructor registers this type with MsgPackManager once, before any instance
		/// is created or Pack runs.
		/// </summary>
		static FollowRemoveRequest()
		{
			MsgPackManager.PrepareType<FollowRemoveRequest>();
		}

		public FollowRemoveRequest() {}

		public FollowRemoveRequest(long user_id)
		{
			this.user_id = user_id;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/follow_remove";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowRemoveResponse.UnPack(bytes, GetSerializeType());
			});
		}

		/// <summary>
		/// Behaves like the two-argument form without progress reporting, because it passes null
		/// for progressCallback.
		/// </summary>
		public override void Call(Action<FollowRemoveRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<FollowRemoveRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = FollowRemoveResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override FollowRemoveResponse GetResponse()
		{
			return _response;
		}
	}
}
