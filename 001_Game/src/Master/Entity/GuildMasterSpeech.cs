/*
 * Holds one speech row: a text with a min and max hunter rank and an area_id, packed at indexes 0
 * to 4, plus an Area object field that is NonSerialized and starts null after deserializing.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class GuildMasterSpeech
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public int min_hunter_rank;

        [MessagePackMember(2)]
        public int max_hunter_rank;

        [MessagePackMember(3)]
        public string text;

        [MessagePackMember(4)]
        public int area_id;

        [NonSerialized]
        public Area Area;

        static GuildMasterSpeech()
        {
            MsgPackManager.PrepareType<GuildMasterSpeech>();
        }
        }
}
