/*
 * The arena_deck_save reply holds only updated user data, decoded by UnPack.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class ArenaDeckSaveResponse : MessageBase
    {
        static ArenaDeckSaveResponse()
        {
            MsgPackManager.PrepareType<ArenaDeckSaveResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        public ArenaDeckSaveResponse() {
        }


		public static ArenaDeckSaveResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null instead of reaching SerializationUtil.Unpack.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<ArenaDeckSaveResponse>(bytes, serializeType);
        }
    }
}
