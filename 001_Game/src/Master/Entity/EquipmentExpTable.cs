/*
 * Holds one experience-table row giving the exp value for a grow_type_id and level, packed at
 * indexes 0 to 3, with an unpacked GrowType field that starts null.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class EquipmentExpTable
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int grow_type_id;

        [MessagePackMember(2)]
        public int level;

        [MessagePackMember(3)]
        public int exp;

        [NonSerialized]
        public EquipmentGrowType GrowType;

        static EquipmentExpTable()
        {
            MsgPackManager.PrepareType<EquipmentExpTable>();
        }
        }
}
