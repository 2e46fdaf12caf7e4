/*
 * Runs battle Lua scripting as a task. Initialize creates the Lua instance and exposes the battle
 * interface as the global c_sharp. It then adds a fiber conductor to an inner task list, which
 * OnUpdate executes each time the task runs. Script handles registered through RegistScriptPath
 * are loaded by LoadScripts: their texts are concatenated in registration order, the stage script
 * is appended last, and the result runs as one chunk. Initialize must run before loading or
 * calling, and handles must be registered before LoadScripts.
 */
using Engine.Common;
using Game.Script;

using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity.Asset;
using NLua;

namespace Game.Battle.Script
{
    public class BattleLuaCore : Task
    {
        /// <summary>
        /// Identifies a script by asset package type and script name; two handles are equal when
        /// both strings match.
        /// </summary>
        public struct LuaHandle
        {
            static LuaHandle _null = new LuaHandle(null, null);

            public static LuaHandle Null
            {
                get { return _null; }
            }

            /// <summary>
            /// A handle counts as null when either field is null, not only when it equals Null.
            /// </summary>
            public bool isNull
            {
                get { return (type == null || scriptName == null); }
            }

            public string type;
            public string scriptName;

            public LuaHandle(string type, string script)
            {
                this.type = type;
                this.scriptName = script;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                var v = (LuaHandle)obj;
                return type == v.type && scriptName == v.scriptName;
            }

            public override int GetHashCode()
            {
                return type.GetHashCode() ^ scriptName.GetHashCode();
            }

            public override string ToString()
            {
                return string.Format("[LuaHandle]" + type + "." + scriptName);
            }
        }

        LuaInstance _lua;
        BattleLuaInterface _luaInterface;

        TaskExecutor _tasks = new TaskExecutor();

        LuaCoroutineFactory _factory;
        LuaFiberConductor _fiber;

        List<LuaHandle> _scriptHandles = new List<LuaHandle>();

        string _battleStageScript;

        public BattleLuaCore()
        {
            _onExecute = OnUpdate;
        }

        public BattleLuaInterface luaInterface
        {
            get
            {
                return _luaInterface;
            }
        }

        public void Initialize(BattleLuaInterface luaInterface, string battleStageScript)
        {
            _lua = new LuaInstance();
            _luaInterface = luaInterface;

            _lua._vm["c_sharp"] = _luaInterface;
            _battleStageScript = battleStageScript;

            _factory = new LuaCoroutineFactory(_lua._vm);
            _fiber = new LuaFiberConductor(_lua, _factory);
            _tasks.AddTask(_fiber);

            ActorLuaInterface.DefineConstant(_lua);
            CameraLuaInterface.DefineConstant(_lua);
        }

        /// <summary>
        /// Duplicate registrations are ignored, so each script is concatenated once, and the handle
        /// is returned either way.
        /// </summary>
        public LuaHandle RegistScriptPath(string type, string scriptName)
        {
            var handle = new LuaHandle(type, scriptName);
            if (!_scriptHandles.Contains(handle))
            {
                _scriptHandles.Add(handle);
            }

            return handle;
        }

        /// <summary>
        /// Because everything runs as a single chunk, later scripts and the stage script can use
        /// definitions from earlier ones, so registration order matters.
        /// </summary>
        public IEnumerator LoadScripts()
        {
            var builder = new System.Text.StringBuilder();

            for (int i = 0; i < _scriptHandles.Count; ++i)
            {
                yield return LoadScript(_scriptHandles[i], builder);
            }

            builder.Append(_battleStageScript);

            var lua = builder.ToString();
            _lua._vm.DoString(lua, "battle_chunk");
        }

        /// <summary>
        /// Looks up the asset named scriptName plus ".lua" in the package fetched by the handle's
        /// type. An empty text is logged as a likely non-UTF-8 file, and the text is appended
        /// either way.
        /// </summary>
        IEnumerator LoadScript(LuaHandle handle, System.Text.StringBuilder builder)
        {
            // スクリプトのロード
            var package = Singleton<AssetPool>.instance.Fetch(handle.type);
            if (!package.assets.ContainsKey(handle.scriptName + ".lua"))
            {
                UnityEngine.Debug.LogError(handle.type + " に " + handle.scriptName + " が含まれていない問題");
            }
            var asset = (UnityEngine.TextAsset)package.assets[handle.scriptName + ".lua"];
            if (string.IsNullOrEmpty(asset.text))
            {
                UnityEngine.Debug.LogError(handle.type + " の " + handle.scriptName + "のテキストエンコーディングがUTF-8じゃない疑惑");
            }
            builder.Append(asset.text);

            yield break;
        }

        /// <summary>
        /// Calls a function scoped to the handle's type and script name, while the overload below
        /// calls a global function.
        /// </summary>
        public object[] Call(LuaHandle handle, string function, params object[] args)
        {
            return _lua.CallWithTable(handle.type, handle.scriptName, function, args);
        }

        public object[] Call(string function, params object[] args)
        {
            return _lua.Call(function, args);
        }

        /// <summary>
        /// Returns null when the function cannot be resolved; otherwise it starts a fiber with the
        /// arguments that GetFuncAndArgs collected.
        /// </summary>
        public LuaFiber CallFiberWithTable(string object_type, string fileName, string funcName, params object[] args)
        {
            var fiberArgs = new System.Collections.Generic.List<object>();
            LuaFunction function = _lua.GetFuncAndArgs(object_type, fileName, funcName, fiberArgs, args);
            if (function != null)
            {
                return _fiber.AddFiber(function, null, fiberArgs.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Checks that the global function exists, then hands its name rather than the resolved
        /// function to the fiber conductor.
        /// </summary>
        public LuaFiber CallFiber(string func, params object[] args)
        {
            LuaFunction function = _lua._vm.GetFunction(func);
            if (function != null)
            {
                return _fiber.AddFiber(func, null, args);
            }
            return null;
        }

        public void RegisterCoroutine(IEnumerator e)
        {
            _fiber.RegistCoroutine(e);
        }

        bool OnUpdate()
        {
            _tasks.Execute();
            return true;
        }

        /// <summary>
        /// 定数をテーブルとしてルアー側で扱えるように
        /// </summary>
        public void SetConstant<T>() where T : struct, System.IComparable, System.IFormattable, System.IConvertible
        {
            var values = System.Enum.GetValues(typeof(T)) as T[];

            var constantTable = (LuaTable)_lua._vm["constant"];
            foreach (var value in values)
            {
                var exists = constantTable[value.ToString()];

                if (exists != null)
                {
                    UnityEngine.Debug.LogError(value.ToString() + " is already registered");
                }
                
                constantTable[value.ToString()] = value.GetHashCode();
            }
        }
    }
}
