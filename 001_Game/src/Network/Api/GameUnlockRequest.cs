/*
 * Sends an integer flag to the game_unlock endpoint and records the server's answer. Pack
 * serializes the flag as member 0. The completion handler in each Call overload stores the API
 * error, the response header and the unpacked GameUnlockResponse on this object.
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
	public class GameUnlockRequest : RequestBase<GameUnlockRequest, GameUnlockResponse>
	{
		/// <summary>
		/// Serialized at message position 0. Changing the index changes the layout that is sent.
		/// </summary>
		[MessagePackMember(0)]
		public int flag;

		private GameUnlockResponse _response = null;

		static GameUnlockRequest()
		{
			MsgPackManager.PrepareType<GameUnlockRequest>();
		}

		public GameUnlockRequest() {}

		public GameUnlockRequest(int flag)
		{
			this.flag = flag;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/game_unlock";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = GameUnlockResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<GameUnlockRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<GameUnlockRequest> callback, Action<float> progressCallback)
		{
			// The fields are assigned before callback(this), so the callback sees the new
			// response, error and header.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = GameUnlockResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override GameUnlockResponse GetResponse()
		{
			return _response;
		}
	}
}
