/*
 * Unpacks the unit_awake reply, which holds only refreshed user data.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class UnitAwakeResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static UnitAwakeResponse()
        {
            MsgPackManager.PrepareType<UnitAwakeResponse>();
        }

        public static UnitAwakeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null body gives a null response, with no call to SerializationUtil.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<UnitAwakeResponse>(bytes, serializeType);
        }
   }
}
