/*
 * Runs timed battle states on a battler. BattlerState binds one master unit state by id, counts
 * down its lifetime, calls the state's Lua script through named entry points, and can load and
 * play a visual effect. Its master rows, Lua handle and effect are not serialized, so Build and
 * LoadEffect must run again after a restore. BattlerStateContainer keeps a battler's states in a
 * list, replaces duplicates when overlap is off, and holds two queues: removals requested with
 * direct=false wait for Reflesh, and effects of newly added non-overlapping states wait for Show.
 * Every mutating container member is a coroutine and has no effect unless it is driven to
 * completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Script;
using Game.Battle.Script;
using Master.Entity;
using Game.Studio;
using Game.Studio.Effect;

namespace Game.Battle.Battler
{
    [System.Serializable]
    public class BattlerState
    {
        /// <summary>
        /// Key into the master tables; Build resolves every other master field from it.
        /// </summary>
        [UnityEngine.SerializeField]
        private int _stateId;
        /// <summary>
        /// Turns left. A value of 0 or less is never counted down, so such a state does not expire
        /// through DecrementLifeTime.
        /// </summary>
        [UnityEngine.SerializeField]
        private int _lifetime;

        // 変数管理
        public LuaVariables var = new LuaVariables();

        [System.NonSerialized]
        private BattleLuaCore _lua;
        [System.NonSerialized]
        private BattleLuaCore.LuaHandle _luaHandle;
        [System.NonSerialized]
        private BattlerStateLuaInterface _luaInterface;
        [System.NonSerialized]
        private EffectUnitHandler _effhandler;

        [System.NonSerialized]
        private UnitState _state;
        [System.NonSerialized]
        private UnitStateScript _script;
        [System.NonSerialized]
        private UnitStateType _type;
        [System.NonSerialized]
        private UnitStateIcon _icon;

        /// <summary>
        /// Build must run first because the starting lifetime is read from the resolved master row.
        /// </summary>
        public BattlerState(BattleLuaCore lua, int stateId)
        {
            _stateId = stateId;
            Build(lua);
            _lifetime = _state.unit_state_lifetime;
        }
        /// <summary>
        /// Looks up the state row, then the script, type and icon rows through the ids on that row,
        /// and wraps the script text in a Lua handle. State.ReBuild calls it again after a JSON
        /// restore, since all of these fields are non-serialized.
        /// </summary>
        public void Build(BattleLuaCore lua)
        {
            _state = global::Master.UnitStates.GetById(_stateId);
            _script = global::Master.UnitStateScripts.GetById(_state.unit_state_script_id);
            _type = global::Master.UnitStateTypes.GetById(_state.unit_state_type_id);
            _icon = global::Master.UnitStateIcons.GetById(_state.icon_id);

            _lua = lua;
            _luaHandle = new BattleLuaCore.LuaHandle("state", _script.script);
            _luaInterface = new BattlerStateLuaInterface(this);
        }
        /// <summary>
        /// Returns at once if an effect is already loaded or the state has no receiver effect.
        /// Otherwise it waits one frame at a time until the build callback fires. A null asset
        /// leaves _effhandler null, and ShowEffect then plays nothing.
        /// </summary>
        public IEnumerator LoadEffect(IBattler owner)
        {
            if(_effhandler != null || _state.RecieverVfx == null)
            {
                yield break;
            }

            var fin = false;
            EffectUnit unit = null;
            Engine.Common.Singleton<ContentsManager>.instance.BuildEffectUnit(_state.RecieverVfx.file, (eff) =>
            {
                if(null == eff)
                {
                    fin = true;
                    return;
                }
                unit = MonoBehaviour.Instantiate<EffectUnit>(eff);
                fin = true;
                return;
            });

            while(!fin)
            {
                yield return null;
            }
            if(unit != null)
            {
                // The handler is bound to the owner actor's anchors and timings, so that actor
                // must exist when this runs.
                _effhandler = new Game.Studio.Effect.EffectUnitHandler(owner.controller.actor.anchors, owner.controller.actor.timings);
                _effhandler.SetUnit(unit);
            }
            yield break;
        }

        public UnitState master
        {
            get { return _state; }
        }
        public UnitStateScript scriptMaster
        {
            get { return _script; }
        }
        public int id
        {
            get { return _state.id; }
        }
        /// <summary>
        /// The sign of good_or_bad decides: positive is good, negative is bad, and 0 is neither.
        /// </summary>
        public bool isGood
        {
            get { return _state.good_or_bad > 0; }
        }
        public bool isBad
        {
            get { return _state.good_or_bad < 0; }
        }
        public int type
        {
            get { return _state.unit_state_type_id; }
        }
        /// <summary>
        /// Empty string when no icon row was found for icon_id.
        /// </summary>
        public string iconName
        {
            get
            {
                if(_icon != null)
                {
                    return _icon.icon_name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public BattlerStateLuaInterface luaInterface
        {
            get { return _luaInterface; }
        }


        /// <summary>
        /// funcName is indexed by MethodId, so both lists must stay in the same order. The first
        /// Lua return value is converted to double (Lua 5.4 hands integers back as long), so a
        /// script returning a non-number throws here.
        /// No return value gives 0.
        /// </summary>
        public float DoState(IBattler target, MethodId method)
        {
            // The Lua function receives, in order: this state's interface, the target's interface,
            // then the master arguments arg_1 to arg_4.
            object[] args = _lua.Call(_luaHandle, funcName[(int) method], _luaInterface, target.luaInterface, _state.arg_1, _state.arg_2, _state.arg_3, _state.arg_4);
            if(args != null && args.Length > 0)
            {
                UnityEngine.Debug.Log("ステートスクリプト実行 > " + method.ToString());
                return (float)System.Convert.ToDouble(args[0]);
            }
            return 0.0f;
        }
        private static string[] funcName = new string[]
        {
            "before_activeskill",
            "after_activeskill",
            "on_turn_start",
            "on_turn_end",
            "on_change_unit",
            "on_add_state",
            "on_remove_state",
        };

        /// <summary>
        /// Each turn change costs one lifetime point.
        /// </summary>
        public IEnumerator OnChangeTurn(IBattler self)
        {
            yield return DecrementLifeTime(self, 1);
            yield break;
        }
        /// <summary>
        /// Counts down and, on reaching 0, clamps to 0 and queues removal of this id from the
        /// owner's continuous container without applying it; the entry stays until that container's
        /// Reflesh runs. For example, with lifetime 2, the first call leaves 1 and the second
        /// queues the removal; later calls do nothing.
        /// </summary>
        public IEnumerator DecrementLifeTime(IBattler self, int time)
        {
            if(_lifetime > 0)
            {
                _lifetime -= time;
                if(_lifetime <= 0)
                {
                    _lifetime = 0;
                    var p = self.owner.BattlerToPointer(self);
                    yield return self.property.continuousStateContainer.Remove(p, id, false);
                }
            }
            yield break;
        }
        /// <summary>
        /// Plays the loaded effect on the actor and ticks it each frame against the active camera
        /// for endTime - startTime seconds, then destroys the effect instance. The handler itself
        /// stays set until Destroy releases it.
        /// </summary>
        public IEnumerator ShowEffect(IBattler owner)
        {
            if(_effhandler != null)
            {
                _effhandler.SetChara(owner.controller.actor.gameObject, true);
                _effhandler.Play(owner.controller.actor.gameObject, owner.effectOffset, Game.MasterLegacy.EffectMotionTimings.GetEmpty());
                UnityEngine.Camera c = Engine.Common.Singleton<CameraResourceFactory>.instance.FetchActiveCamera().camera;
                float t = _effhandler.endTime - _effhandler.startTime;
                while(t > 0.0f)
                {
                    t -= Time.deltaTime;
                    _effhandler.Execute(c);
                    yield return null;
                }
                _effhandler.DestroyEffect();
            }
            yield break;
        }
        /// <summary>
        /// Tears down the effect and releases its resources; the container calls this when it
        /// removes the entry.
        /// </summary>
        public void Destroy()
        {
            if(_effhandler != null)
            {
                _effhandler.DestroyEffect();
                _effhandler.ReleaseResources();
            }
        }
        /// <summary>
        /// OnActionStart and OnActionEnd map to the Lua functions on_turn_start and on_turn_end.
        /// </summary>
        public enum MethodId
        {
            OnBeforeActiveSkill = 0,
            OnAfterActiveSkill,
            OnActionStart,
            OnActionEnd,
            OnChangeUnit,
            OnAddState,
            OnRemoveState,
        }
        /// <summary>
        /// Object handed to Lua as the state itself, exposing the id, the remaining lifetime and
        /// the state's var store.
        /// </summary>
        public class BattlerStateLuaInterface
        {
            private BattlerState _state;

            public BattlerStateLuaInterface(BattlerState state)
            {
                _state = state;
            }

            public int id
            {
                get { return _state.id; }
            }
            /// <summary>
            /// Read-only from Lua; scripts cannot change the lifetime through this interface.
            /// </summary>
            public int lifetime()
            {
                return _state._lifetime;
            }
            // 変数
            public int set_var(string key, int val)
            {
                return _state.var.set_var_int(key, val);
            }
            public int get_var(string key)
            {
                return _state.var.get_var_int(key);
            }
            public int add_var(string key, int val)
            {
                return _state.var.add_var_int(key, val);
            }
            public double set_var_f(string key, double val)
            {
                return _state.var.set_var_float(key, val);
            }
            public double get_var_f(string key)
            {
                return _state.var.get_var_float(key);
            }
            public double add_var_f(string key, int val)
            {
                return _state.var.add_var_float(key, val);
            }
            public bool has_var(string key)
            {
                return _state.var.has_var(key);
            }
        }
    }
    
	[System.Serializable]
	public class BattlerStateContainer
	{
        /// <summary>
        /// One list entry, holding who applied it, the state id and the state. Entries built by
        /// Remove carry a null state, and only their pointer and stateId are read.
        /// </summary>
        [System.Serializable]
        public class State
        {
            [UnityEngine.SerializeField]
            private BattlerPointer _p;
            [UnityEngine.SerializeField]
            private int _stId;
            [UnityEngine.SerializeField]
            private BattlerState _st;
            public State(BattlerPointer p, int stateId, BattlerState st)
            {
                _p = p;
                _stId = stateId;
                _st = st;
            }
            public BattlerPointer pointer { get { return _p; } }
            public int stateId { get { return _stId; } }
            /// <summary>
            /// Throws for the removal-only entries that Remove builds, since their _st is null.
            /// </summary>
            public string script { get { return _st.scriptMaster.script; } }
            public BattlerState state { get { return _st; } }
            /// <summary>
            /// Rebuilds the state's master rows and Lua handle first, then reloads its effect.
            /// </summary>
            public IEnumerator ReBuild(BattleLuaCore lua, IBattler owner)
            {
                _st.Build(lua);
                yield return _st.LoadEffect(owner);
                yield break;
            }
        }

        /// <summary>
        /// Insertion order is kept, and the id and type lookups return the first match.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<State> _lst = new List<State>();
        /// <summary>
        /// When false, each state id appears at most once: _Add replaces an existing entry and Add
        /// queues the new one for Show. When true, repeats are allowed and nothing is queued.
        /// </summary>
        [UnityEngine.SerializeField]
        private bool _alwOvrlp;
        [System.NonSerialized]
        private IBattler _owner;

        /// <summary>
        /// Removal requests waiting for Reflesh. They are not serialized, so ReBuild makes a fresh
        /// list.
        /// </summary>
        [System.NonSerialized]
        private List<State> _removeReserve;
        /// <summary>
        /// Entries whose effect waits for Show; only filled when overlap is off.
        /// </summary>
        [System.NonSerialized]
        private List<State> _showReserve;

        public BattlerStateContainer(IBattler owner, bool allowOverlap)
        {
            _owner = owner;
            _alwOvrlp = allowOverlap;
            _removeReserve = new List<State>();
            _showReserve = new List<State>();
        }

        public List<State> states { get { return _lst; } }

        /// <summary>
        /// The entry is already in the list and its OnAddState script has run before it is queued
        /// for Show.
        /// </summary>
        public IEnumerator Add(BattlerPointer pointer, BattlerState state)
        {
            var st = new State(pointer, state.id, state);
            yield return _Add(st);
            if(!_alwOvrlp)
            {
                _showReserve.Add(st);
            }
            yield break;
        }
        /// <summary>
        /// With direct=false this only queues the request, so the state stays active until the next
        /// Reflesh or Clear. With direct=true the whole queue, including earlier requests, is
        /// processed now.
        /// </summary>
        public IEnumerator Remove(BattlerPointer pointer, int stateId, bool direct)
        {
            _removeReserve.Add(new State(pointer, stateId, null));
            if(direct)
            {
                yield return Reflesh();
            }
            yield break;
        }
        /// <summary>
        /// Queues every entry with that id, then processes the queue. With two entries of id 7, two
        /// requests are queued and each _Remove takes out the first remaining match, so both go.
        /// </summary>
        public IEnumerator RemoveByStateId(int id)
        {
            foreach(State s in _lst)
            {
                if(s.state.id == id)
                {
                    _removeReserve.Add(s);
                }
            }
            yield return Reflesh();
            yield break;
        }

        public State GetStateById(int stateId)
        {
            for(int i = 0;i < _lst.Count;i++)
            {
                if(_lst[i].state.id == stateId)
                {
                    return _lst[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on the state type id, not the state id, and returns only the first match.
        /// </summary>
        public State GetStateByType(int typeId)
        {
            for(int i = 0;i < _lst.Count;i++)
            {
                if(_lst[i].state.type == typeId)
                {
                    return _lst[i];
                }
            }
            return null;
        }
        /// <summary>
        /// On a non-overlapping container, an existing entry with the same id is removed first,
        /// which runs its OnRemoveState script. The effect is loaded before the new entry joins the
        /// list, and OnAddState runs after it joins; the script's numeric result is discarded.
        /// </summary>
        private IEnumerator _Add(State state)
        {
            if(!_alwOvrlp && GetStateById(state.state.id) != null)
            {
                yield return _Remove(state.pointer, state.state.id);
            }

            // とりあえず、アイコンシーンが乱れるので、show遅らせ
            yield return state.state.LoadEffect(_owner);

            _lst.Add(state);
            state.state.DoState(_owner, BattlerState.MethodId.OnAddState);

            yield break;
        }
        /// <summary>
        /// OnRemoveState runs while the entry is still listed, then the first entry with that id is
        /// destroyed and removed. An id that is not present does nothing, and the pointer is not
        /// used for matching.
        /// </summary>
        private IEnumerator _Remove(BattlerPointer pointer, int stateId)
        {
            var st = GetStateById(stateId);
            if(st != null)
            {
                st.state.DoState(_owner, BattlerState.MethodId.OnRemoveState);
                for(int i = 0;i < _lst.Count;i++)
                {
                    if(_lst[i].state.id == stateId)
                    {
                        _lst[i].state.Destroy();
                        _lst.RemoveAt(i);
                        break;
                    }
                }
            }
            yield break;
        }

        // 削除予約
        public IEnumerator Reflesh()
        {
            // Processes queued removals in queue order, then empties the queue.
            foreach(State st in _removeReserve)
            {
                yield return _Remove(st.pointer, st.stateId);
            }
            _removeReserve.Clear();
            yield break;
        }
        /// <summary>
        /// Discards earlier requests, queues one removal per current entry and processes them so
        /// that each OnRemoveState script runs; the final _lst.Clear drops anything those removals
        /// left.
        /// </summary>
        public IEnumerator Clear()
        {
            _removeReserve.Clear();
            foreach(State st in _lst)
            {
                yield return Remove(st.pointer, st.stateId, false);
            }
            foreach(State st in _removeReserve)
            {
                yield return _Remove(st.pointer, st.stateId);
            }
            _removeReserve.Clear();
            _lst.Clear();
            yield break;
        }

        /// <summary>
        /// Plays queued effects one after another, each for its full duration, then empties the
        /// queue.
        /// </summary>
        public IEnumerator Show()
        {
            foreach(State st in _showReserve)
            {
                yield return st.state.ShowEffect(_owner);
            }
            _showReserve.Clear();
            yield break;
        }
        /// <summary>
        /// Sets the owner and recreates both queues, which discards any pending removals or shows,
        /// then rebuilds each entry in list order.
        /// </summary>
        public IEnumerator ReBuild(BattleLuaCore lua, IBattler owner)
        {
            _owner = owner;
            _removeReserve = new List<State>();
            _showReserve = new List<State>();
            foreach(State st in _lst)
            {
                yield return st.ReBuild(lua, owner);
            }
            yield break;
        }
	}
}
