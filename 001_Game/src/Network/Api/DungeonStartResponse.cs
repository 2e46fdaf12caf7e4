/*
 * The dungeon_start reply holds only updated user data, decoded by UnPack.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class DungeonStartResponse : MessageBase
    {
        static DungeonStartResponse()
        {
            MsgPackManager.PrepareType<DungeonStartResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        public DungeonStartResponse() {
        }


		public static DungeonStartResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null rather than reaching SerializationUtil.Unpack.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<DungeonStartResponse>(bytes, serializeType);
        }
    }
}
