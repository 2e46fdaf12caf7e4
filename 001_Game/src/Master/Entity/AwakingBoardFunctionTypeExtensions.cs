/*
 * Turns an AwakingBoardFunctionType into a numbered Japanese description of what an
 * awakening-board element grants, from changing the unit to another ID through to stat increases.
 * The static constructor calls MsgPackManager.PrepareType once, before the first label lookup.
 */
using Network.Util;

namespace Master.Entity {
	public static class AwakingBoardFunctionTypeExtensions {
		static AwakingBoardFunctionTypeExtensions() {
			MsgPackManager.PrepareType<AwakingBoardFunctionType>();
		}
		public static string GetLabel( this AwakingBoardFunctionType value ) {
			switch( value ) {
				// The numbers 1 to 16 are literal text, not computed, so a new case needs its
				// number written into its label by hand.
				case AwakingBoardFunctionType.UNIT_EVOLUTION:		return "1.別IDのユニットに変化する";
				case AwakingBoardFunctionType.AUTO_SKILL_ENHANCE:	return "2.オートスキルの強化";
				case AwakingBoardFunctionType.SLOT_OPEN:		return "3.装備スロットの開放";
				case AwakingBoardFunctionType.PARAM_MP_INITIALIZE:	return "4.MP初期値アップ";
				case AwakingBoardFunctionType.PARAM_MP_MAX:			return "5.MP最大値アップ";
				case AwakingBoardFunctionType.AUTO_SKILL_OPEN:		return "6.オートスキルの獲得";
				case AwakingBoardFunctionType.PARAM_MOV:			return "7.移動力アップ";
				case AwakingBoardFunctionType.PARAM_HP:				return "8.HP最大値アップ";
				case AwakingBoardFunctionType.PARAM_STR:			return "9.攻撃力アップ";
				case AwakingBoardFunctionType.PARAM_DEF:			return "10.物理防御アップ";
				case AwakingBoardFunctionType.PARAM_MDEF:			return "11.魔法防御アップ";
				case AwakingBoardFunctionType.PARAM_AGI:			return "12.素早さアップ";
				case AwakingBoardFunctionType.PARAM_CRITICAL:		return "13.クリティカル率アップ";
				case AwakingBoardFunctionType.PARAM_EVASION_RATE:	return "14.ブロック率アップ";
				// AUTO_SKILL_OPEN_1 and AUTO_SKILL_OPEN_2 carry labels for counter-rate up and
				// affinity enhancement, which differ from AUTO_SKILL_OPEN's skill-acquisition
				// label.
				case AwakingBoardFunctionType.AUTO_SKILL_OPEN_1:	return "15.反撃率アップ";
				case AwakingBoardFunctionType.AUTO_SKILL_OPEN_2:	return "16.相性強化";
				default: throw new System.Exception();
			}
		}
	}
}
