/*
 * Describes one equipment row: 28 fields packed by MessagePack index 0 to 27, a block of reference
 * fields, and two properties that give the icon asset's bundle and name. The numbered fields are
 * read from packed data. The reference fields have no index and are marked NonSerialized, so
 * deserializing does not fill them and they start null. iconAssetBundleName and iconAssetName are
 * meant to be used as a pair, and only the name part depends on the row's icon_id.
 */
using System.Collections.Generic;
using System;
using Network.Util;
using MsgPack.Serialization;

namespace Master.Entity
{
        [System.Serializable]
    public class Equipment
    {
        /// <summary>
        /// Each MessagePackMember number fixes the field's slot in the packed data, so numbers must
        /// stay unique and unchanged for data already packed; the next free number here is 28.
        /// </summary>
        [MessagePackMember(0)]
        public int id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string flavor;

        [MessagePackMember(3)]
        public int icon_id;

        [MessagePackMember(4)]
        public int rarity;

        /// <summary>
        /// category is typed as EquipmentCategory, while type and rarity stay plain ints; Type and
        /// Rarity further down are their matching object fields.
        /// </summary>
        [MessagePackMember(5)]
        public EquipmentCategory category;

        [MessagePackMember(6)]
        public int type;

        [MessagePackMember(7)]
        public int variation;

        [MessagePackMember(8)]
        public int grow_type_id;

        /// <summary>
        /// HP and STR each come as a level-1 and level-max pair, while the other stats hold one
        /// value each.
        /// </summary>
        [MessagePackMember(9)]
        public int param_hp_level_1;

        [MessagePackMember(10)]
        public int param_hp_level_max;

        [MessagePackMember(11)]
        public int param_str_level_1;

        [MessagePackMember(12)]
        public int param_str_level_max;

        [MessagePackMember(13)]
        public int param_mp_max;

        [MessagePackMember(14)]
        public int param_mp_initialize;

        [MessagePackMember(15)]
        public int param_def;

        [MessagePackMember(16)]
        public int param_mdef;

        [MessagePackMember(17)]
        public int param_agi;

        [MessagePackMember(18)]
        public int param_mov;

        [MessagePackMember(19)]
        public int param_cri;

        [MessagePackMember(20)]
        public int param_block_rate;

        /// <summary>
        /// Four auto-skill id slots, matched by number to AutoSkill1 to AutoSkill4 below.
        /// </summary>
        [MessagePackMember(21)]
        public int auto_skill_1_id;

        [MessagePackMember(22)]
        public int auto_skill_2_id;

        [MessagePackMember(23)]
        public int auto_skill_3_id;

        [MessagePackMember(24)]
        public int auto_skill_4_id;

        [MessagePackMember(25)]
        public int exp;

        [MessagePackMember(26)]
        public int sell_price;

        [MessagePackMember(27)]
        public int enhancement_cost_golds;

        /// <summary>
        /// The lists below are split by column name, so an entity with four equipment columns, such
        /// as ArenaRankingReward, gets four separate lists here.
        /// </summary>
        [NonSerialized]
        public EquipmentType Type;
        [NonSerialized]
        public EquipmentRarity Rarity;
        [NonSerialized]
        public EquipmentGrowType GrowType;
        [NonSerialized]
        public UnitAutoSkill AutoSkill1;
        [NonSerialized]
        public UnitAutoSkill AutoSkill2;
        [NonSerialized]
        public UnitAutoSkill AutoSkill3;
        [NonSerialized]
        public UnitAutoSkill AutoSkill4;
        [NonSerialized]
        public List<ArenaRankingReward> ArenaRankingRewards_by_equipment_1_id;
        [NonSerialized]
        public List<ArenaRankingReward> ArenaRankingRewards_by_equipment_2_id;
        [NonSerialized]
        public List<ArenaRankingReward> ArenaRankingRewards_by_equipment_3_id;
        [NonSerialized]
        public List<ArenaRankingReward> ArenaRankingRewards_by_equipment_4_id;
        [NonSerialized]
        public List<ArenaTierReward> ArenaTierRewards_by_equipment_1_id;
        [NonSerialized]
        public List<ArenaTierReward> ArenaTierRewards_by_equipment_2_id;
        [NonSerialized]
        public List<ArenaTierReward> ArenaTierRewards_by_equipment_3_id;
        [NonSerialized]
        public List<ArenaTierReward> ArenaTierRewards_by_equipment_4_id;
        [NonSerialized]
        public List<EquipmentRecipe> EquipmentRecipes_by_result_equipment_id;
        [NonSerialized]
        public List<EquipmentRecipe> EquipmentRecipes_by_equipment_1_id;
        [NonSerialized]
        public List<EquipmentRecipe> EquipmentRecipes_by_equipment_2_id;
        [NonSerialized]
        public List<EquipmentRecipe> EquipmentRecipes_by_equipment_3_id;
        [NonSerialized]
        public List<InitialDatum> InitialData_by_equipment_id;
        [NonSerialized]
        public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_equipment_1_id;
        [NonSerialized]
        public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_equipment_2_id;
        [NonSerialized]
        public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_equipment_3_id;
        [NonSerialized]
        public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_equipment_4_id;
        [NonSerialized]
        public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_equipment_5_id;
        [NonSerialized]
        public List<QuestRewardSet> QuestRewardSets_by_equipment_1_id;
        [NonSerialized]
        public List<QuestTrialRewardSet> QuestTrialRewardSets_by_equipment_1_id;

        /// <summary>
        /// Runs once before the first use of Equipment and passes the type to
        /// MsgPackManager.PrepareType.
        /// </summary>
        static Equipment()
        {
            MsgPackManager.PrepareType<Equipment>();
        }
        /// <summary>
        /// Fixed bundle name shared by every equipment row, used together with the per-row
        /// iconAssetName.
        /// </summary>
        static public string iconAssetBundleName { get { return "equipment_icon"; } }

        /// <summary>
        /// Builds the name from icon_id, so 37 gives "equip_icon_37", while 0 or any negative id
        /// gives an empty string, which marks a row without a usable icon id.
        /// </summary>
        public string iconAssetName
        {
            get
            {
                if (0 < icon_id)
                {
                    return "equip_icon_" + icon_id.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        }
}
