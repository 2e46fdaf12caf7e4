/*
 * Pairs a treasure's reward item, handled by InventoryProxy, with the enemy category it came from,
 * and turns an array of treasures into a list of these proxies.
 */
using System.Collections.Generic;
using Network.Api;
using Master.Entity;

namespace Game.Model.Proxy
{
    public class TreasureProxy : InventoryProxy
    {
        public EnemyCategoryType enemyCategoryType;
        public TreasureProxy(TreasureRewardItem treasure) : base(treasure.reward_item)
        {
            this.enemyCategoryType = (EnemyCategoryType)treasure.enemy_category_type;
        }

        /// <summary>
        /// Null entries are skipped, but the array itself must not be null, since foreach over null
        /// throws.
        /// </summary>
        public static List<TreasureProxy> CreateTreasureProxyList(TreasureRewardItem[] treasures)
        {
            List<TreasureProxy> treasureList = new List<TreasureProxy>();
            foreach (TreasureRewardItem treasure in treasures)
            {
                if (treasure == null) continue;

                treasureList.Add(new TreasureProxy(treasure));
            }
            return treasureList;
        }
    }
}
