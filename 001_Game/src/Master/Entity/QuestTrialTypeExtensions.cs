/*
 * Gives each QuestTrialType two texts. GetLabel and GetFlavor use the same wording for every trial
 * and differ only on NONE, which gets "(0)設定なし" as a label but string.Empty as flavour text. The
 * static constructor calls MsgPackManager.PrepareType once before first use, and both methods
 * throw for unlisted values.
 */
using Network.Util;

namespace Master.Entity {
	/// <summary>
	/// クエスト試練の種別
	/// </summary>
	public static class QuestTrialTypeExtensions {
		static QuestTrialTypeExtensions() {
			MsgPackManager.PrepareType<QuestTrialType>();
		}
		public static string GetLabel( this QuestTrialType value ) {
			switch( value ) {
				case QuestTrialType.NONE:	return "(0)設定なし";
				case QuestTrialType.NO_CONTINUE:				return "ノーコンティニューでクリア";
				// LEVEL writes its limit as a literal x, not {0}, so string.Format leaves this
				// text unchanged.
				case QuestTrialType.LEVEL:						return "メンバーのレベルがx以下でクリア";
				case QuestTrialType.NO_RETIRE:					return "ひとりも戦闘不能にならずにクリア";
				// Labels containing {0} are composite-format templates; string.Format with 2 gives
				// "戦闘不能2人以下でクリア".
				case QuestTrialType.RETIRE_NUM:					return "戦闘不能{0}人以下でクリア";
				case QuestTrialType.NO_ACTIVE_SKILL:			return "アクティブスキルを使わずにクリア";
				case QuestTrialType.ACTIVE_SKILL_NUM:			return "アクティブスキル{0}回以下でクリア";
				case QuestTrialType.PARTY_NUM:					return "{0}人以下のパーティでクリア";
				case QuestTrialType.TURN:						return "{0}ターン以下でクリア";

				default: throw new System.Exception();
			}
		}
		public static string GetFlavor( this QuestTrialType value ) {
			switch( value ) {
				case QuestTrialType.NONE:	return string.Empty;
				case QuestTrialType.NO_CONTINUE:				return "ノーコンティニューでクリア";
				case QuestTrialType.LEVEL:						return "メンバーのレベルがx以下でクリア";
				case QuestTrialType.NO_RETIRE:					return "ひとりも戦闘不能にならずにクリア";
				case QuestTrialType.RETIRE_NUM:					return "戦闘不能{0}人以下でクリア";
				case QuestTrialType.NO_ACTIVE_SKILL:			return "アクティブスキルを使わずにクリア";
				case QuestTrialType.ACTIVE_SKILL_NUM:			return "アクティブスキル{0}回以下でクリア";
				case QuestTrialType.PARTY_NUM:					return "{0}人以下のパーティでクリア";
				case QuestTrialType.TURN:						return "{0}ターン以下でクリア";
				default: throw new System.Exception();
			}
		}
	}
}
