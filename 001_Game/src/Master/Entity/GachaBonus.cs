/*
 * Holds one gacha bonus row: within a bonus_group_id it names a reward by item_type, item_id and
 * item_value, packed at indexes 0 to 4, with no unpacked fields.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GachaBonus
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int bonus_group_id;

        [MessagePackMember(2)]
        public GachaItemType item_type;

        [MessagePackMember(3)]
        public int item_id;

        [MessagePackMember(4)]
        public int item_value;

        static GachaBonus()
        {
            MsgPackManager.PrepareType<GachaBonus>();
        }
        }
}
