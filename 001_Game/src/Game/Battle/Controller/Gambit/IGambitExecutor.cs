/*
 * One gambit: Evaluate scores it and Execute carries it out through rpc.
 */
using Game.Battle.Controller;

namespace Game.Battle.Controller.Gambit
{
	public interface IGambitExecutor
	{
		float Evaluate();
		void Execute( IBattleRpcFunction rpc );
	}
}
