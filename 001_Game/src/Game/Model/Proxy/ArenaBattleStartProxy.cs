/*
 * Keeps the user data and arena battle from a battle start response. The parameterless form gives
 * empty user data and leaves arenaBattle null.
 */
namespace Game.Model.Proxy
{
    public class ArenaBattleStartProxy
    {
        public global::Network.Api.UserData         userData;

        public global::Network.Api.UserArenaBattle  arenaBattle;

        public ArenaBattleStartProxy()
        {
            userData    = new global::Network.Api.UserData();
        }

        public ArenaBattleStartProxy(global::Network.Api.ArenaBattleStartResponse response)
        {
            userData        = response.user_data;
            arenaBattle     = response.user_data.user_arena_battle;
        }
    }
}
