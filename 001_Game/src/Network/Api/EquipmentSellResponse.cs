/*
 * Unpacks the equipment_sell reply, which carries updated user data and a gold amount.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipmentSellResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;
		/// <summary>
		/// The gold value is an Int32 at index 1, and it is read exactly as it was packed.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int32 gold;

#pragma warning restore 0414, 0649

        static EquipmentSellResponse()
        {
            MsgPackManager.PrepareType<EquipmentSellResponse>();
        }

        public static EquipmentSellResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null body returns null, so check for null before reading gold.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipmentSellResponse>(bytes, serializeType);
        }
   }
}
