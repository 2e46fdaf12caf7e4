/*
 * AutoSkill and ContinuousState are aliases that share the values of Buff and State.
 */
namespace Game.Scene.Battle
{
	public enum StateType
	{
		Buff,
		State,
		AutoSkill = Buff,
		ContinuousState = State,
	}
}
