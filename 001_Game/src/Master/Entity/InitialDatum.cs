/*
 * Holds one initial-data row keyed to a quest_id: an item id and amount, an equipment id and
 * amount, a unit_id and an sc_value, packed at indexes 0 to 7. Quest, Item, Equipment and Unit are
 * NonSerialized object fields for those ids and start null after deserializing.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class InitialDatum
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int quest_id;

        [MessagePackMember(2)]
        public int item_id;

        [MessagePackMember(3)]
        public int item_value;

        [MessagePackMember(4)]
        public int equipment_id;

        [MessagePackMember(5)]
        public int equipment_value;

        [MessagePackMember(6)]
        public int unit_id;

        [MessagePackMember(7)]
        public int sc_value;

        [NonSerialized]
        public Quest Quest;
        [NonSerialized]
        public Item Item;
        [NonSerialized]
        public Equipment Equipment;
        [NonSerialized]
        public Unit Unit;

        static InitialDatum()
        {
            MsgPackManager.PrepareType<InitialDatum>();
        }
        }
}
