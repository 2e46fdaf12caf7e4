/*
 * Wraps a user's area record and joins it with master area data and with lists shared through
 * UserWorldsProxy and UserDataProxy. Each property looks its data up again on every read, so
 * results follow the current shared state. userAreaSpotProxyList combines the user's own spots in
 * the area with arena and dungeon spots once those features are unlocked. HasNotPlayQuest checks
 * quests across that combined list.
 */
using System;
using System.Collections.Generic;
using Engine.Common;

using Master;
using Master.Entity;
using Network.Api;

namespace Game.Model.Proxy
{
    [Serializable]
    public class UserAreaProxy
    {
        private UserArea _userArea;

        public UserAreaProxy(UserArea userArea)
        {
            this._userArea = userArea;
        }

        public UserArea userArea
        {
            get
            {
                return this._userArea;
            }
        }

        public Area area
        {
            get
            {
                return Master.Areas.GetById(this._userArea.area_id);
            }
        }

        public int areaId
        {
            get
            {
                return this.area.id;
            }
        }

        public int worldId
        {
            get
            {
                return this.area.world_id;
            }
        }

        public bool isNext
        {
            get
            {
                // True only when a next area exists and has the same area id.
                return UserWorldsProxy.nextArea != null &&
                       UserWorldsProxy.nextArea.areaId == this.areaId;
            }
        }

        public bool HasNotPlayQuest()
        {
            foreach (UserAreaSpotProxy item in this.userAreaSpotProxyList)
            {
                if (item.HasNotPlayQuest())
                {
                    return true;
                }
            }
            return false;
        }

        public UserHunterTaskProxy activeHunterTask
        {
            get
            {
                // Returns a new proxy for the first ACTIVE hunter task in this area, or null when
                // none is active.
                foreach (global::Network.Api.UserHunterTask hunterTask in Singleton<UserDataProxy>.instance.userHunterTasks)
                {
                    if (hunterTask.status == UserHunterTaskStatusType.ACTIVE && hunterTask.area_id == this.areaId)
                    {
                        return new UserHunterTaskProxy(hunterTask);
                    }
                }

                return null;
            }
        }

        public List<UserAreaSpotProxy> userAreaSpotProxyList
        {
            get
            {
                // FindAll returns a new list, so the spots appended below leave the shared list in
                // UserWorldsProxy unchanged.
                var userAreaSpotList = UserWorldsProxy.userAreaSpotProxyList.FindAll(
                    a => a.areaSpot.area_id == this.area.id);

                var filteredAreaSpot = new List<AreaSpot>();

                if (Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Arena))
                {
                    filteredAreaSpot.AddRange(Master.AreaSpots.GetByType(AreaSpotType.ARENA));
                }

                if (Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Dungeon))
                {
                    filteredAreaSpot.AddRange(Master.AreaSpots.GetByType(AreaSpotType.DUNGEON));
                }

                foreach (var areaSpot in filteredAreaSpot)
                {
                    if (areaSpot.area_id == this.areaId)
                    {
                        // Arena and dungeon spots come from master data only and are wrapped in a
                        // UserAreaSpot built from the spot id alone.
                        userAreaSpotList.Add(new UserAreaSpotProxy(new UserAreaSpot(areaSpot.id)));
                    }
                }

                return userAreaSpotList;
            }
        }
    }
}
