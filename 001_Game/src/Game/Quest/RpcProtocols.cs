// Notify ids of the quest room; the stage setup is sent to every member with GameSceneStart.
namespace Game.Quest
{
	public enum RpcProtocols
	{
		GameSceneStart = 1,
	}
}
