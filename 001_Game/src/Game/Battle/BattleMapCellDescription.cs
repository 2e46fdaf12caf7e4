/*
 * Describes a battle map's grid: its size in cells, its world offset and per-cell type values,
 * which the constructor leaves unset.
 */
using UnityEngine;
namespace Game.Battle
{
	public class BattleMapCellDescription
	{
		public int width;
		public int height;

		public Vector3 offset;

		public int[] cellTypes;

		public BattleMapCellDescription(Vector3 ofs, int w, int h)
		{
			offset = ofs;
			width = w;
			height = h;
		}
	}
}
