/*
 * Sends a unit_id and an int array of elements_ids to /api/debug_unit_awake and keeps the reply as
 * a DebugUnitAwakeResponse, whose UnPack turns the bytes into the result. As with the other debug
 * requests, the object serializes its own fields. The reply handler stores the error, the header
 * and the response on the instance before the callback receives it.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// 覚醒
/// 2016/02/03
/// </summary>
namespace Network.Api
{
	[Serializable]
	public class DebugUnitAwakeRequest : RequestBase<DebugUnitAwakeRequest, DebugUnitAwakeResponse>
	{
		[MessagePackMember(0)]
		public int unit_id;

		/// <summary>
		/// The constructor keeps this array by reference, and it is packed as given, including when
		/// it is null.
		/// </summary>
		[MessagePackMember(1)]
		public int[] elements_ids;

		private DebugUnitAwakeResponse _response;

		static DebugUnitAwakeRequest()
		{
			MsgPackManager.PrepareType<DebugUnitAwakeRequest>();
		}


		public DebugUnitAwakeRequest(){}

		public DebugUnitAwakeRequest(int unit_id, int[] elements_ids)
		{
			this.unit_id = unit_id;
			this.elements_ids = elements_ids;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/debug_unit_awake";
		}

		/**
        * 多分使われないコルーチン
        */
		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
				{
					_apiError = apiError;
					_responseHeader = responseHeader;
					_response = DebugUnitAwakeResponse.UnPack(bytes, GetSerializeType());
					return;
				});
		}

		public override void Call(Action<DebugUnitAwakeRequest> callback)
		{
			Call(callback, null);
		}

		public override void Call(Action<DebugUnitAwakeRequest> callback, Action<float> progressCallback)
		{
			RpcHttpClient.Instance.SendMessageCoroutine(
				this,
				(apiError, responseHeader, bytes) =>
				{
					_apiError = apiError;
					_responseHeader = responseHeader;
					_response = DebugUnitAwakeResponse.UnPack(bytes, GetSerializeType());
					// Runs after the fields are set, so GetResponse inside the callback returns
					// this reply.
					callback(this);
					return;
				},
				progressCallback
			);
		}

		public override Byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override DebugUnitAwakeResponse GetResponse()
		{
			return _response;
		}
	}
}
