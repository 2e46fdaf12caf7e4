/*
 * Labels each QuestClearCondition with Japanese wording for the state that ends a quest, from
 * wiping out enemies or allies to reaching tiles or a variable meeting its argument.
 * MsgPackManager.PrepareType runs once first through the static constructor, and unlisted values
 * throw.
 */
using Network.Util;

namespace Master.Entity {
	public static class QuestClearConditionExtensions {
		static QuestClearConditionExtensions() {
			MsgPackManager.PrepareType<QuestClearCondition>();
		}
		public static string GetLabel( this QuestClearCondition value ) {
			switch( value ) {
				case QuestClearCondition.ANNIHILATION_ENEMY:	return "敵全滅";
				case QuestClearCondition.ANNIHILATION_FRIEND:	return "味方全滅";
				case QuestClearCondition.PATICULAR_ENEMY:	return "特定の敵を倒す";
				case QuestClearCondition.TURN:	return "ターン数経過";
				case QuestClearCondition.REACH_FRIEND:	return "自軍ユニットが特定範囲のマスに到達";
				case QuestClearCondition.REACH_ENEMY:	return "敵軍ユニットが特定範囲のマスに到達";
				case QuestClearCondition.ARGUMENTS:	return "変数の値が引数以上";
				case QuestClearCondition.DEFEATED_NUMBER:	return "指定した数の敵を倒す";
				default: throw new System.Exception();
			}
		}		
	}
}
