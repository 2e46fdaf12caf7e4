/*
 * Describes one recipe row: a result equipment id, three equipment id slots, four item id and
 * value pairs and a cost_sc amount, packed at indexes 0 to 14. Each id field has a like-named
 * object field, ResultEquipment, Equipment1 to 3 and Item1 to 4, which is marked NonSerialized and
 * starts null after deserializing.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class EquipmentRecipe
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int result_equipment_id;

        [MessagePackMember(3)]
        public int equipment_1_id;

        [MessagePackMember(4)]
        public int equipment_2_id;

        [MessagePackMember(5)]
        public int equipment_3_id;

        /// <summary>
        /// Each item slot keeps its id at an even index and its value at the next one, for example
        /// 6 and 7 for item 1.
        /// </summary>
        [MessagePackMember(6)]
        public int item_1_id;

        [MessagePackMember(7)]
        public int item_1_value;

        [MessagePackMember(8)]
        public int item_2_id;

        [MessagePackMember(9)]
        public int item_2_value;

        [MessagePackMember(10)]
        public int item_3_id;

        [MessagePackMember(11)]
        public int item_3_value;

        [MessagePackMember(12)]
        public int item_4_id;

        [MessagePackMember(13)]
        public int item_4_value;

        [MessagePackMember(14)]
        public int cost_sc;

        [NonSerialized]
        public Equipment ResultEquipment;
        [NonSerialized]
        public Equipment Equipment1;
        [NonSerialized]
        public Equipment Equipment2;
        [NonSerialized]
        public Equipment Equipment3;
        [NonSerialized]
        public Item Item1;
        [NonSerialized]
        public Item Item2;
        [NonSerialized]
        public Item Item3;
        [NonSerialized]
        public Item Item4;

        static EquipmentRecipe()
        {
            MsgPackManager.PrepareType<EquipmentRecipe>();
        }
        }
}
