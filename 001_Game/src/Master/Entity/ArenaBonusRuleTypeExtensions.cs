/*
 * Maps each ArenaBonusRuleType to the Japanese name of the battle statistic it scores, such as
 * kills, surviving units or damage taken; the static constructor calls MsgPackManager.PrepareType
 * once, before the first GetLabel call.
 */
using Network.Util;

namespace Master.Entity {
	public static class ArenaBonusRuleTypeExtensions {
		static ArenaBonusRuleTypeExtensions() {
			MsgPackManager.PrepareType<ArenaBonusRuleType>();
		}
		public static string GetLabel( this ArenaBonusRuleType value ) {
			switch( value ) {
				case ArenaBonusRuleType.KILL_NUM:				return "ユニット撃破数";
				case ArenaBonusRuleType.LIVING_UNIT_NUM:			return "残りユニット数";
				case ArenaBonusRuleType.TOTAL_TAKEN_DAMAGES:		return "被ダメージ総量";
				case ArenaBonusRuleType.MAX_SYNC_KILL_NUM:			return "最大同時撃破数";
				case ArenaBonusRuleType.ACTIVE_SKILL_KILL_NUM:	return "アクティブスキル撃破数";
				case ArenaBonusRuleType.OVERKILL_NUM:			return "オーバーキル数";
				case ArenaBonusRuleType.UNIT_STATE_NUM:			return "継続ステート成功回数";
				case ArenaBonusRuleType.TURN_NUM:				return "勝利時の経過ターン数";
				// Unlisted values throw; DungeonBonusRuleTypeExtensions repeats these eight labels
				// and adds three more.
				default: throw new System.Exception();
			}	
		}
	}
}
