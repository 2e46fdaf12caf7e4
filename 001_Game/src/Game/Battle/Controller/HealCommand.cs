/*
 * Each handler applies one kind of battle command as a static coroutine: fixed HP heal, fixed MP
 * damage and MP heal, adding or removing a unit state, shortening state lifetimes, forced death,
 * and ravish. Every handler turns the command's caster and target pointers into battlers through
 * the battle instance and reads its parameters from command.args. Most handlers append a
 * ResponseDescription to descs before changing the target, so the list keeps the order in which
 * commands ran. Handlers that touch state containers yield those containers' enumerators, so each
 * container step finishes before the next one starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Master;
using Master.Entity;
using Engine.Common;
using Engine.HTTP;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Utility;
using Game.Model;

namespace Game.Battle.Controller
{
    public class HealCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            BattleCommandResponse.ResponseDescription desc = new BattleCommandResponse.ResponseDescription();

            desc.caster = command.caster;
            desc.target = command.target;
            descs.Add( desc );

            IBattler target = bi.PointerToBattler( command.target );

            // args[0] is cast straight to int. For example, 50 adds 50 HP and reports 50 as the
            // displayed value.
            int value = (int)command.args[0];
            target.property.hp += value;
            desc.isHeal = true;
            desc.resultValue = value;
            ActivityLogger.instance.Log( false, null, "固定回復 > " + desc.resultValue );

            yield break;
        }
    }

    public class MPFixedDamageCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            BattleCommandResponse.ResponseDescription desc = new BattleCommandResponse.ResponseDescription();

            desc.caster = command.caster;
            desc.target = command.target;
            descs.Add( desc );

            IBattler target = bi.PointerToBattler( command.target );

            int value = (int)command.args[0];
            // The description is new, so resultValue starts at 0 and the += leaves it equal to
            // value. isHeal stays false, so the amount is shown as MP damage.
            target.property.mp -= value;
            desc.isMP = true;
            desc.resultValue += value;
            ActivityLogger.instance.Log( false, null, "固定MPダメージ > " + desc.resultValue );

            yield break;
        }
    }

    public class MPHealCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            BattleCommandResponse.ResponseDescription desc = new BattleCommandResponse.ResponseDescription();

            desc.caster = command.caster;
            desc.target = command.target;
            descs.Add( desc );

            IBattler target = bi.PointerToBattler( command.target );

            int value = (int)command.args[0];
            target.property.mp += value;
            desc.isHeal = true;
            desc.isMP = true;
            desc.resultValue = value;
            ActivityLogger.instance.Log( false, null, "固定MP回復 > " + desc.resultValue );

            yield break;
        }
    }

    public class AddStateCommand : BattleCommand
    {
		public new static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            // This is the only handler here that accepts a null descs. In that case it applies the
            // state without recording a description, and a recorded description hides its number.
            if (descs != null) {
                BattleCommandResponse.ResponseDescription desc = new BattleCommandResponse.ResponseDescription();

                desc.showNumber = false;
                desc.caster = command.caster;
                desc.target = command.target;
                descs.Add( desc );
            }

            IBattler caster = bi.PointerToBattler( command.caster );
            IBattler target = bi.PointerToBattler( command.target );
            int stateId = (int)command.args[0];

            UnitState state = UnitStates.GetById( stateId );
            UnitStateType type = null;
            if (state != null) {
                // Combat flags 7 and 8 on the caster, and 12 and 13 on the target, each reject
                // states of one polarity. A state whose good_or_bad is 0 passes all four checks.
                if (caster.property.combatParameters.flags[7] && state.good_or_bad > 0) {
                    yield break;
                }
                if (caster.property.combatParameters.flags[8] && state.good_or_bad < 0) {
                    yield break;
                }
                if (target.property.combatParameters.flags[12] && state.good_or_bad > 0) {
                    yield break;
                }
                if (target.property.combatParameters.flags[13] && state.good_or_bad < 0) {
                    yield break;
                }

                // A missing state type or state script is logged and ends the command before
                // anything is added.
                type = global::Master.UnitStateTypes.GetById( state.unit_state_type_id );

                if (type == null) {
                    ActivityLogger.instance.LogError( "ステートタイプ:" + state.unit_state_type_id + "は存在しませんでした" );
                    yield break;
                }
                if (state.UnitStateScript == null) {
                    ActivityLogger.instance.LogError( "ステートスクリプト:" + state.unit_state_script_id + "は存在しませんでした" );
                    yield break;
                }

                ActivityLogger.instance.Log( false, null, "ステート付与コマンド実行 > " + state.UnitStateScript.script );
            }
            else {
                ActivityLogger.instance.LogError( stateId + "のステートは存在しませんでした" );
                yield break;
            }

            if (state != null) {
                // Type id 2 goes to the continuous container and every other type id goes to the
                // instant container. Any continuous state with the same id is removed before the
                // new one is added, so reapplying replaces it instead of stacking a second copy.
                if (type.id == 2) {
                    // 継続型

                    yield return (target.property.continuousStateContainer.RemoveByStateId( state.id ));
                    yield return (target.property.continuousStateContainer.Add( command.target, new BattlerState( bi.lua, state.id ) ));

                    // ステート付与時の行動を実行する
                    OnAddContinuousState( command, bi, state.UnitStateScript );
                }
                else {
                    // 即時型

                    yield return (target.property.instantStateContainer.Add( command.target, new BattlerState( bi.lua, state.id ) ));
                }
            }
            else {
                ActivityLogger.instance.LogWarning( "Invalid state id : " + stateId );
            }

            yield break;
        }
    }

    public class RemoveStateCoommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            // An unknown state id does nothing. This handler records no description, and the type
            // id is checked the same way as when adding, to find the right container.
            IBattler battler = bi.PointerToBattler( command.target );
            int stateId = (int)command.args[0];
            UnitState state = UnitStates.GetById( stateId );
            UnitStateType type = state != null ? UnitStateTypes.GetById( state.unit_state_type_id ) : null;

            if (state != null) {
                ActivityLogger.instance.Log( false, null, "ステート削除コマンド実行 > " + state.UnitStateScript.script );

                if (type.id == 2) {
                    yield return (battler.property.continuousStateContainer.RemoveByStateId( state.id ));
                }
                else {
                    yield return (battler.property.instantStateContainer.RemoveByStateId( state.id ));
                }
            }

            yield break;
		}
	}

    public class AddStateLifeTimeCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            IBattler target = bi.PointerToBattler( command.target );
            // The sign of args[0] selects good (positive) or bad (negative) continuous states, and
            // 0 selects none. For example, args (-1, 2) calls DecrementLifeTime(target, 2) on
            // every bad state.
            int goodOrBad = (int)command.args[0];
            int time = (int)command.args[1];

            for (int i = 0; i < target.property.continuousStateContainer.states.Count; i++) {
                var state = target.property.continuousStateContainer.states[i];
                if (goodOrBad > 0 && state.state.isGood) {
                    yield return state.state.DecrementLifeTime( target, time );
                }
                if (goodOrBad < 0 && state.state.isBad) {
                    yield return state.state.DecrementLifeTime( target, time );
                }
            }

            // The container is refreshed only after every matching state has been decremented.
            yield return (target.property.continuousStateContainer.Reflesh());

            yield break;
		}
    }

    public class ForceDeathCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            IBattler target = bi.PointerToBattler( command.target );
            // HP is captured before ForceDeath so that OnDamage receives the value the target had
            // before it died.
            int beforeHp = target.property.hp;

            target.property.ForceDeath();

            BattleCommand.OnDamage( command, bi, beforeHp, target );

            yield break;
		}
    }

    public class RavishCommand
    {
		public static IEnumerator DoCommand( BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs )
		{
            BattleCommandResponse.ResponseDescription desc = new BattleCommandResponse.ResponseDescription();
            desc.caster = command.caster;
            desc.target = command.target;
            descs.Add( desc );

            IBattler caster = bi.PointerToBattler( command.caster );
            IBattler target = bi.PointerToBattler( command.target );

            // The three checks below can only turn a registration into a failure, never a failure
            // into a success. They test the caster team's first party at 128 battlers, five copied
            // units on the caster's team, and a dead target.
            bool regist = (bool)command.args[0];

            if (regist) {
                // ラヴィッシュ対象を追加した結果最大登録可能数を超えるならラヴィッシュ自体を失敗させる
                if (bi.teams[command.caster.teamIndex].parties[0].battlers.Count >= 128) {
                    UnityEngine.Debug.Log( "すでに128ユニット以上登録されているのでラヴィッシュは失敗" );
                    regist = false;
                }
            }

            if (regist) {
                // コピーユニットが既に上限に達している
                int copyCount = 0;
                // Counts copied battlers on the caster's team. For example, five copied units give
                // copyCount 5, and the ravish fails.
                bi.ForEachBattlers( (battler, t, p, b) => {
                    if (command.caster.teamIndex == t) {
                        if (battler.property.isCopied) {
                            copyCount++;
                        }
                    }
                }, false, false );

                if (copyCount >= 5) {
                    UnityEngine.Debug.Log( "すでに5ユニット以上コピーされたユニットが存在してるのでラヴィッシュは失敗" );
                    regist = false;
                }
            }

            if (target.property.isDead) {
                UnityEngine.Debug.Log( "okasii" );
                regist = false;
            }

            // The skill index set by CreateActiveSkillCommands when the skill's commands were
            // built is read back from the caster here.
            desc.recieveSkillIndex = caster.selectedActiveSkillIndex;

            if (regist) {
                desc.customSkillAnimationName = "ravish_success";
                // The target's HP is stored as the drain value before ForceDeath, so the amount
                // shown is what the target had left.
                desc.drainValue = target.property.hp;
                target.property.ForceDeath();
                BattleCommand.OnDead( command, bi, target );
            }
            else {
                desc.customSkillAnimationName = "ravish_fail";
            }

            yield break;
        }
    }
}
