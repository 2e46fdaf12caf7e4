/*
 * Exposes one battler to Lua scripts. Properties surface its stats, unit master data and grid
 * position, and methods let a script change its states, flags, gambits, variables and
 * presentation. Damage, heal and ravish calls do not apply effects directly: they build a
 * BattleCommand from the caster and target pointers and add it to the owning battle's command
 * container. Adding or removing a state, forcing death and changing state lifetimes instead wrap a
 * coroutine in a pooled task and add it to the player's command task. The battler's own pointer is
 * resolved once at construction, while the command-building methods resolve both pointers again on
 * each call.
 */
using Engine.Common;
using Engine.Utility;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Studio;
using Master;
using Master.Entity;
using NLua;
using UnityEngine;

namespace Game.Battle.Script
{
	public class BattlerLuaInterface
	{
		private IBattler _battler;

		/// <summary>
		/// Resolved once in the constructor; team_index, party_index and battler_index read from
		/// this cached result, whereas the command-building methods call BattlerToPointer afresh
		/// each time.
		/// </summary>
		private BattlerPointer _pointer;

		/// <summary>
		/// Created once in the constructor around the battler's combat parameters and handed out
		/// unchanged by param.
		/// </summary>
		private CombatParametersLuaInterface _param;

		public IBattler owner => _battler;

		public string name => _battler.name;

		public float strength => _battler.property.combatParameters.strengthValue;

		public float physical_defence => _battler.property.combatParameters.physicalDefenceValue;

		public float magic_defence => _battler.property.combatParameters.magicalDefenceValue;

		public int movement => _battler.property.movement;

		public int team_index => _pointer.teamIndex;

		public int party_index => _pointer.partyIndex;

		public int battler_index => _pointer.battlerIndex;

		public int hp
		{
			get
			{
				return _battler.property.hp;
			}
			set
			{
				_battler.property.hp = value;
			}
		}

		public int mp
		{
			get
			{
				return _battler.property.mp;
			}
			set
			{
				_battler.property.mp = value;
			}
		}

		public int max_hp => _battler.property.maxHP;

		/// <summary>
		/// Percentage of remaining HP, rounded up so any non-zero remainder counts as at least 1:
		/// hp 1 of max_hp 300 gives 0.33, which becomes 1, and hp 150 of 300 gives 50.
		/// </summary>
		public int hp_ratio => Mathf.CeilToInt((float)hp / (float)max_hp * 100f);

		public int attacked_count => _battler.property.attackedCount;

		public int unit_id => _battler.unit.id;

		public int unit_type_id => _battler.unit.type_id;

		public int type_1_id => _battler.battleUnit.type1;

		public int type_2_id => _battler.battleUnit.type2;

		public int type_3_id => _battler.battleUnit.type3;

		public int type_4_id => _battler.battleUnit.type4;

		public int variation => _battler.battleUnit.variation;

		public int role_id => _battler.unit.role_id;

		public int sex_type_id => _battler.unit.sex_id;

		public bool is_dead => _battler.property.isDead;

		/// <summary>
		/// Write-only: a script can set the controller's tilt flag but cannot read it back through
		/// this property.
		/// </summary>
		public bool tilt
		{
			set
			{
				_battler.controller.isTilt = value;
			}
		}

		public int arg1 => _battler.battleUnit.arg1;

		public int arg2 => _battler.battleUnit.arg2;

		public int arg3 => _battler.battleUnit.arg3;

		public int arg4 => _battler.battleUnit.arg4;

		public IntVector2 cell_pos => _battler.controller.cellPos;

		/// <summary>
		/// True only when an opponent is assigned and that opponent is not dead.
		/// </summary>
		public bool has_opponent
		{
			get
			{
				if (_battler.opponent != null && !_battler.opponent.property.isDead)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True while the Battler_SleepGambit status is off; wakeup and sleep clear and set that
		/// same status.
		/// </summary>
		public bool is_wakeup => !_battler.property.isStatusOn(BattlerProperty.BattlerStatus.Battler_SleepGambit);

		public string behaviour_name
		{
			get
			{
				return _battler.behaviourName;
			}
			set
			{
				_battler.behaviourName = value;
			}
		}

		/// <summary>
		/// Goes through has_opponent, so this returns null both when there is no opponent and when
		/// the opponent is dead.
		/// </summary>
		public BattlerLuaInterface opponent
		{
			get
			{
				return has_opponent ? _battler.opponent.luaInterface : null;
			}
		}

		public CombatParametersLuaInterface param => _param;

		/// <summary>
		/// The battler's owner is dereferenced here to resolve the pointer, so it must already be
		/// set when the interface is built.
		/// </summary>
		public BattlerLuaInterface(IBattler battler)
		{
			_battler = battler;
			_pointer = _battler.owner.BattlerToPointer(_battler);
			_param = new CombatParametersLuaInterface(battler.property.combatParameters);
		}

		public bool has_state(int stateId)
		{
			// Any state entry with this id counts, whatever its source.
			return _battler.property.continuousStateContainer.GetStateById(stateId) != null;
		}

		public void wakeup()
		{
			_battler.property.SetStatus(BattlerProperty.BattlerStatus.Battler_SleepGambit, false);
		}

		public void sleep()
		{
			_battler.property.SetStatus(BattlerProperty.BattlerStatus.Battler_SleepGambit, true);
		}

		/// <summary>
		/// The int is cast to RangeType unchecked, and the range is built around IntVector2.zero
		/// with offset 0, edgeonly false and the given size. Each call replaces the battler's
		/// previous searchRange.
		/// </summary>
		public void create_searchrange(int rangeType, int size)
		{
			IntVector2 intVector = IntVector2.zero;
			_battler.searchRange = BattleRangeCreator.CreateRange((BattleRangeCreator.RangeType)rangeType, intVector, 0, edgeonly: false, size);
		}

		public int get_critical_damagescale(int skillScale, bool isFront, bool isBack)
		{
			return _battler.property.combatParameters.criticalDamageScale(skillScale, isFront, isBack);
		}

		public void skilldamage(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio)
		{
			// The overload without a receiver passes null, which reaches the command as a null
			// drain receiver.
			skilldamage(target, damageRatio, physicalOrMagical, drainRatio, null);
		}

		/// <summary>
		/// Queues a SkillDamage command instead of applying damage now. The last three command
		/// arguments are the damage function name ("calc_damage" here), its argument (0) and a flag
		/// that is true only in the _mp variants.
		/// </summary>
		public void skilldamage(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, BattlerLuaInterface drainReciever)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damageRatio, physicalOrMagical, drainRatio, (drainReciever != null) ? drainReciever.owner : null, "calc_damage", 0, false));
		}

		public void skilldamage_custom(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, string customFunc, int funcArg)
		{
			skilldamage_custom(target, damageRatio, physicalOrMagical, drainRatio, null, customFunc, funcArg);
		}

		/// <summary>
		/// Same as skilldamage, but the script names the damage function and its argument.
		/// </summary>
		public void skilldamage_custom(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, BattlerLuaInterface drainReciever, string customFunc, int funcArg)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damageRatio, physicalOrMagical, drainRatio, (drainReciever != null) ? drainReciever.owner : null, customFunc, funcArg, false));
		}

		public void skilldamage_mp(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio)
		{
			skilldamage_mp(target, damageRatio, physicalOrMagical, drainRatio, null);
		}

		/// <summary>
		/// Identical to skilldamage except that the final command flag is true.
		/// </summary>
		public void skilldamage_mp(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, BattlerLuaInterface drainReciever)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damageRatio, physicalOrMagical, drainRatio, (drainReciever != null) ? drainReciever.owner : null, "calc_damage", 0, true));
		}

		public void skilldamage_custom_mp(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, string customFunc, int funcArg)
		{
			skilldamage_custom_mp(target, damageRatio, physicalOrMagical, drainRatio, null, customFunc, funcArg);
		}

		public void skilldamage_custom_mp(BattlerLuaInterface target, int damageRatio, int physicalOrMagical, int drainRatio, BattlerLuaInterface drainReciever, string customFunc, int funcArg)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damageRatio, physicalOrMagical, drainRatio, (drainReciever != null) ? drainReciever.owner : null, customFunc, funcArg, true));
		}

		/// <summary>
		/// The final flag is false here and true in skillheal_mp; the heal ratio goes into the
		/// command unchanged.
		/// </summary>
		public void skillheal(BattlerLuaInterface target, int healRatio)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillHeal, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), healRatio, false));
		}

		public void skillheal_mp(BattlerLuaInterface target, int healRatio)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.SkillHeal, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), healRatio, true));
		}

		/// <summary>
		/// Fixed amounts rather than ratios: damage, heal, damage_mp and heal_mp differ only in
		/// their command type (FixedDamage, Heal, MPFixedDamage, MPHeal).
		/// </summary>
		public void damage(BattlerLuaInterface target, int damage)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.FixedDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damage));
		}

		public void heal(BattlerLuaInterface target, int heal)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.Heal, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), heal));
		}

		public void damage_mp(BattlerLuaInterface target, int damage)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.MPFixedDamage, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), damage));
		}

		public void heal_mp(BattlerLuaInterface target, int heal)
		{
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.MPHeal, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), heal));
		}

		/// <summary>
		/// An unknown id is only logged. If the target's combat parameters report resistance,
		/// nothing happens. Otherwise the AddState command's DoCommand coroutine becomes a task on
		/// the player's command task, not an entry in the command container.
		/// </summary>
		public void add_state(BattlerLuaInterface target, int stateId)
		{
			if (!UnitStates.Dictionary.ContainsKey(stateId))
			{
				Debug.LogError("state id = " + stateId + "は存在しなかった");
			}
			else
			{
				if (target._battler.property.combatParameters.CheckStateTypeRegistance(stateId))
				{
					return;
				}
				owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(new BattleCommand(BattleCommandType.AddState, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), stateId).DoCommand(_battler.owner)));
			}
		}

		public void remove_state(BattlerLuaInterface target, int stateId)
		{
			// Unlike add_state, the id is neither checked against UnitStates nor tested for
			// resistance.
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(new BattleCommand(BattleCommandType.RemoveState, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), stateId).DoCommand(_battler.owner)));
		}

		/// <summary>
		/// Each Remove coroutine is yielded, so removals run one after another, and the container
		/// gets a single Reflesh after the last one.
		/// </summary>
		private System.Collections.IEnumerator _remove_state_all()
		{
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				yield return owner.property.continuousStateContainer.Remove(state.pointer, state.stateId, false);
			}
			yield return owner.property.continuousStateContainer.Reflesh();
		}

		/// <summary>
		/// Acts on this battler's own states; there is no target parameter.
		/// </summary>
		public void remove_state_all()
		{
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(_remove_state_all()));
		}

		/// <summary>
		/// Zero or positive goodOrBad selects states flagged isGood, and negative selects isBad, so
		/// a state flagged as neither is never removed by this.
		/// </summary>
		private System.Collections.IEnumerator _remove_state_by_goodness(int goodOrBad)
		{
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				if (goodOrBad >= 0 && state.state.isGood)
				{
					yield return owner.property.continuousStateContainer.Remove(state.pointer, state.stateId, false);
				}
				else if (goodOrBad < 0 && state.state.isBad)
				{
					yield return owner.property.continuousStateContainer.Remove(state.pointer, state.stateId, false);
				}
			}
			yield return owner.property.continuousStateContainer.Reflesh();
		}

		public void remove_state_by_goodness(int goodOrBad)
		{
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(_remove_state_by_goodness(goodOrBad)));
		}

		public void add_state_lifetime(BattlerLuaInterface target, int goodOrBad, int time)
		{
			// The goodOrBad and time values go to the AddStateLifeTime command unchanged, and the
			// command runs as a task.
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(new BattleCommand(BattleCommandType.AddStateLifeTime, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), goodOrBad, time).DoCommand(_battler.owner)));
		}

		/// <summary>
		/// Uses the same selection as _remove_state_by_goodness: with three good states and one bad
		/// one, 0 returns 3 and -1 returns 1.
		/// </summary>
		public int get_state_count_goodness(int goodOrBad)
		{
			int num = 0;
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				if (goodOrBad >= 0 && state.state.isGood)
				{
					num++;
				}
				else if (goodOrBad < 0 && state.state.isBad)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Fills the Lua table from index 1 upward with the matching states' Lua interfaces.
		/// Entries already present beyond the last written index are left in place.
		/// </summary>
		public void get_states_goodness(LuaTable table, int goodOrBad)
		{
			int num = 1;
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				if (goodOrBad >= 0 && state.state.isGood)
				{
					table[num++] = state.state.luaInterface;
				}
				else if (goodOrBad < 0 && state.state.isBad)
				{
					table[num++] = state.state.luaInterface;
				}
			}
		}

		/// <summary>
		/// Each matching entry is counted, so a state id held more than once yields more than 1.
		/// </summary>
		public int get_state_count_id(int state_id)
		{
			int num = 0;
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				if (state.state.id == state_id)
				{
					num++;
				}
			}
			return num;
		}

		public int get_state_count_type(int state_type)
		{
			int num = 0;
			foreach (BattlerStateContainer.State state in owner.property.continuousStateContainer.states)
			{
				if (state.state.type == state_type)
				{
					num++;
				}
			}
			return num;
		}

		public void force_death(BattlerLuaInterface target)
		{
			// Runs the ForceDeath command's coroutine as a task instead of queueing it in the
			// command container.
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(new BattleCommand(BattleCommandType.ForceDeath, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler)).DoCommand(_battler.owner)));
		}

		public void ravish(BattlerLuaInterface target, bool isSuccess)
		{
			// Queued in the command container like the damage commands, with the script-supplied
			// success flag.
			_battler.owner.commandContainer.AddCommand(new BattleCommand(BattleCommandType.Ravish, _battler.owner.BattlerToPointer(_battler), _battler.owner.BattlerToPointer(target._battler), isSuccess));
		}

		public void add_gambit(string script, int point)
		{
			// The overload without an argument passes 0 as the gambit argument.
			_battler.AddGambit(script, point, 0);
		}

		public void add_gambit(string script, int point, int arg)
		{
			_battler.AddGambit(script, point, arg);
		}

		public void clear_gambit()
		{
			_battler.ClearGambit();
		}

		public void switch_gambit(int index)
		{
			_battler.SwitchGambit(index);
		}

		public bool get_flag(int flag)
		{
			return _battler.property.HasExtendFlag(flag);
		}

		public void set_flag(int flag)
		{
			_battler.property.AddExtendFlag(flag);
		}

		public void remove_flag(int flag)
		{
			_battler.property.RemoveExtendFlag(flag);
		}

		public void get_dir_of_target(BattlerLuaInterface target, LuaTable table)
		{
			// Both out values are returned through the Lua table: the direction at index 1 and
			// forceTilt at index 2.
			owner.GetDirectionOfBattler(target.owner, out var dir, out var forceTilt);
			table[1] = dir;
			table[2] = forceTilt;
		}

		/// <summary>
		/// Zero-based index into activeSkills.
		/// </summary>
		public ActiveSkillLuaInterface active_skill(int index)
		{
			return _battler.activeSkills[index].luaInterface;
		}

		/// <summary>
		/// Zero-based slot index; returns the first auto skill in that slot's list.
		/// </summary>
		public AutoSkillLuaInterface auto_skill(int index)
		{
			return _battler.autoSkills[index][0].luaInterface;
		}

		/// <summary>
		/// Zero-based slot index; returns the first auto skill in that slot's list.
		/// </summary>
		public void set_ban_autoskill(int slot, int ban)
		{
			if (ban == 0)
			{
				Debug.Log("オートスキル封印解除:" + slot);
			}
			else
			{
				Debug.Log("オートスキル封印:" + slot);
			}
			// Slot 0 applies the ban to every slot. Other values are one-based: slot 2 touches
			// autoSkills[1], unlike the zero-based index of auto_skill. Any ban above 0 bans, and
			// 0 or negative lifts the ban. Null entries are skipped in both branches.
			if (slot == 0)
			{
				foreach (System.Collections.Generic.List<BattleAutoSkill> autoSkill in _battler.autoSkills)
				{
					for (int i = 0; i < autoSkill.Count; i++)
					{
						if (autoSkill[i] != null)
						{
							autoSkill[i].isBan = ban > 0;
						}
					}
				}
				return;
			}
			System.Collections.Generic.List<BattleAutoSkill> list = _battler.autoSkills[slot - 1];
			for (int j = 0; j < list.Count; j++)
			{
				BattleAutoSkill battleAutoSkill = list[j];
				if (battleAutoSkill != null)
				{
					battleAutoSkill.isBan = ban > 0;
				}
			}
		}

		public void set_parent(BattlerLuaInterface battler, string nodeName)
		{
			owner.SetParent(battler.owner, nodeName);
		}

		/// <summary>
		/// Sets hp to 0 directly, without issuing a death command. It then hides the actor and HP
		/// bar and calls UpdateCellPos for the current cell with null as the second argument.
		/// </summary>
		public void deactivate()
		{
			owner.property.hp = 0;
			owner.controller.SetVisible(false);
			owner.hpBarVisible = false;
			owner.controller.UpdateCellPos(owner.controller.cellPos, null);
		}

		/// <summary>
		/// Adds the state to this battler through its container with a null source pointer. The
		/// unknown-id check and resistance check of the two-argument add_state are skipped.
		/// </summary>
		public void add_state(int stateId)
		{
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(_battler.property.continuousStateContainer.Add(BattlerPointer.GetNull(), new BattlerState(owner.owner.lua, stateId))));
		}

		public void remove_state(int stateId)
		{
			// Passes true to Remove, where the bulk removal coroutines pass false.
			owner.owner.player.commandTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(_battler.property.continuousStateContainer.Remove(BattlerPointer.GetNull(), stateId, true)));
		}

		public bool has_reserved_active_skill => _battler.hasReservedActiveSkill;

		public void set_viewoffset(float x, float y, float z)
		{
			_battler.controller.actorPositionOffset = new Vector3(x, y, z);
			// ResetTransform is called so the new offset shows at once rather than on the next
			// transform update.
			_battler.controller.ResetTransform();
		}

		public void set_hud_displayoffset(float x, float y, float z)
		{
			_battler.hpBar.displlayOffset = new Vector3(x, y, z);
		}

		public void set_effect_displayoffset(float x, float y, float z)
		{
			_battler.effectOffset = new Vector3(x, y, z);
		}

		public void show_node(string nodeName, bool show)
		{
			_battler.controller.actor.ShowNode(nodeName, show);
		}

		public void set_idlemotion(int motion)
		{
			_battler.controller.idleMotionId = (ActorMotion)motion;
			// The idle motion is applied at once, whereas set_damagemotion only stores the id for
			// later use.
			_battler.controller.SetIdleMotion();
		}

		public void set_damagemotion(int motion)
		{
			_battler.controller.damageMotionId = (ActorMotion)motion;
		}

		/// <summary>
		/// These wrappers pass straight through to the battler's variable store and return whatever
		/// it returns. Integer and float values go through separate accessor functions.
		/// </summary>
		public int set_var(string key, int val)
		{
			return _battler.property.var.set_var_int(key, val);
		}

		public int get_var(string key)
		{
			return _battler.property.var.get_var_int(key);
		}

		public int add_var(string key, int val)
		{
			return _battler.property.var.add_var_int(key, val);
		}

		public double set_var_f(string key, double val)
		{
			return _battler.property.var.set_var_float(key, val);
		}

		public double get_var_f(string key)
		{
			return _battler.property.var.get_var_float(key);
		}

		/// <summary>
		/// The increment is an int, even though the stored value and result are floating point.
		/// </summary>
		public double add_var_f(string key, int val)
		{
			return _battler.property.var.add_var_float(key, val);
		}

		public bool has_var(string key)
		{
			return _battler.property.var.has_var(key);
		}

		public void cancel_active_skill()
		{
			_battler.CancelReservedActiveSkill(_battler.owner);
		}

		public void set_hpbar_scale(double scale)
		{
			// The Lua number arrives as a double and is narrowed to float.
			_battler.hpBarScale = (float)scale;
		}

		public void set_hpbar_name(string name)
		{
			_battler.hpBar.name = name;
		}

		public void set_show_timeline(bool show)
		{
			// Stored on the battler as canShowFooterAndTimeline.
			_battler.canShowFooterAndTimeline = show;
		}
	}
}
