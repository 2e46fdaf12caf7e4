/*
 * Accepts a deck save response but reads nothing from it and holds no data.
 */
using Network.Api;
using Game.Utility;

namespace Game.Model.Proxy
{
    public class SaveDeckProxy
    {
        public SaveDeckProxy(DeckSaveResponse response)
        {
        }
    }
}
