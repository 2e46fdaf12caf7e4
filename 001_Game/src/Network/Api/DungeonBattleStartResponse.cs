/*
 * The dungeon_battle_start reply carries only updated user data, decoded by UnPack.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class DungeonBattleStartResponse : MessageBase
    {
        static DungeonBattleStartResponse()
        {
            MsgPackManager.PrepareType<DungeonBattleStartResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        public DungeonBattleStartResponse() {
        }


		public static DungeonBattleStartResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null, so a missing body leaves GetResponse null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<DungeonBattleStartResponse>(bytes, serializeType);
        }
    }
}
