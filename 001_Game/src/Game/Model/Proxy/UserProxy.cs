/*
 * Derives the player's level progress and stamina from the network User record and master tables.
 * Experience thresholds come from PlayerExpTables by level. Stamina is computed from the time when
 * full recovery is reached rather than stored, so each read uses the current UTC time.
 */
using Engine.Common;
using Game.Utility;
using Master;
using Network.Api;
using UnityEngine;
using Master.Entity;

namespace Game.Model.Proxy
{
    public class UserProxy
    {
        private User _user;

        public UserProxy(User user)
        {
            _user = user;
        }

        public User user
        {
            get { return _user; }
        }

        public PlayerExpTable currentPlayerExpTable
        {
            get { return PlayerExpTables.GetByLevel(_user.level); }
        }

        public PlayerExpTable nextPlayerExpTable
        {
            get { return PlayerExpTables.GetByLevel(_user.level + 1); }
        }

        public int currentLevelExp
        {
            get
            {
                if (currentPlayerExpTable == null)
                {
                    return 0;
                }

                return currentPlayerExpTable.exp;
            }
        }

        public int nextLevelExp
        {
            get
            {
                if (nextPlayerExpTable == null)
                {
                    return 0;
                }

                return nextPlayerExpTable.exp;
            }
        }

        public int currentLevelEarnedExp
        {
            get
            {
                if (_user == null)
                {
                    return 0;
                }

                return _user.exp;
            }
        }

        /// <summary>
        /// Experience span of the current level. With a threshold of 100 at this level and 250 at
        /// the next, the span is 150.
        /// </summary>
        public int currentLevelRequireExp
        {
            get { return (nextLevelExp - currentLevelExp); }
        }

        public int nextLevelRequireExp
        {
            get
            {
                if (user == null)
                {
                    return 0;
                }

                if (nextPlayerExpTable == null)
                {
                    return 0;
                }

                // Subtracts the user's exp from the span, so a span of 150 and exp of 40 give 110.
                // At the top level, where there is no next table, the result is 0.
                return (currentLevelRequireExp - _user.exp);
            }
        }

        public PlayerExpTable GetPlayerExpTable(int level)
        {
            return PlayerExpTables.GetByLevel(level);
        }

        public int GetPlayerExp(int level)
        {
            PlayerExpTable playerExpTable = GetPlayerExpTable(level);
            if (playerExpTable == null)
            {
                return 0;
            }

            return playerExpTable.exp;
        }

        public int GetPlayerStamina(int level)
        {
            PlayerExpTable playerExpTable = GetPlayerExpTable(level);
            if (playerExpTable == null)
            {
                return 0;
            }

            return playerExpTable.stamina_max;
        }

        private int _currentStamina;

        public int currentStamina
        {
            get
            {
                // stamina_recover_time is when stamina becomes full. Before then, the remaining
                // seconds divided by one recovery interval, rounded up, give the missing stamina.
                // With STAMINA_RECOVER_SECOND at 300 and one point per interval, 650 seconds left
                // gives 2.17, rounded up to 3, so stamina is stamina_max - 3.
                var nowTime = DateUtility.NowUtcUnixTime();
                var staminaRecoverTime = _user.stamina_recover_time;
                if (nowTime < staminaRecoverTime)
                {
                    int staminaTime = (int) (staminaRecoverTime - nowTime);
                    float gainStamina = staminaTime / System.Convert.ToSingle(
                        Master.Consts.GetByName("STAMINA_RECOVER_SECOND").value_int *
                        Constants.stamina_recover_amount_per_interval);
                    int gainInt = Mathf.CeilToInt(gainStamina);
                    _currentStamina = _user.stamina_max - gainInt;
                }
                else
                {
                    _currentStamina = _user.stamina_max;
                }

                // stamina_over is added in both branches, so stamina above the maximum is shown on
                // top of the recovered amount.
                _currentStamina += _user.stamina_over;

                return _currentStamina;
            }
        }

        public int staminaGainSec
        {
            get
            {
                int RECOVER_SECOND = Master.Consts.GetByName("STAMINA_RECOVER_SECOND").value_int;
                var nowTime = DateUtility.NowUtcUnixTime();
                var staminaRecoverTime = _user.stamina_recover_time;
                if (staminaRecoverTime <= nowTime)
                {
                    // -1 signals that stamina is already full, so no countdown applies.
                    return -1;
                }

                // Seconds until the next recovery tick, taken as the remainder of the time left
                // divided by one interval. With a 300-second interval, 650 seconds left gives 50,
                // and an exact multiple such as 600 gives the full 300 instead of 0.
                int sec = (int) (staminaRecoverTime - nowTime) % (RECOVER_SECOND * Constants.stamina_recover_amount_per_interval);
                if (sec == 0)
                {
                    sec = RECOVER_SECOND * Constants.stamina_recover_amount_per_interval;
                }

                return sec;
            }
        }

        public bool isFollowMax
        {
            get
            {
                // Reads the follow list and the follow limit from UserDataProxy.instance rather
                // than from this proxy's user.
                return UserDataProxy.instance.userFollows.Length >= UserDataProxy.instance.user.follow_max;
            }
        }
    }
}
