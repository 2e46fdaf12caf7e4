/*
 * Labels each DungeonBonusRuleType with the Japanese name of the statistic a dungeon bonus is
 * scored on; the static constructor calls MsgPackManager.PrepareType once before the first lookup.
 */
using Network.Util;

namespace Master.Entity {
	public static class DungeonBonusRuleTypeExtensions {
		static DungeonBonusRuleTypeExtensions() {
			MsgPackManager.PrepareType<DungeonBonusRuleType>();
		}
		public static string GetLabel( this DungeonBonusRuleType value ) {
			switch( value ) {
				// The first eight labels match ArenaBonusRuleTypeExtensions word for word; the
				// last three (treasure boxes taken, highest single damage and total damage dealt)
				// appear only here.
				case DungeonBonusRuleType.KILL_NUM:				return "ユニット撃破数";
				case DungeonBonusRuleType.LIVING_UNIT_NUM:			return "残りユニット数";
				case DungeonBonusRuleType.TOTAL_TAKEN_DAMAGES:		return "被ダメージ総量";
				case DungeonBonusRuleType.MAX_SYNC_KILL_NUM:			return "最大同時撃破数";
				case DungeonBonusRuleType.ACTIVE_SKILL_KILL_NUM:	return "アクティブスキル撃破数";
				case DungeonBonusRuleType.OVERKILL_NUM:				return "オーバーキル数";
				case DungeonBonusRuleType.UNIT_STATE_NUM:			return "継続ステート成功回数";
				case DungeonBonusRuleType.TURN_NUM:					return "勝利時の経過ターン数";
				case DungeonBonusRuleType.TREASURE_BOX_COUNTS:		return "宝箱取得数";
				case DungeonBonusRuleType.MAX_DAMAGE:				return "最大ダメージ";
				case DungeonBonusRuleType.TOTAL_DAMAGES:			return "与ダメージ総量";
				default: throw new System.Exception();
			}
		}
	}
}
