/*
 * Holds one dungeon row: seven fields packed by MessagePack index 0 to 6, plus an AreaSpot field
 * and a DungeonFloorGroup list that have no index, are marked NonSerialized and so start null
 * after deserializing.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class Dungeon
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public uint opened_at;

        [MessagePackMember(3)]
        public uint closed_at;

        [MessagePackMember(4)]
        public int area_spot_id;

        [MessagePackMember(5)]
        public int battle_end_wait_minute;

        [MessagePackMember(6)]
        public string flavor;

        [NonSerialized]
        public AreaSpot AreaSpot;
        [NonSerialized]
        public List<DungeonFloorGroup> DungeonFloorGroups_by_dungeon_id;

        /// <summary>
        /// Runs once before Dungeon is first used, as C# static constructors do, and passes the
        /// type to MsgPackManager.PrepareType.
        /// </summary>
        static Dungeon()
        {
            MsgPackManager.PrepareType<Dungeon>();
        }
        }
}
