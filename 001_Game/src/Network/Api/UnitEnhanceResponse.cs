/*
 * Holds a unit enhance reply: user data, a bonus flag and an ExpResult, unpacked from raw bytes
 * with a chosen serialize type.
 */
using System;
using Network.Util;

namespace Network.Api
{
    // Response
    [Serializable]
    public class UnitEnhanceResponse : MessageBase
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
		public UserData user_data;
		[MsgPack.Serialization.MessagePackMember(1)]
		public bool bonus;
		/// <summary>
		/// Indexes 0 to 2 must match the order in which the reply is packed. Reordering them
		/// misreads the message.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public ExpResult exp_result;

#pragma warning restore 0414, 0649

        static UnitEnhanceResponse()
        {
            MsgPackManager.PrepareType<UnitEnhanceResponse>();
        }

        public static UnitEnhanceResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // When no bytes are given the method returns null instead of an empty instance.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<UnitEnhanceResponse>(bytes, serializeType);
        }
   }
}
