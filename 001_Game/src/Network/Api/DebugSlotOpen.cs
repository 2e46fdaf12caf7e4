/*
 * Asks /api/debug_slot_open to open one equipment slot of one owned unit, identified by
 * user_unit_id and slot_type, and decodes a reply with the updated user_data. The request packs
 * both fields through SerializationUtil. RpcHttpClient.Instance sends it and hands back the error,
 * header and bytes, which the handler stores on the same instance. GetResponse returns the
 * unpacked response, or null if no reply has arrived or the reply carried no bytes.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// 指定したスロットを強制解放
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugSlotOpenRequest : RequestBase<DebugSlotOpenRequest, DebugSlotOpenResponse>
    {
        /// <summary>
        /// A long, like the other user-owned ids in these requests, while definition ids such as
        /// unit_id are int.
        /// </summary>
        [MessagePackMember(0)]
        public long user_unit_id;

        /// <summary>
        /// Serialized as an EquipmentSlotType enum, so changing that enum's members can change what
        /// the server receives.
        /// </summary>
        [MessagePackMember(1)]
        public EquipmentSlotType slot_type;

        private DebugSlotOpenResponse _response;

        static DebugSlotOpenRequest()
        {
            MsgPackManager.PrepareType<DebugSlotOpenRequest>();
        }


        public DebugSlotOpenRequest(){}

        public DebugSlotOpenRequest(long user_unit_id, EquipmentSlotType slot_type)
        {
            this.user_unit_id = user_unit_id;
            this.slot_type = slot_type;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_slot_open";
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
                _response = DebugSlotOpenResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugSlotOpenRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugSlotOpenRequest> callback, Action<float> progressCallback)
        {
            // Both callback overloads end here; the parameterless Call stores the same fields but
            // notifies no callback.
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugSlotOpenResponse.UnPack(bytes, GetSerializeType());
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

        public override DebugSlotOpenResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugSlotOpenResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugSlotOpenResponse()
        {
            MsgPackManager.PrepareType<DebugSlotOpenResponse>();
        }

        public DebugSlotOpenResponse(){}

        public static DebugSlotOpenResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes yield null rather than an empty response, so check the response for null
            // before reading user_data.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugSlotOpenResponse>(bytes, serializeType);
        }
    }
}
