/*
 * Builds one battler's auto skill from master data and runs its scripts. The constructor gets the
 * range, scripts, timing, target and conditions through UnitAutoSkillsMasterProxy. It creates one
 * Lua handle per script slot and one BattleSkillCondition per condition slot, and the two are
 * paired by index. The public DoSkill and DoSkillToTarget run only when the skill is not banned
 * and the requested timing matches. For each non-null script whose condition passes, they call
 * "do_command" and move the commands the script left in bi.commandContainer into
 * BattleCommandResponse executables. LoadVFX starts a coroutine task that isLoading and OnUpdate
 * advance; Destroy releases the effect units it created.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Script;
using Game.Battle.Sound;
using Game.Battle.Utility;
using Game.Studio.Effect;
using Game.Studio.Voice;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Battle.Skill
{
    // オートスキル
    public class BattleAutoSkill
    {
        private BattleLuaCore _lua;
        private IBattler _owner;
        private UnitAutoSkill _master;
        private UnitSkillScript[] _scripts;
        private BattleLuaCore.LuaHandle[] _luaHandles;
        private UnitAutoSkillTiming _timing;
        private UnitSkillTarget _target;
        private IRangeSource _rangeSource;
        private BattleSkillCondition[] _conditions;
        private bool[] _conditionLogs;
        /// <summary>
        /// Lua-facing wrapper for this skill, created before any master lookup so it exists even if
        /// later steps fail.
        /// </summary>
        private AutoSkillLuaInterface _luaInterface;

        /// <summary>
        /// Slot of this skill in the owner's bnAtSk ban flags; isBan reads and writes that slot.
        /// </summary>
        private int _myIndex;

        public BattleAutoSkill(BattleLuaCore lua, IBattler owner, UnitAutoSkill master, int myIndex)
        {
            _lua = lua;
            _luaInterface = new AutoSkillLuaInterface(this);
            if (_lua == null)
            {
                UnityEngine.Debug.LogError("!!!!");
            }
            _owner = owner;
            _master = master;
            _myIndex = myIndex;

            // 範囲取得
            var area = Singleton<UnitAutoSkillsMasterProxy>.instance.GetArea(_master);
            // The range is built at the zero origin with a size of unitSize - 1, so a unit of size
            // 2 passes 1. Its direction is not fixed here; GetTargets sets it from the caster
            // before each search.
            this._rangeSource = BattleRangeCreator.CreateRange((BattleRangeCreator.RangeType)area.id, IntVector2.zero, owner.unitSize - 1, false, _master.area_volume);

            // 各種マスタ情報取得
            _scripts = Singleton<UnitAutoSkillsMasterProxy>.instance.GetScripts(_master);
            _timing = Singleton<UnitAutoSkillsMasterProxy>.instance.GetTiming(_master);
            _target = Singleton<UnitAutoSkillsMasterProxy>.instance.GetTarget(_master);

            // スクリプトハンドル
            _luaHandles = new BattleLuaCore.LuaHandle[_scripts.Length];
            // One handle per script slot. Empty slots get LuaHandle.Null rather than being
            // dropped, so index i still lines up with _scripts[i], _conditions[i] and
            // _conditionLogs[i].
            for (var i = 0; i < _scripts.Length; i++)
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

            // 実行条件作成
            var conditions = Singleton<UnitAutoSkillsMasterProxy>.instance.GetConditions(_master);
            var conditionArgs = Singleton<UnitAutoSkillsMasterProxy>.instance.GetConditionArgs(_master);
            // The DoSkill loops index _conditions by script slot, so there must be at least as
            // many condition slots as script slots; the proxy returns four of each.
            _conditions = new BattleSkillCondition[conditions.Length];
            _conditionLogs = new bool[_conditions.Length];
            for (var i = 0; i < conditions.Length; i++)
            {
                _conditions[i] = new BattleSkillCondition(_lua, conditions[i], conditionArgs[i]);
                _conditionLogs[i] = false;
            }
        }

        public UnitAutoSkill master { get { return _master; } }

        public IRangeSource range { get { return _rangeSource; } }

        public BattleLuaCore.LuaHandle[] scriptHandles { get { return _luaHandles; } }

        public BattleSkillCondition[] conditions { get { return _conditions; } }

        public UnitSkillScript[] scripts { get { return _scripts; } }

        public UnitSkillTarget target { get { return _target; } }

        public AutoSkillLuaInterface luaInterface { get { return _luaInterface; } }

        /// <summary>
        /// The ban state is stored in the owner's combat parameters, not in this object, so it
        /// follows the battler.
        /// </summary>
        public bool isBan
        {
            get
            {
                return _owner.property.combatParameters.bnAtSk[_myIndex];
            }
            set
            {
                _owner.property.combatParameters.bnAtSk[_myIndex] = value;
            }
        }

        /// <summary>
        /// Reading this property also steps the load task once, which is a side effect. It reports
        /// true until UpdateLoadTask has cleared the task.
        /// </summary>
        public bool isLoading
        {
            get
            {
                UpdateLoadTask();
                return loadTask != null;
            }
        }

        /// <summary>
        /// The shared range is re-aimed at the caster's current direction on every call. Only
        /// battlers whose canRecieveAutoSkill is true are kept.
        /// </summary>
        public List<BattlerPointer> GetTargets(BattleInstance bi, IBattler caster)
        {
            // 方向設定
            _rangeSource.SetDirection(caster.controller.currentDir);

            // 範囲から検索
            return bi.GetTargetsInRangeSource(caster, _rangeSource, (UnitSkillTargets.Target)_target.id, null, BattlerProperty.Direction.NA, target =>
            {
                // オートスキル反応する状態ならOK
                return target.canRecieveAutoSkill;
            });
        }

        /// <summary>
        /// Runs every active script against every target and produces one executable per script and
        /// target pair whose condition passed, in script-major order. For example, 2 active scripts
        /// and 3 targets that all pass give 6 executables. A failed pair adds nothing, so the array
        /// can be empty.
        /// </summary>
        private BattleCommandResponse DoSkill(BattleInstance bi, IBattler caster)
        {
            var response = new BattleCommandResponse();
            response.caster = bi.BattlerToPointer(caster);

            var targets = GetTargets(bi, caster);

            var commandExecutables = new List<BattleCommandResponse.Executable>();

            // スクリプトで影響する対象者は実際のスキル時にのみ判定される
            for (var i = 0; i < _luaHandles.Length; ++i)
            {
                var handle = _luaHandles[i];
                if (handle.isNull)
                {
                    continue;
                }
                var script = _scripts[i];

                for (var j = 0; j < targets.Count; ++j)
                {
                    // 全ターゲットに対象
                    if (DoSkill(i, handle, caster, bi.PointerToBattler(targets[j]), script.arg_1, script.arg_2, script.arg_3, script.arg_4))
                    {
                        var commandExec = new BattleCommandResponse.Executable();
                        // Copy the commands the script just queued, then clear the shared
                        // container so the next pair starts empty.
                        commandExec.AddCommands(bi.commandContainer);
                        bi.commandContainer.ClearCommands();
                        commandExecutables.Add(commandExec);
                    }
                }
            }

            response.commandExecutables = commandExecutables.ToArray();
            return response;
        }

        /// <summary>
        /// Checks slot index's condition for this caster and target, records the result, and calls
        /// the script only on success. The condition receives the arg values passed in, while
        /// do_command reads them from _scripts[index]; both callers pass those same values.
        /// </summary>
        private bool DoSkill(int index, BattleLuaCore.LuaHandle handle, IBattler caster, IBattler target, int arg1, int arg2, int arg3, int arg4)
        {
            var result = _conditions[index].CheckCondition(caster, target, arg1, arg2, arg3, arg4);
            // Each check overwrites the slot's log entry. After the multi-target loop, the entry
            // holds the result for the last target checked.
            _conditionLogs[index] = result;
            if (result)
            {
                _lua.Call(handle, "do_command", caster.luaInterface, target.luaInterface, _scripts[index].arg_1, _scripts[index].arg_2, _scripts[index].arg_3, _scripts[index].arg_4);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the result recorded by the most recent check for that slot. The battler and
        /// argument parameters do not affect the answer.
        /// </summary>
        public bool CheckScriptConditionLog(int scriptIndex, IBattler caster, IBattler target, int arg1, int arg2, int arg3, int arg4)
        {
            return _conditionLogs[scriptIndex];
        }

        /// <summary>
        /// Returns null when the skill is banned or the timing differs, so callers must handle null
        /// as "did not fire".
        /// </summary>
        public BattleCommandResponse DoSkill(BattleInstance bi, IBattler caster, UnitAutoSkillTimings.MethodId methodId)
        {
            if (!isBan && _timing.method_id == (int)methodId)
            {
                return DoSkill(bi, caster);
            }
            return null;
        }

        /// <summary>
        /// Unlike the range version, this collects every passing script's commands into a single
        /// executable. That executable is returned even if no condition passed.
        /// </summary>
        private BattleCommandResponse DoSkillToTarget(BattleInstance bi, IBattler caster, IBattler target)
        {
            var response = new BattleCommandResponse();
            response.caster = bi.BattlerToPointer(caster);

            var commandExec = new BattleCommandResponse.Executable();

            // スクリプトで影響する対象者は実際のスキル時にのみ判定される
            for (var i = 0; i < _luaHandles.Length; ++i)
            {
                var handle = _luaHandles[i];
                if (handle.isNull)
                {
                    continue;
                }
                var script = _scripts[i];

                if (DoSkill(i, handle, caster, target, script.arg_1, script.arg_2, script.arg_3, script.arg_4))
                {
                    commandExec.AddCommands(bi.commandContainer);
                    bi.commandContainer.ClearCommands();
                }
            }
            response.commandExecutables = new BattleCommandResponse.Executable[] { commandExec };
            return response;
        }

        public BattleCommandResponse DoSkillToTarget(BattleInstance bi, IBattler caster, IBattler target, UnitAutoSkillTimings.MethodId methodId)
        {
            if (!isBan && _timing.method_id == (int)methodId)
            {
                // The log entry only appears when ActivityLogger's _show flag is on.
                Singleton<ActivityLogger>.instance.Log(false, null, caster.modelName + "から" + target.modelName + "へのオートスキル発動");
                return DoSkillToTarget(bi, caster, target);
            }
            return null;
        }

        #region Effect

        /// <summary>
        /// Advances the coroutine by one step and drops the task once its status is no longer
        /// Execute.
        /// </summary>
        private void UpdateLoadTask()
        {
            if (loadTask != null)
            {
                loadTask.Execute();
                if (loadTask.status != TaskStatus.Execute)
                {
                    loadTask = null;
                }
            }
        }

        /// <summary>エフェクトの更新.</summary>
        public void OnUpdate(Camera camera)
        {
            if (this.effectUnitVfx != null)
            {
                this.effectUnitVfx.Execute(camera);
            }
            if (this.effectUnitRecieverVfx != null)
            {
                this.effectUnitRecieverVfx.Execute(camera);
            }

            // Stepping the load here lets loading progress once per frame alongside effect
            // playback.
            this.UpdateLoadTask();
        }

        /// <summary>破棄.</summary>
        public void Destroy()
        {
            if (this.effectUnitVfx != null)
            {
                this.effectUnitVfx.DestroyEffect();
                this.effectUnitVfx.ReleaseResources();
            }
            if (this.effectUnitRecieverVfx != null)
            {
                this.effectUnitRecieverVfx.DestroyEffect();
                this.effectUnitRecieverVfx.ReleaseResources();
            }
        }

        /// <summary>VFX.</summary>
        public UnitSkillVfx vfx;
        /// <summary>エフェクトユニット.</summary>
        public EffectUnitHandler effectUnitVfx;
        /// <summary>受け手用VFX.</summary>
        public UnitSkillVfx recieverVfx;
        /// <summary>エフェクトユニット(受け手用).</summary>
        public EffectUnitHandler effectUnitRecieverVfx;
        /// <summary>ロードタスク.</summary>
        private CoroutineTask loadTask;

        /// <summary>VFXの読み込み.</summary>
        public void LoadVFX(BattleInstance bi)
        {
            // Replaces any earlier task and steps it once at once, before returning.
            this.loadTask = new CoroutineTask(this._LoadVFX(bi), 0);
            UpdateLoadTask();
        }

        /// <summary>
        /// A vfx id of 0 means no effect. The caster effect is loaded first, then the receiver
        /// effect. If a callback gets a null vfx, the matching fields stay null, and OnUpdate and
        /// Destroy skip them.
        /// </summary>
        private IEnumerator _LoadVFX(BattleInstance bi)
        {
            if (this.master.vfx != 0)
            {
                yield return bi.LoadVFX(
                    this.master.vfx,
                    (UnitSkillVfx vfx, EffectUnit eff) =>
                    {
                        if (vfx != null)
                        {
                            var effectUnit = GameObject.Instantiate<EffectUnit>(eff);

                            this.vfx = vfx;
                            this.effectUnitVfx = new EffectUnitHandler(_owner.controller.actor.anchors, _owner.controller.actor.timings);
                            // Only the caster's effect is bound to the owner's actor object; the
                            // receiver effect below gets anchors and timings but no SetChara call.
                            this.effectUnitVfx.SetChara(_owner.controller.actor.gameObject, true);
                            this.effectUnitVfx.SetUnit(effectUnit);
                        }
                    });
            }

            if (this.master.reciever_vfx != 0)
            {
                yield return bi.LoadVFX(
                    this.master.reciever_vfx,
                    (UnitSkillVfx vfx, EffectUnit eff) =>
                    {
                        if (vfx != null)
                        {
                            var effectUnit = GameObject.Instantiate<EffectUnit>(eff);

                            this.recieverVfx = vfx;
                            this.effectUnitRecieverVfx = new EffectUnitHandler(_owner.controller.actor.anchors, _owner.controller.actor.timings);
                            this.effectUnitRecieverVfx.SetUnit(effectUnit);
                        }
                    });
            }
        }
        #endregion
    }
}
