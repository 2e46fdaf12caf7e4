/*
 * Decides whether a quest clear condition is met by reading the live battle instance: team
 * rosters, the turn scheduler, the player's retire history, battle variables and event areas.
 * CheckCondition sends each condition type to one helper with a single integer parameter. Every
 * parameterised helper treats 0 as not met. The two annihilation checks take no parameter. Any
 * condition type that is not handled returns false.
 */
using Game.Battle.Battler;
using Game.Battle.Utility;
using Master.Entity;

namespace Game.Battle.Controller
{
    public class BattleConditionChecker
    {
        BattleInstance _bi;

        public BattleConditionChecker(BattleInstance bi)
        {
            _bi = bi;
        }

        /// <summary>
        /// For each team, reports true if at least one battler in any of its parties is alive. The
        /// inner break stops at the first living battler, and the outer check then skips the
        /// remaining parties.
        /// </summary>
        bool[] TeamStatus()
        {
            bool[] stats = new bool[_bi.teams.Length];
            for (int teamId = 0; teamId < _bi.teams.Length; teamId++) {
                stats[teamId] = false;
                for (int i = 0; i < _bi.teams[teamId].parties.Count; i++) {
                    for (int j = 0; j < _bi.teams[teamId].parties[i].battlers.Count; j++) {
                        if (!_bi.teams[teamId].parties[i].battlers[j].property.isDead) {
                            stats[teamId] = true;
                            break;
                        }
                    }
                    if (stats[teamId]) break;
                }
            }
            return stats;
        }

        /// <summary>
        /// Returns false at the first living battler of the given type in any team. It returns true
        /// when every such battler is dead, and also when no battler of that type exists.
        /// </summary>
        public bool IsTeminate( BattlerType type )
        {
            for (int teamId = 0; teamId < _bi.teams.Length; teamId++) {
                BattleTeam team = _bi.teams[teamId];
                for (int pid = 0; pid < team.parties.Count; pid++) {
                    BattleParty party = team.parties[pid];
                    for (int i = 0; i < party.battlers.Count; i++) {
                        IBattler battler = party.battlers[i];
                        if (battler.type == type && !battler.property.isDead) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public bool CheckCondition( QuestClearCondition cond, int param )
        {
            bool result = false;
            switch (cond)
            {
                case QuestClearCondition.ANNIHILATION_ENEMY:
                    result = IsTeminate( BattlerType.ENEMY_BATTLER );
                    break;
                case QuestClearCondition.ANNIHILATION_FRIEND:
                    result = IsTeminate( BattlerType.PLAYER_BATTLER );
                    break;
                case QuestClearCondition.PATICULAR_ENEMY:
                    result = CheckSpecifiedEnemyKilled( param );
                    break;
                case QuestClearCondition.TURN:
                    result = IsTurnPassed( param );
                    break;
                case QuestClearCondition.REACH_FRIEND:
                    result = CheckTeamInEventArea( param, 0 );
                    break;
                case QuestClearCondition.REACH_ENEMY:
                    result = CheckTeamInEventArea( param, 1 );
                    break;
                case QuestClearCondition.ARGUMENTS:
                    result = CheckVariable( param );
                    break;
                case QuestClearCondition.DEFEATED_NUMBER:
                    result = CheckKilledEnemiesCount( param );
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        bool IsTurnPassed( int numTurn )
        {
            if (numTurn == 0) {
                return false;
            }

            // Example with numTurn 3: the check becomes true once the scheduler reports the end of
            // a turn while currentTurnCount is 2 or more.
            if (_bi.scheduler.isEndTurn && _bi.scheduler.currentTurnCount >= numTurn - 1) {
                return true;
            }

            return false;
        }

        bool CheckKilledEnemiesCount( int count )
        {
            if (count == 0) {
                return false;
            }

            int sum = 0;
            // Counts the true entries, so with enemyRetires [true, false, true] and count 2 the
            // result is true.
            foreach (bool murder in _bi.player.history.enemyRetires) {
                if (murder) {
                    sum++;
                }
            }

            return sum >= count;
        }

        bool CheckVariable( int val )
        {
            if (val == 0) {
                return false;
            }
            // A missing "cond" variable counts as not met rather than as a value of 0.
            if (!_bi.vars.has_var( "cond" )) {
                return false;
            }
            return _bi.vars.get_var_int( "cond" ) >= val;
        }

        bool CheckSpecifiedEnemyKilled( int arg1 )
        {
            if (arg1 == 0) {
                return false;
            }

            bool killed = false;

            // Matches battlers by battleUnit.arg1. If several battlers share the value, one dead
            // match is enough, and the loop keeps going without stopping early.
            _bi.ForEachBattlers( (battler, t, p, b) => {
                if (battler.battleUnit.arg1 == arg1) {
                    if (battler.property.isDead) {
                        killed = true;
                    }
                }
            }, true, false );

            return killed;
        }

        bool CheckTeamInEventArea( int areaId, int teamIndex )
        {
            if (areaId == 0) {
                return false;
            }

            bool isIn = false;

            // REACH_FRIEND passes team index 0 and REACH_ENEMY passes 1. Any single battler of
            // that team standing in the area satisfies the check.
            _bi.ForEachBattlers( (battler, t, p, b) => {
                if (t == teamIndex) {
                    if (_bi.eventArea.CheckArea( areaId, battler.controller.cellPos )) {
                        isIn = true;
                    }
                }
            }, false, false );

            return isIn;
        }
    }
}
