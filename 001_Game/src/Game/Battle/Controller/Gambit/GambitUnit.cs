/*
 * Pairs an executor with an integer point weight. Evaluate scales the executor's float score by
 * that weight, while Execute and ToString forward straight to the executor.
 */
namespace Game.Battle.Controller.Gambit
{
    public class GambitUnit
    {
        int _point;
        IGambitExecutor _executor;
        public GambitUnit( int point , IGambitExecutor exc )
        {
            _point = point;
            _executor = exc;
        }

        public int Evaluate()
        {
            var result = _executor.Evaluate();
            // The int cast truncates toward zero, so a score of 0.75 with point 10 gives 7.
            return (int)(result * _point );
        }

        public void Execute( IBattleRpcFunction rpc )
        {
            _executor.Execute( rpc );
        }

        public override string ToString()
        {
            return _executor.ToString();
        }
    }
}
