/*
 * Asks /api/debug_update_user_equipment to set the level of one owned equipment item, identified
 * by user_equipment_id, and decodes a reply with the updated user_data. The request carries both
 * values as MsgPack members 0 and 1. SerializationUtil serializes them in the format given by
 * GetSerializeType, and the same format is used for the reply. The async Call passes the request,
 * a reply handler and an optional progress handler to RpcHttpClient.Instance. The handler fills
 * the error, header and response fields before calling back.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// 所持装備のレベルを更新
/// 2014/12/22
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugUpdateUserEquipmentRequest : RequestBase<DebugUpdateUserEquipmentRequest, DebugUpdateUserEquipmentResponse>
    {
        [MessagePackMember(0)]
        public long user_equipment_id;

        /// <summary>
        /// Int32 is the same type as int, and the value is sent without a range check on the
        /// client.
        /// </summary>
        [MessagePackMember(1)]
        public Int32 level;

        private DebugUpdateUserEquipmentResponse _response;

		/// <summary>
		/// A static constructor runs once before the type is first used, so PrepareType has been
		/// called before Pack.
		/// </summary>
		static DebugUpdateUserEquipmentRequest()
		{
			MsgPackManager.PrepareType<DebugUpdateUserEquipmentRequest>();
		}

        public DebugUpdateUserEquipmentRequest(){}

        public DebugUpdateUserEquipmentRequest(long user_equipment_id, Int32 level)
        {
            this.user_equipment_id = user_equipment_id;
            this.level = level;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_update_user_equipment";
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
                _response = DebugUpdateUserEquipmentResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugUpdateUserEquipmentRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugUpdateUserEquipmentRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugUpdateUserEquipmentResponse.UnPack(bytes, GetSerializeType());
                    // Called after the stored fields change, so any state read from this instance
                    // inside the callback belongs to this reply.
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

        public override DebugUpdateUserEquipmentResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugUpdateUserEquipmentResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugUpdateUserEquipmentResponse()
		{
			MsgPackManager.PrepareType<DebugUpdateUserEquipmentResponse>();
		}

        public DebugUpdateUserEquipmentResponse(){}

        public static DebugUpdateUserEquipmentResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array produces a null response instead of an exception.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugUpdateUserEquipmentResponse>(bytes, serializeType);
        }
    }
}
