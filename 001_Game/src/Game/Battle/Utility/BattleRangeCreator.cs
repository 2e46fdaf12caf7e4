/*
 * Builds skill target areas as lists of grid offsets that RangeSource places around a base
 * position, with positive y in front and x to the sides. CreateRange maps each RangeType to one
 * shape builder and passes offset, edgeonly and size. Each of these parameters means something
 * different in each shape, and several shapes ignore some of them.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Battle.Controller;
using Game.Battle;
using Game.Battle.Battler;
using Game.Battle.Skill;

namespace Game.Battle.Utility
{
	public class BattleRangeCreator
	{
		public enum RangeType
		{
			Range_FrontLine = 1,
			Range_BackLine = 2,
			Range_Explosion = 3,
			Range_Forward = 4,
			Range_Cross = 5,
			Range_Circle = 6,
			Range_Adjacent = 7,
			Range_Fan = 8,
			Range_Surround = 9,
			Range_Fr1Bk1 = 10,
			Range_Fr2Bk1 = 11,
			Range_Forward3 = 12,
			Range_Cavity3 = 13,
			Range_Box = 99,
		}

		/// <summary>
		/// Types without a case leave positions null. Range_Cavity3 ignores offset and edgeonly and
		/// uses size - 1 as the hole radius with a ring 3 cells wide. The two front-and-back types
		/// and Range_Box also ignore edgeonly.
		/// </summary>
		public static IRangeSource CreateRange(RangeType type, IntVector2 basePos, int offset, bool edgeonly, int size) 
		{
			IntVector2[] positions = null;
			switch(type) 
			{
			default: break;
			case RangeType.Range_FrontLine:
				positions = CreateAsFrontLine(edgeonly, offset, size);
				break;
			case RangeType.Range_BackLine:
				positions = CreateAsBackLine(edgeonly, offset, size);
				break;
			case RangeType.Range_Explosion:
				positions = CreateAsExplosion(edgeonly, offset, size);
				break;
			case RangeType.Range_Forward:
				positions = CreateAsForward(edgeonly, offset, 0, size);
				break;
			case RangeType.Range_Cross:
				positions = CreateAsCross(edgeonly, offset, size, size);
				break;
			case RangeType.Range_Circle:
				positions = CreateAsCircle(edgeonly, offset, size);
				break;
			case RangeType.Range_Adjacent:
				positions = CreateAsAdjacent(edgeonly, offset, size, size);
				break;
			case RangeType.Range_Fan:
				positions = CreateAsFan(edgeonly, offset, size);
				break;
			case RangeType.Range_Surround:
				positions = CreateAsSurround(edgeonly, offset, size);
				break;
			case RangeType.Range_Fr1Bk1:
				positions = CreateAsFrontAndBack(offset, 1, 1, size);
				break;
			case RangeType.Range_Fr2Bk1:
				positions = CreateAsFrontAndBack(offset, 2, 1, size);
				break;
			case RangeType.Range_Box:
				positions = CreateAsBox(offset, size);
				break;
			case RangeType.Range_Forward3:
				positions = CreateAsForward(edgeonly, offset, 1, size);
				break;
			case RangeType.Range_Cavity3:
				positions = CreateAsCavity(size - 1, 3);
				break;
			}

			return new RangeSource(basePos, positions);
		}

		// 敵陣最前線のみ
		private static IntVector2[] CreateAsFrontLine(bool edgeonly, int offset, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// One row at y = 1 + offset with 2 * size + 1 cells, centre first; size 1 and offset 0
			// give (0,1), (-1,1), (1,1). edgeonly has no effect.
			positions.Add(new IntVector2(0, 1 + offset));
			for (var i = 1; i <= size; i++) 
			{
				positions.Add(new IntVector2(-i, 1 + offset));
				positions.Add(new IntVector2( i, 1 + offset));			
			}
			return positions.ToArray();
		}

		// 自分陣最後列のみ
		private static IntVector2[] CreateAsBackLine(bool edgeonly, int offset, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// Mirror of the front line, placed at y = -1 - offset behind the base.
			positions.Add(new IntVector2(0, -1 - offset));
			for (var i = 1; i <= size; i++) 
			{
				positions.Add(new IntVector2(-i, -1 - offset));
				positions.Add(new IntVector2( i, -1 - offset));			
			}
			return positions.ToArray();
		}

		// 前列
		private static IntVector2[] CreateAsForward(bool edgeonly, int offset, int sizeWidth, int sizeForward) {
			List<IntVector2> positions = new List<IntVector2>();
			// Fills rows 1 to sizeForward, or only the last row when edgeonly is set, each 2 *
			// sizeWidth + 1 wide. Range_Forward passes width 0 for a single column; Range_Forward3
			// passes width 1, so sizeForward 2 gives 6 cells.
			for (var j = edgeonly ? sizeForward : 1; j <= sizeForward; j++) 
			{
				for (var i = -sizeWidth; i <= sizeWidth; i++) 
				{
					positions.Add(new IntVector2(i, j + offset));
				}
			}
			return positions.ToArray();
		}

		// 前後列+両隣（ダイヤ形）
		private static IntVector2[] CreateAsCross(bool edgeonly, int offset, int sizeFront, int sizeSide) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// A column of 2 * sizeFront + 1 cells starting at y = 1 + offset, plus side arms on
			// its middle row; size 1 gives (0,1), (0,2), (0,3), (-1,2), (1,2).
			for (var j = 1; j <= sizeFront * 2 + 1; j++) 
			{
				positions.Add(new IntVector2(0, j + offset));
			}
			for (var i = 1; i <= sizeSide; i++) 
			{
				positions.Add(new IntVector2( -i, sizeFront + 1 + offset));
				positions.Add(new IntVector2( i, sizeFront + 1 + offset));
			}
			return positions.ToArray();
		}

		// 爆発範囲（菱形）
		private static IntVector2[] CreateAsExplosion(bool edgeonly, int offset, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// offset widens the radius, and cells are kept by Manhattan distance, as a full
			// diamond or only its outline when edgeonly is set. Size 1 with offset 0 gives 5 cells
			// centred on the base; (j, i) order does not change the set because the shape is
			// symmetric.
			size = size + offset;
			for (var j = -size; j <= size; j++) 
			{
				for (var i = -size; i <= size; i++) 
				{
					if (edgeonly)
					{
						if (Mathf.Abs(i) + Mathf.Abs(j) != size) continue;
					}
					else
					{
						if (Mathf.Abs(i) + Mathf.Abs(j) > size) continue;
					}
					positions.Add(new IntVector2(j, i));
				}
			}
			return positions.ToArray();
		}

		// 範囲対象（円形）
		private static IntVector2[] CreateAsCircle(bool edgeonly, int offset, int size) 
		{
			// d is taken before size is widened and shifts the diamond forward. With size 1 and
			// offset 0, the centre is (0,2) and the cells span y 1 to 3.
			int d = size + 1;
			List<IntVector2> positions = new List<IntVector2>();
			size = size + offset;
			for (var j = -size; j <= size; j++) 
			{
				for (var i = -size; i <= size; i++) 
				{
					if (edgeonly)
					{
						if (Mathf.Abs(i) + Mathf.Abs(j) != size) continue;
					}
					else
					{
						if (Mathf.Abs(i) + Mathf.Abs(j) > size) continue;
					}
					positions.Add(new IntVector2(j, i + d));
				}
			}
			return positions.ToArray();
		}

		private static IntVector2[] CreateAsSurround(bool edgeonly, int offset, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// A square with half-width size + offset; edgeonly keeps only its border. Size 1 gives
			// 9 cells, or 8 without the centre when edgeonly is set.
			size = size + offset;
			for (var j = -size; j <= size; j++) 
			{
				for (var i = -size; i <= size; i++) 
				{
					if (edgeonly && i != -size && i != size && j != -size && j != size)
						continue;
					positions.Add(new IntVector2(j, i));
				}
			}
			return positions.ToArray();
		}

		private static IntVector2[] CreateAsFan(bool edgeonly, int offset, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// Row j has 2j - 1 cells, so size 3 gives 1 + 3 + 5 = 9 cells in a widening fan;
			// offset pushes the whole fan forward.
			for (var j = 1; j <= size; j++) 
			{
				for (var i = -(j - 1); i <= j - 1; i++) 
				{
					positions.Add(new IntVector2(i, j + offset));
				}
			}
			return positions.ToArray();
		}

		// 十字
		private static IntVector2[] CreateAsAdjacent(bool edgeonly, int offset, int sizeFrontAndBack, int sizeSide) 
		{
			List<IntVector2> positions = new List<IntVector2>();
			// Four arms around the base. offset moves each arm's first cell outward, so size 1
			// with offset 0 gives the 4 orthogonal neighbours.
			for (var j = 1; j <= sizeFrontAndBack; j++) 
			{
				positions.Add(new IntVector2( 0,  j + offset));
				positions.Add(new IntVector2( 0, -j - offset));
			}
			for (var i = 1; i <= sizeSide; i++) 
			{
				positions.Add(new IntVector2(-i - offset, 0));
				positions.Add(new IntVector2( i + offset, 0));
			}				
			return positions.ToArray();
		}

		// 中心を挟んで前１後１（水平）
		private static IntVector2[] CreateAsFrontAndBack(int offset, int front, int back, int size) {
			// A rectangle from back + offset rows behind to front + offset rows ahead, including
			// the base row, with a width of 2 * (size - 1 + offset) + 1. Range_Fr1Bk1 with size 2
			// and offset 0 gives a 3 by 3 block of 9 cells.
			int sx = size - 1;
			List<IntVector2> positions = new List<IntVector2>();			
			for (var j = -back - offset; j <= front + offset; j++)
			{
				for (var i = -sx - offset; i <= sx + offset; i++) 
				{
					positions.Add(new IntVector2(i, j));
				}
			}
			return positions.ToArray();
		}

		// 前後左右全て
		private static IntVector2[] CreateAsBox(int offset, int size) 
		{
			int sx = size - 1;
			List<IntVector2> positions = new List<IntVector2>();	
			// The centre is added first and skipped inside the loop, so it appears once at index
			// 0. Size 2 gives 9 cells; size 1 gives only the centre.
			positions.Add(IntVector2.zero);		
			for (var j = -sx; j <= sx; j++)
			{
				for (var i = -sx; i <= sx; i++) 
				{
					if (i == 0 && j == 0) continue;
					positions.Add(new IntVector2(j, i));
				}
			}
			return positions.ToArray();
		}

		private static IntVector2[] CreateAsCavity(int cavity, int size) 
		{
			List<IntVector2> positions = new List<IntVector2>();	
			// A square with half-width size + cavity, minus the inner square with half-width
			// cavity. Range_Cavity3 with size 2 gives 81 - 9 = 72 cells.
			for (var j = -(size + cavity); j <= (size + cavity); j++)
			{
				for (var i = -(size + cavity); i <= (size + cavity); i++) 
				{
					if (-cavity <= i && i <= cavity && -cavity <= j && j <= cavity) continue;
					positions.Add(new IntVector2(j, i));
				}
			}
			return positions.ToArray();
		}
	}
}
