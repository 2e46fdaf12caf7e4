/*
 * Holds one equipment-type row, id and name at indexes 0 and 1, plus an unpacked
 * Equipments_by_type list that starts null after deserializing.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class EquipmentType
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [NonSerialized]
        public List<Equipment> Equipments_by_type;

        static EquipmentType()
        {
            MsgPackManager.PrepareType<EquipmentType>();
        }
        }
}
