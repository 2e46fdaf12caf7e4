/*
 * Reports a hunter task id to the hunter_task_complete endpoint and stores the reply on the
 * request. Pack encodes hunter_task_id as member 0 with the serialize type from GetSerializeType.
 * The same type decodes the HunterTaskCompleteResponse in the handler of each Call overload.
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
	public class HunterTaskCompleteRequest : RequestBase<HunterTaskCompleteRequest, HunterTaskCompleteResponse>
	{
		/// <summary>
		/// Sent as message member 0. The int is packed as given, with no range check here.
		/// </summary>
		[MessagePackMember(0)]
		public int hunter_task_id;

		private HunterTaskCompleteResponse _response = null;

		static HunterTaskCompleteRequest()
		{
			MsgPackManager.PrepareType<HunterTaskCompleteRequest>();
		}

		public HunterTaskCompleteRequest() {}

		public HunterTaskCompleteRequest(int hunter_task_id)
		{
			this.hunter_task_id = hunter_task_id;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/hunter_task_complete";
		}

		public override IEnumerator Call()
		{
			// GetResponse stays null until SendMessage invokes this handler, and it stays null if
			// the handler is given null bytes.
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterTaskCompleteResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<HunterTaskCompleteRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<HunterTaskCompleteRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = HunterTaskCompleteResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override HunterTaskCompleteResponse GetResponse()
		{
			return _response;
		}
	}
}
