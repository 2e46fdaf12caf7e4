// Stands in for the game progress flags that GameUnlockRequest sends: the party organize tutorial is the tutorial's
// last step, and its flag is the tutorial's end (LockType.TutorialEnd, the 10 that UserUnlockProxy.TutoriaEnd sends).
namespace Master
{
	public static class GameStatusType
	{
		public const int MenuPartyTutorial = (int)global::Master.Entity.LockType.TutorialEnd;
	}
}
