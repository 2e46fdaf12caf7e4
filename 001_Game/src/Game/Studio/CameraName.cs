/*
 * Camera slots starting at Main = 1; Max equals 5, one past Sub3.
 */
namespace Game.Studio
{
	public enum CameraName
	{
		Main = 1,
		Sub1,
		Sub2,
		Sub3,

		Max,
	}
}
