/*
 * Names QuestType values at two levels of detail. GetLabel keeps the battle and story variants
 * apart, while GetCategoryName merges each pair into one category. The static constructor calls
 * MsgPackManager.PrepareType once first, and both methods throw for unlisted values.
 */
using Network.Util;

namespace Master.Entity {
	public static class QuestTypeExtensions {
		static QuestTypeExtensions() {
			MsgPackManager.PrepareType<QuestType>();
		}
		public static string GetLabel( this QuestType value ) {
			switch( value ) {
				case QuestType.MAIN_BATTLE:	return "メイン";				
				// The story variants of main, character and hunter-task quests are labelled バトル無,
				// meaning without battle.
				case QuestType.MAIN_STORY:	return "メインバトル無";
				case QuestType.CHARA_BATTLE:	return "キャラ";
				case QuestType.CHARA_STORY:	return "キャラバトル無";
				case QuestType.ENHANCE:		return "強化";
				case QuestType.EVOLVE:		return "進化";
				case QuestType.SPIRIT:		return "スピボ";
				case QuestType.GODS:		return "ゴッズ";
				case QuestType.MATERIAL:	return "装備素材";	
				case QuestType.HUNTER_TASK_BATTLE:	return "仕事";	
				case QuestType.HUNTER_TASK_STORY:	return "仕事バトル無";	
				case QuestType.ADVENT:		return "降臨";
				case QuestType.EVENT:		return "イベント";
				case QuestType.FREE:		return "フリー";
				default: throw new System.Exception();
			}
		}
		/// <summary>
		/// Besides merging the pairs, some category names differ from their labels: SPIRIT gives
		/// 覚醒, GODS gives 財宝 and MATERIAL gives 素材収集.
		/// </summary>
		public static string GetCategoryName( this QuestType value ) {
			switch( value ) {
				case QuestType.MAIN_BATTLE:	return "メイン";				
				case QuestType.MAIN_STORY:	return "メイン";
				case QuestType.CHARA_BATTLE:	return "キャラ";
				case QuestType.CHARA_STORY:	return "キャラ";
				case QuestType.ENHANCE:		return "強化";
				case QuestType.EVOLVE:		return "進化";
				case QuestType.SPIRIT:		return "覚醒";
				case QuestType.GODS:		return "財宝";
				case QuestType.MATERIAL:	return "素材収集";	
				case QuestType.HUNTER_TASK_BATTLE:	return "仕事";	
				case QuestType.HUNTER_TASK_STORY:	return "仕事";	
				case QuestType.ADVENT:		return "降臨";
				case QuestType.EVENT:		return "イベント";
				case QuestType.FREE:		return "フリー";
				default: throw new System.Exception();
			}
		}
	}
}
