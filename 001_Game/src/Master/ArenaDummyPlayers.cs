/*
 * Holds the arena dummy player table in static fields; GetById reads Dictionary, which must be
 * assigned first.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Master.Entity;

namespace Master
{
    public class ArenaDummyPlayers
    {
        public static List<Master.Entity.ArenaDummyPlayer> List;
        public static Master.Entity.ArenaDummyPlayer[] Array;
        public static Dictionary<int, Master.Entity.ArenaDummyPlayer> Dictionary;

        public static Master.Entity.ArenaDummyPlayer GetById(int id)
        {
            // Id 0 gives null; other unknown ids throw.
            if (id == 0) return null;
            return Dictionary[id];
        }
    }
}
