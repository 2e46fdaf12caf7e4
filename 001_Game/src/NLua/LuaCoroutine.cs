/*
 * Steps one Lua coroutine: each MoveNext hands its values to the factory under this id, then
 * advances the wrapped enumerator and reports its yielded value.
 */
using System.Collections;
using System.Collections.Generic;

namespace NLua {
	/// <summary>
	/// LuaCoroutine is an instantiation of a Lua coroutine.
	/// </summary>
	public class LuaCoroutine {
		IEnumerator _co;
		LuaCoroutineFactory _factory;
		int _id;

		public LuaCoroutine(LuaCoroutineFactory f, IEnumerator it, int id) {
			_factory = f;
			_co = it;
			_id = id;
		}
	
		public int id {
			get {
				return _id;
			}
		}
		
		/// <summary>
		/// Values are stored before advancing so the resumed Lua step receives them; ret is null
		/// once finished.
		/// </summary>
		public bool MoveNext(out object ret, params object[] val) {
			_factory.SetYieldData(_id, val);
			if (_co.MoveNext()) {
				ret = _co.Current;
				return true;
			} else {
				ret = null;
				return false;
			}
		}

	}
}
