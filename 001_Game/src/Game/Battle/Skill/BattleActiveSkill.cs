/*
 * Runtime form of one active skill held by a battler. The constructor resolves its area range,
 * scripts, target, animation and conditions from master data, and creates one Lua handle per
 * script. UsableState checks ban, targets and MP cost in that order, and the Lua-backed properties
 * query the first script's handle. VFX loading runs as a CoroutineTask that LoadVFX, OnUpdate and
 * each read of isLoading advance. The effect handlers it creates are ticked in OnUpdate and
 * released in Destroy.
 */
using System;
using System.Collections;
using Engine.Platforms.Unity;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Script;
using Game.Battle.Utility;
using Game.Studio;
using Game.Studio.Effect;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Battle.Skill
{
	public class BattleActiveSkill
	{
		public enum ActiveSkillState
		{
			CAN_USE,
			BAN_SKILL,
			NO_TARGET,
			NOTENOUGH_MP
		}

		private IBattler _owner;

		private BattleLuaCore _lua;

		private UnitActiveSkill _master;

		private IRangeSource _range;

		private UnitSkillScript[] _scripts;

		private UnitSkillTarget _target;

		private UnitSkillAnimation _animation;

		private BattleLuaCore.LuaHandle[] _luaHandles;

		private BattleSkillCondition[] _conditions;

		private ActiveSkillLuaInterface _luaInterface;

		public EffectUnitHandler effectUnitVfx;

		public UnitSkillVfx vfx;

		public EffectUnitHandler effectUnitRecieverVfx;

		public UnitSkillVfx recieverVfx;

		private CoroutineTask loadTask;

		/// <summary>
		/// With a null master the constructor leaves _range, _scripts, _target, _luaHandles and
		/// _conditions unset, so callers check this before using them.
		/// </summary>
		public bool isNull => master == null;

		public UnitActiveSkill master => _master;

		public BattleLuaCore.LuaHandle[] luaHandles => _luaHandles;

		public BattleSkillCondition[] conditions => _conditions;

		public UnitSkillScript[] scripts => _scripts;

		public UnitSkillTarget target => _target;

		public UnitSkillTargets.Target targetType => (UnitSkillTargets.Target)_target.id;

		public UnitSkillAreaCondition areaCondition => _master.area_condition;

		public UnitSkillAnimation animation => _animation;

		public IRangeSource range => _range;

		/// <summary>
		/// Reading this advances the load task one step before reporting, so polling it also drives
		/// loading forward.
		/// </summary>
		public bool isLoading
		{
			get
			{
				UpdateLoadTask();
				return loadTask != null;
			}
		}

		public int GetMPCost(float ratio)
		{
			return GetMPCost(_master, ratio);
		}

		/// <summary>
		/// A null master costs 0. The product is truncated: mp_cost 15 with ratio 0.5 gives 7.5,
		/// then 7.
		/// </summary>
		public static int GetMPCost(UnitActiveSkill m, float ratio)
		{
			if (m == null)
			{
				return 0;
			}
			return (int)((float)m.mp_cost * ratio);
		}

		public BattleActiveSkill(BattleLuaCore lua, IBattler owner, UnitActiveSkill master)
		{
			_lua = lua;
			_luaInterface = new ActiveSkillLuaInterface(this);
			_owner = owner;
			_master = master;
			if (_master != null)
			{
				UnitSkillArea area = UnitActiveSkillsMasterProxy.GetArea(_master);
				// The unit size is passed minus one, so a one-cell unit passes 0.
				_range = BattleRangeCreator.CreateRange((BattleRangeCreator.RangeType)area.id, IntVector2.zero, _owner.unitSize - 1, _master.area_edgeonly, _master.area_volume);
				_scripts = UnitActiveSkillsMasterProxy.GetScripts(_master);
				_target = UnitActiveSkillsMasterProxy.GetTarget(_master);
				_animation = UnitActiveSkillsMasterProxy.GetAnimation(_master);
				// Null script entries get LuaHandle.Null, so handle indexes stay aligned with
				// _scripts.
				_luaHandles = new BattleLuaCore.LuaHandle[_scripts.Length];
				for (int i = 0; i < _scripts.Length; i++)
				{
					if (_scripts[i] == null)
					{
						_luaHandles[i] = BattleLuaCore.LuaHandle.Null;
					}
					else
					{
						_luaHandles[i] = new BattleLuaCore.LuaHandle("skill_command", _scripts[i].script);
					}
				}
				UnitSkillCondition[] conditions = UnitActiveSkillsMasterProxy.GetConditions(_master);
				int[] conditionArgs = UnitActiveSkillsMasterProxy.GetConditionArgs(_master);
				_conditions = new BattleSkillCondition[conditions.Length];
				// Condition args are read in parallel with the conditions, so the args array must
				// be at least as long.
				for (int j = 0; j < conditions.Length; j++)
				{
					_conditions[j] = new BattleSkillCondition(_lua, conditions[j], conditionArgs[j]);
				}
			}
		}

		public ActiveSkillState UsableState(int skillIndex)
		{
			// The first failing check wins: a banned skill reports BAN_SKILL even with no targets
			// or too little MP. The scaled cost may equal current MP and still pass.
			if (!_owner.property.combatParameters.CanUseActiveSkill(skillIndex))
			{
				return ActiveSkillState.BAN_SKILL;
			}
			if (_owner.owner.GetActiveSkillTargets(_owner, this).Count == 0)
			{
				return ActiveSkillState.NO_TARGET;
			}
			if (GetMPCost(_owner.property.combatParameters.magicPointUseRatio) > _owner.property.mp)
			{
				return ActiveSkillState.NOTENOUGH_MP;
			}
			return ActiveSkillState.CAN_USE;
		}

		public ActorMotion motion
		{
			get
			{
				// A missing motion and WALK both fall back to ATTACK.
				if (_master.Motion == null)
				{
					return ActorMotion.ATTACK;
				}
				ActorMotion actorMotion = Actor.UnitMotion2ActorMotion(_master.Motion);
				if (actorMotion == ActorMotion.WALK)
				{
					return ActorMotion.ATTACK;
				}
				return actorMotion;
			}
		}

		public ActiveSkillLuaInterface luaInterface => _luaInterface;

		public bool allowPenetration
		{
			get
			{
				// Only the first script's handle is consulted; a null result from the call means
				// false.
				if (_luaHandles.Length <= 0)
				{
					return false;
				}
				object[] array = _lua.Call(_luaHandles[0], "allow_penetration");
				if (array == null)
				{
					return false;
				}
				return (bool)array[0];
			}
		}

		public int randomTargetCount
		{
			get
			{
				// A missing first script or a null call result yields 0. The call passes the first
				// script's four args.
				if (_luaHandles.Length <= 0 || _scripts[0] == null)
				{
					return 0;
				}
				object[] obj = _lua.Call(_luaHandles[0], "random_target_count", _scripts[0].arg_1, _scripts[0].arg_2, _scripts[0].arg_3, _scripts[0].arg_4);
				if (obj == null)
				{
					return 0;
				}
				// Lua numbers arrive as double or, for integers, as long; both are converted to double
				// before casting to int.
				return (int)System.Convert.ToDouble(obj[0]);
			}
		}

		public void OnActionStart()
		{
		}

		public void OnActionEnd()
		{
		}

		public void OnChangeUnit()
		{
		}

		private void UpdateLoadTask()
		{
			// Runs one step of the task and drops it as soon as its status is no longer Execute.
			if (loadTask != null)
			{
				loadTask.Execute();
				if (loadTask.status != Engine.Common.TaskStatus.Execute)
				{
					loadTask = null;
				}
			}
		}

		public void OnUpdate(Camera camera)
		{
			if (effectUnitVfx != null)
			{
				effectUnitVfx.Execute(camera);
			}
			if (effectUnitRecieverVfx != null)
			{
				effectUnitRecieverVfx.Execute(camera);
			}
			UpdateLoadTask();
		}

		/// <summary>
		/// Each handler that exists has its effect destroyed first and its resources released
		/// after.
		/// </summary>
		public void Destroy()
		{
			if (effectUnitVfx != null)
			{
				effectUnitVfx.DestroyEffect();
				effectUnitVfx.ReleaseResources();
			}
			if (effectUnitRecieverVfx != null)
			{
				effectUnitRecieverVfx.DestroyEffect();
				effectUnitRecieverVfx.ReleaseResources();
			}
		}

		public void LoadVFX(BattleInstance bi, int i)
		{
			// Replaces any load already in progress, and runs the first step immediately.
			loadTask = new CoroutineTask(_LoadVFX(bi, i));
			UpdateLoadTask();
		}

		private IEnumerator _LoadVFX(BattleInstance bi, int i)
		{
			int vfx_id = 0;
			// Index 0 takes the unit's normal skill VFX; any other index takes the master's VFX.
			if (i == 0)
			{
				vfx_id = _owner.unit.normal_skill_vfx;
			}
			else
			{
				vfx_id = master.vfx;
			}
			// The handler is built only when the callback gets a VFX. The effect is instantiated
			// from eff and bound to the actor's anchors, timings and game object.
			yield return bi.LoadVFX(vfx_id, delegate(UnitSkillVfx vfx, EffectUnit eff)
			{
				if (vfx != null)
				{
					EffectUnit effectUnit = UnityEngine.Object.Instantiate(eff);
					this.vfx = vfx;
					effectUnitVfx = new EffectUnitHandler(_owner.controller.actor.anchors, _owner.controller.actor.timings);
					effectUnitVfx.SetChara(_owner.controller.actor.gameObject);
					effectUnitVfx.SetUnit(effectUnit);
				}
			});
			vfx_id = master.reciever_vfx;
			// A receiver VFX id of 0 ends loading here; the first VFX id gets no such check.
			if (vfx_id == 0)
			{
				yield break;
			}
			// Unlike the caster's handler, the receiver handler is not given a character object.
			yield return bi.LoadVFX(vfx_id, delegate(UnitSkillVfx vfx, EffectUnit eff)
			{
				if (vfx != null)
				{
					EffectUnit effectUnit = UnityEngine.Object.Instantiate(eff);
					recieverVfx = vfx;
					effectUnitRecieverVfx = new EffectUnitHandler(_owner.controller.actor.anchors, _owner.controller.actor.timings);
					effectUnitRecieverVfx.SetUnit(effectUnit);
				}
			});
		}
	}
}
