/*
 * Wraps an arena open response. It keeps the current user data and the previous arena term that is
 * waiting for its reward. From these it reports whether a term is open or started, whether a
 * previous term is present, and which presents have a quantity other than zero. The parameterless
 * constructor builds empty data so that these checks can run before any response exists.
 */
using System.Collections.Generic;

namespace Game.Model.Proxy
{
    public class ArenaOpenProxy
    {
        public global::Network.Api.UserData userData;

        // 前回（報酬受け取り待ち）のユーザーアリーナ情報
        public global::Network.Api.UserArena rewardReceivedUserArena;

        public ArenaOpenProxy()
        {
            // user_arena is created as well, because hasActiveTerm reads its status without a null
            // check.
            userData                = new global::Network.Api.UserData();
            userData.user_arena     = new global::Network.Api.UserArena();
        }

        public ArenaOpenProxy(global::Network.Api.ArenaOpenResponse response)
        {
            userData                    = response.user_data;
            rewardReceivedUserArena     = response.reward_received_user_arena;
        }

        public UserArenaProxy rewardReceivedUserArenaProxy
        {
            get
            {
                // A new proxy is built on every read.
                return new UserArenaProxy(rewardReceivedUserArena);
            }
        }

        public List<InventoryProxy> rewardReceivedList
        {
            get
            {
                List<InventoryProxy> list   = new List<InventoryProxy>();
                // Each present is wrapped in an InventoryProxy, and those with quantity 0 are
                // dropped, so the list can be shorter than user_presents.
                foreach (var it in userData.user_presents)
                {
                    InventoryProxy item = new InventoryProxy(it.item);
                    //0のものをはじく
                    if (item.quantity != 0)
                    {
                        UnityEngine.Debug.Log(item.name + ":" + item.type.ToString());
                        list.Add(item);
                    }
                }

                return list;
            }
        }

        public bool hasActiveTerm
        {
            get
            {
                if (userData != null)
                {
                    // Only the OPENED and STARTED statuses count as an active term.
                    if (userData.user_arena.status == global::Network.Api.ArenaStatusType.OPENED || userData.user_arena.status == global::Network.Api.ArenaStatusType.STARTED)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool hasRewardReceived
        {
            get
            {
                // An arena_spec_id above 0 marks a previous term as present, and a null record or
                // an id of 0 or less gives false.
                if (rewardReceivedUserArena != null && 0 < rewardReceivedUserArena.arena_spec_id)
                {
                    return true;
                }

                return false;
            }
        }
    }

}
