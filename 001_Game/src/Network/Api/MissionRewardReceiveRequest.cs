/*
 * Sends a list of mission ids to the mission_reward_receive endpoint and keeps the reply on the
 * instance. Pack serializes the whole object, so the array goes out as member 0. The completion
 * handler of each Call overload stores the error, the header and the unpacked
 * MissionRewardReceiveResponse.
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
	public class MissionRewardReceiveRequest : RequestBase<MissionRewardReceiveRequest, MissionRewardReceiveResponse>
	{
		/// <summary>
		/// The whole id array is packed as member 0. No check on null, empty or duplicate ids is
		/// made here.
		/// </summary>
		[MessagePackMember(0)]
		public int[] mission_ids;

		private MissionRewardReceiveResponse _response = null;

		static MissionRewardReceiveRequest()
		{
			MsgPackManager.PrepareType<MissionRewardReceiveRequest>();
		}

		public MissionRewardReceiveRequest() {}

		/// <summary>
		/// Stores the caller's array reference without copying it, so changes the caller makes to
		/// the array before Pack runs appear in the request.
		/// </summary>
		public MissionRewardReceiveRequest(int[] mission_ids)
		{
			this.mission_ids = mission_ids;
		}

		public override string GetUrl()
		{
			return Config.ApiEndPoint + "/api/mission_reward_receive";
		}

		public override IEnumerator Call()
		{
			return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = MissionRewardReceiveResponse.UnPack(bytes, GetSerializeType());
			});
		}

		public override void Call(Action<MissionRewardReceiveRequest> callback)
		{
			this.Call(callback, null);
		}

		public override void Call(Action<MissionRewardReceiveRequest> callback, Action<float> progressCallback)
		{
			// Invokes callback with this request after setting the fields, so callback must not be
			// null.
			RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) => {
				this._apiError       = apiError;
				this._responseHeader = responseHeader;
				this._response       = MissionRewardReceiveResponse.UnPack(bytes, GetSerializeType());

				callback(this);
			}, progressCallback);
		}

		public override byte[] Pack()
		{
			return SerializationUtil.Pack(this, GetSerializeType());
		}

		public override MissionRewardReceiveResponse GetResponse()
		{
			return _response;
		}
	}
}
