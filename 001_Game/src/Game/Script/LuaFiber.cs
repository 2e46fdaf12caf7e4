/*
 * Steps a Lua coroutine and waits on any CLR coroutine that Lua code registers between steps. Each
 * Execute resumes the Lua side repeatedly until a CLR coroutine is registered or the Lua side
 * ends. A registered coroutine then runs as a CoroutineTask once per Execute, and Lua is resumed
 * only after that task stops reporting Execute. When both sides are done the fiber is finished,
 * and on_complete runs at most once, from whichever of Execute or the status getter first sees the
 * finished state.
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
	/// LuaCoroutine を単に再生して終了、というだけだと使う側が面倒なので追加でまとめて処理するためのクラス
	/// </summary>
	public class LuaFiber : Engine.Common.ITask {
		LuaCoroutine _luaCoroutine;
		object[] _args = null;
		bool _moveNext = true;
		bool _finished = false;
		bool _paused;
		System.Action _onComplete;

		Engine.Platforms.Unity.CoroutineTask _coroutineTask = null;

		public LuaFiber(LuaInstance lua, LuaCoroutineFactory factory, string func_name, System.Action on_complete = null, params object[] args) {
			_args = args;
			_onComplete = on_complete;
			LuaFunction func = lua._vm.GetFunction(func_name);
			_luaCoroutine = factory.Create(func);
		}

		public LuaFiber(LuaInstance lua, LuaCoroutineFactory factory, LuaFunction func, System.Action on_complete = null, params object[] args) {
			_args = args;
			_onComplete = on_complete;
			_luaCoroutine = factory.Create(func);
		}


		#region ITask member
		public int priority { get; private set; }
		/// <summary>
		/// Reading status has a side effect: once the fiber is finished it fires on_complete.
		/// Finished outranks paused, so a killed fiber reports End even while it is paused.
		/// </summary>
		public Engine.Common.TaskStatus status {
			get {
				if (_finished) {
					if (_onComplete != null) {
						_onComplete();
						_onComplete = null;
					}
					return Engine.Common.TaskStatus.End;
				}
				else if (_paused) {
					return Engine.Common.TaskStatus.Pause;
				}
				else {
					return Engine.Common.TaskStatus.Execute;
				}
			}
		}
		#endregion

		public int id {
			get { return _luaCoroutine.id; }
		}

		/// <summary>
		/// Only one CLR coroutine is held, so registering another before the first ends replaces
		/// it.
		/// </summary>
		public void RegistCoroutine(IEnumerator coroutine) {
			_coroutineTask = new Engine.Platforms.Unity.CoroutineTask(coroutine, 0);
		}
		public void Pause() {
			_paused = true;
		}
		public void Resume() {
			_paused = false;
		}
		/// <summary>
		/// Only sets the flag; the coroutine reference is dropped and on_complete runs on the next
		/// Execute or status read.
		/// </summary>
		public void Kill() {
			_finished = true;
		}

		public void Execute() {
			if (_finished) {
				_luaCoroutine = null;
				if (_onComplete != null) {
					_onComplete();
					_onComplete = null;
				}
				return;
			}
			if (_coroutineTask != null) {
				_coroutineTask.Execute();
				if (_coroutineTask.status == Engine.Common.TaskStatus.Execute) {
					return;
				}
				_coroutineTask = null;
				// 処理をしたらすぐにループを抜けているので、CLRコルーチンがなくて、できん場合はここで終わりにする。
				if (!_moveNext) {
					_finished = true;
					_luaCoroutine = null;
					if (_onComplete != null) {
						_onComplete();
						_onComplete = null;
					}
				}
			}
			// Steps that register no CLR coroutine run back to back within one call, so a script
			// that never registers one runs to its end inside a single Execute.
			while (_coroutineTask == null && _finished == false) {
				object ret;
				_moveNext = _luaCoroutine.MoveNext(out ret, _args);
				// 処理をしたらすぐにループを抜けているので、処理が一つもない場合はここで終わりにする。
				if (!_moveNext && _coroutineTask == null) {
					_finished = true;
					_luaCoroutine = null;
					if (_onComplete != null) {
						_onComplete();
						_onComplete = null;
					}
				}
				if (_coroutineTask != null) {
					_coroutineTask.Execute();
					if (_coroutineTask.status == Engine.Common.TaskStatus.Execute) {
						return;
					}
					_coroutineTask = null;
					// 処理をしたらすぐにループを抜けているので、CLRコルーチンがなくて、できん場合はここで終わりにする。
					if (!_moveNext) {
						_finished = true;
						_luaCoroutine = null;
						if (_onComplete != null) {
							_onComplete();
							_onComplete = null;
						}
					}
				}
			}
		}
	}
}
