/*
 * Describes EnemyCategoryType values in two ways. GetLabel gives a Japanese label for every listed
 * category and throws otherwise, while GetSpriteName gives a sprite name for the treasure-box
 * categories only. The static constructor calls MsgPackManager.PrepareType once before either
 * method is first used.
 */
using Network.Util;

namespace Master.Entity {
	public static class EnemyCategoryTypeExtensions {
		static EnemyCategoryTypeExtensions() {
			MsgPackManager.PrepareType<EnemyCategoryType>();
		}
		public static string GetLabel( this EnemyCategoryType value ) {
			switch( value ) {
				case EnemyCategoryType.ENEMY:				return "エネミー";
				case EnemyCategoryType.TREASURE_BOX_WOOD:	return "木の宝箱";
				case EnemyCategoryType.TREASURE_BOX_IRON:	return "鉄の宝箱";
				case EnemyCategoryType.TREASURE_BOX_COPPER:	return "銅の宝箱";
				case EnemyCategoryType.TREASURE_BOX_SILVER:	return "銀の宝箱";
				case EnemyCategoryType.TREASURE_BOX_GOLD:	return "金の宝箱";
				case EnemyCategoryType.NPC_FRIEND:			return "第3軍味方";
				case EnemyCategoryType.NPC_ENEMY:			return "第3軍敵";
				case EnemyCategoryType.NPC_INVISIBLE:		return "見えないユニット";
				case EnemyCategoryType.OTHER:				return "その他";
				default: throw new System.Exception();
			}
		}
		
		/// <summary>
		/// Returns string.Empty instead of throwing for ENEMY, the NPC categories and OTHER, so
		/// callers must check for an empty result; TREASURE_BOX_COPPER maps to
		/// "treasure_box_bronze".
		/// </summary>
		public static string GetSpriteName(this EnemyCategoryType value) {			
			switch(value) {
				case EnemyCategoryType.TREASURE_BOX_WOOD: return "treasure_box_wood";
				case EnemyCategoryType.TREASURE_BOX_IRON: return "treasure_box_iron";
				case EnemyCategoryType.TREASURE_BOX_COPPER: return "treasure_box_bronze";
				case EnemyCategoryType.TREASURE_BOX_SILVER: return "treasure_box_silver";
				case EnemyCategoryType.TREASURE_BOX_GOLD: return "treasure_box_gold";
			}
			return string.Empty;
		}
	}
}
