// Content flags sent with GameUnlock; passing the tutorial is the same flag as LockType.TutorialEnd.
namespace Game.Definition
{
	public enum CONTENT_TYPE
	{
		TUTORIAL_PASS = (int)global::Master.Entity.LockType.TutorialEnd,
	}
}
