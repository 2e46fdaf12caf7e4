/*
 * Holds one gacha course row: cost type, cost item and value, draw count, bonus group, two gacha
 * table ids and purchase limits, packed at indexes 0 to 13. GachaSpec, CostItem, GachaTable and
 * FirstDrawGachaTable are NonSerialized object fields matching gacha_spec_id, cost_item_id,
 * gacha_table_id and first_draw_gacha_table_id, and start null after deserializing.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GachaCourse
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int gacha_spec_id;

        [MessagePackMember(2)]
        public GachaCostType cost_type;

        /// <summary>
        /// GachaSpec.costItem reads cost_item_id only from courses whose cost_type is ITEM.
        /// </summary>
        [MessagePackMember(3)]
        public int cost_item_id;

        [MessagePackMember(4)]
        public int cost_value;

        [MessagePackMember(5)]
        public int first_purchase_cost_value;

        [MessagePackMember(6)]
        public int draw_count;

        [MessagePackMember(7)]
        public int bonus_group_id;

        [MessagePackMember(8)]
        public int gacha_table_id;

        [MessagePackMember(9)]
        public int first_draw_gacha_table_id;

        [MessagePackMember(10)]
        public int purchase_group;

        [MessagePackMember(11)]
        public GachaCountType purchase_count_limit_type;

        [MessagePackMember(12)]
        public int purchase_count_limit;

        [MessagePackMember(13)]
        public bool purchase_count_dairy_reset;

        [NonSerialized]
        public GachaSpec GachaSpec;
        [NonSerialized]
        public Item CostItem;
        [NonSerialized]
        public GachaTable GachaTable;
        [NonSerialized]
        public GachaTable FirstDrawGachaTable;

        static GachaCourse()
        {
            MsgPackManager.PrepareType<GachaCourse>();
        }
        }
}
