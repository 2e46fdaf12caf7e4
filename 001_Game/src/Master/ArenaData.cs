/*
 * Serves the arena data table from static fields. GetById reads Dictionary, GetByRewardId and
 * GetByArenaDataId scan Array, and GetByRankTier scans List, so all three fields must be set
 * before use.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Master.Entity;

namespace Master
{
    public class ArenaData
    {
        public static List<Master.Entity.ArenaDatum> List;
        public static Master.Entity.ArenaDatum[] Array;
        public static Dictionary<int, Master.Entity.ArenaDatum> Dictionary;

        public static Master.Entity.ArenaDatum GetById(int id)
        {
            // Id 0 returns null; a nonzero id missing from Dictionary throws.
            if (id == 0) return null;
            return Dictionary[id];
        }

        public static List<Master.Entity.ArenaDatum> GetByRewardId(int param)
        {
            List<Master.Entity.ArenaDatum> values = new List<Master.Entity.ArenaDatum>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].reward_id == param) values.Add(Array[i]);
            }
            return values;
        }

        public static Master.Entity.ArenaDatum GetByRankTier(int arena_data_id, int rank, int tier)
        {
            // Returns the first List entry matching all three keys, so if several rows share them
            // the earliest wins; null when none match.
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].arena_data_id == arena_data_id && List[i].rank == rank && List[i].tier == tier) return List[i];
            }
            return null;
        }

        /// <summary>
        /// arenaIdで指定したDataを取得
        /// </summary>
        /// <param name="arenaDataId"></param>
        /// <returns></returns>
        public static List<Master.Entity.ArenaDatum> GetByArenaDataId(int arenaDataId)
        {
            var values = new List<Master.Entity.ArenaDatum>();
            // Collects every row with this arena_data_id in Array order, or an empty list when
            // there are none.
            foreach (var data in Array)
            {
                if (data.arena_data_id == arenaDataId)
                    values.Add(data);
            }
            return values;
        }
    }
}
