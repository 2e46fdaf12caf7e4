/*
 * Calls the quest_battle_continue endpoint with an empty body and keeps the reply on the instance.
 * Each Call overload sends this object through RpcHttpClient. The completion handler stores the
 * API error, the response header and the unpacked QuestBattleContinueResponse, and the callback
 * variant then passes the request to the caller.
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
	public class QuestBattleContinueRequest : RequestBase<QuestBattleContinueRequest, QuestBattleContinueResponse>
	{

		private QuestBattleContinueResponse _response = null;

		public QuestBattleContinueRequest() {}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/quest_battle_continue";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = QuestBattleContinueResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<QuestBattleContinueRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<QuestBattleContinueRequest> callback, Action<float> progressCallback)
		{
			// callback is invoked directly after the fields are assigned, so it must be non-null.
			// The progress callback may be null.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = QuestBattleContinueResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			// Returns an empty array because this request carries no fields to serialize.
			return new byte[0];
		}

		public override QuestBattleContinueResponse GetResponse()
		{
			return _response;
		}
	}
}
