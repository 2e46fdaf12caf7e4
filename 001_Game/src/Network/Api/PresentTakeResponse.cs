/*
 * Holds the present_take reply, decoded by UnPack. It carries user data, rewards, unit evolution
 * and conversion results, and overflow reward items, and its member layout matches
 * ShopItemPurchaseResponse.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class PresentTakeResponse : MessageBase
    {
        static PresentTakeResponse()
        {
            MsgPackManager.PrepareType<PresentTakeResponse>();
        }


        /// <summary>
        /// Indexes 0 to 4 must follow the order of the server's reply.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;
        [MessagePackMember(1)]
        public RewardItem[] rewards;
        [MessagePackMember(2)]
        public UnitEvolutionResult[] unit_evolution_results;
        [MessagePackMember(3)]
        public UnitConversionResult[] unit_conversion_results;
        [MessagePackMember(4)]
        public RewardItem[] overflow_reward_items;
        public PresentTakeResponse() {
        }


		public static PresentTakeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null instead of reaching the deserializer.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<PresentTakeResponse>(bytes, serializeType);
        }
    }
}
