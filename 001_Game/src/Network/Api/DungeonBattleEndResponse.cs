/*
 * The dungeon_battle_end reply holds updated user data and an overflow_reward_items array of
 * RewardItem, decoded by UnPack.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class DungeonBattleEndResponse : MessageBase
    {
        static DungeonBattleEndResponse()
        {
            MsgPackManager.PrepareType<DungeonBattleEndResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        [MessagePackMember(1)]
        public RewardItem[] overflow_reward_items;
        public DungeonBattleEndResponse() {
        }


		public static DungeonBattleEndResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null instead of reaching the deserializer.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<DungeonBattleEndResponse>(bytes, serializeType);
        }
    }
}
