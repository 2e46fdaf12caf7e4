// Movement range overlay; its shared material is the one the quads of the pool use.
using System;
using Game.Battle.Battler;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class MovementRangeRenderer : MapRangeRenderer
	{
		public Material material;

		public MovementRangeRenderer(GameObjectPool pool, Vector3 offset, float cellSize, int width, int height,
			Func<BattleInstance, IBattler, IntVector2, object[], int> getType)
			: base(pool, offset, cellSize, width, height, getType)
		{
		}

		/// <summary>
		/// Glowing maps animate in the shader, so the time is handed over every frame.
		/// </summary>
		public void Update()
		{
			if (material != null)
				material.SetFloat("_BattleTime", Time.time);
		}
	}
}
