/*
 * Quest list filters: ALL is zero and the specific categories are 1–5.
 */
namespace Game.Scene
{
	public enum QuestTypeFilter
	{
		ALL = 0,
		MAIN = 1,
		SP = 2,
		CHARA = 3,
		HUNTER_TASK = 4,
		EVENT = 5,
	}
}
