/*
 * Holds one mission row packed at indexes 0 to 18: a group and type, an initial open flag, an
 * open_mission_id, start and end dates, a rule, one reward and tutorial texts, with no unpacked
 * fields.
 */
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class Mission
    {
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int group_id;

        [MessagePackMember(3)]
        public MissionType type;

        [MessagePackMember(4)]
        public bool initial_open;

        [MessagePackMember(5)]
        public int open_mission_id;

        [MessagePackMember(6)]
        public uint start_date;

        [MessagePackMember(7)]
        public uint end_date;

        [MessagePackMember(8)]
        public MissionRuleType rule_type;

        /// <summary>
        /// rule_value is a long while the two rule params are ints, so only rule_value can hold
        /// numbers beyond the int range.
        /// </summary>
        [MessagePackMember(9)]
        public long rule_value;

        [MessagePackMember(10)]
        public int rule_param_1;

        [MessagePackMember(11)]
        public int rule_param_2;

        /// <summary>
        /// The reward uses the same ShopItemType, id and value triple as each HunterTask reward.
        /// </summary>
        [MessagePackMember(12)]
        public ShopItemType item_type;

        [MessagePackMember(13)]
        public int item_id;

        [MessagePackMember(14)]
        public int item_value;

        [MessagePackMember(15)]
        public string tutorial_description;

        [MessagePackMember(16)]
        public string tutorial_image_id;

        [MessagePackMember(17)]
        public string tutorial_page_id;

        [MessagePackMember(18)]
        public int tutorial_page_param;

        static Mission()
        {
            MsgPackManager.PrepareType<Mission>();
        }
        }
}
