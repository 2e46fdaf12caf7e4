/*
 * Sends the equipment_lock call for one piece of user equipment together with a boolean flag. Pack
 * serializes both with the current serialize type. The parameterless Call returns RpcHttpClient's
 * iterator, while the callback overloads start a coroutine and report back when it ends. In both
 * cases the lambda stores the error, the header and the unpacked EquipmentLockResponse on this
 * instance, which is what GetResponse returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Http;
using Network.Util;

namespace Network.Api
{
    // Request
    [Serializable]
    public class EquipmentLockRequest : RequestBase<EquipmentLockRequest, EquipmentLockResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_equipment_id;
		/// <summary>
		/// The flag is sent exactly as given, true or false. No check against the item's current
		/// state happens here.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public bool locked;

#pragma warning restore 0414, 0649

        static EquipmentLockRequest()
        {
            MsgPackManager.PrepareType<EquipmentLockRequest>();
        }

        public EquipmentLockRequest()
        {
        }

		public EquipmentLockRequest(
			Int64 user_equipment_id,
			bool locked
		)
		{
			this.user_equipment_id = user_equipment_id;
			this.locked = locked;
		}

        private EquipmentLockResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equipment_lock";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentLockResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipmentLockRequest> callback)
        {
            // This overload forwards to the two-argument Call with no progress callback.
            Call(callback, null);
        }

        public override void Call(Action<EquipmentLockRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentLockResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipmentLockResponse GetResponse()
        {
            return this._response;
        }
    }
}
