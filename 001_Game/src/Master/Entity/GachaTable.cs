/*
 * Holds one gacha table row: an item_group_id and six per-rarity weights, weight_rarity_0 to
 * weight_rarity_5, at indexes 3 to 8 after id and name. Two unpacked GachaCourse lists, split by
 * the gacha_table_id and first_draw_gacha_table_id columns, start null after deserializing.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GachaTable
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int item_group_id;

        [MessagePackMember(3)]
        public int weight_rarity_0;

        [MessagePackMember(4)]
        public int weight_rarity_1;

        [MessagePackMember(5)]
        public int weight_rarity_2;

        [MessagePackMember(6)]
        public int weight_rarity_3;

        [MessagePackMember(7)]
        public int weight_rarity_4;

        [MessagePackMember(8)]
        public int weight_rarity_5;

        [NonSerialized]
        public List<GachaCourse> GachaCourses_by_gacha_table_id;
        [NonSerialized]
        public List<GachaCourse> GachaCourses_by_first_draw_gacha_table_id;

        static GachaTable()
        {
            MsgPackManager.PrepareType<GachaTable>();
        }
        }
}
