/*
 * Wraps the equip_swap reply, a UserData at index 0, and unpacks it from the response body.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipSwapResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static EquipSwapResponse()
        {
            MsgPackManager.PrepareType<EquipSwapResponse>();
        }

        public static EquipSwapResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // When the body is null the method returns null, and Unpack is never reached.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipSwapResponse>(bytes, serializeType);
        }
   }
}
