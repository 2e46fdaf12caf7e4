/*
 * Holds the equip_off reply, a single UserData, and unpacks it from the raw body bytes.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipOffResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static EquipOffResponse()
        {
            MsgPackManager.PrepareType<EquipOffResponse>();
        }

        public static EquipOffResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null body yields a null response, not an exception, so callers of GetResponse must
            // allow for null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipOffResponse>(bytes, serializeType);
        }
   }
}
