/*
 * Calls MsgPackManager.Get<T> and then MsgPackManager.GetArray<T> for each of 84 Master.Entity
 * types in a fixed order, and writes a Unity warning naming the type and the form just before each
 * call. Nothing is returned, kept or shared between calls. The one order this code itself relies
 * on is that each log line comes before its call, so when a call throws, the most recent warning
 * in the console names the type and form that failed. There is no try/catch, so the first
 * exception ends Test and the types after it are never reached.
 */
using Network.Util;
using UnityEngine;

#pragma warning disable CS1591
#pragma warning disable CS1574

namespace Master {
/// <summary>
/// Static, with one method and no fields, so Test needs no setup and holds nothing between runs;
/// running it twice repeats the same 168 calls and 168 warnings.
/// </summary>
public static class Tester {
/// <summary>
/// Takes no parameters and returns nothing; its only visible output is the log, plus whatever
/// effects the MsgPackManager calls have. The entity types are generic arguments checked at compile
/// time, so deleting or renaming one of them stops this method compiling until its four lines are
/// updated or removed.
/// </summary>
public static void Test() {
// Each type uses the same four lines: a TestMap label, the Get call, a TestArray label and the
// GetArray call. The label is a string literal, so the compiler does not tie it to the generic
// argument; after a type rename the code still builds, but the log keeps the old name unless the
// string is edited by hand.
Debug.LogWarning("TestMap: Master.Entity.ArenaBonusRuleGroup");
// The return value is discarded, and the type argument is the only input Test passes, so each call
// here matters only for running at all.
MsgPackManager.Get<Master.Entity.ArenaBonusRuleGroup>();
Debug.LogWarning("TestArray: Master.Entity.ArenaBonusRuleGroup");
// GetArray comes after Get for the same type, so if Get throws, the run stops before the array
// form of that type is tried. The console then ends with the TestMap line and never shows this
// TestArray line.
MsgPackManager.GetArray<Master.Entity.ArenaBonusRuleGroup>();
Debug.LogWarning("TestMap: Master.Entity.ArenaBonusRule");
MsgPackManager.Get<Master.Entity.ArenaBonusRule>();
Debug.LogWarning("TestArray: Master.Entity.ArenaBonusRule");
MsgPackManager.GetArray<Master.Entity.ArenaBonusRule>();
Debug.LogWarning("TestMap: Master.Entity.ArenaDatum");
MsgPackManager.Get<Master.Entity.ArenaDatum>();
Debug.LogWarning("TestArray: Master.Entity.ArenaDatum");
MsgPackManager.GetArray<Master.Entity.ArenaDatum>();
Debug.LogWarning("TestMap: Master.Entity.ArenaDummyPlayer");
MsgPackManager.Get<Master.Entity.ArenaDummyPlayer>();
Debug.LogWarning("TestArray: Master.Entity.ArenaDummyPlayer");
MsgPackManager.GetArray<Master.Entity.ArenaDummyPlayer>();
Debug.LogWarning("TestMap: Master.Entity.ArenaRankingReward");
MsgPackManager.Get<Master.Entity.ArenaRankingReward>();
Debug.LogWarning("TestArray: Master.Entity.ArenaRankingReward");
MsgPackManager.GetArray<Master.Entity.ArenaRankingReward>();
Debug.LogWarning("TestMap: Master.Entity.ArenaSpec");
MsgPackManager.Get<Master.Entity.ArenaSpec>();
Debug.LogWarning("TestArray: Master.Entity.ArenaSpec");
MsgPackManager.GetArray<Master.Entity.ArenaSpec>();
Debug.LogWarning("TestMap: Master.Entity.ArenaTierReward");
MsgPackManager.Get<Master.Entity.ArenaTierReward>();
Debug.LogWarning("TestArray: Master.Entity.ArenaTierReward");
MsgPackManager.GetArray<Master.Entity.ArenaTierReward>();
// APIErrorParam, AssetCategory, Const and Word sit between the arena and dungeon blocks. No result
// is read anywhere in Test, so their position only decides when they run relative to the other
// types.
Debug.LogWarning("TestMap: Master.Entity.APIErrorParam");
MsgPackManager.Get<Master.Entity.APIErrorParam>();
Debug.LogWarning("TestArray: Master.Entity.APIErrorParam");
MsgPackManager.GetArray<Master.Entity.APIErrorParam>();
Debug.LogWarning("TestMap: Master.Entity.AssetCategory");
MsgPackManager.Get<Master.Entity.AssetCategory>();
Debug.LogWarning("TestArray: Master.Entity.AssetCategory");
MsgPackManager.GetArray<Master.Entity.AssetCategory>();
Debug.LogWarning("TestMap: Master.Entity.Const");
MsgPackManager.Get<Master.Entity.Const>();
Debug.LogWarning("TestArray: Master.Entity.Const");
MsgPackManager.GetArray<Master.Entity.Const>();
Debug.LogWarning("TestMap: Master.Entity.Word");
MsgPackManager.Get<Master.Entity.Word>();
Debug.LogWarning("TestArray: Master.Entity.Word");
MsgPackManager.GetArray<Master.Entity.Word>();
// The dungeon rule types run before DungeonFloorGroup, DungeonFloor and Dungeon. Test creates no
// link between them, because each call stands alone and passes nothing on to the next.
Debug.LogWarning("TestMap: Master.Entity.DungeonBonusRuleGroup");
MsgPackManager.Get<Master.Entity.DungeonBonusRuleGroup>();
Debug.LogWarning("TestArray: Master.Entity.DungeonBonusRuleGroup");
MsgPackManager.GetArray<Master.Entity.DungeonBonusRuleGroup>();
Debug.LogWarning("TestMap: Master.Entity.DungeonBonusRule");
MsgPackManager.Get<Master.Entity.DungeonBonusRule>();
Debug.LogWarning("TestArray: Master.Entity.DungeonBonusRule");
MsgPackManager.GetArray<Master.Entity.DungeonBonusRule>();
Debug.LogWarning("TestMap: Master.Entity.DungeonFloorGroup");
MsgPackManager.Get<Master.Entity.DungeonFloorGroup>();
Debug.LogWarning("TestArray: Master.Entity.DungeonFloorGroup");
MsgPackManager.GetArray<Master.Entity.DungeonFloorGroup>();
Debug.LogWarning("TestMap: Master.Entity.DungeonFloor");
MsgPackManager.Get<Master.Entity.DungeonFloor>();
Debug.LogWarning("TestArray: Master.Entity.DungeonFloor");
MsgPackManager.GetArray<Master.Entity.DungeonFloor>();
Debug.LogWarning("TestMap: Master.Entity.Dungeon");
MsgPackManager.Get<Master.Entity.Dungeon>();
Debug.LogWarning("TestArray: Master.Entity.Dungeon");
MsgPackManager.GetArray<Master.Entity.Dungeon>();
// When adding an entity type, add both labels together with both calls. If the calls are added
// without their labels, a failure in them would show up under the previous type's TestArray line.
Debug.LogWarning("TestMap: Master.Entity.EquipmentExpTable");
MsgPackManager.Get<Master.Entity.EquipmentExpTable>();
Debug.LogWarning("TestArray: Master.Entity.EquipmentExpTable");
MsgPackManager.GetArray<Master.Entity.EquipmentExpTable>();
Debug.LogWarning("TestMap: Master.Entity.EquipmentGrowType");
MsgPackManager.Get<Master.Entity.EquipmentGrowType>();
Debug.LogWarning("TestArray: Master.Entity.EquipmentGrowType");
MsgPackManager.GetArray<Master.Entity.EquipmentGrowType>();
Debug.LogWarning("TestMap: Master.Entity.EquipmentRarity");
MsgPackManager.Get<Master.Entity.EquipmentRarity>();
Debug.LogWarning("TestArray: Master.Entity.EquipmentRarity");
MsgPackManager.GetArray<Master.Entity.EquipmentRarity>();
Debug.LogWarning("TestMap: Master.Entity.EquipmentRecipe");
MsgPackManager.Get<Master.Entity.EquipmentRecipe>();
Debug.LogWarning("TestArray: Master.Entity.EquipmentRecipe");
MsgPackManager.GetArray<Master.Entity.EquipmentRecipe>();
Debug.LogWarning("TestMap: Master.Entity.EquipmentType");
MsgPackManager.Get<Master.Entity.EquipmentType>();
Debug.LogWarning("TestArray: Master.Entity.EquipmentType");
MsgPackManager.GetArray<Master.Entity.EquipmentType>();
Debug.LogWarning("TestMap: Master.Entity.Equipment");
MsgPackManager.Get<Master.Entity.Equipment>();
Debug.LogWarning("TestArray: Master.Entity.Equipment");
MsgPackManager.GetArray<Master.Entity.Equipment>();
// The five Gacha types follow the same pattern. A failure here leaves the arena, dungeon and
// equipment pairs above already finished, because every call runs to completion before the next
// one starts.
Debug.LogWarning("TestMap: Master.Entity.GachaBonus");
MsgPackManager.Get<Master.Entity.GachaBonus>();
Debug.LogWarning("TestArray: Master.Entity.GachaBonus");
MsgPackManager.GetArray<Master.Entity.GachaBonus>();
Debug.LogWarning("TestMap: Master.Entity.GachaCourse");
MsgPackManager.Get<Master.Entity.GachaCourse>();
Debug.LogWarning("TestArray: Master.Entity.GachaCourse");
MsgPackManager.GetArray<Master.Entity.GachaCourse>();
Debug.LogWarning("TestMap: Master.Entity.GachaItemTable");
MsgPackManager.Get<Master.Entity.GachaItemTable>();
Debug.LogWarning("TestArray: Master.Entity.GachaItemTable");
MsgPackManager.GetArray<Master.Entity.GachaItemTable>();
Debug.LogWarning("TestMap: Master.Entity.GachaSpec");
MsgPackManager.Get<Master.Entity.GachaSpec>();
Debug.LogWarning("TestArray: Master.Entity.GachaSpec");
MsgPackManager.GetArray<Master.Entity.GachaSpec>();
Debug.LogWarning("TestMap: Master.Entity.GachaTable");
MsgPackManager.Get<Master.Entity.GachaTable>();
Debug.LogWarning("TestArray: Master.Entity.GachaTable");
MsgPackManager.GetArray<Master.Entity.GachaTable>();
// GuildMasterSpeech through PlayerExpTable share no common prefix. Searching the console for the
// quoted full name, such as "Master.Entity.Mission", finds exactly the two messages for that type,
// because each label holds the whole namespace path.
Debug.LogWarning("TestMap: Master.Entity.GuildMasterSpeech");
MsgPackManager.Get<Master.Entity.GuildMasterSpeech>();
Debug.LogWarning("TestArray: Master.Entity.GuildMasterSpeech");
MsgPackManager.GetArray<Master.Entity.GuildMasterSpeech>();
Debug.LogWarning("TestMap: Master.Entity.HunterRankTable");
MsgPackManager.Get<Master.Entity.HunterRankTable>();
Debug.LogWarning("TestArray: Master.Entity.HunterRankTable");
MsgPackManager.GetArray<Master.Entity.HunterRankTable>();
Debug.LogWarning("TestMap: Master.Entity.HunterTask");
MsgPackManager.Get<Master.Entity.HunterTask>();
Debug.LogWarning("TestArray: Master.Entity.HunterTask");
MsgPackManager.GetArray<Master.Entity.HunterTask>();
Debug.LogWarning("TestMap: Master.Entity.Mission");
MsgPackManager.Get<Master.Entity.Mission>();
Debug.LogWarning("TestArray: Master.Entity.Mission");
MsgPackManager.GetArray<Master.Entity.Mission>();
Debug.LogWarning("TestMap: Master.Entity.InitialDatum");
MsgPackManager.Get<Master.Entity.InitialDatum>();
Debug.LogWarning("TestArray: Master.Entity.InitialDatum");
MsgPackManager.GetArray<Master.Entity.InitialDatum>();
Debug.LogWarning("TestMap: Master.Entity.PlayerExpTable");
MsgPackManager.Get<Master.Entity.PlayerExpTable>();
Debug.LogWarning("TestArray: Master.Entity.PlayerExpTable");
MsgPackManager.GetArray<Master.Entity.PlayerExpTable>();
// The item, present and shop types run as a block from HcShopItem to ShopSpec. Moving a pair to
// another place only changes where its two warnings appear in the log, because no later line uses
// anything these calls produce.
Debug.LogWarning("TestMap: Master.Entity.HcShopItem");
MsgPackManager.Get<Master.Entity.HcShopItem>();
Debug.LogWarning("TestArray: Master.Entity.HcShopItem");
MsgPackManager.GetArray<Master.Entity.HcShopItem>();
Debug.LogWarning("TestMap: Master.Entity.Item");
MsgPackManager.Get<Master.Entity.Item>();
Debug.LogWarning("TestArray: Master.Entity.Item");
MsgPackManager.GetArray<Master.Entity.Item>();
Debug.LogWarning("TestMap: Master.Entity.LoginBonus");
MsgPackManager.Get<Master.Entity.LoginBonus>();
Debug.LogWarning("TestArray: Master.Entity.LoginBonus");
MsgPackManager.GetArray<Master.Entity.LoginBonus>();
Debug.LogWarning("TestMap: Master.Entity.LuckyBoxReward");
MsgPackManager.Get<Master.Entity.LuckyBoxReward>();
Debug.LogWarning("TestArray: Master.Entity.LuckyBoxReward");
MsgPackManager.GetArray<Master.Entity.LuckyBoxReward>();
Debug.LogWarning("TestMap: Master.Entity.LuckyBox");
MsgPackManager.Get<Master.Entity.LuckyBox>();
Debug.LogWarning("TestArray: Master.Entity.LuckyBox");
MsgPackManager.GetArray<Master.Entity.LuckyBox>();
Debug.LogWarning("TestMap: Master.Entity.PresentItem");
MsgPackManager.Get<Master.Entity.PresentItem>();
Debug.LogWarning("TestArray: Master.Entity.PresentItem");
MsgPackManager.GetArray<Master.Entity.PresentItem>();
Debug.LogWarning("TestMap: Master.Entity.ShopItemDiscount");
MsgPackManager.Get<Master.Entity.ShopItemDiscount>();
Debug.LogWarning("TestArray: Master.Entity.ShopItemDiscount");
MsgPackManager.GetArray<Master.Entity.ShopItemDiscount>();
Debug.LogWarning("TestMap: Master.Entity.ShopItem");
MsgPackManager.Get<Master.Entity.ShopItem>();
Debug.LogWarning("TestArray: Master.Entity.ShopItem");
MsgPackManager.GetArray<Master.Entity.ShopItem>();
Debug.LogWarning("TestMap: Master.Entity.ShopSpec");
MsgPackManager.Get<Master.Entity.ShopSpec>();
Debug.LogWarning("TestArray: Master.Entity.ShopSpec");
MsgPackManager.GetArray<Master.Entity.ShopSpec>();
// The skill and state block runs from UnitActiveSkill to UnitState and covers 17 types, so 68
// lines, 34 calls and 34 warnings.
Debug.LogWarning("TestMap: Master.Entity.UnitActiveSkill");
MsgPackManager.Get<Master.Entity.UnitActiveSkill>();
Debug.LogWarning("TestArray: Master.Entity.UnitActiveSkill");
MsgPackManager.GetArray<Master.Entity.UnitActiveSkill>();
Debug.LogWarning("TestMap: Master.Entity.UnitAutoSkillIcon");
MsgPackManager.Get<Master.Entity.UnitAutoSkillIcon>();
Debug.LogWarning("TestArray: Master.Entity.UnitAutoSkillIcon");
MsgPackManager.GetArray<Master.Entity.UnitAutoSkillIcon>();
Debug.LogWarning("TestMap: Master.Entity.UnitAutoSkillTiming");
MsgPackManager.Get<Master.Entity.UnitAutoSkillTiming>();
Debug.LogWarning("TestArray: Master.Entity.UnitAutoSkillTiming");
MsgPackManager.GetArray<Master.Entity.UnitAutoSkillTiming>();
Debug.LogWarning("TestMap: Master.Entity.UnitAutoSkill");
MsgPackManager.Get<Master.Entity.UnitAutoSkill>();
Debug.LogWarning("TestArray: Master.Entity.UnitAutoSkill");
MsgPackManager.GetArray<Master.Entity.UnitAutoSkill>();
Debug.LogWarning("TestMap: Master.Entity.UnitMotion");
MsgPackManager.Get<Master.Entity.UnitMotion>();
Debug.LogWarning("TestArray: Master.Entity.UnitMotion");
MsgPackManager.GetArray<Master.Entity.UnitMotion>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillAnimation");
MsgPackManager.Get<Master.Entity.UnitSkillAnimation>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillAnimation");
MsgPackManager.GetArray<Master.Entity.UnitSkillAnimation>();
// UnitSkillArea is type 49 in the order. By the time its TestMap warning is written, 96 calls have
// already finished: 48 earlier types times two.
Debug.LogWarning("TestMap: Master.Entity.UnitSkillArea");
MsgPackManager.Get<Master.Entity.UnitSkillArea>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillArea");
MsgPackManager.GetArray<Master.Entity.UnitSkillArea>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillCondition");
MsgPackManager.Get<Master.Entity.UnitSkillCondition>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillCondition");
MsgPackManager.GetArray<Master.Entity.UnitSkillCondition>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillScript");
MsgPackManager.Get<Master.Entity.UnitSkillScript>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillScript");
MsgPackManager.GetArray<Master.Entity.UnitSkillScript>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillTarget");
MsgPackManager.Get<Master.Entity.UnitSkillTarget>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillTarget");
MsgPackManager.GetArray<Master.Entity.UnitSkillTarget>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillText");
MsgPackManager.Get<Master.Entity.UnitSkillText>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillText");
MsgPackManager.GetArray<Master.Entity.UnitSkillText>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillType");
MsgPackManager.Get<Master.Entity.UnitSkillType>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillType");
MsgPackManager.GetArray<Master.Entity.UnitSkillType>();
Debug.LogWarning("TestMap: Master.Entity.UnitSkillVfx");
MsgPackManager.Get<Master.Entity.UnitSkillVfx>();
Debug.LogWarning("TestArray: Master.Entity.UnitSkillVfx");
MsgPackManager.GetArray<Master.Entity.UnitSkillVfx>();
Debug.LogWarning("TestMap: Master.Entity.UnitStateIcon");
MsgPackManager.Get<Master.Entity.UnitStateIcon>();
Debug.LogWarning("TestArray: Master.Entity.UnitStateIcon");
MsgPackManager.GetArray<Master.Entity.UnitStateIcon>();
Debug.LogWarning("TestMap: Master.Entity.UnitStateScript");
MsgPackManager.Get<Master.Entity.UnitStateScript>();
Debug.LogWarning("TestArray: Master.Entity.UnitStateScript");
MsgPackManager.GetArray<Master.Entity.UnitStateScript>();
Debug.LogWarning("TestMap: Master.Entity.UnitStateType");
MsgPackManager.Get<Master.Entity.UnitStateType>();
Debug.LogWarning("TestArray: Master.Entity.UnitStateType");
MsgPackManager.GetArray<Master.Entity.UnitStateType>();
// UnitState closes the skill and state block. If this pair is reached, all 60 types listed before
// it have already gone through both Get and GetArray.
Debug.LogWarning("TestMap: Master.Entity.UnitState");
MsgPackManager.Get<Master.Entity.UnitState>();
Debug.LogWarning("TestArray: Master.Entity.UnitState");
MsgPackManager.GetArray<Master.Entity.UnitState>();
// The AwakingBoardRequire and AwakingBoard names are used exactly as the entity types are spelled.
// The label strings use the same spelling, so a text search for either one finds the label and the
// call together.
Debug.LogWarning("TestMap: Master.Entity.AwakingBoardRequire");
MsgPackManager.Get<Master.Entity.AwakingBoardRequire>();
Debug.LogWarning("TestArray: Master.Entity.AwakingBoardRequire");
MsgPackManager.GetArray<Master.Entity.AwakingBoardRequire>();
Debug.LogWarning("TestMap: Master.Entity.AwakingBoard");
MsgPackManager.Get<Master.Entity.AwakingBoard>();
Debug.LogWarning("TestArray: Master.Entity.AwakingBoard");
MsgPackManager.GetArray<Master.Entity.AwakingBoard>();
// Enemy stands alone between the awaking board block and the unit table block. Like every other
// type, it takes exactly two calls and two warnings.
Debug.LogWarning("TestMap: Master.Entity.Enemy");
MsgPackManager.Get<Master.Entity.Enemy>();
Debug.LogWarning("TestArray: Master.Entity.Enemy");
MsgPackManager.GetArray<Master.Entity.Enemy>();
// The unit table types run from UnitCounterRatio to Unit, 13 types in all, and the spelling of
// UnitEquipementSlotCost matches its generic argument.
Debug.LogWarning("TestMap: Master.Entity.UnitCounterRatio");
MsgPackManager.Get<Master.Entity.UnitCounterRatio>();
Debug.LogWarning("TestArray: Master.Entity.UnitCounterRatio");
MsgPackManager.GetArray<Master.Entity.UnitCounterRatio>();
Debug.LogWarning("TestMap: Master.Entity.UnitEquipementSlotCost");
MsgPackManager.Get<Master.Entity.UnitEquipementSlotCost>();
Debug.LogWarning("TestArray: Master.Entity.UnitEquipementSlotCost");
MsgPackManager.GetArray<Master.Entity.UnitEquipementSlotCost>();
Debug.LogWarning("TestMap: Master.Entity.UnitEvolutionCost");
MsgPackManager.Get<Master.Entity.UnitEvolutionCost>();
Debug.LogWarning("TestArray: Master.Entity.UnitEvolutionCost");
MsgPackManager.GetArray<Master.Entity.UnitEvolutionCost>();
Debug.LogWarning("TestMap: Master.Entity.UnitExpTable");
MsgPackManager.Get<Master.Entity.UnitExpTable>();
Debug.LogWarning("TestArray: Master.Entity.UnitExpTable");
MsgPackManager.GetArray<Master.Entity.UnitExpTable>();
Debug.LogWarning("TestMap: Master.Entity.UnitGrowType");
MsgPackManager.Get<Master.Entity.UnitGrowType>();
Debug.LogWarning("TestArray: Master.Entity.UnitGrowType");
MsgPackManager.GetArray<Master.Entity.UnitGrowType>();
Debug.LogWarning("TestMap: Master.Entity.UnitLotteryRewardSet");
MsgPackManager.Get<Master.Entity.UnitLotteryRewardSet>();
Debug.LogWarning("TestArray: Master.Entity.UnitLotteryRewardSet");
MsgPackManager.GetArray<Master.Entity.UnitLotteryRewardSet>();
Debug.LogWarning("TestMap: Master.Entity.UnitMoveType");
MsgPackManager.Get<Master.Entity.UnitMoveType>();
Debug.LogWarning("TestArray: Master.Entity.UnitMoveType");
MsgPackManager.GetArray<Master.Entity.UnitMoveType>();
Debug.LogWarning("TestMap: Master.Entity.UnitRarity");
MsgPackManager.Get<Master.Entity.UnitRarity>();
Debug.LogWarning("TestArray: Master.Entity.UnitRarity");
MsgPackManager.GetArray<Master.Entity.UnitRarity>();
Debug.LogWarning("TestMap: Master.Entity.UnitRole");
MsgPackManager.Get<Master.Entity.UnitRole>();
Debug.LogWarning("TestArray: Master.Entity.UnitRole");
MsgPackManager.GetArray<Master.Entity.UnitRole>();
Debug.LogWarning("TestMap: Master.Entity.UnitSexType");
MsgPackManager.Get<Master.Entity.UnitSexType>();
Debug.LogWarning("TestArray: Master.Entity.UnitSexType");
MsgPackManager.GetArray<Master.Entity.UnitSexType>();
Debug.LogWarning("TestMap: Master.Entity.UnitTypeRelation");
MsgPackManager.Get<Master.Entity.UnitTypeRelation>();
Debug.LogWarning("TestArray: Master.Entity.UnitTypeRelation");
MsgPackManager.GetArray<Master.Entity.UnitTypeRelation>();
Debug.LogWarning("TestMap: Master.Entity.UnitType");
MsgPackManager.Get<Master.Entity.UnitType>();
Debug.LogWarning("TestArray: Master.Entity.UnitType");
MsgPackManager.GetArray<Master.Entity.UnitType>();
// Unit is type 75 of 84. Before its Get runs, 148 calls have completed and 148 warnings have been
// logged, so its TestMap line is warning 149: 74 earlier types times two, plus one.
Debug.LogWarning("TestMap: Master.Entity.Unit");
MsgPackManager.Get<Master.Entity.Unit>();
Debug.LogWarning("TestArray: Master.Entity.Unit");
MsgPackManager.GetArray<Master.Entity.Unit>();
// AreaSpot runs before Area, as the dungeon and quest sub-types run before their parent names.
// Test enforces this order only as a sequence of calls and passes no data from one call to the
// next.
Debug.LogWarning("TestMap: Master.Entity.AreaSpot");
MsgPackManager.Get<Master.Entity.AreaSpot>();
Debug.LogWarning("TestArray: Master.Entity.AreaSpot");
MsgPackManager.GetArray<Master.Entity.AreaSpot>();
Debug.LogWarning("TestMap: Master.Entity.Area");
MsgPackManager.Get<Master.Entity.Area>();
Debug.LogWarning("TestArray: Master.Entity.Area");
MsgPackManager.GetArray<Master.Entity.Area>();
// The two QuestEntryCondition types, QuestGroup, and the two reward set types all run before
// Quest. An exception in any of them ends the run before Quest and World are reached.
Debug.LogWarning("TestMap: Master.Entity.QuestEntryConditionCalendar");
MsgPackManager.Get<Master.Entity.QuestEntryConditionCalendar>();
Debug.LogWarning("TestArray: Master.Entity.QuestEntryConditionCalendar");
MsgPackManager.GetArray<Master.Entity.QuestEntryConditionCalendar>();
Debug.LogWarning("TestMap: Master.Entity.QuestEntryConditionTerm");
MsgPackManager.Get<Master.Entity.QuestEntryConditionTerm>();
Debug.LogWarning("TestArray: Master.Entity.QuestEntryConditionTerm");
MsgPackManager.GetArray<Master.Entity.QuestEntryConditionTerm>();
Debug.LogWarning("TestMap: Master.Entity.QuestGroup");
MsgPackManager.Get<Master.Entity.QuestGroup>();
Debug.LogWarning("TestArray: Master.Entity.QuestGroup");
MsgPackManager.GetArray<Master.Entity.QuestGroup>();
Debug.LogWarning("TestMap: Master.Entity.QuestRewardSet");
MsgPackManager.Get<Master.Entity.QuestRewardSet>();
Debug.LogWarning("TestArray: Master.Entity.QuestRewardSet");
MsgPackManager.GetArray<Master.Entity.QuestRewardSet>();
Debug.LogWarning("TestMap: Master.Entity.QuestTrialRewardSet");
MsgPackManager.Get<Master.Entity.QuestTrialRewardSet>();
Debug.LogWarning("TestArray: Master.Entity.QuestTrialRewardSet");
MsgPackManager.GetArray<Master.Entity.QuestTrialRewardSet>();
Debug.LogWarning("TestMap: Master.Entity.Quest");
MsgPackManager.Get<Master.Entity.Quest>();
Debug.LogWarning("TestArray: Master.Entity.Quest");
MsgPackManager.GetArray<Master.Entity.Quest>();
// World is the last type in the list. A new entity type added after it should keep the same
// four-line pattern so the last-warning rule still finds the failing call.
Debug.LogWarning("TestMap: Master.Entity.World");
MsgPackManager.Get<Master.Entity.World>();
Debug.LogWarning("TestArray: Master.Entity.World");
// GetArray<World> is the 168th and final call. If the console's last message is "TestArray:
// Master.Entity.World" and no exception followed, every call in Test returned.
MsgPackManager.GetArray<Master.Entity.World>();
} /* Test() */
} /* Tester */
} /* Master */
