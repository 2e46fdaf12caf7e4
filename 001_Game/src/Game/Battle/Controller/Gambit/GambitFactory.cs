/*
 * Singleton factory that wraps a point weight and an executor into a new GambitUnit;
 * GambitContainer.Data.Build creates its units through it.
 */
namespace Game.Battle.Controller.Gambit
{
    public class GambitFactory : Engine.Common.Singleton<GambitFactory>
    {
        private GambitFactory()
        {
        }

        public GambitUnit CreateGambit( int posi , IGambitExecutor gambit )
        {
            return new GambitUnit( posi , gambit );
        }
    }
}
