/*
 * Holds the equipment_lock reply, a single UserData, and unpacks it from the body bytes.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipmentLockResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static EquipmentLockResponse()
        {
            MsgPackManager.PrepareType<EquipmentLockResponse>();
        }

        public static EquipmentLockResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null, so a failed call that delivers no body leaves the response
            // null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipmentLockResponse>(bytes, serializeType);
        }
   }
}
