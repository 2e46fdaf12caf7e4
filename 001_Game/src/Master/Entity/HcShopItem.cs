/*
 * Describes one HC shop product row packed at indexes 0 to 12, with two item code strings, a
 * lucky_box_id and unpacked Shop and LuckyBox fields. bundleName and iconId both branch on icon_id
 * and are meant to be read together: a set icon_id picks its own image in the shop bundle, while a
 * null or empty one falls back to a fixed gem icon in the common bundle.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class HcShopItem
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int shop_id;

        [MessagePackMember(2)]
        public string name;

        /// <summary>
        /// icon_id is a string here, unlike Equipment's int icon_id, so it is tested for null or
        /// empty rather than for being above zero.
        /// </summary>
        [MessagePackMember(3)]
        public string icon_id;

        [MessagePackMember(4)]
        public uint start_date;

        [MessagePackMember(5)]
        public uint end_date;

        [MessagePackMember(6)]
        public int start_period_days;

        [MessagePackMember(7)]
        public int saleble_num;

        [MessagePackMember(8)]
        public int sort;

        [MessagePackMember(9)]
        public string seal;

        [MessagePackMember(10)]
        public string item_code_apple;

        [MessagePackMember(11)]
        public string item_code_google;

        [MessagePackMember(12)]
        public int lucky_box_id;

        [NonSerialized]
        public ShopSpec Shop;
        [NonSerialized]
        public LuckyBox LuckyBox;

        static HcShopItem()
        {
            MsgPackManager.PrepareType<HcShopItem>();
        }
        public string bundleName
        {
            get
            {
                if (!string.IsNullOrEmpty(icon_id))
                {
                    return "shop_image";
                }
                else
                {
                    return "common_icon";
                }
            }
        }

        /// <summary>
        /// For icon_id "5" this gives "item_icon_5", paired with bundle "shop_image"; for null or
        /// empty it gives "ico_gem", paired with "common_icon".
        /// </summary>
        public string iconId
        {
            get
            {
                if (!string.IsNullOrEmpty(icon_id))
                {
                    return "item_icon_" + icon_id;
                }
                else
                {
                    return "ico_gem";
                }
            }
        }
        }
}
