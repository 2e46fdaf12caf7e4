/*
 * Reads the equipment_enhance reply: user data, a bonus flag, an ExpResult, and the user and
 * master ids of the equipment.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipmentEnhanceResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;
		[MsgPack.Serialization.MessagePackMember(1)]
		public bool bonus;
		/// <summary>
		/// Member indexes 0 to 4 must match the packed order of the reply. Renumbering any of them
		/// shifts the values into the wrong fields.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public ExpResult exp_result;
		[MsgPack.Serialization.MessagePackMember(3)]
		public Int64 user_equipment_id;
		[MsgPack.Serialization.MessagePackMember(4)]
		public Int32 equipment_id;

#pragma warning restore 0414, 0649

        static EquipmentEnhanceResponse()
        {
            MsgPackManager.PrepareType<EquipmentEnhanceResponse>();
        }

        public static EquipmentEnhanceResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null body returns null, so every field read must first check the response for
            // null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipmentEnhanceResponse>(bytes, serializeType);
        }
   }
}
