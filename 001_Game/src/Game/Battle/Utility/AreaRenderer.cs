// Event and replacement areas on the battle map: a look per marked cell, drawn with the area materials.
using System;
using System.Collections.Generic;
using Game.Battle.Battler;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class AreaRenderer : MapRangeRenderer
	{
		public enum AreaType
		{
			AreaType_ReplaceArea,
			AreaType_Selected,
		}

		private Dictionary<IntVector2, AreaType> _descs = new Dictionary<IntVector2, AreaType>();

		public Material[] materials;

		public AreaRenderer(GameObjectPool pool, Vector3 offset, float cellSize, int width, int height,
			Func<BattleInstance, IBattler, IntVector2, object[], int> getType,
			Action<BattleInstance, IBattler, GameObject, int> onShow)
			: base(pool, offset, cellSize, width, height, getType, onShow)
		{
		}

		public void AddDesc(IntVector2 pos, AreaType type)
		{
			_descs[pos] = type;
		}

		public void RemoveDesc(IntVector2 pos)
		{
			_descs.Remove(pos);
		}

		public void ClearDesc()
		{
			_descs.Clear();
		}

		/// <summary>
		/// The area type is the material index; -1 for an unmarked cell or a type with no material.
		/// </summary>
		public int GetMaterialIndex(IntVector2 pos)
		{
			AreaType type;
			if (!_descs.TryGetValue(pos, out type))
				return -1;
			int index = (int)type;
			return (materials == null || index < materials.Length) ? index : -1;
		}

		public void Update()
		{
			if (materials == null)
				return;
			foreach (var m in materials)
			{
				if (m != null)
					m.SetFloat("_BattleTime", Time.time);
			}
		}
	}
}
