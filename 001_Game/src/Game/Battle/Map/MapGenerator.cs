/*
 * Builds a MapInstance from a floor-type array and a 2D cost grid. Each grid entry gets one Cell,
 * whose floor attributes are looked up by id in the master data and whose moveCost comes from the
 * grid.
 */
using UnityEngine;
using Game.MasterLegacy;

namespace Game.Battle.Map
{
	public class MapGenerator
	{
		public MapGenerator ()
		{
		}
		public static MapInstance Generate(int[] types, int[,] cellMap, UnityEngine.Vector3 offset)
		{
			// The grid's first dimension is x, the columns, and its second is y, the rows.
			var cells = new Cell[cellMap.GetLength(0), cellMap.GetLength(1)];
			int cellColNum = cellMap.GetLength(0);
			int cellRowNum = cellMap.GetLength(1);
			for (int y = 0; y < cellRowNum; y++)
			{
				for (int x = 0; x < cellColNum; x++)
				{
					cells[x, y] = new Cell();
					// types is read row by row: cell (x,y) uses types[y*columns+x], so with 4
					// columns cell (1,2) uses types[9]. types needs at least one entry per grid
					// cell.
					cells[x, y].attr = Engine.Common.Singleton<MasterHolder>.instance.floorAttributes.GetRowById( types[( y * cellColNum ) + x] );
					cells[x, y].moveCost = cellMap[x, y];
				}
			}
			return new MapInstance (cells, offset);
		}
	}
}
