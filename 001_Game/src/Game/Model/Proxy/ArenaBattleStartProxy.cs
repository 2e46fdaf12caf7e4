namespace Game.Model.Proxy
{
    public class ArenaBattleStartProxy
    {
        public Network.Api.UserData         userData;

        public Network.Api.UserArenaBattle  arenaBattle;

        public ArenaBattleStartProxy()
        {
            userData    = new Network.Api.UserData();
        }

        /// <summary>
        /// arenaBattle is taken from inside user_data, so a null user_data throws here.
        /// </summary>
        public ArenaBattleStartProxy(Network.Api.ArenaBattleStartResponse response)
        {
            userData        = response.user_data;
            arenaBattle     = response.user_data.user_arena_battle;
        }
    }
}
