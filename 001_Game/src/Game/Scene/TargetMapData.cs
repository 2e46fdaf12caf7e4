/*
 * Holds one map target (world, area, area spot, quest) together with UI hooks for a map screen.
 * Each single-argument constructor takes the most specific known level and fills in its parents
 * through UserWorldsProxy lookups. It stops at the first null, so the levels above that point stay
 * null.
 */
using Game.Scene.HuntersGuild;
using System;
namespace Game.Scene
{
    using Game.Model.Proxy;

    public class TargetMapData
    {
        public UserWorldProxy world;
        public UserAreaProxy area;
        public UserAreaSpotProxy areaSpot;
        public UserQuestProxy quest;
        public QuestViewType questViewType;
        public HunterRankView hunterRankView;
        public Game.Scene.UI.ContentsView filterContainer;
        public Action<Master.Entity.QuestType[]> onChangeQuestTypeFilter;

        public TargetMapData()   { }
        public TargetMapData(UserWorldProxy world, UserAreaProxy area, UserAreaSpotProxy areaSpot, UserQuestProxy quest)
        {
            this.world = world;
            this.area = area;
            this.areaSpot = areaSpot;
            this.quest = quest;
        }
        /// <summary>
        /// Walks quest, then spot, then area, then world. A null at any step leaves that level and
        /// every level above it null; for example, an unknown areaSpotId leaves area and world
        /// null.
        /// </summary>
        public TargetMapData(UserQuestProxy quest)
        {
            this.quest = quest;
            if (quest == null)
                return;

            this.areaSpot = UserWorldsProxy.GetUserAreaSpotProxy(quest.areaSpotId);
            if (areaSpot == null)
                return;

            this.area = UserWorldsProxy.GetUserAreaProxy(areaSpot.areaId);
            if (area == null)
                return;
            this.world = UserWorldsProxy.GetUserWorldProxy(area.worldId);
        }
        /// <summary>
        /// The world is looked up from the spot's own worldId rather than through the area, so
        /// world can be set even when the area lookup returns null.
        /// </summary>
        public TargetMapData(UserAreaSpotProxy areaSpot)
        {
            this.areaSpot = areaSpot;
            if (areaSpot == null)
                return;
            this.area = UserWorldsProxy.GetUserAreaProxy(areaSpot.areaId);
            this.world = UserWorldsProxy.GetUserWorldProxy(areaSpot.worldId);
        }
        /// <summary>
        /// Only world is resolved here; areaSpot and quest stay null.
        /// </summary>
        public TargetMapData(UserAreaProxy area)
        {
            this.area = area;
            if (area == null)
                return;
            this.world = UserWorldsProxy.GetUserWorldProxy(area.worldId);
        }
    }
}
