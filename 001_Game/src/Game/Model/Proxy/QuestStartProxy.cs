/*
 * Keeps the user battle object from a quest start response's user data.
 */
using Engine.Common;
using Master;
using MsgPack;
using Network.Api;

namespace Game.Model.Proxy
{
    public class QuestStartProxy
    {
        public UserBattle battle;
        public QuestStartProxy(QuestStartResponse response)
        {
            battle = response.user_data.user_battle;
        }
    }
}
