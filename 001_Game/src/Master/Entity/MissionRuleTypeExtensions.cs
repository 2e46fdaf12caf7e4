/*
 * Maps each MissionRuleType to a Japanese description of what a mission counts, such as login
 * days, clear counts, dungeon floors or arena wins. A prefix in the label text sets the scope of
 * each count. The static constructor calls MsgPackManager.PrepareType once before the first
 * lookup.
 */
using Network.Util;

namespace Master.Entity {
	public static class MissionRuleTypeExtensions {
		static MissionRuleTypeExtensions() {
			MsgPackManager.PrepareType<MissionRuleType>();
		}
		public static string GetLabel( this MissionRuleType value ) {
			switch( value ) {
				// 通常ミッション
				case MissionRuleType.LOGIN_DAYS:			return "総ログイン日数";								
				// Normal-mission labels carry no scope prefix; the daily and event labels further
				// down add one to similar wording.
				case MissionRuleType.PLAYER_LEVEL:			return "プレイヤーレベル";
				case MissionRuleType.UNIT_LEVEL:			return "対象ユニットのレベル";
				case MissionRuleType.UNIT_AWAKEN_BOARD:		return "覚醒ボード開放エレメント数";
				case MissionRuleType.UNIT_RARITY_NUM:		return "ユニット数(レア度別)";
				case MissionRuleType.UNIT_AWAKEN_NUM:		return "ユニット数(覚醒)";
				case MissionRuleType.EQUIPMENT_RECIPE_NUM:	return "装備品レシピ数";
				case MissionRuleType.EQUIPMENT_CREATE_NUM:	return "装備品作製種類数";
				case MissionRuleType.EQUIPMENT_CREATE_COUNT:	return "装備品作製回数";
				case MissionRuleType.EQUIPMENT_NUM:			return "装備品所持種類数";
				case MissionRuleType.SC_GAIN_TOTAL:			return "総獲得SC";
				case MissionRuleType.QUEST_CLEAR_COUNT:		return "クエストクリア回数";
				case MissionRuleType.QUEST_TYPE_CLEAR_COUNT:	return "クエスト種別クリア回数";
				case MissionRuleType.QUEST_TYPE_CLEAR_NUM:	return "クエスト種別クリア個数";

				case MissionRuleType.ENEMY_KILL_COUNT:		return "敵撃破回数";
				case MissionRuleType.DUNGEON_CLEAR_COUNT:	return "50階ダンジョン合計クリア回数";
				case MissionRuleType.DUNGEON_MAX_FLOOR:		return "50階ダンジョン最高到達階数";
				case MissionRuleType.DUNGEON_COMPETE_UNIT_NUM:		return "50階ダンジョン初踏破キャラ数";
				case MissionRuleType.ARENA_PLAY_COUNT:		return "アリーナ通算参加数";
				case MissionRuleType.ARENA_WIN_COUNT:		return "アリーナ通算勝利数";
				case MissionRuleType.ARENA_WINNING_STREAK_MAX:	return "アリーナ最高連勝数";
				case MissionRuleType.ARENA_POINT_MAX:		return "アリーナ最高ポイント";
				case MissionRuleType.FOLLOW_NUM:			return "フォロー数";


				// デイリーミッション
				case MissionRuleType.DAIRY_QUEST_TYPE_CLEAR_COUNT:	return "(当日)クエスト種別クリア回数";
				// Daily labels start with (当日), marking a count for the current day, so
				// DAIRY_ARENA_SCORE reads as that day's arena achievements.
				case MissionRuleType.DAIRY_ARENA_SCORE:				return "(当日)アリーナ達成数";
				case MissionRuleType.DAIRY_DUNGEON_SCORE:			return "(当日)50階ダンジョン達成数";
				case MissionRuleType.DAIRY_UNIT_ENHANCE_COUNT:		return "(当日)ユニット強化回数";
				case MissionRuleType.DAIRY_EQUIPMENT_CREATE_COUNT:	return "(当日)装備品作製回数";
				case MissionRuleType.DAIRY_GACHA_PURCHASE_COUNT:	return "(当日)ガチャ購入回数";
				case MissionRuleType.DAIRY_MISSION_DAIRY_CLEAR_NUM:	return "(当日)デイリークエストのクリア個数";


				// イベントミッション
				case MissionRuleType.EVENT_ARENA_PLAY_COUNT:	return "(期間内)アリーナ通算参加数";
				// Event labels start with (期間内), marking a count within the period, which sets
				// them apart from unprefixed normal labels with the same wording, such as
				// ARENA_WIN_COUNT.
				case MissionRuleType.EVENT_ARENA_WIN_COUNT:		return "(期間内)アリーナ通算勝利数";
				case MissionRuleType.EVENT_UNIT_LEVEL:			return "(期間内)対象ユニットのレベル";
				case MissionRuleType.EVENT_UNIT_AWAKEN_BOARD:	return "(期間内)覚醒ボード開放エレメント数";

				// チュートリアルミッション
				case MissionRuleType.TUTORIAL_UNIT_ENHANCE_COUNT:	return "ユニット強化回数";
				// Tutorial labels have no prefix, so TUTORIAL_UNIT_ENHANCE_COUNT's text equals the
				// daily enhance label without (当日).
				case MissionRuleType.TUTORIAL_EQUIP_ON_COUNT:		return "装備回数";
				case MissionRuleType.TUTORIAL_EQUIPMENT_ENHANCE_COUNT:	return "装備品強化回数";
				// Any rule without a case throws a bare Exception, so a new MissionRuleType member
				// needs a label here before it can be shown.
				default: throw new System.Exception();
			}
		}
	}
}
