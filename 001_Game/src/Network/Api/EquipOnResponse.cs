/*
 * Carries the equip_on reply, one UserData field, and turns the raw body bytes into an instance.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipOnResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static EquipOnResponse()
        {
            MsgPackManager.PrepareType<EquipOnResponse>();
        }

        public static EquipOnResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null at once instead of being passed to SerializationUtil.Unpack.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipOnResponse>(bytes, serializeType);
        }
   }
}
