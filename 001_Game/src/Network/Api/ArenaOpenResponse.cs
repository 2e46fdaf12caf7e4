/*
 * The arena_open reply holds updated user data and a UserArena value named
 * reward_received_user_arena, decoded from MessagePack bytes.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class ArenaOpenResponse : MessageBase
    {
        static ArenaOpenResponse()
        {
            MsgPackManager.PrepareType<ArenaOpenResponse>();
        }


        /// <summary>
        /// These indexes must match the order of values in the server's reply.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;
        [MessagePackMember(1)]
        public UserArena reward_received_user_arena;
        public ArenaOpenResponse() {
        }


		public static ArenaOpenResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null, so GetResponse can be null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<ArenaOpenResponse>(bytes, serializeType);
        }
    }
}
