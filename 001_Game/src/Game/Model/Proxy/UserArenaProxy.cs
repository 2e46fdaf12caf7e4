/*
 * Wraps a user's arena record and derives tier, point and stamina figures from the arena master
 * data. arenaSpec is resolved from the record's spec id on every read. The current tier row, the
 * next tier row and the tier proxy list are cached on first read and never recomputed, so a proxy
 * keeps the tier it first saw. Stamina values come from the user data singleton and from named
 * constants in the master Consts list. ArenaDatumProxy wraps one tier row and builds its reward
 * inventory on demand.
 */
using Engine.Common;
using Master.Entity;
using Network.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Model.Proxy
{
    public class UserArenaProxy
    {
        private UserArena _userArena;
        /// <summary>
        /// Current and next tier rows, filled lazily by their properties.
        /// </summary>
        private ArenaDatum _currentArenaDatum;
        private ArenaDatum _nextArenaDatum;
        private List<ArenaDatumProxy> _arenaDatumProxyList;

        public UserArenaProxy(UserArena userArena)
        {
            _userArena = userArena;
        }

        public UserArena userArena
        {
            get
            {
                return _userArena;
            }
        }

        public ArenaSpec arenaSpec
        {
            get
            {
                // A missing record or a spec id of 0 means there is no arena spec, so null is
                // returned without a lookup.
                if(_userArena == null || _userArena.arena_spec_id == 0)
                {
                    return null;
                }

                return Master.ArenaSpecs.GetById(_userArena.arena_spec_id);
            }
        }

        public bool isStarted
        {
            get
            {
                // A remaining time of zero or less means the start moment has passed.
                double time = Game.Utility.DateUtility.GetRemainingUnixTime(arenaSpec.started_at);

                if (time <= 0) { return true; }
                return false;
            }
        }

        public bool isEnded
        {
            get
            {
                double time = Game.Utility.DateUtility.GetRemainingUnixTime(arenaSpec.ended_at);

                if (time <= 0) { return true; }
                return false;
            }
        }

        public ArenaDatum currentArenaDatum
        {
            get
            {
                // Throws rather than returning null when there is no spec, so callers must already
                // have an arena spec.
                if(arenaSpec == null)
                {
                    throw new Exception("arenaSpec is not found.");
                }
                if (_currentArenaDatum == null)
                {
                    _currentArenaDatum = arenaSpec.GetTier(_userArena.tier);
                }

                return _currentArenaDatum;
            }
        }

        public ArenaDatum nextArenaDatum
        {
            get
            {
                // A null result from GetNextTier is not cached, so at the top tier the lookup
                // repeats on every read and returns null.
                if (_nextArenaDatum == null)
                {
                    _nextArenaDatum = currentArenaDatum.GetNextTier();
                }

                return _nextArenaDatum;
            }
        }

        public List<ArenaDatumProxy> arenaDatumProxyList
        {
            get
            {
                if (_arenaDatumProxyList == null)
                {
                    // Tiers are sorted by required points, highest first, before being wrapped,
                    // and the list is kept for later reads.
                    List<ArenaDatum> arenaDatumList = Master.ArenaData.GetByArenaDataId(arenaSpec.arena_data_id);

                    // 決め打ち降順ソート
                    arenaDatumList = arenaDatumList.OrderByDescending(arg => arg.points).ToList();
                    _arenaDatumProxyList = new List<ArenaDatumProxy>();
                    foreach (ArenaDatum arenaDatum in arenaDatumList)
                    {
                        _arenaDatumProxyList.Add(new ArenaDatumProxy(arenaDatum));
                    }
                }

                return _arenaDatumProxyList;
            }
        }

        public int tier
        {
            get
            {
                return _userArena.tier;
            }
        }

        public string rankName
        {
            get
            {
                return currentArenaDatum.name;
            }
        }

        public string tierName
        {
            get
            {
                return currentArenaDatum.tierName;
            }
        }

        public int rank
        {
            get
            {
                return _userArena.rank;
            }
        }

        public long point
        {
            get
            {
                return _userArena.point;
            }
        }

        public int ranking
        {
            get
            {
                return _userArena.ranking;
            }
        }

        public long nextTierRequirePoints
        {
            get
            {
                if(nextArenaDatum == null)
                {
                    return 0;
                }

                // Points still needed to reach the next tier, e.g. next tier at 1000 with 750 held
                // gives 250; 0 when there is no next tier. The result is negative if the user
                // already holds more than the next tier requires.
                return (nextArenaDatum.points - point);
            }
        }

        public long currentTierRequirePoints
        {
            get
            {
                if(nextArenaDatum == null) { return 0; }

                // Width of the current tier's point band, e.g. current tier at 500 and next at
                // 1000 gives 500; 0 at the top tier.
                return (nextArenaDatum.points - currentArenaDatum.points);
            }
        }

        public ArenaStatusType status {
            get
            {
                return _userArena.status;
            }
        }

        public int stamina
        {
            get
            {
                return Singleton<UserDataProxy>.instance.user.arena_stamina;
            }
        }

        public int maxStamina
        {
            get
            {
                // The constant is searched by name on every read.
                return Master.Consts.List.Find(obj => obj.name == "ARENA_STAMINA_MAX").value_int;
            }
        }

        public int staminaCost
        {
            get
            {
                return Master.Consts.List.Find(obj => obj.name == "ARENA_STAMINA_COST").value_int;
            }
        }

        public List<UserCharacterProxy> bonusCharaList
        {
            get
            {
                List<UserCharacterProxy> bonusCharaList = new List<UserCharacterProxy>();
                // Only slots with a non-zero unit id are added, in slot order from 1 to 10, so the
                // list holds zero to ten entries.
                if(arenaSpec.bonus_unit_1_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit1, 1)); }
                if (arenaSpec.bonus_unit_2_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit2, 1)); }
                if (arenaSpec.bonus_unit_3_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit3, 1)); }
                if (arenaSpec.bonus_unit_4_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit4, 1)); }
                if (arenaSpec.bonus_unit_5_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit5, 1)); }
                if (arenaSpec.bonus_unit_6_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit6, 1)); }
                if (arenaSpec.bonus_unit_7_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit7, 1)); }
                if (arenaSpec.bonus_unit_8_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit8, 1)); }
                if (arenaSpec.bonus_unit_9_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit9, 1)); }
                if (arenaSpec.bonus_unit_10_id != 0) { bonusCharaList.Add(new UserCharacterProxy(arenaSpec.BonusUnit10, 1)); }

                return bonusCharaList;
            }
        }
    }

    public class ArenaDatumProxy
    {
        private ArenaDatum _arenaDatum;
        private InventoriesProxy _inventoriesProxy;

        public ArenaDatumProxy(ArenaDatum arenaDatum)
        {
            _arenaDatum = arenaDatum;
        }

        public ArenaDatum arenaDatum
        {
            get
            {
                return _arenaDatum;
            }
        }

        public InventoriesProxy inventoriesProxy
        {
            get
            {
                // The reward inventory is built on first read and reused.
                if(_inventoriesProxy == null)
                {
                    _inventoriesProxy = new InventoriesProxy(_arenaDatum.Reward);
                }

                return _inventoriesProxy;
            }
        }

        public int tier
        {
            get
            {
                return _arenaDatum.tier;
            }
        }

        public string tierName
        {
            get
            {
                return _arenaDatum.tierName;
            }
        }

        public string iconAssetBundleName
        {
            get
            {
                return _arenaDatum.iconAssetBundleName;
            }
        }

        public string iconAssetName
        {
            get
            {
                return _arenaDatum.iconAssetName;
            }
        }
    }
}
