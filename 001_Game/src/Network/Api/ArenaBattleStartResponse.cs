/*
 * The arena_battle_start reply carries only updated user data, which UnPack decodes from the
 * received bytes.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class ArenaBattleStartResponse : MessageBase
    {
        static ArenaBattleStartResponse()
        {
            MsgPackManager.PrepareType<ArenaBattleStartResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        public ArenaBattleStartResponse() {
        }


		public static ArenaBattleStartResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array returns null, so a failed call leaves GetResponse null instead of
            // throwing here.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<ArenaBattleStartResponse>(bytes, serializeType);
        }
    }
}
