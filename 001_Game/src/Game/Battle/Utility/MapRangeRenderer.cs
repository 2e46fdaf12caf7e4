// Battle map overlay: one pooled quad per cell, the type callback picks each cell's look (-1 draws nothing).
using System;
using System.Collections.Generic;
using Game.Battle.Battler;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class MapRangeRenderer
	{
		protected GameObjectPool _pool;
		protected Vector3 _offset;
		protected float _cellSize;
		protected int _width;
		protected int _height;
		private Func<BattleInstance, IBattler, IntVector2, object[], int> _getType;
		private Action<BattleInstance, IBattler, GameObject, int> _onShow;
		protected List<GameObject> _shown = new List<GameObject>();

		public GameObjectPool pool { get { return _pool; } }

		public MapRangeRenderer(GameObjectPool pool, Vector3 offset, float cellSize, int width, int height,
			Func<BattleInstance, IBattler, IntVector2, object[], int> getType,
			Action<BattleInstance, IBattler, GameObject, int> onShow = null)
		{
			_pool = pool;
			_offset = offset;
			_cellSize = cellSize;
			_width = width;
			_height = height;
			_getType = getType;
			_onShow = onShow;
		}

		public void Show(BattleInstance bi, IBattler battler = null, params object[] args)
		{
			for (int y = 0; y < _height; ++y)
			{
				for (int x = 0; x < _width; ++x)
				{
					int type = _getType(bi, battler, new IntVector2(x, y), args);
					if (type < 0)
						continue;
					// A null from Place means the pool is full, and Show stops there. Cells after
					// it are skipped, and quads already placed stay in _shown.
					var go = Place(x, y, type);
					if (go == null)
						return;
					if (_onShow != null)
						_onShow(bi, battler, go, type);
				}
			}
		}

		/// <summary>
		/// Returns null when the pool is full.
		/// </summary>
		protected GameObject Place(int x, int y, params object[] args)
		{
			var go = _pool.Create(args);
			if (go == null)
				return null;
			// Grid x runs along world X and grid y along world Z, at the offset's height. For
			// example, cellSize 2 and cell (3, 1) give offset + (6, 0, 2).
			go.transform.position = _offset + new Vector3(x * _cellSize, 0f, y * _cellSize);
			_shown.Add(go);
			return go;
		}

		public void Clear()
		{
			foreach (var go in _shown)
				_pool.Release(go);
			_shown.Clear();
		}

		public void Destroy()
		{
			// Unlike Clear, this drops the tracking list without calling Release on each shown
			// object.
			_shown.Clear();
			_pool.ClearPool();
		}
	}
}
