/*
 * Holds a path as an ordered array of (x, y) cell pairs, Key as x and Value as y, filled from
 * ready pairs or from the first max vectors.
 */
using System.Collections.Generic;
using Game.Battle.Utility;
namespace Game.Battle.Map.Path
{
	public class MovementPath : Path
	{
		public MovementPath(KeyValuePair<int, int>[] list)
		{
			this.indices = list;
		}
		public MovementPath(IntVector2[] list, int max)
		{
			this.indices = new KeyValuePair<int, int>[max];
			for (int i = 0; i < max; i++)
			{
				ref KeyValuePair<int, int> ptr = ref this.indices[i];
				IntVector2 intVector = list[i];
				ptr = new KeyValuePair<int, int>(intVector.x, intVector.y);
			}
		}
		/// <summary>
		/// depth is the index of the first matching step, 0 at the path's start, or -1 when the
		/// cell is absent.
		/// </summary>
		public bool IsContain(int x, int y, out int depth)
		{
			for (int i = 0; i < this.indices.Length; i++)
			{
				KeyValuePair<int, int> keyValuePair = this.indices[i];
				if (keyValuePair.Key == x && keyValuePair.Value == y)
				{
					depth = i;
					return true;
				}
			}
			depth = -1;
			return false;
		}
	}
}
