/*
 * Holds the shop_item_purchase reply, decoded by UnPack. It carries user data, rewards, unit
 * evolution and conversion results, and overflow reward items.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class ShopItemPurchaseResponse : MessageBase
    {
        static ShopItemPurchaseResponse()
        {
            MsgPackManager.PrepareType<ShopItemPurchaseResponse>();
        }


        /// <summary>
        /// Indexes 0 to 4 must follow the order of values in the server's reply.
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
        public ShopItemPurchaseResponse() {
        }


		public static ShopItemPurchaseResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null, so callers of GetResponse must handle a null reply.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<ShopItemPurchaseResponse>(bytes, serializeType);
        }
    }
}
