/*
 * Sends battle RPC messages as a request, response or notify, each tagged with a
 * BattlePlayer.RpcMethod; one overload adds a doEvenLocal flag.
 */
namespace Game.Battle.Controller
{
	public interface IBattleRpcFunction
	{
		void RpcSendResponse( BattlePlayer.RpcMethod method, params object[] parameters );
		void RpcSendNotify( BattlePlayer.RpcMethod method, params object[] parameters );

		void RpcSendRequest( BattlePlayer.RpcMethod method, params object[] parameters );
		void RpcSendRequest( bool doEvenLocal, BattlePlayer.RpcMethod method, params object[] parameters );
	}
}
