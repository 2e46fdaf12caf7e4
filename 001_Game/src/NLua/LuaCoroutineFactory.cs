using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace NLua {
	public class LuaCoroutineFactory {
		Lua _vm;
		int _seed;
		LuaFunction _coroutineRunner;
		LuaFunction _yieldDataSetter;

		public LuaCoroutineFactory(Lua vm) {
			SetupLuaVM(vm);
			_vm = vm;
		}

		/// <summary>
		/// Ids count up from 1 and restart at 1 after 20000000, so an id can match one handed out
		/// earlier.
		/// </summary>
		int NewId() {
			_seed++;
			if ( _seed > 20000000 ) {
				_seed = 1;
			}
			return _seed;
		}

		/// <summary>
		/// Each call returns the next resume function, or nil once the coroutine is dead, plus the
		/// yielded value. The used handle is disposed before the next one replaces it. A Lua error
		/// surfaces as an exception from Call.
		/// </summary>
		static IEnumerator LuaThreadWrapper(LuaFunction resumeCo)
		{
			while (true) {
				object[] ret = resumeCo.Call();
				resumeCo.Dispose();
				resumeCo = ret[0] as LuaFunction;
				if (resumeCo == null) {
					yield break;
				}
				yield return ret[1];
			}
		}

		~LuaCoroutineFactory() {
			if (_coroutineRunner != null) _coroutineRunner.Dispose();
			if (_yieldDataSetter != null) _yieldDataSetter.Dispose();
		}

		void SetupLuaVM(Lua vm) {
			/*
			 * The code used in Lua to make life easier. The first part allows the creation of
			 * coroutines, while the second part makes it so we can give data to the launching
			 * coroutine. This isn't possible with the normal coroutine facilities because
			 * coroutine.wrap doesn't allow you to get the coroutine object itself to talk to it.
			 * 
			 * We set this all up right away and then take out the two pieces of Lua that we need.
			 */
			object[] ret = vm.DoString(@"
                local resume_contexts = {}
                return function (f, id)
                    local co = coroutine.create(f);
                    local function resume ()
                        local ok, r = coroutine.resume(co, resume_contexts[id]);
                        if not ok then
                            error(r)
                        end
                        if coroutine.status(co) ~= 'dead' then
                            return resume, r
                        else
                            return nil, nil
                        end
                    end
                    return resume
                end, function (id, obj)
                    resume_contexts[id] = obj
                end", "coroutine_system");
			// Order follows the chunk's return values: runner first, then the data setter.
			_coroutineRunner = ret[0] as LuaFunction;
			_yieldDataSetter = ret[1] as LuaFunction;
		}

		public int currentCoroutineId {
			get {
				// Throws until SetYieldData has set the global at least once.
				return int.Parse(_vm.GetString("current_coroutine_id"));
			}
		}

		public void SetYieldData(int id, params object[] obj) {
			// The global is updated first so currentCoroutineId reports the coroutine about to
			// resume.
			_vm.DoString("current_coroutine_id = " + id, "chunk");
			_yieldDataSetter.Call(id, obj);
		}

		/// <summary>
		/// Constructs a LuaCoroutine out of a Lua function. The function will not be called
		/// until the first MoveNext on the LuaCoroutine
		/// </summary>
		public LuaCoroutine Create(LuaFunction func) {
			int id = NewId();
			// coroutine.create does not run func; the closure holds it, so the handle can be
			// disposed.
			LuaFunction resumeCo = (LuaFunction)_coroutineRunner.Call(func, id)[0];
			IEnumerator itr = LuaThreadWrapper(resumeCo);
			func.Dispose();
			return new LuaCoroutine(this, itr, id);
		}

		/// <summary>
		/// Compile a chunk into a LuaCoroutine
		/// </summary>
		public LuaCoroutine Create(byte[] str, string name = "coroutine_chunk") {
			return Create(_vm.LoadString(str, name));
		}

		/// <summary>
		/// Releases the references to the Lua helpers of the coroutine system.
		/// None of the LuaCoroutines can be used after cleanup has run.
		/// </summary>
		public void Dispose() {
			_coroutineRunner = null;
			_yieldDataSetter = null;
		}
	}
}
