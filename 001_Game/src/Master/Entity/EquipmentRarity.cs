/*
 * Holds one rarity row with id, name and level_max packed at indexes 0 to 2, plus an unpacked
 * Equipments_by_rarity list that starts null after deserializing.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class EquipmentRarity
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int level_max;

        [NonSerialized]
        public List<Equipment> Equipments_by_rarity;

        static EquipmentRarity()
        {
            MsgPackManager.PrepareType<EquipmentRarity>();
        }
        }
}
