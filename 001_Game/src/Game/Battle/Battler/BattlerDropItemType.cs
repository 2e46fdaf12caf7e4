/*
 * Item drop categories for a battler, numbered 0 to 7.
 */
namespace Game.Battle.Battler
{
	public enum BattlerDropItemType
	{
		NORMAL = 0,
		RARE = 1,
		TREASURE_1 = 2,
		TREASURE_2 = 3,
		TREASURE_3 = 4,
		TREASURE_4 = 5,
		TREASURE_5 = 6,
		NONE = 7,
	}
}
