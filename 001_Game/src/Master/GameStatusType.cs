// Stands in for the game progress flags that GameUnlockRequest sends besides the LockType ones.
namespace Master
{
	public static class GameStatusType
	{
		public const int MenuPartyTutorial = 1;
	}
}
