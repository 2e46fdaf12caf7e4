// Outline of an auto skill's range around its owner, in the buff or debuff outline look.
using System.Collections.Generic;
using Game.Battle.Battler;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class AutoSkillRangeRenderer
	{
		private GameObjectPool _pool;
		private Vector3 _offset;
		private float _cellSize;
		private Material[] _buffMaterials;
		private Material[] _debuffMaterials;
		private List<GameObject> _shown = new List<GameObject>();

		public AutoSkillRangeRenderer(GameObjectPool pool, Vector3 offset, float cellSize, Material[] buffMaterials, Material[] debuffMaterials)
		{
			_pool = pool;
			_offset = offset;
			_cellSize = cellSize;
			_buffMaterials = buffMaterials;
			_debuffMaterials = debuffMaterials;
		}

		/// <summary>
		/// A skill with any positive script counts as a buff; each skill slot takes its own material.
		/// </summary>
		public void Show(IBattler battler, int skillIndex, int width, int height)
		{
			// The earlier outline is released first, so only one skill's range shows at a time.
			Clear();
			var skill = battler.initialAutoSkills[skillIndex];
			if (skill == null || skill.range == null)
				return;
			bool buff = false;
			foreach (var script in skill.scripts)
			{
				if (script != null && script.influence > 0)
				{
					buff = true;
					break;
				}
			}
			var materials = buff ? _buffMaterials : _debuffMaterials;
			// For example, 3 materials and skill 4 give materials[1]. With a null or empty array,
			// the pooled object keeps its material.
			Material material = (materials != null && materials.Length > 0) ? materials[skillIndex % materials.Length] : null;
			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x)
				{
					// Every cell of the width by height grid is tested against the range from the
					// owner's cell.
					if (!skill.range.CheckInRange(battler.controller.cellPos, x, y))
						continue;
					var go = _pool.Create();
					// When the pool gives nothing, drawing stops and the range shows only in part.
					if (go == null)
						return;
					// With cellSize 2, cell (3, 1) goes to offset + viewOffset + (6, 0, 2).
					go.transform.position = _offset + MapOutlineRenderer.viewOffset + new Vector3(x * _cellSize, 0f, y * _cellSize);
					if (material != null)
						go.GetComponent<Renderer>().material = material;
					_shown.Add(go);
				}
			}
		}

		public void Clear()
		{
			foreach (var go in _shown)
				_pool.Release(go);
			_shown.Clear();
		}

		public void Destroy()
		{
			// The list is dropped without releasing; the pool is cleared instead.
			_shown.Clear();
			_pool.ClearPool();
		}
	}
}
