/*
 * Holds one hunter-rank row mapping a hunter_rank to its hunter_rank_point, packed with id at
 * indexes 0 to 2, with no unpacked fields.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class HunterRankTable
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int hunter_rank;

        [MessagePackMember(2)]
        public int hunter_rank_point;

        static HunterRankTable()
        {
            MsgPackManager.PrepareType<HunterRankTable>();
        }
        }
}
