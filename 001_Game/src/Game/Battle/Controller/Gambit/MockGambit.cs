/*
 * Stub executor whose score is a coin flip and whose Execute does nothing.
 */
namespace Game.Battle.Controller.Gambit
{
    public class MockGambit : IGambitExecutor
    {
        public MockGambit()
        {
        }

        public float Evaluate()
        {
            // Range(0,2) with ints yields 0 or 1, so this returns 0 when it draws 1 and 1 when it
            // draws 0, each about half the time.
            if( UnityEngine.Random.Range(0,2 ) != 0 )
            {
                return 0;
            }
            return 1;
        }

        public void Execute( IBattleRpcFunction rpc )
        {

        }

        public override string ToString()
        {
            // The hash code gives each instance a distinct-looking label.
            return this.GetHashCode().ToString();
        }
    }
}
