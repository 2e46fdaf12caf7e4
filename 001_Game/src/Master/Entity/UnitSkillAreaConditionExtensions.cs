/*
 * GetLabel turns DEFAULT, FREE and ANYWHERE into their own names as strings and throws for any
 * other UnitSkillAreaCondition; the static constructor first calls MsgPackManager.PrepareType.
 */
using Network.Util;

namespace Master.Entity {
	public static class UnitSkillAreaConditionExtensions {
		static UnitSkillAreaConditionExtensions() {
			MsgPackManager.PrepareType<UnitSkillAreaCondition>();
		}
		public static string GetLabel( this UnitSkillAreaCondition value ) {
			switch( value ) {
				case UnitSkillAreaCondition.DEFAULT: return "DEFAULT";
				case UnitSkillAreaCondition.FREE: return "FREE";
				case UnitSkillAreaCondition.ANYWHERE: return "ANYWHERE";
			}
			throw new System.Exception();
		}
	}
}
