/*
 * Sends a hunter task id to the hunter_task_stop endpoint and keeps the server's reply on the
 * instance. Pack serializes hunter_task_id as member 0 and RpcHttpClient sends it. The completion
 * handler then stores the error, the header and the unpacked HunterTaskStopResponse.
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
	public class HunterTaskStopRequest : RequestBase<HunterTaskStopRequest, HunterTaskStopResponse>
	{
		[MessagePackMember(0)]
		public int hunter_task_id;

		private HunterTaskStopResponse _response = null;

		/// <summary>
		/// Registers the type with MsgPackManager once, before first use, so the type is prepared
		/// when Pack serializes it.
		/// </summary>
		static HunterTaskStopRequest()
		{
			MsgPackManager.PrepareType<HunterTaskStopRequest>();
		}

		public HunterTaskStopRequest() {}

		public HunterTaskStopRequest(int hunter_task_id)
		{
			this.hunter_task_id = hunter_task_id;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/hunter_task_stop";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterTaskStopResponse.UnPack(bytes, GetSerializeType());
			});
		}

		/// <summary>
		/// Delegates to the two-argument overload with a null progress callback.
		/// </summary>
		public override void Call(Action<HunterTaskStopRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<HunterTaskStopRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterTaskStopResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override HunterTaskStopResponse GetResponse()
		{
			return _response;
		}
	}
}
