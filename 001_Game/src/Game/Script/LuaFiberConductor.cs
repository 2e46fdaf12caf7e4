/*
 * Owns the Lua fibers of one LuaInstance and drives them as a single task that never ends by
 * itself. Fibers are created from a function name or a LuaFunction through the shared coroutine
 * factory.
 */
using Engine.Platforms.Unity;
using NLua;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Script;
using UnityEngine;


namespace Game.Script {
	/// <summary>
	/// Runs every active fiber once per Execute, skipping paused ones, and removes fibers whose
	/// status is End. Fibers are keyed by coroutine id, so a second fiber with an id already
	/// present makes Dictionary.Add throw.
	/// </summary>
	public class LuaFiberConductor : Engine.Common.ITask {
		Dictionary<int, LuaFiber> _fiberDict;
		LuaInstance _lua;
		LuaCoroutineFactory _factory;

		public LuaFiberConductor(LuaInstance lua, LuaCoroutineFactory factory) {
			_lua = lua;
			_factory = factory;
			_fiberDict = new Dictionary<int, LuaFiber>();
		}
		public LuaFiber AddFiber(string func_name, System.Action on_complete = null, params object[] args) {
			LuaFiber fiber = new LuaFiber(_lua, _factory, func_name, on_complete, args);
			_fiberDict.Add(fiber.id, fiber);
			return fiber;
		}

		public LuaFiber AddFiber(LuaFunction func, System.Action on_complete = null, params object[] args) {
			LuaFiber fiber = new LuaFiber(_lua, _factory, func, on_complete, args);
			_fiberDict.Add(fiber.id, fiber);
			return fiber;
		}

		/// <summary>
		/// Routes to the fiber whose coroutine the factory reports as current, so this only works
		/// while a fiber is being stepped; otherwise the dictionary lookup throws
		/// KeyNotFoundException.
		/// </summary>
		public void RegistCoroutine(IEnumerator process) {
			_fiberDict[_factory.currentCoroutineId].RegistCoroutine(process);
		}

		/// <summary>
		/// Kill only flags each fiber; the fibers finish and leave the dictionary on the next
		/// Execute.
		/// </summary>
		public void Complete() {
			List<LuaFiber> fibers = new List<LuaFiber>(_fiberDict.Values);
			for (int i = 0; i < fibers.Count; i++) {
				fibers[i].Kill();
			}
		}

		#region ITask member
		public Engine.Common.TaskStatus status { get { return Engine.Common.TaskStatus.Execute; } }
		public int priority { get; private set; }
		public void Execute() {
			// Keys are copied first so that fibers added during a step don't break the loop, and
			// removal waits until the loop is over. A fiber added during a step first runs on the
			// next Execute.
			List<int> keys = new List<int>(_fiberDict.Keys);
			List<int> deleteList = new List<int>();
			foreach (int key in keys) {
				if (_fiberDict[key].status == Engine.Common.TaskStatus.Pause) {
					continue;
				}
				_fiberDict[key].Execute();
				if (_fiberDict[key].status == Engine.Common.TaskStatus.End) {
					deleteList.Add(key);
				}
			}
			foreach (int key in deleteList) {
				_fiberDict.Remove(key);
			}
		}
		#endregion
	}
}
