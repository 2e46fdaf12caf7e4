/*
 * Holds one grow-type row packed as a single id; its EquipmentExpTable and Equipment lists have no
 * index and start null after deserializing.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class EquipmentGrowType
    {
        [MessagePackMember(0)]
        public int id;

        [NonSerialized]
        public List<EquipmentExpTable> EquipmentExpTables_by_grow_type_id;
        [NonSerialized]
        public List<Equipment> Equipments_by_grow_type_id;

        static EquipmentGrowType()
        {
            MsgPackManager.PrepareType<EquipmentGrowType>();
        }
        }
}
