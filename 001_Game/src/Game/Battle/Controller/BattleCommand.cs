/*
 * Queues battle commands and runs them as coroutines that change battler HP and MP and record the
 * outcome of each in ResponseDescription entries. BattleCommandContainer.Execute runs its commands
 * in order, and each DoCommand switches on the command type to a static handler. Most handlers
 * append a description, change the battler properties, and may call OnDamage and OnDead, which
 * raise challenge events on the BattleInstance. One descriptions list is shared by every command
 * in a single Execute run. The container empties itself after a complete run.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Engine;
using Engine.Common;

using Random = UnityEngine.Random;

using Game.Battle.Skill;
using Game.Battle.Battler;
using Game.Battle.Utility;

namespace Game.Battle.Controller
{
	/// <summary>
	/// 戦闘コマンド格納クラス
	/// </summary>
	public class BattleCommandContainer
	{
		public List<BattleCommand> commands = new List<BattleCommand>();

		public BattleCommandContainer()
		{
		}

		public void AddCommand(BattleCommand command)
		{
			commands.Add(command);
		}

		public void ClearCommands()
		{
			commands.Clear();
		}

		public void Append(BattleCommandContainer container)
		{
			// Adds the other container's command references; the other container keeps its own
			// list.
			commands.AddRange(container.commands);
		}

		/// <summary>
		/// Each command finishes before the next starts. If descs is null, results go into a local
		/// list the caller never sees.
		/// </summary>
		public IEnumerator Execute(BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			if(descs == null)
			{
				descs = new List<BattleCommandResponse.ResponseDescription>();
			}

			foreach(var c in commands)
            {
				yield return c.DoCommand(bi, descs);
            }

			// Reached only after every command has run, so a coroutine stopped partway leaves the
			// commands queued.
			ClearCommands();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Each command prints its type name, concatenated with no separator.
			foreach(var command in commands)
				sb.Append(command);
			return sb.ToString();
		}
	}

	/// <summary>
	/// 戦闘コマンドクラス
	/// </summary>
	public class BattleCommand
	{
		public BattleCommandType type;
		public BattlerPointer    caster;
		public BattlerPointer    target;
		/// <summary>
		/// Positional arguments whose layout depends on type. For example, SkillDamage reads seven
		/// entries by index.
		/// </summary>
		public object[]          args;

		public BattleCommand()
		{
		}

		public BattleCommand(BattleCommandType type,
			BattlerPointer caster, BattlerPointer target, params object[] args)
		{
			this.type   = type;
			this.caster = caster;
			this.target = target;
			this.args   = args;
		}

		/// <summary>
		/// Types with no case here do nothing and add no description.
		/// </summary>
		public virtual IEnumerator DoCommand(BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs = null)
		{
			descs = descs ?? new List<BattleCommandResponse.ResponseDescription>();
			switch (type)
			{
				case BattleCommandType.DoNothing:
					yield return DoNothingCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.UseMP:
					yield return UseMPCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.SkillDamage:
					// Only SkillDamage and SkillHeal check their argument count. A wrong count is
					// logged and the handler still runs.
					if (args.Length != 7)
					{
						Debug.LogError("invalid format command : " + this.type);
					}
					yield return SkillDamageCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.SkillHeal:
					if (args.Length != 2)
					{
						Debug.LogError("invalid format command : " + this.type);
					}
					yield return SkillHealCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.FixedDamage:
					yield return FixedDamageCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.Heal:
					yield return HealCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.AddState:
					yield return AddStateCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.AddStateLifeTime:
					yield return AddStateLifeTimeCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.RemoveState:
					yield return RemoveStateCoommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.ForceDeath:
					yield return ForceDeathCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.Ravish:
					yield return RavishCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.MPFixedDamage:
					yield return MPFixedDamageCommand.DoCommand(this, bi, descs);
					break;

				case BattleCommandType.MPHeal:
					yield return MPHealCommand.DoCommand(this, bi, descs);
					break;
			}
		}

		public override string ToString()
		{
			return this.GetType().ToString();
		}

		/// <summary>
		/// ダメージ時処理
		/// </summary>
		public static void OnDamage(BattleCommand command, BattleInstance bi, int damageValue, IBattler target)
		{
			if(target.isRelatedToDamageChallenge)
			{
				if(bi.player.isMyTeam(command.caster) && damageValue >= target.property.maxHP * BattleRuler.overkillScale)
				{
					bi.onOverkilled();
				}

				// Damage to my team counts as received and any other damage counts as dealt.
				// OnDead then runs whether or not the challenge flag is set.
				if(bi.player.isMyTeam(command.target))
				{
					bi.onRecieveDamage(damageValue);
				}
				else
				{
					bi.onAttack(damageValue);
				}
			}
			OnDead(command, bi, target);
		}

		/// <summary>
		/// 撃破時処理
		/// </summary>
		public static void OnDead(BattleCommand command, BattleInstance bi, IBattler target)
		{
			if(target.isRelatedToUnitRetireChallenge && target.property.isDead)
			{
				bi.onUnitRetire(target);
			}

			if (target.type == BattlerType.TREASURE_BATTLER && target.property.isDead)
			{
				bi.onGetTreasure(target.dropItemType);
			}
		}

		/// <summary>
		/// Counts only states applied by my team to a battler outside it.
		/// </summary>
		public static void OnAddContinuousState(BattleCommand command, BattleInstance bi, global::Master.Entity.UnitStateScript script)
		{
			if(bi.player.isMyTeam(command.caster) && !bi.player.isMyTeam(command.target))
			{
				bi.onSucceedContinuousState(script.id);
			}
		}
	}

	public class UseMPCommand
	{
		/// <summary>
		/// Subtracts the MP cost of the caster's selected skill, scaled by its use ratio, and adds
		/// no description.
		/// </summary>
		public static IEnumerator DoCommand(BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			IBattler caster = bi.PointerToBattler(command.caster);
			int index = caster.selectedActiveSkillIndex;
			var skill = caster.activeSkills[index];
			caster.property.mp -= skill.GetMPCost(caster.property.combatParameters.magicPointUseRatio);
            yield break;
        }
	}

	public class DoNothingCommand
	{
		/// <summary>
		/// Records a result with showNumber off so it can be shown without a value.
		/// </summary>
		public static IEnumerator DoCommand(BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			var desc = new BattleCommandResponse.ResponseDescription();
			desc.showNumber = false;
			desc.caster = command.caster;
			desc.target = command.target;
			descs.Add(desc);
            yield break;
		}
	}

	// ===========================================================================
	// ダメージ系
	// ===========================================================================

	public class SkillDamageCommand
	{
		/// <summary>
		/// args: [0] goes to Lua, [1] is 0 for physical and otherwise magical, [2] is the drain
		/// percent, [3] is the drain receiver (null means the caster), [4] is the Lua function key,
		/// [5] is the bind skill bonus and [6] selects MP damage. The steps are avoid, miss,
		/// critical and block rolls, then the Lua damage, clamp, block, affinity scale, apply,
		/// drain and counter.
		/// </summary>
		public static IEnumerator DoCommand(BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			var desc = new BattleCommandResponse.ResponseDescription();
			desc.caster = command.caster;
			desc.target = command.target;
			descs.Add(desc);

			IBattler caster = bi.PointerToBattler(command.caster);
			IBattler target = bi.PointerToBattler(command.target);
			int index = caster.selectedActiveSkillIndex;
			int type   = (int)command.args[1];
			// Percent to ratio: 30 becomes 0.3.
			float drainRatio = ((int)command.args[2]) * 0.01f;
			IBattler drainReciever = (IBattler)command.args[3];
			if (drainReciever == null)
				drainReciever = caster;
			string calcScriptKey = (string)command.args[4];
			int bindSkillBonus = (int)command.args[5];
			bool mpDamage = (bool)command.args[6];
			var skill  = caster.activeSkills[index];

			int defencePower = type == 0 ? (int)target.property.combatParameters.physicalDefenceValue : (int)target.property.combatParameters.magicalDefenceValue;

			bool playerDirection, targetDirection;
			caster.GetDirectionOfBattler(target, out playerDirection, out targetDirection);

			// 命中、回避、クリティカル
			desc.avoid = false;
			// Random.Range(0, 100) on ints yields 0 to 99, so avoidRate 100 always avoids and 0
			// never does.
			if(target.property.combatParameters.flags[(int)CombatParameters.OptionFlag.CanAvoidActiveMagic])
			{
				// 回避率
				if(skill.master.can_avoid && target.property.combatParameters.avoidRate > Random.Range(0, 100))
				{
					desc.avoid = true;
				}
			}

			desc.miss = false;
			if(!desc.avoid)
			{
				// 値が0なら(1～100)で常にミスになる
				if(caster.property.combatParameters.values[15] < Random.Range(1, 100))
				{
					desc.miss = true;
				}
			}

			desc.critical = false;
			if(skill.master.can_critical &&
				caster.property.combatParameters.criticalRate(skill.master.critical_rate, playerDirection, targetDirection) > Random.Range(0, 100))
			{
				desc.critical = true;
			}

			// A critical paired with an avoid clears both flags, so the hit lands normally. Paired
			// with a miss, only the critical is cleared and the miss stands.
			if(desc.critical)
			{
				if(desc.avoid || desc.miss)
				{
					desc.critical = false;
					desc.avoid = false;
				}
			}

			// 防御
			desc.block = false;
			// Block is rolled only when targetDirection is false. The rate gets a 0.75 factor when
			// playerDirection is also false.
			if(!targetDirection && skill.master.can_block)
			{
				float resist = !playerDirection ? 0.75f : 1;
				desc.block = target.property.combatParameters.blockRate(resist) > Random.Range(0, 100);
			}

			// Clears every random outcome flag so the hit lands, is neither blocked nor critical,
			// and cannot be avoided.
			if(bi.stabilizeDamageValue)
			{
				desc.block = false;
				desc.critical = false;
				desc.avoid = false;
				desc.miss = false;
			}

			if(!desc.avoid && !desc.miss)
			{
				// ダメージ算出時のLuaに渡す引数について　Master.fixme.lua参照
				double r = System.Convert.ToDouble(bi.lua.Call(calcScriptKey,
					caster.luaInterface,
					target.luaInterface,
					playerDirection,
					targetDirection,
					desc.critical,
					defencePower,
					(int)command.args[0],
					target.property.combatParameters.values[23],
					bindSkillBonus)[0]);

				// values[28] is the upper bound. For example, 400 stays 400, a block halves it to
				// 200, and a scale of 1.5 makes it 300.
				r = Mathf.Clamp((float)r, 0.0f, target.property.combatParameters.values[28]);

				if(desc.block)
				{
					r *= 0.5;
				}

				// 相性補正値
				var scale = BattleUnitRelations.GetDamageScaleByTypes(caster, target);
				// The scale is only logged here; it takes effect on r below.
				if (scale > 1.0f)
				{
					Debug.Log(caster.name + "と" + target.name + "の相性により、ダメージが" + (int)r + "=>" + (int)((double)r * scale));
					desc.isWeak = false;
				}
				else
				{
					Debug.Log(caster.name + "と" + target.name + "は相性補正なし");
					desc.isWeak = false;
				}
				r *= scale;

				// Truncated toward zero, so 299.9 becomes 299.
				int resultValue = (int)r;

				// HP/MPと吸収
				desc.valueForMP = mpDamage;
				if(mpDamage)
				{
					target.property.mp -= resultValue;
				}
				else
				{
					target.property.hp -= resultValue;
				}
				desc.resultValue += resultValue;

				if(drainRatio > 0)
				{
					// Drain uses the scaled r and always goes to HP, even for MP damage. For
					// example, r 300 with ratio 0.3 adds 90.
					desc.drainValue = (int)(r * drainRatio);
					desc.drainReciever = bi.BattlerToPointer(drainReciever);
					drainReciever.property.hp += desc.drainValue;
				}

				// MPボーナス
				caster.property.CheckMPBonus(BattlerProperty.MPBonusTiming.Attack);
				target.property.CheckMPBonus(BattlerProperty.MPBonusTiming.Damage);
			}

			// 反撃
			desc.counter = false;
			// Counter is rolled even after an avoid or miss. The target's skill 0 must be usable
			// and its range from the target's cell must cover the caster.
			if(target.property.combatParameters.CanUseActiveSkill(0) &&
				!target.property.combatParameters.flags[(int)CombatParameters.OptionFlag.IsRetreat] &&
				skill.master.can_counter)
			{
				BattlerProperty.Direction directionForPlayer = BattleCharacterController.Vector2Direction(
					caster.controller.cellPos - target.controller.cellPos, BattleCharacterController.angleOffset);

				if(target.activeSkills[0].range.CheckInRange(
					target.controller.cellPos, caster.controller.cellPos.x, caster.controller.cellPos.y,
					caster.controller.ownArea, directionForPlayer))
				{
					var cp = target.property.combatParameters;
					int dirIndex;
					     // Counter rate index: 2 when targetDirection is true, else 0 when
					     // playerDirection is true, else 1.
					     if(targetDirection) dirIndex = 2;
					else if(playerDirection) dirIndex = 0;
					else                     dirIndex = 1;
					if(cp.GetCounterRate(dirIndex) > Random.Range(0, 100))
					{
						desc.counter = true;
					}
				}
			}

			if(bi.stabilizeDamageValue)
			{
				desc.counter = false;
			}

			desc.recieveSkillIndex = index;
			Singleton<ActivityLogger>.instance.Log(false, null, 
				"skill_damageを実行",
				"回避 > "             + desc.avoid,
				"MISS > "             + desc.miss,
				"反撃 > "             + desc.counter,
				"ブロック > "         + desc.block,
				"クリティカル > "     + desc.critical,
				"ダメージ > "         + desc.resultValue);

			caster.opponent = target;
			// A caster with a parent leaves the target with no opponent.
			target.opponent = caster.hasParent ? null : caster;
			target.property.attackedCount += 1;
			desc.isPhysical = type == 0;
			// resultValue is 0 after an avoid or miss, yet the damage and death hooks still run.
			BattleCommand.OnDamage(command, bi, desc.resultValue, target);
			yield break;
		}
	}

	public class SkillHealCommand
	{
		/// <summary>
		/// args[0] is the percent and args[1] selects MP. The caster's healValue is floored at 0
		/// and scaled: 250 at 40 gives 100.
		/// </summary>
		public static IEnumerator DoCommand(BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			var desc = new BattleCommandResponse.ResponseDescription();
			desc.caster = command.caster;
			desc.target = command.target;
			descs.Add(desc);

			IBattler caster = bi.PointerToBattler(command.caster);
			IBattler target = bi.PointerToBattler(command.target);
			int index = caster.selectedActiveSkillIndex;
			float rate = ((int)command.args[0]) * 0.01f;
			bool mpHeal = (bool)command.args[1];

			// HP/MP
			desc.isHeal   = true;
			desc.miss     = false;
			desc.avoid    = false;
			desc.critical = false;
			desc.block    = false;
			desc.valueForMP = mpHeal;
			desc.recieveSkillIndex = index;
			int healValue = (int)caster.property.combatParameters.healValue;
			if(healValue < 0) { healValue = 0; }
			healValue = (int)(healValue * rate);
			if(mpHeal)
			{
				target.property.mp += healValue;
			}
			else
			{
				target.property.hp += healValue;
			}
			desc.resultValue += healValue;
			Singleton<ActivityLogger>.instance.Log(false, null, "回復 > " + desc.resultValue);

			// MPボーナス
			caster.property.CheckMPBonus(BattlerProperty.MPBonusTiming.Heal);
			yield break;
		}
	}

	public class FixedDamageCommand
	{
		/// <summary>
		/// Subtracts args[0] from HP directly, with no rolls, clamp or scale, then runs the damage
		/// hooks.
		/// </summary>
		public static IEnumerator DoCommand(BattleCommand command, BattleInstance bi, List<BattleCommandResponse.ResponseDescription> descs)
		{
			var desc = new BattleCommandResponse.ResponseDescription();
			desc.caster = command.caster;
			desc.target = command.target;
			descs.Add(desc);

			IBattler target = bi.PointerToBattler(command.target);
			int value = (int)command.args[0];
			target.property.hp -= value;
			desc.resultValue += value;
			Singleton<ActivityLogger>.instance.Log(false, null, "固定ダメージ > " + desc.resultValue);

			BattleCommand.OnDamage(command, bi, desc.resultValue, target);
			yield break;
		}
	}
}
