/*
 * Holds a gacha draw reply, decoded from MessagePack bytes by UnPack. It carries user data,
 * rewards, bonus rewards, unit evolution and conversion results, and overflow reward items.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class GachaDrawResponse : MessageBase
    {
        static GachaDrawResponse()
        {
            MsgPackManager.PrepareType<GachaDrawResponse>();
        }


        /// <summary>
        /// Indexes 0 to 5 must follow the order of the server's reply, or values land in the wrong
        /// fields.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;
        [MessagePackMember(1)]
        public RewardItem[] rewards;
        [MessagePackMember(2)]
        public RewardItem[] bonus_rewards;
        [MessagePackMember(3)]
        public UnitEvolutionResult[] unit_evolution_results;
        [MessagePackMember(4)]
        public UnitConversionResult[] unit_conversion_results;
        [MessagePackMember(5)]
        public RewardItem[] overflow_reward_items;
        public GachaDrawResponse() {
        }


		public static GachaDrawResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null instead of throwing.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<GachaDrawResponse>(bytes, serializeType);
        }
    }
}
