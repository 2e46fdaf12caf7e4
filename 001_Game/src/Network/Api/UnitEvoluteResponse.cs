/*
 * Carries the unit_evolute reply, a single UserData, and unpacks it from the response body.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class UnitEvoluteResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;

#pragma warning restore 0414, 0649

        static UnitEvoluteResponse()
        {
            MsgPackManager.PrepareType<UnitEvoluteResponse>();
        }

        public static UnitEvoluteResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array returns null, so readers of GetResponse must check for null.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<UnitEvoluteResponse>(bytes, serializeType);
        }
   }
}
