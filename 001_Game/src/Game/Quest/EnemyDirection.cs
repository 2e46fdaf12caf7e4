/*
 * Directions Front, Right, Back and Left as 0–3, followed by All and NA.
 */
namespace Game.Quest
{
	public enum EnemyDirection
	{
		Front = 0,
		Right = 1,
		Back = 2,
		Left = 3,
		All = 4,

		NA = 5,

	}
}
