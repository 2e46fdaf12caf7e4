/*
 * Holds one player-level row giving exp, stamina_max and follow_max for a level, packed with id at
 * indexes 0 to 4, with no unpacked fields.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class PlayerExpTable
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int level;

        [MessagePackMember(2)]
        public int exp;

        [MessagePackMember(3)]
        public int stamina_max;

        [MessagePackMember(4)]
        public int follow_max;

        static PlayerExpTable()
        {
            MsgPackManager.PrepareType<PlayerExpTable>();
        }
        }
}
