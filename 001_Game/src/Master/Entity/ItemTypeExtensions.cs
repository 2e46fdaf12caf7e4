/*
 * Names ItemType values in three ways. GetLabel covers every listed type with a full Japanese
 * label and throws for others, while GetDisplayName and GetShortName cover only the three point
 * types and return string.Empty for the rest. The static constructor calls
 * MsgPackManager.PrepareType<ItemType>() once before any of them first runs.
 */
using Network.Util;

namespace Master.Entity {
	public static class ItemTypeExtensions {
		static ItemTypeExtensions() {
			MsgPackManager.PrepareType<ItemType>();
		}
		public static string GetLabel( this ItemType value ) {
			switch( value ) {
				case ItemType.STAMINA_RECOVERY:		return "スタミナ回復";
				case ItemType.ENHANCER_MATERIAL:	return "ユニット強化素材";
				case ItemType.EVOLVE_MATERIAL:		return "ユニット進化素材";
				case ItemType.QUEST_RELEASE:		return "クエスト開放アイテム";
				case ItemType.QUEST_COST:			return "クエスト入場アイテム";
				case ItemType.CHARACTER_POINT:		return "降臨ポイント";
				case ItemType.SOUL:					return "魂";
				case ItemType.SOUL_SUBSTITUTE:		return "魂の代用品";
				case ItemType.GACHA_TICKET:			return "ガチャ券";
				case ItemType.RECIPE:				return "レシピ";
				case ItemType.EQUIPMENT_MATERIAL:	return "装備制作素材";
				case ItemType.EVENT_ITEM:			return "イベント専用アイテム";
				case ItemType.ARENA_COST:			return "アリーナコストアイテム";
				case ItemType.DUNGEON_STAMINA_REFILL:	return "50階ダンジョンスタミナ回復";
				case ItemType.DUNGEON_POINT:		return "50階ダンジョン踏破ポイント";
				case ItemType.HUNTERS_GUILD_POINT:	return "ハンターズギルドポイント";
				case ItemType.FRIEND_POINT:			return "フレンドポイント";
				case ItemType.EQUIPMENT_MAX_ADD:	return "装備品所持枠拡張";
				default: throw new System.Exception();
			}
		}
		/// <summary>
		/// Unlike GetLabel, this drops the 50-floor-dungeon prefix for DUNGEON_POINT and returns
		/// just "踏破ポイント".
		/// </summary>
		public static string GetDisplayName( this ItemType value ) {
			switch( value ) {
				case ItemType.DUNGEON_POINT:		return "踏破ポイント";
				case ItemType.FRIEND_POINT:			return "フレンドポイント";
				case ItemType.CHARACTER_POINT:		return "降臨ポイント";
			}
			return string.Empty;
		}

		/// <summary>
		/// Abbreviates ポイント to pt; for example, FRIEND_POINT gives "フレンドpt". Callers must handle
		/// the empty result for all other types.
		/// </summary>
		public static string GetShortName( this ItemType value ) {
			switch( value ) {
				case ItemType.DUNGEON_POINT:		return "踏破pt";
				case ItemType.FRIEND_POINT:			return "フレンドpt";
				case ItemType.CHARACTER_POINT:		return "降臨pt";
			}
			return string.Empty;
		}
	}
}
