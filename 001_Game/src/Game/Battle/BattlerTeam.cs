// Team and party indexes of the battle: the player's team is team 0, its first party is party 0.
namespace Game.Battle
{
	public enum BattlerTeam
	{
		Player,
		Enemy,
	}

	public enum BattlerParty
	{
		A,
	}
}
