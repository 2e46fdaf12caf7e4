/*
 * Holds one gacha spec row packed at indexes 0 to 7, plus an unpacked GachaCourse list. costsHc
 * and costItem scan that list in order: the first tells whether any course costs HC or HC_PAYED,
 * the second looks up the first ITEM course's cost_item_id through Items.GetById. Deserializing
 * leaves the list null, and foreach over null throws, so it must be set before either is read.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GachaSpec
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public GachaType type;

        [MessagePackMember(3)]
        public int sort;

        [MessagePackMember(4)]
        public int banner_id;

        [MessagePackMember(5)]
        public uint start_date;

        [MessagePackMember(6)]
        public uint end_date;

        [MessagePackMember(7)]
        public int start_period_days;

        [NonSerialized]
        public List<GachaCourse> GachaCourses_by_gacha_spec_id;

        static GachaSpec()
        {
            MsgPackManager.PrepareType<GachaSpec>();
        }

        public bool costsHc
        {
            get
            {
                foreach(var GachaCourse in GachaCourses_by_gacha_spec_id) {
                    if (GachaCourse.cost_type == GachaCostType.HC || GachaCourse.cost_type == GachaCostType.HC_PAYED) {
                        return true;
                    }
                }
                return false;
            }
        }

        public Item costItem
        {
            get
            {
                // Returns at the first ITEM course, so with two such courses the second one's item
                // is never looked up, and gives null when none matches.
                foreach(var GachaCourse in GachaCourses_by_gacha_spec_id) {
                    if (GachaCourse.cost_type == GachaCostType.ITEM) {
                        return Items.GetById(GachaCourse.cost_item_id);
                    }
                }
                return null;
            }
        }
        }
}
