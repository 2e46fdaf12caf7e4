/*
 * Unpacks the equipment_create reply, which holds user data, the new item's user and master ids,
 * and an array of overflow reward items.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class EquipmentCreateResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int64 user_equipment_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public Int32 equipment_id;
		/// <summary>
		/// Indexes 0 to 3 must match the order in which the reply is packed. A shifted index would
		/// fill the wrong field when unpacking.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public RewardItem[] overflow_reward_items;

#pragma warning restore 0414, 0649

        static EquipmentCreateResponse()
        {
            MsgPackManager.PrepareType<EquipmentCreateResponse>();
        }

        public static EquipmentCreateResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A missing body gives a null response instead of a partly filled one.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<EquipmentCreateResponse>(bytes, serializeType);
        }
   }
}
