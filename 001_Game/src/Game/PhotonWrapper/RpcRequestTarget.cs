// Receivers of an RPC request; single-player sends every request to this client as well.
namespace Game.PhotonWrapper
{
	public enum RpcRequestTarget
	{
		OthersAndMyself = 1,
	}
}
