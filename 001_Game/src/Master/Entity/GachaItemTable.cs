/*
 * Holds one weighted entry of a gacha item group: item_group_id, rarity and weight sit beside the
 * reward's item_type, item_id and item_value and the is_new and is_pickup flags, all packed at
 * indexes 0 to 8 with no unpacked fields.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GachaItemTable
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int item_group_id;

        [MessagePackMember(2)]
        public int rarity;

        [MessagePackMember(3)]
        public int weight;

        [MessagePackMember(4)]
        public GachaItemType item_type;

        [MessagePackMember(5)]
        public int item_id;

        [MessagePackMember(6)]
        public int item_value;

        [MessagePackMember(7)]
        public bool is_new;

        [MessagePackMember(8)]
        public bool is_pickup;

        static GachaItemTable()
        {
            MsgPackManager.PrepareType<GachaItemTable>();
        }
        }
}
