/*
 * Two sides of RPC dispatch. IPhotonRPCFunctions receives raw object[] sources, while
 * IRpcFunctionReciever receives an RpcContext and also exposes an RpcCache and a master flag.
 * Every message carries an int method id, and notifies come without a source.
 */
using Game.PhotonWrapper.RPC;

namespace Game.PhotonWrapper
{
	public interface IPhotonRPCFunctions
	{
		void Initialize();

		void RecieveRequest( object[] src, int method, params object[] args );

		void RecieveResponse( object[] src, int method, params object[] args );

		void RecieveNotify( int method, params object[] args );
	}


	public interface IRpcFunctionReciever
	{
		RpcCache rpcCache { get; }

		bool isMaster { get; }

		void RecieveRequest( RpcContext context, int method, params object[] args );

		void RecieveResponse( RpcContext context, int method, params object[] args );

		void RecieveNotify( int method, params object[] args );
	}
}
