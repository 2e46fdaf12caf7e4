/*
 * Battle effects to apply: damage, healing, MP changes, state changes and forced death.
 */
namespace Game.Battle.Controller
{
	public enum BattleCommandType
	{
		DoNothing = 0,
		UseMP,
		SkillDamage,
		SkillHeal,
		FixedDamage,
		Heal,

		MPFixedDamage,	//心奪
		MPHeal,			//心癒

		AddState,
		RemoveState,
		AddStateLifeTime,

		ForceDeath,
	
		Ravish,			//凌辱
	}
}
