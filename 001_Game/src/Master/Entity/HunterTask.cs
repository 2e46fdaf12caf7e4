/*
 * Describes one hunter task row: an area, a premise quest and hunter rank, a level, four ids of
 * other hunter tasks, three typed rewards, eight quest ids and a flavor text, packed at indexes 0
 * to 27. Every id field has a NonSerialized object field of the matching type. The four
 * HunterTasks_by_open_hunter_task lists are split by the same four columns, so HunterTask links to
 * other HunterTask rows through both the OpenHunterTask fields and these lists. None of these is
 * filled by deserializing, so all start null.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class HunterTask
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int area_id;

        [MessagePackMember(3)]
        public int premise_quest_id;

        [MessagePackMember(4)]
        public int premise_hunter_rank;

        [MessagePackMember(5)]
        public int level;

        /// <summary>
        /// Four slots holding ids of other HunterTask rows, each matched by number to
        /// OpenHunterTask1 to 4 and to one of the four HunterTasks_by_open_hunter_task lists.
        /// </summary>
        [MessagePackMember(6)]
        public int open_hunter_task_1_id;

        [MessagePackMember(7)]
        public int open_hunter_task_2_id;

        [MessagePackMember(8)]
        public int open_hunter_task_3_id;

        [MessagePackMember(9)]
        public int open_hunter_task_4_id;

        /// <summary>
        /// Each reward is a ShopItemType, id and value triple at three consecutive indexes, for
        /// example 10, 11 and 12 for item 1, the same shape Mission uses for its single reward.
        /// </summary>
        [MessagePackMember(10)]
        public ShopItemType item_1_type;

        [MessagePackMember(11)]
        public int item_1_id;

        [MessagePackMember(12)]
        public int item_1_value;

        [MessagePackMember(13)]
        public ShopItemType item_2_type;

        [MessagePackMember(14)]
        public int item_2_id;

        [MessagePackMember(15)]
        public int item_2_value;

        [MessagePackMember(16)]
        public ShopItemType item_3_type;

        [MessagePackMember(17)]
        public int item_3_id;

        [MessagePackMember(18)]
        public int item_3_value;

        /// <summary>
        /// Eight quest id slots at indexes 19 to 26, matched by number to Quest1 to Quest8, while
        /// premise_quest_id matches PremiseQuest.
        /// </summary>
        [MessagePackMember(19)]
        public int quest_1_id;

        [MessagePackMember(20)]
        public int quest_2_id;

        [MessagePackMember(21)]
        public int quest_3_id;

        [MessagePackMember(22)]
        public int quest_4_id;

        [MessagePackMember(23)]
        public int quest_5_id;

        [MessagePackMember(24)]
        public int quest_6_id;

        [MessagePackMember(25)]
        public int quest_7_id;

        [MessagePackMember(26)]
        public int quest_8_id;

        [MessagePackMember(27)]
        public string flavor;

        [NonSerialized]
        public Area Area;
        [NonSerialized]
        public HunterTask OpenHunterTask1;
        [NonSerialized]
        public HunterTask OpenHunterTask2;
        [NonSerialized]
        public HunterTask OpenHunterTask3;
        [NonSerialized]
        public HunterTask OpenHunterTask4;
        [NonSerialized]
        public Quest Quest1;
        [NonSerialized]
        public Quest Quest2;
        [NonSerialized]
        public Quest Quest3;
        [NonSerialized]
        public Quest Quest4;
        [NonSerialized]
        public Quest Quest5;
        [NonSerialized]
        public Quest Quest6;
        [NonSerialized]
        public Quest Quest7;
        [NonSerialized]
        public Quest Quest8;
        [NonSerialized]
        public Quest PremiseQuest;
        [NonSerialized]
        public List<HunterTask> HunterTasks_by_open_hunter_task_1_id;
        [NonSerialized]
        public List<HunterTask> HunterTasks_by_open_hunter_task_2_id;
        [NonSerialized]
        public List<HunterTask> HunterTasks_by_open_hunter_task_3_id;
        [NonSerialized]
        public List<HunterTask> HunterTasks_by_open_hunter_task_4_id;

        static HunterTask()
        {
            MsgPackManager.PrepareType<HunterTask>();
        }
        }
}
