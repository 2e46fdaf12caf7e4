/*
 * Keeps a fixed number of slots whose GameObjects are created lazily by the supplied factory and
 * reused after Release deactivates them. Create returns null when every slot is in use.
 */
using UnityEngine;
using System;

namespace Game.Battle.Utility
{
	public class GameObjectPool
	{
		/// <summary>
		/// The pool holds these structs in an array, so changes are made through _pool[i]; changing
		/// a copy would not update the pool.
		/// </summary>
		private struct PoolObject
		{
			public GameObject obj;
			public bool isAlive;

			public PoolObject(GameObject o)
			{
				obj = o;
				isAlive = true;
			}
		}
		private PoolObject[] _pool;
		private Func<GameObject> _customCreateAction;
		private Action<GameObject, object[]> _onCreate;

		public GameObjectPool(int maxCount, Func<GameObject> customCreateAction, Action<GameObject, object[]> onCreate = null)
		{
			_customCreateAction = customCreateAction;
			_onCreate = onCreate;
			_pool = new PoolObject[maxCount];

			for (var i = 0; i < _pool.Length; i++)
			{
				_pool[i] = new PoolObject();
				_pool[i].isAlive = false;
			}
		}

		private int GetInactive()
		{
			for (var i = 0; i < _pool.Length; i++)
			{
				if (!_pool[i].isAlive) return i;
			}
			Debug.LogWarning("pool is full");
			return -1;
		}

		public GameObject Create(params object[] args)
		{
			int index = GetInactive(); 
			if(index < 0) return null;
			// Calls the factory only when a slot is used for the first time.
			if(_pool[index].obj == null) _pool[index].obj = _customCreateAction();
			// onCreate runs on every Create, including reuse, and before the object is activated.
			if (_onCreate != null) _onCreate(_pool[index].obj, args);
			_pool[index].obj.SetActive(true);
			_pool[index].isAlive = true;
			return _pool[index].obj;
		}

		public void Release(GameObject obj)
		{
			for (var i = 0; i < _pool.Length; i++)
			{
				// Matches by reference; an object that does not belong to this pool is ignored.
				if (_pool[i].obj == obj)
				{
					obj.SetActive(false);
					_pool[i].isAlive = false;
				}
			}
		}

		public void ClearPool()
		{
			for (var i = 0; i < _pool.Length; i++)
			{
				if (_pool[i].obj != null)
				{
					UnityEngine.Object.Destroy(_pool[i].obj);
					_pool[i].isAlive = false;
				}
			}
		}

		/// <summary>
		/// Returns an empty pool of the same size and factories; no objects are shared.
		/// </summary>
		public GameObjectPool Clone()
		{
			return new GameObjectPool(_pool.Length, _customCreateAction, _onCreate);
		}

		public void SetVisible(bool visible) 
		{
			for (var i = 0; i < _pool.Length; i++)
			{
				GameObject obj = _pool[i].obj;
				if (obj != null)
				{
					obj.GetComponent<Renderer>().enabled = visible;
				}
			}
		}
	}
}
