/*
 * Battler categories; the NPC kinds are 3–5, and OTHER_BATTLER stands apart at 99.
 */
namespace Game.Battle.Battler
{
	public enum BattlerType
	{
		PLAYER_BATTLER = 0,
		ENEMY_BATTLER = 1,
		TREASURE_BATTLER = 2,

		NPC_PLAYER_BATTLER = 3,
		NPC_ENEMY_BATTLER = 4,
		NPC_INVISIBLE_BATTLER = 5,

		OTHER_BATTLER = 99,
	}
}
