/*
 * Holds the arena_battle_end reply: user data, arena_spec_id, rank and point results, and the
 * opponent's profile. UnPack decodes it from the bytes that RpcHttpClient delivers.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class ArenaBattleEndResponse : MessageBase
    {
        static ArenaBattleEndResponse()
        {
            MsgPackManager.PrepareType<ArenaBattleEndResponse>();
        }


        /// <summary>
        /// Each index must match the position of that value in the server's reply, or the value
        /// decodes into the wrong field.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;
        [MessagePackMember(1)]
        public int arena_spec_id;
        [MessagePackMember(2)]
        public ArenaRankResult rank_result;
        [MessagePackMember(3)]
        public ArenaPointResult point_result;
        [MessagePackMember(4)]
        public UserProfile opponents_profile;
        public ArenaBattleEndResponse() {
        }


		public static ArenaBattleEndResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response instead of reaching the deserializer, so GetResponse
            // callers must allow for null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<ArenaBattleEndResponse>(bytes, serializeType);
        }
    }
}
