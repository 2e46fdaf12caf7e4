/*
 * Sends a new player name to the player_name_update endpoint and stores the server's reply on the
 * request. Pack serializes the name as member 0 with the serialize type from GetSerializeType. The
 * same type unpacks the PlayerNameUpdateResponse in the completion handler of each Call overload.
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
	public class PlayerNameUpdateRequest : RequestBase<PlayerNameUpdateRequest, PlayerNameUpdateResponse>
	{
		/// <summary>
		/// Packed as member 0 exactly as set. No length or null check happens here.
		/// </summary>
		[MessagePackMember(0)]
		public string name;

		private PlayerNameUpdateResponse _response = null;

		/// <summary>
		/// Registers the type with MsgPackManager once, before the first instance is created or
		/// packed.
		/// </summary>
		static PlayerNameUpdateRequest()
		{
			MsgPackManager.PrepareType<PlayerNameUpdateRequest>();
		}

		public PlayerNameUpdateRequest() {}

		public PlayerNameUpdateRequest(string name)
		{
			this.name = name;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/player_name_update";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = PlayerNameUpdateResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<PlayerNameUpdateRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<PlayerNameUpdateRequest> callback, Action<float> progressCallback)
		{
			// The callback sees the error, the header and the response already assigned, because
			// they are written before callback(this).
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = PlayerNameUpdateResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override PlayerNameUpdateResponse GetResponse()
		{
			return _response;
		}
	}
}
