/*
 * Loads a block of master tables from a TransferData object into static holder classes and then
 * links the rows of those tables to each other. SetData runs first. For each table it stores the
 * incoming array, a List built from it and a Dictionary keyed by the row's id, or by method_id for
 * UnitAutoSkillTimings and UnitSkillConditions. SetEntityRelation must run after SetData because
 * it walks every holder's List. It fills each row's object properties through the holders' lookup
 * methods, both forward (a foreign-key field to the row it names) and reverse (rows of other
 * tables whose columns name this row). All state lives in static fields of the Master.Entity
 * holders, so each call replaces what an earlier call left there.
 */
using System.Linq;
using Master.Entity;

namespace Master.Util
{
    /// <summary>
    /// Keeps no state of its own; both methods write into static fields of the Master.Entity
    /// holders. A second SetData call therefore swaps every table for the new data. Rows from an
    /// earlier load are not visited by a later SetEntityRelation unless the same row objects are
    /// passed in again.
    /// </summary>
    public static class Initializer
    {
        /// <summary>
        /// Fills three views of every table in turn: Array gets the incoming array, List a new List
        /// from ToList and Dictionary a map from key to row. Nothing here catches exceptions. A
        /// null array makes ToList throw ArgumentNullException, and a repeated key makes
        /// ToDictionary throw ArgumentException. Either way, the tables assigned before the failure
        /// keep the new data and the later ones keep their old values. A null data argument fails
        /// on the first line.
        /// </summary>
        public static void SetData(TransferData data)
        {
            // List and Dictionary below are new containers built from this array. Later writes to
            // the array's slots therefore do not reach them, and a slot replaced in Array after
            // loading is not seen through List or Dictionary.
            ArenaBonusRuleGroups.Array = data.arena_bonus_rule_groups;
            // ToList keeps the array's order, so right after this call List index i holds the same
            // row as Array index i. SetEntityRelation visits rows in this order.
            ArenaBonusRuleGroups.List = data.arena_bonus_rule_groups.ToList();
            // Keyed by id. For rows with ids 3, 5, 5, ToDictionary throws on the second 5. This
            // table's Array and List then already hold the new rows, while its Dictionary keeps
            // the previous map.
            ArenaBonusRuleGroups.Dictionary = data.arena_bonus_rule_groups.ToDictionary(e => e.id);
            ArenaBonusRules.Array = data.arena_bonus_rules;
            ArenaBonusRules.List = data.arena_bonus_rules.ToList();
            ArenaBonusRules.Dictionary = data.arena_bonus_rules.ToDictionary(e => e.id);
            ArenaData.Array = data.arena_data;
            ArenaData.List = data.arena_data.ToList();
            ArenaData.Dictionary = data.arena_data.ToDictionary(e => e.id);
            ArenaDummyPlayers.Array = data.arena_dummy_players;
            ArenaDummyPlayers.List = data.arena_dummy_players.ToList();
            ArenaDummyPlayers.Dictionary = data.arena_dummy_players.ToDictionary(e => e.id);
            ArenaRankingRewards.Array = data.arena_ranking_rewards;
            ArenaRankingRewards.List = data.arena_ranking_rewards.ToList();
            ArenaRankingRewards.Dictionary = data.arena_ranking_rewards.ToDictionary(e => e.id);
            ArenaSpecs.Array = data.arena_specs;
            ArenaSpecs.List = data.arena_specs.ToList();
            ArenaSpecs.Dictionary = data.arena_specs.ToDictionary(e => e.id);
            ArenaTierRewards.Array = data.arena_tier_rewards;
            ArenaTierRewards.List = data.arena_tier_rewards.ToList();
            ArenaTierRewards.Dictionary = data.arena_tier_rewards.ToDictionary(e => e.id);
            // The tables are not filled in alphabetical order, and a throw stops at the table
            // where it happens. For example, a repeated id in api_error_params leaves
            // asset_categories and every table after it holding its previous data.
            APIErrorParams.Array = data.api_error_params;
            APIErrorParams.List = data.api_error_params.ToList();
            APIErrorParams.Dictionary = data.api_error_params.ToDictionary(e => e.id);
            AssetCategories.Array = data.asset_categories;
            AssetCategories.List = data.asset_categories.ToList();
            AssetCategories.Dictionary = data.asset_categories.ToDictionary(e => e.id);
            Consts.Array = data.consts;
            Consts.List = data.consts.ToList();
            Consts.Dictionary = data.consts.ToDictionary(e => e.id);
            Words.Array = data.words;
            Words.List = data.words.ToList();
            Words.Dictionary = data.words.ToDictionary(e => e.id);
            DungeonBonusRuleGroups.Array = data.dungeon_bonus_rule_groups;
            DungeonBonusRuleGroups.List = data.dungeon_bonus_rule_groups.ToList();
            DungeonBonusRuleGroups.Dictionary = data.dungeon_bonus_rule_groups.ToDictionary(e => e.id);
            DungeonBonusRules.Array = data.dungeon_bonus_rules;
            DungeonBonusRules.List = data.dungeon_bonus_rules.ToList();
            DungeonBonusRules.Dictionary = data.dungeon_bonus_rules.ToDictionary(e => e.id);
            DungeonFloorGroups.Array = data.dungeon_floor_groups;
            DungeonFloorGroups.List = data.dungeon_floor_groups.ToList();
            DungeonFloorGroups.Dictionary = data.dungeon_floor_groups.ToDictionary(e => e.id);
            DungeonFloors.Array = data.dungeon_floors;
            DungeonFloors.List = data.dungeon_floors.ToList();
            DungeonFloors.Dictionary = data.dungeon_floors.ToDictionary(e => e.id);
            Dungeons.Array = data.dungeons;
            Dungeons.List = data.dungeons.ToList();
            Dungeons.Dictionary = data.dungeons.ToDictionary(e => e.id);
            EquipmentExpTables.Array = data.equipment_exp_tables;
            EquipmentExpTables.List = data.equipment_exp_tables.ToList();
            EquipmentExpTables.Dictionary = data.equipment_exp_tables.ToDictionary(e => e.id);
            EquipmentGrowTypes.Array = data.equipment_grow_types;
            EquipmentGrowTypes.List = data.equipment_grow_types.ToList();
            EquipmentGrowTypes.Dictionary = data.equipment_grow_types.ToDictionary(e => e.id);
            EquipmentRarities.Array = data.equipment_rarities;
            EquipmentRarities.List = data.equipment_rarities.ToList();
            EquipmentRarities.Dictionary = data.equipment_rarities.ToDictionary(e => e.id);
            EquipmentRecipes.Array = data.equipment_recipes;
            EquipmentRecipes.List = data.equipment_recipes.ToList();
            EquipmentRecipes.Dictionary = data.equipment_recipes.ToDictionary(e => e.id);
            EquipmentTypes.Array = data.equipment_types;
            EquipmentTypes.List = data.equipment_types.ToList();
            EquipmentTypes.Dictionary = data.equipment_types.ToDictionary(e => e.id);
            Equipments.Array = data.equipments;
            Equipments.List = data.equipments.ToList();
            Equipments.Dictionary = data.equipments.ToDictionary(e => e.id);
            GachaBonuses.Array = data.gacha_bonuses;
            GachaBonuses.List = data.gacha_bonuses.ToList();
            GachaBonuses.Dictionary = data.gacha_bonuses.ToDictionary(e => e.id);
            GachaCourses.Array = data.gacha_courses;
            GachaCourses.List = data.gacha_courses.ToList();
            GachaCourses.Dictionary = data.gacha_courses.ToDictionary(e => e.id);
            GachaItemTables.Array = data.gacha_item_tables;
            GachaItemTables.List = data.gacha_item_tables.ToList();
            GachaItemTables.Dictionary = data.gacha_item_tables.ToDictionary(e => e.id);
            GachaSpecs.Array = data.gacha_specs;
            GachaSpecs.List = data.gacha_specs.ToList();
            GachaSpecs.Dictionary = data.gacha_specs.ToDictionary(e => e.id);
            GachaTables.Array = data.gacha_tables;
            GachaTables.List = data.gacha_tables.ToList();
            GachaTables.Dictionary = data.gacha_tables.ToDictionary(e => e.id);
            GuildMasterSpeechs.Array = data.guild_master_speechs;
            GuildMasterSpeechs.List = data.guild_master_speechs.ToList();
            GuildMasterSpeechs.Dictionary = data.guild_master_speechs.ToDictionary(e => e.id);
            HunterRankTables.Array = data.hunter_rank_tables;
            HunterRankTables.List = data.hunter_rank_tables.ToList();
            HunterRankTables.Dictionary = data.hunter_rank_tables.ToDictionary(e => e.id);
            HunterTasks.Array = data.hunter_tasks;
            HunterTasks.List = data.hunter_tasks.ToList();
            HunterTasks.Dictionary = data.hunter_tasks.ToDictionary(e => e.id);
            Missions.Array = data.missions;
            Missions.List = data.missions.ToList();
            Missions.Dictionary = data.missions.ToDictionary(e => e.id);
            // Same three-view pattern keyed by id. SetEntityRelation later resolves this table's
            // quest, item, equipment and unit columns, and the rows named there reach back to it
            // through their InitialData_by_..._id properties.
            InitialData.Array = data.initial_data;
            InitialData.List = data.initial_data.ToList();
            InitialData.Dictionary = data.initial_data.ToDictionary(e => e.id);
            PlayerExpTables.Array = data.player_exp_tables;
            PlayerExpTables.List = data.player_exp_tables.ToList();
            PlayerExpTables.Dictionary = data.player_exp_tables.ToDictionary(e => e.id);
            HcShopItems.Array = data.hc_shop_items;
            HcShopItems.List = data.hc_shop_items.ToList();
            HcShopItems.Dictionary = data.hc_shop_items.ToDictionary(e => e.id);
            Items.Array = data.items;
            Items.List = data.items.ToList();
            Items.Dictionary = data.items.ToDictionary(e => e.id);
            LoginBonuses.Array = data.login_bonuses;
            LoginBonuses.List = data.login_bonuses.ToList();
            LoginBonuses.Dictionary = data.login_bonuses.ToDictionary(e => e.id);
            LuckyBoxRewards.Array = data.lucky_box_rewards;
            LuckyBoxRewards.List = data.lucky_box_rewards.ToList();
            LuckyBoxRewards.Dictionary = data.lucky_box_rewards.ToDictionary(e => e.id);
            LuckyBoxes.Array = data.lucky_boxes;
            LuckyBoxes.List = data.lucky_boxes.ToList();
            LuckyBoxes.Dictionary = data.lucky_boxes.ToDictionary(e => e.id);
            PresentItems.Array = data.present_items;
            PresentItems.List = data.present_items.ToList();
            PresentItems.Dictionary = data.present_items.ToDictionary(e => e.id);
            ShopItemDiscounts.Array = data.shop_item_discounts;
            ShopItemDiscounts.List = data.shop_item_discounts.ToList();
            ShopItemDiscounts.Dictionary = data.shop_item_discounts.ToDictionary(e => e.id);
            ShopItems.Array = data.shop_items;
            ShopItems.List = data.shop_items.ToList();
            ShopItems.Dictionary = data.shop_items.ToDictionary(e => e.id);
            ShopSpecs.Array = data.shop_specs;
            ShopSpecs.List = data.shop_specs.ToList();
            ShopSpecs.Dictionary = data.shop_specs.ToDictionary(e => e.id);
            UnitActiveSkills.Array = data.unit_active_skills;
            UnitActiveSkills.List = data.unit_active_skills.ToList();
            UnitActiveSkills.Dictionary = data.unit_active_skills.ToDictionary(e => e.id);
            UnitAutoSkillIcons.Array = data.unit_auto_skill_icons;
            UnitAutoSkillIcons.List = data.unit_auto_skill_icons.ToList();
            UnitAutoSkillIcons.Dictionary = data.unit_auto_skill_icons.ToDictionary(e => e.id);
            // Keyed by method_id, not id. UnitAutoSkills rows name a timing by its method_id, and
            // SetEntityRelation resolves them with GetByMethodId. Two rows sharing a method_id
            // therefore throw here even when their ids differ.
            UnitAutoSkillTimings.Array = data.unit_auto_skill_timings;
            UnitAutoSkillTimings.List = data.unit_auto_skill_timings.ToList();
            UnitAutoSkillTimings.Dictionary = data.unit_auto_skill_timings.ToDictionary(e => e.method_id);
            UnitAutoSkills.Array = data.unit_auto_skills;
            UnitAutoSkills.List = data.unit_auto_skills.ToList();
            UnitAutoSkills.Dictionary = data.unit_auto_skills.ToDictionary(e => e.id);
            UnitMotions.Array = data.unit_motions;
            UnitMotions.List = data.unit_motions.ToList();
            UnitMotions.Dictionary = data.unit_motions.ToDictionary(e => e.id);
            UnitSkillAnimations.Array = data.unit_skill_animations;
            UnitSkillAnimations.List = data.unit_skill_animations.ToList();
            UnitSkillAnimations.Dictionary = data.unit_skill_animations.ToDictionary(e => e.id);
            UnitSkillAreas.Array = data.unit_skill_areas;
            UnitSkillAreas.List = data.unit_skill_areas.ToList();
            UnitSkillAreas.Dictionary = data.unit_skill_areas.ToDictionary(e => e.id);
            // Also keyed by method_id. The cond_script_1 to cond_script_4 columns of
            // UnitActiveSkills and UnitAutoSkills hold method_id values, and SetEntityRelation
            // resolves them through GetByMethodId.
            UnitSkillConditions.Array = data.unit_skill_conditions;
            UnitSkillConditions.List = data.unit_skill_conditions.ToList();
            UnitSkillConditions.Dictionary = data.unit_skill_conditions.ToDictionary(e => e.method_id);
            UnitSkillScripts.Array = data.unit_skill_scripts;
            UnitSkillScripts.List = data.unit_skill_scripts.ToList();
            UnitSkillScripts.Dictionary = data.unit_skill_scripts.ToDictionary(e => e.id);
            UnitSkillTargets.Array = data.unit_skill_targets;
            UnitSkillTargets.List = data.unit_skill_targets.ToList();
            UnitSkillTargets.Dictionary = data.unit_skill_targets.ToDictionary(e => e.id);
            UnitSkillTexts.Array = data.unit_skill_texts;
            UnitSkillTexts.List = data.unit_skill_texts.ToList();
            UnitSkillTexts.Dictionary = data.unit_skill_texts.ToDictionary(e => e.id);
            UnitSkillTypes.Array = data.unit_skill_types;
            UnitSkillTypes.List = data.unit_skill_types.ToList();
            UnitSkillTypes.Dictionary = data.unit_skill_types.ToDictionary(e => e.id);
            UnitSkillVfxes.Array = data.unit_skill_vfxes;
            UnitSkillVfxes.List = data.unit_skill_vfxes.ToList();
            UnitSkillVfxes.Dictionary = data.unit_skill_vfxes.ToDictionary(e => e.id);
            UnitStateIcons.Array = data.unit_state_icons;
            UnitStateIcons.List = data.unit_state_icons.ToList();
            UnitStateIcons.Dictionary = data.unit_state_icons.ToDictionary(e => e.id);
            UnitStateScripts.Array = data.unit_state_scripts;
            UnitStateScripts.List = data.unit_state_scripts.ToList();
            UnitStateScripts.Dictionary = data.unit_state_scripts.ToDictionary(e => e.id);
            UnitStateTypes.Array = data.unit_state_types;
            UnitStateTypes.List = data.unit_state_types.ToList();
            UnitStateTypes.Dictionary = data.unit_state_types.ToDictionary(e => e.id);
            UnitStates.Array = data.unit_states;
            UnitStates.List = data.unit_states.ToList();
            UnitStates.Dictionary = data.unit_states.ToDictionary(e => e.id);
            AwakingBoardRequires.Array = data.awaking_board_requires;
            AwakingBoardRequires.List = data.awaking_board_requires.ToList();
            AwakingBoardRequires.Dictionary = data.awaking_board_requires.ToDictionary(e => e.id);
            AwakingBoards.Array = data.awaking_boards;
            AwakingBoards.List = data.awaking_boards.ToList();
            AwakingBoards.Dictionary = data.awaking_boards.ToDictionary(e => e.id);
            Enemies.Array = data.enemies;
            Enemies.List = data.enemies.ToList();
            Enemies.Dictionary = data.enemies.ToDictionary(e => e.id);
            UnitCounterRatios.Array = data.unit_counter_ratios;
            UnitCounterRatios.List = data.unit_counter_ratios.ToList();
            UnitCounterRatios.Dictionary = data.unit_counter_ratios.ToDictionary(e => e.id);
            UnitEquipementSlotCosts.Array = data.unit_equipement_slot_costs;
            UnitEquipementSlotCosts.List = data.unit_equipement_slot_costs.ToList();
            UnitEquipementSlotCosts.Dictionary = data.unit_equipement_slot_costs.ToDictionary(e => e.id);
            UnitEvolutionCosts.Array = data.unit_evolution_costs;
            UnitEvolutionCosts.List = data.unit_evolution_costs.ToList();
            UnitEvolutionCosts.Dictionary = data.unit_evolution_costs.ToDictionary(e => e.id);
            UnitExpTables.Array = data.unit_exp_tables;
            UnitExpTables.List = data.unit_exp_tables.ToList();
            UnitExpTables.Dictionary = data.unit_exp_tables.ToDictionary(e => e.id);
            UnitGrowTypes.Array = data.unit_grow_types;
            UnitGrowTypes.List = data.unit_grow_types.ToList();
            UnitGrowTypes.Dictionary = data.unit_grow_types.ToDictionary(e => e.id);
            UnitLotteryRewardSets.Array = data.unit_lottery_reward_sets;
            UnitLotteryRewardSets.List = data.unit_lottery_reward_sets.ToList();
            UnitLotteryRewardSets.Dictionary = data.unit_lottery_reward_sets.ToDictionary(e => e.id);
            UnitMoveTypes.Array = data.unit_move_types;
            UnitMoveTypes.List = data.unit_move_types.ToList();
            UnitMoveTypes.Dictionary = data.unit_move_types.ToDictionary(e => e.id);
            UnitRarities.Array = data.unit_rarities;
            UnitRarities.List = data.unit_rarities.ToList();
            UnitRarities.Dictionary = data.unit_rarities.ToDictionary(e => e.id);
            UnitRoles.Array = data.unit_roles;
            UnitRoles.List = data.unit_roles.ToList();
            UnitRoles.Dictionary = data.unit_roles.ToDictionary(e => e.id);
            UnitSexTypes.Array = data.unit_sex_types;
            UnitSexTypes.List = data.unit_sex_types.ToList();
            UnitSexTypes.Dictionary = data.unit_sex_types.ToDictionary(e => e.id);
            UnitTypeRelations.Array = data.unit_type_relations;
            UnitTypeRelations.List = data.unit_type_relations.ToList();
            UnitTypeRelations.Dictionary = data.unit_type_relations.ToDictionary(e => e.id);
            UnitTypes.Array = data.unit_types;
            UnitTypes.List = data.unit_types.ToList();
            UnitTypes.Dictionary = data.unit_types.ToDictionary(e => e.id);
            // Units is keyed by id like most tables. In SetEntityRelation it has the largest
            // number of forward links, so a missing or repeated unit id here affects many later
            // lookups.
            Units.Array = data.units;
            Units.List = data.units.ToList();
            Units.Dictionary = data.units.ToDictionary(e => e.id);
            AreaSpots.Array = data.area_spots;
            AreaSpots.List = data.area_spots.ToList();
            AreaSpots.Dictionary = data.area_spots.ToDictionary(e => e.id);
            Areas.Array = data.areas;
            Areas.List = data.areas.ToList();
            Areas.Dictionary = data.areas.ToDictionary(e => e.id);
            QuestEntryConditionCalendars.Array = data.quest_entry_condition_calendars;
            QuestEntryConditionCalendars.List = data.quest_entry_condition_calendars.ToList();
            QuestEntryConditionCalendars.Dictionary = data.quest_entry_condition_calendars.ToDictionary(e => e.id);
            QuestEntryConditionTerms.Array = data.quest_entry_condition_terms;
            QuestEntryConditionTerms.List = data.quest_entry_condition_terms.ToList();
            QuestEntryConditionTerms.Dictionary = data.quest_entry_condition_terms.ToDictionary(e => e.id);
            QuestGroups.Array = data.quest_groups;
            QuestGroups.List = data.quest_groups.ToList();
            QuestGroups.Dictionary = data.quest_groups.ToDictionary(e => e.id);
            QuestRewardSets.Array = data.quest_reward_sets;
            QuestRewardSets.List = data.quest_reward_sets.ToList();
            QuestRewardSets.Dictionary = data.quest_reward_sets.ToDictionary(e => e.id);
            QuestTrialRewardSets.Array = data.quest_trial_reward_sets;
            QuestTrialRewardSets.List = data.quest_trial_reward_sets.ToList();
            QuestTrialRewardSets.Dictionary = data.quest_trial_reward_sets.ToDictionary(e => e.id);
            Quests.Array = data.quests;
            Quests.List = data.quests.ToList();
            Quests.Dictionary = data.quests.ToDictionary(e => e.id);
            Worlds.Array = data.worlds;
            Worlds.List = data.worlds.ToList();
            // Worlds is the last table assigned. After a normal return, every holder above holds
            // data from this one TransferData. No row links are made here; SetEntityRelation does
            // that as a separate step.
            Worlds.Dictionary = data.worlds.ToDictionary(e => e.id);
        }

        /// <summary>
        /// Visits every row of every table through its List and stores on it the related rows
        /// returned by the holders' lookup methods. Forward links pass one of the row's foreign-key
        /// fields, such as reward_id, to GetById, or to GetByMethodId for the two method_id tables.
        /// Reverse links pass the row's own id (or method_id) to a GetBy method named after the
        /// other table's column. If SetData has not run, the first ForEach throws
        /// NullReferenceException. Each block assigns only lookup results, never a property set by
        /// another block, so the blocks' order does not change which lookups are made.
        /// </summary>
        public static void SetEntityRelation()
        {
            // Reverse side of ArenaSpecs' three bonus rule group slots. For a group with id 4,
            // each property holds what ArenaSpecs returns for the matching column with key 4. The
            // three slots are kept in separate properties rather than merged.
            ArenaBonusRuleGroups.List.ForEach(e =>
                {
                    e.ArenaSpecs_by_bonus_rule_group_1_id = ArenaSpecs.GetByBonusRuleGroup1Id(e.id);
                    e.ArenaSpecs_by_bonus_rule_group_2_id = ArenaSpecs.GetByBonusRuleGroup2Id(e.id);
                    e.ArenaSpecs_by_bonus_rule_group_3_id = ArenaSpecs.GetByBonusRuleGroup3Id(e.id);
                }
            );
            ArenaBonusRules.List.ForEach(e =>
                {
                }
            );
            // ArenaData and ArenaTierRewards link both ways through reward_id. This block sets the
            // forward Reward, and the ArenaTierRewards block sets ArenaData_by_reward_id from the
            // reward's own id.
            ArenaData.List.ForEach(e =>
                {
                    e.Reward = ArenaTierRewards.GetById(e.reward_id);
                }
            );
            ArenaDummyPlayers.List.ForEach(e =>
                {
                }
            );
            // A ranking reward has four slots, and each slot can name an item, a unit and an
            // equipment. All twelve fields are looked up whether or not a slot is used. Whatever a
            // lookup yields for an id with no row is stored as is.
            ArenaRankingRewards.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Unit1 = Units.GetById(e.unit_1_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Item2 = Items.GetById(e.item_2_id);
                    e.Unit2 = Units.GetById(e.unit_2_id);
                    e.Equipment2 = Equipments.GetById(e.equipment_2_id);
                    e.Item3 = Items.GetById(e.item_3_id);
                    e.Unit3 = Units.GetById(e.unit_3_id);
                    e.Equipment3 = Equipments.GetById(e.equipment_3_id);
                    e.Item4 = Items.GetById(e.item_4_id);
                    e.Unit4 = Units.GetById(e.unit_4_id);
                    e.Equipment4 = Equipments.GetById(e.equipment_4_id);
                }
            );
            // Resolves three bonus rule groups and ten bonus units per spec. The Units block fills
            // the reverse side in ArenaSpecs_by_bonus_unit_1_id through _10_id, one property per
            // slot.
            ArenaSpecs.List.ForEach(e =>
                {
                    e.BonusRuleGroup1 = ArenaBonusRuleGroups.GetById(e.bonus_rule_group_1_id);
                    e.BonusRuleGroup2 = ArenaBonusRuleGroups.GetById(e.bonus_rule_group_2_id);
                    e.BonusRuleGroup3 = ArenaBonusRuleGroups.GetById(e.bonus_rule_group_3_id);
                    e.BonusUnit1 = Units.GetById(e.bonus_unit_1_id);
                    e.BonusUnit2 = Units.GetById(e.bonus_unit_2_id);
                    e.BonusUnit3 = Units.GetById(e.bonus_unit_3_id);
                    e.BonusUnit4 = Units.GetById(e.bonus_unit_4_id);
                    e.BonusUnit5 = Units.GetById(e.bonus_unit_5_id);
                    e.BonusUnit6 = Units.GetById(e.bonus_unit_6_id);
                    e.BonusUnit7 = Units.GetById(e.bonus_unit_7_id);
                    e.BonusUnit8 = Units.GetById(e.bonus_unit_8_id);
                    e.BonusUnit9 = Units.GetById(e.bonus_unit_9_id);
                    e.BonusUnit10 = Units.GetById(e.bonus_unit_10_id);
                }
            );
            // Uses the same four-slot item, unit and equipment layout as ranking rewards, and adds
            // one reverse link to ArenaData.
            ArenaTierRewards.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Unit1 = Units.GetById(e.unit_1_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Item2 = Items.GetById(e.item_2_id);
                    e.Unit2 = Units.GetById(e.unit_2_id);
                    e.Equipment2 = Equipments.GetById(e.equipment_2_id);
                    e.Item3 = Items.GetById(e.item_3_id);
                    e.Unit3 = Units.GetById(e.unit_3_id);
                    e.Equipment3 = Equipments.GetById(e.equipment_3_id);
                    e.Item4 = Items.GetById(e.item_4_id);
                    e.Unit4 = Units.GetById(e.unit_4_id);
                    e.Equipment4 = Equipments.GetById(e.equipment_4_id);
                    // Reverse of ArenaData.Reward. For a tier reward with id 2, this holds what
                    // ArenaData.GetByRewardId(2) returns, which is keyed on the same reward_id
                    // column that the ArenaData block passes to GetById.
                    e.ArenaData_by_reward_id = ArenaData.GetByRewardId(e.id);
                }
            );
            APIErrorParams.List.ForEach(e =>
                {
                }
            );
            AssetCategories.List.ForEach(e =>
                {
                }
            );
            Consts.List.ForEach(e =>
                {
                }
            );
            Words.List.ForEach(e =>
                {
                }
            );
            // Uses the same three-slot pattern as the arena groups, but against DungeonFloors'
            // bonus_rule_group_1_id to _3_id. The DungeonFloors block sets the matching forward
            // BonusRuleGroup1 to 3.
            DungeonBonusRuleGroups.List.ForEach(e =>
                {
                    e.DungeonFloors_by_bonus_rule_group_1_id = DungeonFloors.GetByBonusRuleGroup1Id(e.id);
                    e.DungeonFloors_by_bonus_rule_group_2_id = DungeonFloors.GetByBonusRuleGroup2Id(e.id);
                    e.DungeonFloors_by_bonus_rule_group_3_id = DungeonFloors.GetByBonusRuleGroup3Id(e.id);
                }
            );
            DungeonBonusRules.List.ForEach(e =>
                {
                }
            );
            // A floor group names its dungeon, three numbered floors and an extra floor. For floor
            // 7 used as floor_2_id in group 3, group 3's Floor2 is DungeonFloors.GetById(7), and
            // floor 7's reverse lookup is GetByFloor2Id(7), not GetByFloor1Id.
            DungeonFloorGroups.List.ForEach(e =>
                {
                    e.Dungeon = Dungeons.GetById(e.dungeon_id);
                    e.Floor1 = DungeonFloors.GetById(e.floor_1_id);
                    e.Floor2 = DungeonFloors.GetById(e.floor_2_id);
                    e.Floor3 = DungeonFloors.GetById(e.floor_3_id);
                    e.ExtraFloor = DungeonFloors.GetById(e.extra_floor_id);
                }
            );
            // A floor holds its three bonus rule groups forward and, in reverse, the floor groups
            // that use it in each of the four floor columns. Each column has its own property.
            DungeonFloors.List.ForEach(e =>
                {
                    e.BonusRuleGroup1 = DungeonBonusRuleGroups.GetById(e.bonus_rule_group_1_id);
                    e.BonusRuleGroup2 = DungeonBonusRuleGroups.GetById(e.bonus_rule_group_2_id);
                    e.BonusRuleGroup3 = DungeonBonusRuleGroups.GetById(e.bonus_rule_group_3_id);
                    // These four reverse lookups mirror Floor1, Floor2, Floor3 and ExtraFloor in
                    // the DungeonFloorGroups block. Both sides are keyed on the same floor id
                    // columns.
                    e.DungeonFloorGroups_by_floor_1_id = DungeonFloorGroups.GetByFloor1Id(e.id);
                    e.DungeonFloorGroups_by_floor_2_id = DungeonFloorGroups.GetByFloor2Id(e.id);
                    e.DungeonFloorGroups_by_floor_3_id = DungeonFloorGroups.GetByFloor3Id(e.id);
                    e.DungeonFloorGroups_by_extra_floor_id = DungeonFloorGroups.GetByExtraFloorId(e.id);
                }
            );
            // A dungeon points up to its AreaSpot and down to its floor groups. The AreaSpots
            // block fills Dungeons_by_area_spot_id from the same area_spot_id column.
            Dungeons.List.ForEach(e =>
                {
                    e.AreaSpot = AreaSpots.GetById(e.area_spot_id);
                    e.DungeonFloorGroups_by_dungeon_id = DungeonFloorGroups.GetByDungeonId(e.id);
                }
            );
            // EquipmentExpTables and EquipmentGrowTypes link both ways through grow_type_id.
            // Equipments also uses grow_type_id, so the grow type block below collects both exp
            // rows and equipments.
            EquipmentExpTables.List.ForEach(e =>
                {
                    e.GrowType = EquipmentGrowTypes.GetById(e.grow_type_id);
                }
            );
            // Both reverse lookups key on this grow type's id. It is matched against grow_type_id
            // on EquipmentExpTables and on Equipments.
            EquipmentGrowTypes.List.ForEach(e =>
                {
                    e.EquipmentExpTables_by_grow_type_id = EquipmentExpTables.GetByGrowTypeId(e.id);
                    e.Equipments_by_grow_type_id = Equipments.GetByGrowTypeId(e.id);
                }
            );
            // Equipments keeps its rarity in a field named rarity that holds a rarity row's id. So
            // the reverse is GetByRarity with this row's id, matching
            // EquipmentRarities.GetById(e.rarity) in the Equipments block.
            EquipmentRarities.List.ForEach(e =>
                {
                    e.Equipments_by_rarity = Equipments.GetByRarity(e.id);
                }
            );
            // A recipe names one result equipment, three input equipments and four input items.
            // Equipments and Items each keep the reverse side slot by slot, for example
            // EquipmentRecipes_by_item_3_id.
            EquipmentRecipes.List.ForEach(e =>
                {
                    e.ResultEquipment = Equipments.GetById(e.result_equipment_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Equipment2 = Equipments.GetById(e.equipment_2_id);
                    e.Equipment3 = Equipments.GetById(e.equipment_3_id);
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Item2 = Items.GetById(e.item_2_id);
                    e.Item3 = Items.GetById(e.item_3_id);
                    e.Item4 = Items.GetById(e.item_4_id);
                }
            );
            // Reverse of the Equipments type field, which holds an EquipmentTypes id despite its
            // name.
            EquipmentTypes.List.ForEach(e =>
                {
                    e.Equipments_by_type = Equipments.GetByType(e.id);
                }
            );
            // Besides its own type, rarity, grow type and four auto skills, an equipment collects
            // the rows of seven other tables that name it in an equipment slot. Each slot of each
            // table is kept in its own property.
            Equipments.List.ForEach(e =>
                {
                    // type and rarity are ids passed to GetById of EquipmentTypes and
                    // EquipmentRarities. The objects they resolve to go into Type and Rarity.
                    e.Type = EquipmentTypes.GetById(e.type);
                    e.Rarity = EquipmentRarities.GetById(e.rarity);
                    e.GrowType = EquipmentGrowTypes.GetById(e.grow_type_id);
                    e.AutoSkill1 = UnitAutoSkills.GetById(e.auto_skill_1_id);
                    e.AutoSkill2 = UnitAutoSkills.GetById(e.auto_skill_2_id);
                    e.AutoSkill3 = UnitAutoSkills.GetById(e.auto_skill_3_id);
                    e.AutoSkill4 = UnitAutoSkills.GetById(e.auto_skill_4_id);
                    e.ArenaRankingRewards_by_equipment_1_id = ArenaRankingRewards.GetByEquipment1Id(e.id);
                    e.ArenaRankingRewards_by_equipment_2_id = ArenaRankingRewards.GetByEquipment2Id(e.id);
                    e.ArenaRankingRewards_by_equipment_3_id = ArenaRankingRewards.GetByEquipment3Id(e.id);
                    e.ArenaRankingRewards_by_equipment_4_id = ArenaRankingRewards.GetByEquipment4Id(e.id);
                    e.ArenaTierRewards_by_equipment_1_id = ArenaTierRewards.GetByEquipment1Id(e.id);
                    e.ArenaTierRewards_by_equipment_2_id = ArenaTierRewards.GetByEquipment2Id(e.id);
                    e.ArenaTierRewards_by_equipment_3_id = ArenaTierRewards.GetByEquipment3Id(e.id);
                    e.ArenaTierRewards_by_equipment_4_id = ArenaTierRewards.GetByEquipment4Id(e.id);
                    // The result slot and the three input slots are separate lookups on
                    // EquipmentRecipes, so one equipment id is looked up under each role
                    // separately.
                    e.EquipmentRecipes_by_result_equipment_id = EquipmentRecipes.GetByResultEquipmentId(e.id);
                    e.EquipmentRecipes_by_equipment_1_id = EquipmentRecipes.GetByEquipment1Id(e.id);
                    e.EquipmentRecipes_by_equipment_2_id = EquipmentRecipes.GetByEquipment2Id(e.id);
                    e.EquipmentRecipes_by_equipment_3_id = EquipmentRecipes.GetByEquipment3Id(e.id);
                    e.InitialData_by_equipment_id = InitialData.GetByEquipmentId(e.id);
                    // UnitLotteryRewardSets has five equipment slots, while QuestRewardSets and
                    // QuestTrialRewardSets have one each. This matches the slots those tables
                    // resolve forward in their own blocks.
                    e.UnitLotteryRewardSets_by_equipment_1_id = UnitLotteryRewardSets.GetByEquipment1Id(e.id);
                    e.UnitLotteryRewardSets_by_equipment_2_id = UnitLotteryRewardSets.GetByEquipment2Id(e.id);
                    e.UnitLotteryRewardSets_by_equipment_3_id = UnitLotteryRewardSets.GetByEquipment3Id(e.id);
                    e.UnitLotteryRewardSets_by_equipment_4_id = UnitLotteryRewardSets.GetByEquipment4Id(e.id);
                    e.UnitLotteryRewardSets_by_equipment_5_id = UnitLotteryRewardSets.GetByEquipment5Id(e.id);
                    e.QuestRewardSets_by_equipment_1_id = QuestRewardSets.GetByEquipment1Id(e.id);
                    e.QuestTrialRewardSets_by_equipment_1_id = QuestTrialRewardSets.GetByEquipment1Id(e.id);
                }
            );
            GachaBonuses.List.ForEach(e =>
                {
                }
            );
            // A course resolves its spec, its cost item and two gacha tables. The first-draw table
            // is separate from the regular one, and GachaTables keeps the reverse of each in its
            // own property.
            GachaCourses.List.ForEach(e =>
                {
                    e.GachaSpec = GachaSpecs.GetById(e.gacha_spec_id);
                    e.CostItem = Items.GetById(e.cost_item_id);
                    e.GachaTable = GachaTables.GetById(e.gacha_table_id);
                    e.FirstDrawGachaTable = GachaTables.GetById(e.first_draw_gacha_table_id);
                }
            );
            GachaItemTables.List.ForEach(e =>
                {
                }
            );
            // Reverse of GachaCourses.GachaSpec, keyed on gacha_spec_id.
            GachaSpecs.List.ForEach(e =>
                {
                    e.GachaCourses_by_gacha_spec_id = GachaCourses.GetByGachaSpecId(e.id);
                }
            );
            // A table can be the regular table of some courses and the first-draw table of others.
            // The two columns are looked up separately.
            GachaTables.List.ForEach(e =>
                {
                    e.GachaCourses_by_gacha_table_id = GachaCourses.GetByGachaTableId(e.id);
                    e.GachaCourses_by_first_draw_gacha_table_id = GachaCourses.GetByFirstDrawGachaTableId(e.id);
                }
            );
            // Speeches belong to an area. The Areas block collects them back through GetByAreaId.
            GuildMasterSpeechs.List.ForEach(e =>
                {
                    e.Area = Areas.GetById(e.area_id);
                }
            );
            HunterRankTables.List.ForEach(e =>
                {
                }
            );
            // HunterTasks refers to itself through four open-task slots and reads them in both
            // directions in one pass. The lookups go to the HunterTasks holder rather than to rows
            // already visited, so task 10 with open_hunter_task_1_id 20 gets OpenHunterTask1 from
            // GetById(20) even when task 20 comes later in List.
            HunterTasks.List.ForEach(e =>
                {
                    e.Area = Areas.GetById(e.area_id);
                    e.OpenHunterTask1 = HunterTasks.GetById(e.open_hunter_task_1_id);
                    e.OpenHunterTask2 = HunterTasks.GetById(e.open_hunter_task_2_id);
                    e.OpenHunterTask3 = HunterTasks.GetById(e.open_hunter_task_3_id);
                    e.OpenHunterTask4 = HunterTasks.GetById(e.open_hunter_task_4_id);
                    // Eight quest slots and a premise quest point into Quests. The Quests block
                    // fills HunterTasks_by_quest_1_id to _8_id and HunterTasks_by_premise_quest_id
                    // as the reverse.
                    e.Quest1 = Quests.GetById(e.quest_1_id);
                    e.Quest2 = Quests.GetById(e.quest_2_id);
                    e.Quest3 = Quests.GetById(e.quest_3_id);
                    e.Quest4 = Quests.GetById(e.quest_4_id);
                    e.Quest5 = Quests.GetById(e.quest_5_id);
                    e.Quest6 = Quests.GetById(e.quest_6_id);
                    e.Quest7 = Quests.GetById(e.quest_7_id);
                    e.Quest8 = Quests.GetById(e.quest_8_id);
                    e.PremiseQuest = Quests.GetById(e.premise_quest_id);
                    // Reverse of the open-task slots above. For task 20,
                    // GetByOpenHunterTask1Id(20) is keyed on the same column that task 10's
                    // OpenHunterTask1 lookup read.
                    e.HunterTasks_by_open_hunter_task_1_id = HunterTasks.GetByOpenHunterTask1Id(e.id);
                    e.HunterTasks_by_open_hunter_task_2_id = HunterTasks.GetByOpenHunterTask2Id(e.id);
                    e.HunterTasks_by_open_hunter_task_3_id = HunterTasks.GetByOpenHunterTask3Id(e.id);
                    e.HunterTasks_by_open_hunter_task_4_id = HunterTasks.GetByOpenHunterTask4Id(e.id);
                }
            );
            Missions.List.ForEach(e =>
                {
                }
            );
            // An initial data row can name a quest, an item, an equipment and a unit, and all four
            // are looked up. Quests, Items, Equipments and Units keep the reverse through their
            // InitialData_by_..._id properties.
            InitialData.List.ForEach(e =>
                {
                    e.Quest = Quests.GetById(e.quest_id);
                    e.Item = Items.GetById(e.item_id);
                    e.Equipment = Equipments.GetById(e.equipment_id);
                    e.Unit = Units.GetById(e.unit_id);
                }
            );
            PlayerExpTables.List.ForEach(e =>
                {
                }
            );
            // A high-currency shop item links to its shop and to a lucky box. ShopSpecs and
            // LuckyBoxes hold the reverse sides.
            HcShopItems.List.ForEach(e =>
                {
                    e.Shop = ShopSpecs.GetById(e.shop_id);
                    e.LuckyBox = LuckyBoxes.GetById(e.lucky_box_id);
                }
            );
            // Collects every table column that names an item: arena rewards, recipes, gacha costs,
            // awakening boards, slot and evolution costs, lottery sets, unit spirit items, quest
            // rewards, and quest release and cost items. Each column gets its own property.
            Items.List.ForEach(e =>
                {
                    e.ArenaRankingRewards_by_item_1_id = ArenaRankingRewards.GetByItem1Id(e.id);
                    e.ArenaRankingRewards_by_item_2_id = ArenaRankingRewards.GetByItem2Id(e.id);
                    e.ArenaRankingRewards_by_item_3_id = ArenaRankingRewards.GetByItem3Id(e.id);
                    e.ArenaRankingRewards_by_item_4_id = ArenaRankingRewards.GetByItem4Id(e.id);
                    e.ArenaTierRewards_by_item_1_id = ArenaTierRewards.GetByItem1Id(e.id);
                    e.ArenaTierRewards_by_item_2_id = ArenaTierRewards.GetByItem2Id(e.id);
                    e.ArenaTierRewards_by_item_3_id = ArenaTierRewards.GetByItem3Id(e.id);
                    e.ArenaTierRewards_by_item_4_id = ArenaTierRewards.GetByItem4Id(e.id);
                    e.EquipmentRecipes_by_item_1_id = EquipmentRecipes.GetByItem1Id(e.id);
                    e.EquipmentRecipes_by_item_2_id = EquipmentRecipes.GetByItem2Id(e.id);
                    e.EquipmentRecipes_by_item_3_id = EquipmentRecipes.GetByItem3Id(e.id);
                    e.EquipmentRecipes_by_item_4_id = EquipmentRecipes.GetByItem4Id(e.id);
                    e.GachaCourses_by_cost_item_id = GachaCourses.GetByCostItemId(e.id);
                    e.InitialData_by_item_id = InitialData.GetByItemId(e.id);
                    // The open resource and the substitution resource are separate AwakingBoards
                    // columns. Each has its own reverse property here, matching OpenResource and
                    // OpenSubstitutionResource set in the AwakingBoards block.
                    e.AwakingBoards_by_open_resource_id = AwakingBoards.GetByOpenResourceId(e.id);
                    e.AwakingBoards_by_open_substitution_resource_id = AwakingBoards.GetByOpenSubstitutionResourceId(e.id);
                    e.UnitEquipementSlotCosts_by_item_1_id = UnitEquipementSlotCosts.GetByItem1Id(e.id);
                    e.UnitEvolutionCosts_by_item_1_id = UnitEvolutionCosts.GetByItem1Id(e.id);
                    e.UnitEvolutionCosts_by_item_2_id = UnitEvolutionCosts.GetByItem2Id(e.id);
                    e.UnitEvolutionCosts_by_item_3_id = UnitEvolutionCosts.GetByItem3Id(e.id);
                    e.UnitLotteryRewardSets_by_item_1_id = UnitLotteryRewardSets.GetByItem1Id(e.id);
                    e.UnitLotteryRewardSets_by_item_2_id = UnitLotteryRewardSets.GetByItem2Id(e.id);
                    e.UnitLotteryRewardSets_by_item_3_id = UnitLotteryRewardSets.GetByItem3Id(e.id);
                    e.UnitLotteryRewardSets_by_item_4_id = UnitLotteryRewardSets.GetByItem4Id(e.id);
                    e.UnitLotteryRewardSets_by_item_5_id = UnitLotteryRewardSets.GetByItem5Id(e.id);
                    // Units name an item through spirit_item_id. Units.SpiritItem is the forward
                    // side, set in the Units block.
                    e.Units_by_spirit_item_id = Units.GetBySpiritItemId(e.id);
                    e.QuestRewardSets_by_item_1_id = QuestRewardSets.GetByItem1Id(e.id);
                    e.QuestTrialRewardSets_by_item_1_id = QuestTrialRewardSets.GetByItem1Id(e.id);
                    // Quests name items in two columns, one to release the quest and one as its
                    // cost. Each column has its own reverse property.
                    e.Quests_by_release_item_id = Quests.GetByReleaseItemId(e.id);
                    e.Quests_by_cost_item_id = Quests.GetByCostItemId(e.id);
                }
            );
            LoginBonuses.List.ForEach(e =>
                {
                }
            );
            // Lucky box rewards point at their box. The LuckyBoxes block reads the same
            // lucky_box_id column back.
            LuckyBoxRewards.List.ForEach(e =>
                {
                    e.LuckyBox = LuckyBoxes.GetById(e.lucky_box_id);
                }
            );
            // A lucky box collects both the shop items that sell it and the rewards it contains,
            // each through lucky_box_id.
            LuckyBoxes.List.ForEach(e =>
                {
                    e.HcShopItems_by_lucky_box_id = HcShopItems.GetByLuckyBoxId(e.id);
                    e.LuckyBoxRewards_by_lucky_box_id = LuckyBoxRewards.GetByLuckyBoxId(e.id);
                }
            );
            PresentItems.List.ForEach(e =>
                {
                }
            );
            ShopItemDiscounts.List.ForEach(e =>
                {
                }
            );
            // Normal shop items name their shop by shop_id, as high-currency shop items do.
            // ShopSpecs keeps both kinds apart.
            ShopItems.List.ForEach(e =>
                {
                    e.Shop = ShopSpecs.GetById(e.shop_id);
                }
            );
            // A shop keeps the two kinds of shop items in separate properties, both matched on
            // shop_id.
            ShopSpecs.List.ForEach(e =>
                {
                    e.HcShopItems_by_shop_id = HcShopItems.GetByShopId(e.id);
                    e.ShopItems_by_shop_id = ShopItems.GetByShopId(e.id);
                }
            );
            // An active skill resolves its type, four scripts, area, target, four conditions, two
            // vfx, an animation and a motion. The condition slots use GetByMethodId because
            // UnitSkillConditions is keyed by method_id; every other slot uses GetById.
            UnitActiveSkills.List.ForEach(e =>
                {
                    e.SkillType = UnitSkillTypes.GetById(e.skill_type);
                    e.Script1 = UnitSkillScripts.GetById(e.script_1);
                    e.Script2 = UnitSkillScripts.GetById(e.script_2);
                    e.Script3 = UnitSkillScripts.GetById(e.script_3);
                    e.Script4 = UnitSkillScripts.GetById(e.script_4);
                    e.Area = UnitSkillAreas.GetById(e.area);
                    e.Target = UnitSkillTargets.GetById(e.target);
                    // cond_script_1 to cond_script_4 hold method_id values. For a skill with
                    // cond_script_1 = 12, CondScript1 is the condition whose method_id is 12,
                    // whatever its id.
                    e.CondScript1 = UnitSkillConditions.GetByMethodId(e.cond_script_1);
                    e.CondScript2 = UnitSkillConditions.GetByMethodId(e.cond_script_2);
                    e.CondScript3 = UnitSkillConditions.GetByMethodId(e.cond_script_3);
                    e.CondScript4 = UnitSkillConditions.GetByMethodId(e.cond_script_4);
                    e.Vfx = UnitSkillVfxes.GetById(e.vfx);
                    e.AnimType = UnitSkillAnimations.GetById(e.anim_type);
                    // The caster Vfx and RecieverVfx both point into UnitSkillVfxes. The
                    // UnitSkillVfxes block keeps their reverse sides apart as
                    // UnitActiveSkills_by_vfx and UnitActiveSkills_by_reciever_vfx.
                    e.RecieverVfx = UnitSkillVfxes.GetById(e.reciever_vfx);
                    e.Motion = UnitMotions.GetById(e.motion_id);
                    // Units reach active skills through three columns, the normal skill and two
                    // active skill slots. Each column is resolved back here separately.
                    e.Units_by_normal_skill_id = Units.GetByNormalSkillId(e.id);
                    e.Units_by_active_skill_1_id = Units.GetByActiveSkill1Id(e.id);
                    e.Units_by_active_skill_2_id = Units.GetByActiveSkill2Id(e.id);
                }
            );
            // Reverse of UnitAutoSkills.Icon, keyed on icon_id.
            UnitAutoSkillIcons.List.ForEach(e =>
                {
                    e.UnitAutoSkills_by_icon_id = UnitAutoSkills.GetByIconId(e.id);
                }
            );
            // Timing rows are matched by method_id on both sides. A timing row with method_id 40
            // passes 40 to GetByTiming, so it collects the auto skills whose timing column is 40,
            // not ones that name its id.
            UnitAutoSkillTimings.List.ForEach(e =>
                {
                    e.UnitAutoSkills_by_timing = UnitAutoSkills.GetByTiming(e.method_id);
                }
            );
            // Auto skills follow the active skill layout and add Timing and Icon; Timing uses
            // GetByMethodId, like the conditions. The reverse side covers four equipment slots,
            // four unit auto skill slots and four enhanced auto skill slots.
            UnitAutoSkills.List.ForEach(e =>
                {
                    e.SkillType = UnitSkillTypes.GetById(e.skill_type);
                    e.Script1 = UnitSkillScripts.GetById(e.script_1);
                    e.Script2 = UnitSkillScripts.GetById(e.script_2);
                    e.Script3 = UnitSkillScripts.GetById(e.script_3);
                    e.Script4 = UnitSkillScripts.GetById(e.script_4);
                    e.Area = UnitSkillAreas.GetById(e.area);
                    e.Target = UnitSkillTargets.GetById(e.target);
                    // timing holds a method_id, so it goes to GetByMethodId. The reverse of this
                    // link is set in the UnitAutoSkillTimings block with that row's method_id.
                    e.Timing = UnitAutoSkillTimings.GetByMethodId(e.timing);
                    e.CondScript1 = UnitSkillConditions.GetByMethodId(e.cond_script_1);
                    e.CondScript2 = UnitSkillConditions.GetByMethodId(e.cond_script_2);
                    e.CondScript3 = UnitSkillConditions.GetByMethodId(e.cond_script_3);
                    e.CondScript4 = UnitSkillConditions.GetByMethodId(e.cond_script_4);
                    // icon_id is resolved in UnitAutoSkillIcons, a separate table from the
                    // UnitStateIcons used by unit states.
                    e.Icon = UnitAutoSkillIcons.GetById(e.icon_id);
                    e.Vfx = UnitSkillVfxes.GetById(e.vfx);
                    e.AnimType = UnitSkillAnimations.GetById(e.anim_type);
                    e.RecieverVfx = UnitSkillVfxes.GetById(e.reciever_vfx);
                    e.Motion = UnitMotions.GetById(e.motion_id);
                    // Equipments and Units both carry auto skill slots. The equipment slots, the
                    // unit slots and the unit enhanced slots are each looked up by column.
                    e.Equipments_by_auto_skill_1_id = Equipments.GetByAutoSkill1Id(e.id);
                    e.Equipments_by_auto_skill_2_id = Equipments.GetByAutoSkill2Id(e.id);
                    e.Equipments_by_auto_skill_3_id = Equipments.GetByAutoSkill3Id(e.id);
                    e.Equipments_by_auto_skill_4_id = Equipments.GetByAutoSkill4Id(e.id);
                    e.Units_by_auto_skill_1_id = Units.GetByAutoSkill1Id(e.id);
                    e.Units_by_auto_skill_2_id = Units.GetByAutoSkill2Id(e.id);
                    e.Units_by_auto_skill_3_id = Units.GetByAutoSkill3Id(e.id);
                    e.Units_by_auto_skill_4_id = Units.GetByAutoSkill4Id(e.id);
                    e.Units_by_enhanced_auto_skill_1_id = Units.GetByEnhancedAutoSkill1Id(e.id);
                    e.Units_by_enhanced_auto_skill_2_id = Units.GetByEnhancedAutoSkill2Id(e.id);
                    e.Units_by_enhanced_auto_skill_3_id = Units.GetByEnhancedAutoSkill3Id(e.id);
                    e.Units_by_enhanced_auto_skill_4_id = Units.GetByEnhancedAutoSkill4Id(e.id);
                }
            );
            // A motion collects the active and auto skills whose motion_id names it, in two
            // separate properties.
            UnitMotions.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_motion_id = UnitActiveSkills.GetByMotionId(e.id);
                    e.UnitAutoSkills_by_motion_id = UnitAutoSkills.GetByMotionId(e.id);
                }
            );
            // Reverse of AnimType on both skill tables. The skills' anim_type column holds a
            // UnitSkillAnimations id.
            UnitSkillAnimations.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_anim_type = UnitActiveSkills.GetByAnimType(e.id);
                    e.UnitAutoSkills_by_anim_type = UnitAutoSkills.GetByAnimType(e.id);
                }
            );
            // Reverse of Area on both skill tables. The area column holds a UnitSkillAreas id,
            // which is unrelated to the Areas table used by quests and hunter tasks.
            UnitSkillAreas.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_area = UnitActiveSkills.GetByArea(e.id);
                    e.UnitAutoSkills_by_area = UnitAutoSkills.GetByArea(e.id);
                }
            );
            // Conditions are matched by method_id, so each reverse lookup passes e.method_id. A
            // condition with method_id 12 is looked up in cond_script_1 to _4 of both skill
            // tables, one property per slot and table.
            UnitSkillConditions.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_cond_script_1 = UnitActiveSkills.GetByCondScript1(e.method_id);
                    e.UnitActiveSkills_by_cond_script_2 = UnitActiveSkills.GetByCondScript2(e.method_id);
                    e.UnitActiveSkills_by_cond_script_3 = UnitActiveSkills.GetByCondScript3(e.method_id);
                    e.UnitActiveSkills_by_cond_script_4 = UnitActiveSkills.GetByCondScript4(e.method_id);
                    e.UnitAutoSkills_by_cond_script_1 = UnitAutoSkills.GetByCondScript1(e.method_id);
                    e.UnitAutoSkills_by_cond_script_2 = UnitAutoSkills.GetByCondScript2(e.method_id);
                    e.UnitAutoSkills_by_cond_script_3 = UnitAutoSkills.GetByCondScript3(e.method_id);
                    e.UnitAutoSkills_by_cond_script_4 = UnitAutoSkills.GetByCondScript4(e.method_id);
                }
            );
            // A script points forward to its text and back to both skill tables' four script
            // slots. The skills' script_1 to script_4 hold script ids, not method ids.
            UnitSkillScripts.List.ForEach(e =>
                {
                    e.SkillText = UnitSkillTexts.GetById(e.skill_text_id);
                    e.UnitActiveSkills_by_script_1 = UnitActiveSkills.GetByScript1(e.id);
                    e.UnitActiveSkills_by_script_2 = UnitActiveSkills.GetByScript2(e.id);
                    e.UnitActiveSkills_by_script_3 = UnitActiveSkills.GetByScript3(e.id);
                    e.UnitActiveSkills_by_script_4 = UnitActiveSkills.GetByScript4(e.id);
                    e.UnitAutoSkills_by_script_1 = UnitAutoSkills.GetByScript1(e.id);
                    e.UnitAutoSkills_by_script_2 = UnitAutoSkills.GetByScript2(e.id);
                    e.UnitAutoSkills_by_script_3 = UnitAutoSkills.GetByScript3(e.id);
                    e.UnitAutoSkills_by_script_4 = UnitAutoSkills.GetByScript4(e.id);
                }
            );
            // Reverse of Target on both skill tables, matched by this target's id.
            UnitSkillTargets.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_target = UnitActiveSkills.GetByTarget(e.id);
                    e.UnitAutoSkills_by_target = UnitAutoSkills.GetByTarget(e.id);
                }
            );
            // Reverse of UnitSkillScripts.SkillText, so one text can be shared by several scripts.
            UnitSkillTexts.List.ForEach(e =>
                {
                    e.UnitSkillScripts_by_skill_text_id = UnitSkillScripts.GetBySkillTextId(e.id);
                }
            );
            // Reverse of SkillType on both skill tables. The skill_type column holds a
            // UnitSkillTypes id.
            UnitSkillTypes.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_skill_type = UnitActiveSkills.GetBySkillType(e.id);
                    e.UnitAutoSkills_by_skill_type = UnitAutoSkills.GetBySkillType(e.id);
                }
            );
            // A vfx row can be used as a skill's vfx, as a receiver vfx on active skills, auto
            // skills or unit states, and as a unit's normal_skill_vfx. Each of these six columns
            // has its own reverse property.
            UnitSkillVfxes.List.ForEach(e =>
                {
                    e.UnitActiveSkills_by_vfx = UnitActiveSkills.GetByVfx(e.id);
                    e.UnitActiveSkills_by_reciever_vfx = UnitActiveSkills.GetByRecieverVfx(e.id);
                    e.UnitAutoSkills_by_vfx = UnitAutoSkills.GetByVfx(e.id);
                    e.UnitAutoSkills_by_reciever_vfx = UnitAutoSkills.GetByRecieverVfx(e.id);
                    e.UnitStates_by_reciever_vfx = UnitStates.GetByRecieverVfx(e.id);
                    e.Units_by_normal_skill_vfx = Units.GetByNormalSkillVfx(e.id);
                }
            );
            // Unit state icons collect the states that name them by icon_id. This table is
            // separate from the auto skill icons.
            UnitStateIcons.List.ForEach(e =>
                {
                    e.UnitStates_by_icon_id = UnitStates.GetByIconId(e.id);
                }
            );
            // Reverse of UnitStates.UnitStateScript, keyed on unit_state_script_id.
            UnitStateScripts.List.ForEach(e =>
                {
                    e.UnitStates_by_unit_state_script_id = UnitStates.GetByUnitStateScriptId(e.id);
                }
            );
            // Reverse of UnitStates.UnitStateType, keyed on unit_state_type_id.
            UnitStateTypes.List.ForEach(e =>
                {
                    e.UnitStates_by_unit_state_type_id = UnitStates.GetByUnitStateTypeId(e.id);
                }
            );
            // A state resolves its type, script, icon and receiver vfx. Each of those tables fills
            // the matching reverse property in its own block.
            UnitStates.List.ForEach(e =>
                {
                    e.UnitStateType = UnitStateTypes.GetById(e.unit_state_type_id);
                    e.UnitStateScript = UnitStateScripts.GetById(e.unit_state_script_id);
                    e.Icon = UnitStateIcons.GetById(e.icon_id);
                    // The state's receiver vfx reuses UnitSkillVfxes, the same table the skills
                    // use, which is why that block also collects UnitStates.
                    e.RecieverVfx = UnitSkillVfxes.GetById(e.reciever_vfx);
                }
            );
            AwakingBoardRequires.List.ForEach(e =>
                {
                }
            );
            // Both board resources are items. The Items block fills the matching
            // AwakingBoards_by_open_resource_id and _by_open_substitution_resource_id.
            AwakingBoards.List.ForEach(e =>
                {
                    e.OpenResource = Items.GetById(e.open_resource_id);
                    e.OpenSubstitutionResource = Items.GetById(e.open_substitution_resource_id);
                }
            );
            Enemies.List.ForEach(e =>
                {
                }
            );
            // Reverse of Units.ParamCounterRatio, keyed on param_counter_ratio_id.
            UnitCounterRatios.List.ForEach(e =>
                {
                    e.Units_by_param_counter_ratio_id = Units.GetByParamCounterRatioId(e.id);
                }
            );
            // A slot release cost names one item, and units point to it through
            // equipment_slot_release_cost_id. Both directions are set here.
            UnitEquipementSlotCosts.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Units_by_equipment_slot_release_cost_id = Units.GetByEquipmentSlotReleaseCostId(e.id);
                }
            );
            // An evolution cost names up to three items. Units point to it through
            // evolution_cost_id, which the Units block resolves forward as EvolutionCost.
            UnitEvolutionCosts.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Item2 = Items.GetById(e.item_2_id);
                    e.Item3 = Items.GetById(e.item_3_id);
                    e.Units_by_evolution_cost_id = Units.GetByEvolutionCostId(e.id);
                }
            );
            // Unit exp tables and unit grow types link both ways through grow_type_id, parallel to
            // the equipment exp tables and grow types above.
            UnitExpTables.List.ForEach(e =>
                {
                    e.GrowType = UnitGrowTypes.GetById(e.grow_type_id);
                }
            );
            // A unit grow type collects both its exp rows and the units that use it, each matched
            // on grow_type_id.
            UnitGrowTypes.List.ForEach(e =>
                {
                    e.UnitExpTables_by_grow_type_id = UnitExpTables.GetByGrowTypeId(e.id);
                    e.Units_by_grow_type_id = Units.GetByGrowTypeId(e.id);
                }
            );
            // A lottery reward set has five slots each for items, units and equipments, all looked
            // up. Items, Units and Equipments keep the reverse sides per slot.
            UnitLotteryRewardSets.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Item2 = Items.GetById(e.item_2_id);
                    e.Item3 = Items.GetById(e.item_3_id);
                    e.Item4 = Items.GetById(e.item_4_id);
                    e.Item5 = Items.GetById(e.item_5_id);
                    e.Unit1 = Units.GetById(e.unit_1_id);
                    e.Unit2 = Units.GetById(e.unit_2_id);
                    e.Unit3 = Units.GetById(e.unit_3_id);
                    e.Unit4 = Units.GetById(e.unit_4_id);
                    e.Unit5 = Units.GetById(e.unit_5_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Equipment2 = Equipments.GetById(e.equipment_2_id);
                    e.Equipment3 = Equipments.GetById(e.equipment_3_id);
                    e.Equipment4 = Equipments.GetById(e.equipment_4_id);
                    e.Equipment5 = Equipments.GetById(e.equipment_5_id);
                }
            );
            // This block and the next three each collect Units by one column. The forward sides
            // are set in the Units block from move_type_id, rarity, role_id and sex_id.
            UnitMoveTypes.List.ForEach(e =>
                {
                    e.Units_by_move_type_id = Units.GetByMoveTypeId(e.id);
                }
            );
            UnitRarities.List.ForEach(e =>
                {
                    // Units store rarity as a UnitRarities id in the rarity field, so the reverse
                    // is GetByRarity with this row's id.
                    e.Units_by_rarity = Units.GetByRarity(e.id);
                }
            );
            UnitRoles.List.ForEach(e =>
                {
                    e.Units_by_role_id = Units.GetByRoleId(e.id);
                }
            );
            UnitSexTypes.List.ForEach(e =>
                {
                    e.Units_by_sex_id = Units.GetBySexId(e.id);
                }
            );
            UnitTypeRelations.List.ForEach(e =>
                {
                }
            );
            // A unit has up to four types, so a type keeps four reverse properties, one per unit
            // column. For type 2, GetByTypeId(2) and GetByType3Id(2) are separate lookups even
            // when the same unit holds 2 in both columns.
            UnitTypes.List.ForEach(e =>
                {
                    e.Units_by_type_id = Units.GetByTypeId(e.id);
                    e.Units_by_type_2_id = Units.GetByType2Id(e.id);
                    e.Units_by_type_3_id = Units.GetByType3Id(e.id);
                    e.Units_by_type_4_id = Units.GetByType4Id(e.id);
                }
            );
            // Units has more forward links than any other table here. Each forward field names a
            // table whose own block fills the reverse side; for example role_id here is matched by
            // Units_by_role_id in UnitRoles.
            Units.List.ForEach(e =>
                {
                    e.Role = UnitRoles.GetById(e.role_id);
                    // rarity holds a UnitRarities id. Equipments uses a field with the same name
                    // for an EquipmentRarities id, but the two rarity tables are separate.
                    e.Rarity = UnitRarities.GetById(e.rarity);
                    e.Type = UnitTypes.GetById(e.type_id);
                    e.Type2 = UnitTypes.GetById(e.type_2_id);
                    e.Type3 = UnitTypes.GetById(e.type_3_id);
                    e.Type4 = UnitTypes.GetById(e.type_4_id);
                    e.Sex = UnitSexTypes.GetById(e.sex_id);
                    e.GrowType = UnitGrowTypes.GetById(e.grow_type_id);
                    e.EvolutionCost = UnitEvolutionCosts.GetById(e.evolution_cost_id);
                    e.MoveType = UnitMoveTypes.GetById(e.move_type_id);
                    // The normal skill and both active skill slots resolve in UnitActiveSkills,
                    // while the eight auto and enhanced slots below resolve in UnitAutoSkills.
                    e.NormalSkill = UnitActiveSkills.GetById(e.normal_skill_id);
                    e.ActiveSkill1 = UnitActiveSkills.GetById(e.active_skill_1_id);
                    e.ActiveSkill2 = UnitActiveSkills.GetById(e.active_skill_2_id);
                    e.AutoSkill1 = UnitAutoSkills.GetById(e.auto_skill_1_id);
                    e.AutoSkill2 = UnitAutoSkills.GetById(e.auto_skill_2_id);
                    e.AutoSkill3 = UnitAutoSkills.GetById(e.auto_skill_3_id);
                    e.AutoSkill4 = UnitAutoSkills.GetById(e.auto_skill_4_id);
                    e.EnhancedAutoSkill1 = UnitAutoSkills.GetById(e.enhanced_auto_skill_1_id);
                    e.EnhancedAutoSkill2 = UnitAutoSkills.GetById(e.enhanced_auto_skill_2_id);
                    e.EnhancedAutoSkill3 = UnitAutoSkills.GetById(e.enhanced_auto_skill_3_id);
                    e.EnhancedAutoSkill4 = UnitAutoSkills.GetById(e.enhanced_auto_skill_4_id);
                    // Character quests point into Quests. The Quests block reads them back as
                    // Units_by_character_quest_1_id to _3_id.
                    e.CharacterQuest1 = Quests.GetById(e.character_quest_1_id);
                    e.CharacterQuest2 = Quests.GetById(e.character_quest_2_id);
                    e.CharacterQuest3 = Quests.GetById(e.character_quest_3_id);
                    e.SpiritItem = Items.GetById(e.spirit_item_id);
                    e.EquipmentSlotReleaseCost = UnitEquipementSlotCosts.GetById(e.equipment_slot_release_cost_id);
                    // normal_skill_vfx holds a UnitSkillVfxes id, resolved the same way as the
                    // skills' vfx columns.
                    e.NormalSkillVfx = UnitSkillVfxes.GetById(e.normal_skill_vfx);
                    e.ParamCounterRatio = UnitCounterRatios.GetById(e.param_counter_ratio_id);
                    // The reverse side covers arena ranking and tier rewards, arena bonus units,
                    // initial data, lottery sets and quest reward sets. ArenaSpecs alone adds ten
                    // properties, one per bonus unit slot.
                    e.ArenaRankingRewards_by_unit_1_id = ArenaRankingRewards.GetByUnit1Id(e.id);
                    e.ArenaRankingRewards_by_unit_2_id = ArenaRankingRewards.GetByUnit2Id(e.id);
                    e.ArenaRankingRewards_by_unit_3_id = ArenaRankingRewards.GetByUnit3Id(e.id);
                    e.ArenaRankingRewards_by_unit_4_id = ArenaRankingRewards.GetByUnit4Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_1_id = ArenaSpecs.GetByBonusUnit1Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_2_id = ArenaSpecs.GetByBonusUnit2Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_3_id = ArenaSpecs.GetByBonusUnit3Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_4_id = ArenaSpecs.GetByBonusUnit4Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_5_id = ArenaSpecs.GetByBonusUnit5Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_6_id = ArenaSpecs.GetByBonusUnit6Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_7_id = ArenaSpecs.GetByBonusUnit7Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_8_id = ArenaSpecs.GetByBonusUnit8Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_9_id = ArenaSpecs.GetByBonusUnit9Id(e.id);
                    e.ArenaSpecs_by_bonus_unit_10_id = ArenaSpecs.GetByBonusUnit10Id(e.id);
                    e.ArenaTierRewards_by_unit_1_id = ArenaTierRewards.GetByUnit1Id(e.id);
                    e.ArenaTierRewards_by_unit_2_id = ArenaTierRewards.GetByUnit2Id(e.id);
                    e.ArenaTierRewards_by_unit_3_id = ArenaTierRewards.GetByUnit3Id(e.id);
                    e.ArenaTierRewards_by_unit_4_id = ArenaTierRewards.GetByUnit4Id(e.id);
                    e.InitialData_by_unit_id = InitialData.GetByUnitId(e.id);
                    e.UnitLotteryRewardSets_by_unit_1_id = UnitLotteryRewardSets.GetByUnit1Id(e.id);
                    e.UnitLotteryRewardSets_by_unit_2_id = UnitLotteryRewardSets.GetByUnit2Id(e.id);
                    e.UnitLotteryRewardSets_by_unit_3_id = UnitLotteryRewardSets.GetByUnit3Id(e.id);
                    e.UnitLotteryRewardSets_by_unit_4_id = UnitLotteryRewardSets.GetByUnit4Id(e.id);
                    e.UnitLotteryRewardSets_by_unit_5_id = UnitLotteryRewardSets.GetByUnit5Id(e.id);
                    e.QuestRewardSets_by_unit_1_id = QuestRewardSets.GetByUnit1Id(e.id);
                    e.QuestTrialRewardSets_by_unit_1_id = QuestTrialRewardSets.GetByUnit1Id(e.id);
                }
            );
            // An area spot sits under both a world and an area. Dungeons and quests attach to a
            // spot through area_spot_id.
            AreaSpots.List.ForEach(e =>
                {
                    e.World = Worlds.GetById(e.world_id);
                    e.Area = Areas.GetById(e.area_id);
                    e.Dungeons_by_area_spot_id = Dungeons.GetByAreaSpotId(e.id);
                    e.Quests_by_area_spot_id = Quests.GetByAreaSpotId(e.id);
                }
            );
            // An area points up to its world and collects its speeches, hunter tasks and area
            // spots, each matched on area_id.
            Areas.List.ForEach(e =>
                {
                    e.World = Worlds.GetById(e.world_id);
                    e.GuildMasterSpeechs_by_area_id = GuildMasterSpeechs.GetByAreaId(e.id);
                    e.HunterTasks_by_area_id = HunterTasks.GetByAreaId(e.id);
                    e.AreaSpots_by_area_id = AreaSpots.GetByAreaId(e.id);
                }
            );
            // Reverse of Quests.QuestEntryConditionCalendar, keyed on
            // quest_entry_condition_calendar_id.
            QuestEntryConditionCalendars.List.ForEach(e =>
                {
                    e.Quests_by_quest_entry_condition_calendar_id = Quests.GetByQuestEntryConditionCalendarId(e.id);
                }
            );
            // Reverse of Quests.QuestEntryConditionTerm, keyed on quest_entry_condition_term_id.
            QuestEntryConditionTerms.List.ForEach(e =>
                {
                    e.Quests_by_quest_entry_condition_term_id = Quests.GetByQuestEntryConditionTermId(e.id);
                }
            );
            QuestGroups.List.ForEach(e =>
                {
                }
            );
            // A reward set has one item, unit and equipment slot. Quests can use one set through
            // either the first-time or the every-time column, so each column has its own reverse
            // property.
            QuestRewardSets.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Unit1 = Units.GetById(e.unit_1_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Quests_by_first_time_reward_set_id = Quests.GetByFirstTimeRewardSetId(e.id);
                    e.Quests_by_every_time_reward_set_id = Quests.GetByEveryTimeRewardSetId(e.id);
                }
            );
            // Trial reward sets serve four quest columns, trials 1 to 3 and all trials, each with
            // a separate reverse lookup.
            QuestTrialRewardSets.List.ForEach(e =>
                {
                    e.Item1 = Items.GetById(e.item_1_id);
                    e.Unit1 = Units.GetById(e.unit_1_id);
                    e.Equipment1 = Equipments.GetById(e.equipment_1_id);
                    e.Quests_by_trial_1_reward_set_id = Quests.GetByTrial1RewardSetId(e.id);
                    e.Quests_by_trial_2_reward_set_id = Quests.GetByTrial2RewardSetId(e.id);
                    e.Quests_by_trial_3_reward_set_id = Quests.GetByTrial3RewardSetId(e.id);
                    e.Quests_by_trial_all_reward_set_id = Quests.GetByTrialAllRewardSetId(e.id);
                }
            );
            // Quests refers to itself in both directions through four open-quest slots and a
            // premise quest. Like HunterTasks, it can link to a quest later in List because the
            // lookups go to the Quests holder rather than to rows already visited.
            Quests.List.ForEach(e =>
                {
                    e.AreaSpot = AreaSpots.GetById(e.area_spot_id);
                    e.QuestEntryConditionCalendar = QuestEntryConditionCalendars.GetById(e.quest_entry_condition_calendar_id);
                    e.QuestEntryConditionTerm = QuestEntryConditionTerms.GetById(e.quest_entry_condition_term_id);
                    e.ReleaseItem = Items.GetById(e.release_item_id);
                    e.CostItem = Items.GetById(e.cost_item_id);
                    // For quest 5 with open_quest_1_id 8, OpenQuest1 is Quests.GetById(8). Quest 8
                    // in turn gets Quests_by_open_quest_1_id from GetByOpenQuest1Id(8), which is
                    // keyed on that same column.
                    e.OpenQuest1 = Quests.GetById(e.open_quest_1_id);
                    e.OpenQuest2 = Quests.GetById(e.open_quest_2_id);
                    e.OpenQuest3 = Quests.GetById(e.open_quest_3_id);
                    e.OpenQuest4 = Quests.GetById(e.open_quest_4_id);
                    e.FirstTimeRewardSet = QuestRewardSets.GetById(e.first_time_reward_set_id);
                    e.EveryTimeRewardSet = QuestRewardSets.GetById(e.every_time_reward_set_id);
                    e.Trial1RewardSet = QuestTrialRewardSets.GetById(e.trial_1_reward_set_id);
                    e.Trial2RewardSet = QuestTrialRewardSets.GetById(e.trial_2_reward_set_id);
                    e.Trial3RewardSet = QuestTrialRewardSets.GetById(e.trial_3_reward_set_id);
                    e.TrialAllRewardSet = QuestTrialRewardSets.GetById(e.trial_all_reward_set_id);
                    // Quests and HunterTasks both name a premise quest. Each column is read back
                    // separately below as Quests_by_premise_quest_id and
                    // HunterTasks_by_premise_quest_id.
                    e.PremiseQuest = Quests.GetById(e.premise_quest_id);
                    e.HunterTasks_by_quest_1_id = HunterTasks.GetByQuest1Id(e.id);
                    e.HunterTasks_by_quest_2_id = HunterTasks.GetByQuest2Id(e.id);
                    e.HunterTasks_by_quest_3_id = HunterTasks.GetByQuest3Id(e.id);
                    e.HunterTasks_by_quest_4_id = HunterTasks.GetByQuest4Id(e.id);
                    e.HunterTasks_by_quest_5_id = HunterTasks.GetByQuest5Id(e.id);
                    e.HunterTasks_by_quest_6_id = HunterTasks.GetByQuest6Id(e.id);
                    e.HunterTasks_by_quest_7_id = HunterTasks.GetByQuest7Id(e.id);
                    e.HunterTasks_by_quest_8_id = HunterTasks.GetByQuest8Id(e.id);
                    e.HunterTasks_by_premise_quest_id = HunterTasks.GetByPremiseQuestId(e.id);
                    // Initial data and the three unit character quest columns are read back here,
                    // matching the forward Quest field and CharacterQuest1 to 3.
                    e.InitialData_by_quest_id = InitialData.GetByQuestId(e.id);
                    e.Units_by_character_quest_1_id = Units.GetByCharacterQuest1Id(e.id);
                    e.Units_by_character_quest_2_id = Units.GetByCharacterQuest2Id(e.id);
                    e.Units_by_character_quest_3_id = Units.GetByCharacterQuest3Id(e.id);
                    e.Quests_by_open_quest_1_id = Quests.GetByOpenQuest1Id(e.id);
                    e.Quests_by_open_quest_2_id = Quests.GetByOpenQuest2Id(e.id);
                    e.Quests_by_open_quest_3_id = Quests.GetByOpenQuest3Id(e.id);
                    e.Quests_by_open_quest_4_id = Quests.GetByOpenQuest4Id(e.id);
                    e.Quests_by_premise_quest_id = Quests.GetByPremiseQuestId(e.id);
                }
            );
            // Worlds ends the pass by collecting the area spots and areas whose world_id names it.
            // AreaSpots and Areas set World as the forward side above.
            Worlds.List.ForEach(e =>
                {
                    e.AreaSpots_by_world_id = AreaSpots.GetByWorldId(e.id);
                    e.Areas_by_world_id = Areas.GetByWorldId(e.id);
                }
            );
        }
    }
}
