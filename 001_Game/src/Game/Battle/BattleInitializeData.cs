/*
 * Holds the setup for one battle as an HTTP response object: a list of player descriptions plus
 * mode flags and the API battle records. CreateFromBattleRoom fills that list with placeholder AI
 * entries, and the two GetPlayer overloads scan it in order and return the first match, or null
 * when nothing matches.
 */
using Game.Battle.Map.Path;
using Game.Quest;
using System.Collections.Generic;

using ModelAreaDescription = Game.Model.AreaDescription;
using Network.Api;
using Game.Model.Proxy;

namespace Game.Battle
{
	public class BattleInitializeData : Engine.HTTP.ResponseObject
	{
        public List<PlayerDescription> descriptions = new List<PlayerDescription>();

        public bool isMultPlay;
		public bool isResume;
		public BattlePlayer.PlayMode playMode;
        public global::Network.Api.UserBattle battle;
		public global::Network.Api.UserArenaBattle arenaBattle;
		public global::Network.Api.DungeonBattle dungeonBattle;
		public global::Network.Api.UserDungeon userDungeon;
        public QuestClearConditionProxy cond;
        public int continuableCount;

        public class PlayerDescription
        {
            /// <summary>
            /// Placeholder entries from CreateFromBattleRoom all use -1 here, so GetPlayer(-1)
            /// returns the first of them, the one for team 0 and party 0.
            /// </summary>
            public int ID;
            /// プレイヤー表示名
            public string name;
            ///　相手なら相手のチーム番号、敵なら敵のチーム番号(通常はなにかの区分けのため)
            public int teamIndex;
            ///　相手なら相手のパーティ番号、敵なら敵のパーティ番号(通常はなにかの区分けのため)
            public int partyIndex;
        }

		/// <summary>
		/// Appends one entry per team and party pair. For example, numTeam 2 and numParty 3 add six
		/// entries named "AI0_0" through "AI1_2". Repeated calls append again rather than replacing
		/// the list.
		/// </summary>
		public void CreateFromBattleRoom(int numTeam, int numParty, BattleRoom room)
		{
            int p = 0;
			for (int team = 0; team < numTeam; ++team)
			{
				for (var party = 0; party < numParty; ++party)
				{
					var desc = new PlayerDescription();
					desc.ID = -1;
					desc.name = "AI" + team + "_" + party;
					desc.teamIndex = team;
					desc.partyIndex = party;
					descriptions.Add(desc);
					++ p;
				}
			}
		}

        public PlayerDescription GetPlayer(int ID)
        {
            for (int i = 0; i < descriptions.Count; ++i)
            {
                if (descriptions[i].ID == ID)
                {
                    return descriptions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The list is not keyed, so a duplicate team and party pair returns the earlier entry.
        /// </summary>
        public PlayerDescription GetPlayer(int teamIndex, int partyIndex)
        {
            for (int i = 0; i < descriptions.Count; ++i)
            {
                if (descriptions[i].teamIndex == teamIndex &&
                    descriptions[i].partyIndex == partyIndex)
                {
                    return descriptions[i];
                }
            }
            return null;
        }
	}
}
