/*
 * Chooses one gambit in three steps that run in order. Evaluate scores and sorts the entries,
 * Extract keeps the leading run that ties for the top score, and Decide picks one of those at
 * random.
 */
namespace Game.Battle.Controller.Gambit
{
    public class GambitDecider
    {
        public GambitDecider()
        {
        }

        public static GambitContainer Evaluate( GambitContainer container )
        {
            // The new container holds the same Data objects as the input, so the results written
            // here are visible through the original container as well.
            GambitContainer result = new GambitContainer();
            for( int i=0;i<container.Count;i++ )
            {
                var data = container[i];
                data.Evaluate();
                result.Add( data );
            }
            result.Sort();
            return result;
        }

        public static GambitContainer Extract( GambitContainer evaluatedContainer )
        {
            GambitContainer result = new GambitContainer();
            // Expects a non-empty container already sorted by Evaluate; an empty one makes the
            // indexer throw. Results 7, 7, 5 keep the first two entries.
            var topValue = evaluatedContainer[ 0 ].result;
            for( int i=0;i<evaluatedContainer.Count;i++ )
            {
                if (evaluatedContainer[i].result < topValue)
                {
                    break;
                }
                result.Add( evaluatedContainer[ i ] );
            }
            return result;
        }

        public static GambitUnit Decide( GambitContainer extractedContainer )
        {
            // The integer overload of Random.Range excludes its upper bound, so index runs from 0
            // to Count-1 and each tied entry is equally likely.
            var index = UnityEngine.Random.Range(0, extractedContainer.Count );
            return extractedContainer[ index ].unit;
        }
    }
}
