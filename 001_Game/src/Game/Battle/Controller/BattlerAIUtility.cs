/*
 * Chooses one battler for the AI by passing a comparison method to BattleInstance.FindBattler.
 * FindBattler first stores the query settings in fields: source, team mode and status flag. Every
 * comparison reads those settings through CheckEnable, so the fields always hold the settings of
 * the most recent query. A comparison receives current, the best battler so far or null, and a
 * candidate. It returns true when the candidate passes the filters and either current is null or
 * the candidate beats current.
 */
using Game.Battle.Battler;
using static Game.Battle.Script.BattleLuaCore;
using Game.Battle.Utility;
using System;

namespace Game.Battle.Controller
{
    public class BattlerAIUtility
    {
        private BattleInstance _bi;

        private BattlerPointer battlerSourcePointer;
        private IBattler battlerSource;
        private bool findStateOnlyOtherTeam;
        private bool findStateContainDead;
        /// <summary>
        /// When 0, no status is required. Otherwise it is cast to BattlerStatus, and the candidate
        /// must have that status on.
        /// </summary>
        private int flag;

        public BattlerAIUtility(BattleInstance bi)
        {
            _bi = bi;
        }

        /// <summary>
        /// True selects only battlers of another team, and false selects only battlers of the
        /// source's own team. Neither mode accepts both teams.
        /// </summary>
        private bool CheckTeam(IBattler next)
        {
            BattlerPointer nextPointer = _bi.BattlerToPointer(next);
            if (findStateOnlyOtherTeam == true
                && nextPointer.teamIndex == battlerSourcePointer.teamIndex)
            {
                return false;
            }

            if (findStateOnlyOtherTeam == false
                && nextPointer.teamIndex != battlerSourcePointer.teamIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects the source itself, then dead battlers (unless findStateContainDead is set), then
        /// battlers failing the team rule, then battlers without the required status.
        /// </summary>
        private bool CheckEnable(IBattler next)
        {
            if (next == battlerSource)
            {
                return false;
            }
            if (findStateContainDead == false)
            {
                if (next.property.isDead)
                {
                    return false;
                }
            }
            if (CheckTeam(next) == false)
            {
                return false;
            }
            if (flag != 0)
            {
                if (next.property.isStatusOn((BattlerProperty.BattlerStatus)flag) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private bool FindLowestHP(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            if (current == null)
            {
                return true;
            }

            // The comparison is strict, so on equal HP the battler already held is kept.
            if (current.property.hp > next.property.hp)
            {
                return true;
            }

            return false;
        }

        private bool FindLowestHPRatio(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            if (current == null)
            {
                return true;
            }

            if (current.luaInterface.hp_ratio > next.luaInterface.hp_ratio)
            {
                return true;
            }

            // Example: both battlers at ratio 0.5, with maxHP 200 for current and 100 for next;
            // the battler with maxHP 100 wins.
            if (current.luaInterface.hp_ratio == next.luaInterface.hp_ratio
                && current.property.maxHP > next.property.maxHP)
            {
                return true;
            }

            return false;
        }

        private bool FindMostDamaged(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            if (current == null)
            {
                return true;
            }

            // Damage is maxHP minus hp. Example: 100/60 has lost 40 and 300/250 has lost 50, so
            // the second battler wins.
            if ((current.property.maxHP - current.property.hp) < (next.property.maxHP - next.property.hp))
            {
                return true;
            }

            return false;
        }

        private bool FindNearest(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            if (current == null)
            {
                return true;
            }

            // Both positions are taken relative to the source, and the smaller offset magnitude
            // wins. Ties keep current.
            IntVector2 ofsCurrent = current.controller.cellPos - battlerSource.controller.cellPos;
            IntVector2 ofsNext = next.controller.cellPos - battlerSource.controller.cellPos;
            if (ofsCurrent.magnitude > ofsNext.magnitude)
            {
                return true;
            }

            return false;
        }

        private bool FindStrongest(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            if (current == null)
            {
                return true;
            }

            // Both battlers are scored with the same fixed damageEstimate arguments, and the
            // higher estimate wins.
            if (current.property.combatParameters.damageEstimate(true, false, false, 0, 100, 0)
                < next.property.combatParameters.damageEstimate(true, false, false, 0, 100, 0))
            {
                return true;
            }

            return false;
        }

        private bool FindNoState(IBattler current, IBattler next)
        {
            if (CheckEnable(next) == false)
            {
                return false;
            }

            // Candidates with an empty continuousStateContainer.states list are rejected, so only
            // battlers that hold at least one continuous state are chosen, nearest first.
            if (0 >= next.property.continuousStateContainer.states.Count)
            {
                return false;
            }

            if (current == null)
            {
                return CheckTeam(next);
            }

            IntVector2 ofsCurrent = current.controller.cellPos - battlerSource.controller.cellPos;
            IntVector2 ofsNext = next.controller.cellPos - battlerSource.controller.cellPos;
            if (ofsCurrent.magnitude > ofsNext.magnitude)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Stores the query settings and then runs the comparison that matches type. A type without
        /// a case throws NotImplementedException.
        /// </summary>
        public IBattler FindBattler(IBattler source, BattleAiFindType type, bool onlyOtherTeam, int battlerFlag)
        {
            battlerSource = source;
            battlerSourcePointer = _bi.BattlerToPointer(source);
            findStateOnlyOtherTeam = onlyOtherTeam;
            // Forced to false, so this method never selects dead battlers.
            findStateContainDead = false;
            flag = battlerFlag;

            IBattler result = null;
            switch (type)
            {
                case BattleAiFindType.Find_LowestHP:
                    result = _bi.FindBattler(this.FindLowestHP);
                    break;
                case BattleAiFindType.Find_LowestHPRatio:
                    result = _bi.FindBattler(this.FindLowestHPRatio);
                    break;
                case BattleAiFindType.Find_MostDamaged:
                    result = _bi.FindBattler(this.FindMostDamaged);
                    break;
                case BattleAiFindType.Find_Nearest:
                    result = _bi.FindBattler(this.FindNearest);
                    break;
                case BattleAiFindType.Find_Strongest:
                    result = _bi.FindBattler(this.FindStrongest);
                    break;
                case BattleAiFindType.Find_NoState:
                    result = _bi.FindBattler(this.FindNoState);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return result;
        }
    }
}
