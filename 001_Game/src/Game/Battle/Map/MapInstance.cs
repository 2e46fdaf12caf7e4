/*
 * Wraps a two-dimensional array of battle cells, indexed [x, y], that sits in world space at a
 * fixed offset, and converts between cell indices and world positions along the x and z axes.
 * Movement ranges go to a MovementRangeFinder built once over this map. Paths inside a range go to
 * a MovementPathFinder built on each call over the range's own map. Unrestricted paths go through
 * the shared A* Grid after its node costs are refilled from the cells. It also picks destination
 * cells: a free cell for revival, found by a recursive search that shares three fields and each
 * cell's isDirty mark; skill firing cells sorted by distance; and the best movable cell for a move
 * or a skill.
 */
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Map.Path;
using Game.Battle.Map.Path.AStar;
using Game.Battle.Utility;
using Master;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Battle.Map
{
	public class MapInstance
	{
		public Cell[, ] cells;
		/// <summary>
		/// Sized from the two dimensions of cells, so node [i][j] matches cell [i, j]; every A*
		/// call here overwrites the costs of all nodes.
		/// </summary>
		public Game.Battle.Map.Path.AStar.Grid grid;
		private MovementRangeFinder _rangeFinder;
		private MovementPathFinder _pathFinder;
		private Vector3 _offset;
		/// <summary>
		/// _foundEmptyPoint, _emptyPointResult and _depth hold the state of one _FindEmptyPoint
		/// search, and FindNearestRevivablePoint resets them around it.
		/// </summary>
		private bool _foundEmptyPoint = false;
		private IntVector2 _emptyPointResult;
		private int _depth;
		public MapInstance(Cell[, ] c, Vector3 offset)
		{
			this.cells = c;
			this.grid = new Game.Battle.Map.Path.AStar.Grid(this.cells.GetLength(0), this.cells.GetLength(1));
			this._offset = offset;
			this._rangeFinder = new MovementRangeFinder(this);
		}
		public Vector3 offset
		{
			get
			{
				return this._offset;
			}
		}
		/// <summary>
		/// Returns null for any index outside the array, so callers and the recursive search can
		/// probe the neighbours of edge cells without their own bounds checks.
		/// </summary>
		public Cell GetCellSafe(int x, int y)
		{
			if (x < 0 || x >= this.cells.GetLength(0) || y < 0 || y >= this.cells.GetLength(1))
			{
				return null;
			}
			return this.cells[x, y];
		}
		/// <summary>
		/// Coordinates outside the map are ignored; the mark stays until ClearStatus runs.
		/// </summary>
		public void SetZoC(int x, int y, int teamIndex)
		{
			Cell cellSafe = this.GetCellSafe(x, y);
			if (cellSafe != null)
			{
				cellSafe.isInZoC = true;
				cellSafe.teamIndex = teamIndex;
			}
		}
		/// <summary>
		/// Resets the ZoC, leap ban and active skill marks on every cell; isDirty and teamIndex are
		/// not touched.
		/// </summary>
		public void ClearStatus()
		{
			for (int i = 0; i < this.cells.GetLength(0); i++)
			{
				for (int j = 0; j < this.cells.GetLength(1); j++)
				{
					Cell cell = this.cells[i, j];
					cell.isInZoC = false;
					cell.SetBanLeap(false);
					cell.isInActiveSkillRange = false;
					cell.ClearActiveSkillShootableArea();
				}
			}
		}
		/// <summary>
		/// Map x becomes world x and map y becomes world z, at height 0; with offset (10, 0, 5),
		/// cell (2, 3) maps to (12, 0, 8).
		/// </summary>
		public Vector3 CalculateMapIndexToPosition(IntVector2 mapPos)
		{
			return new Vector3((float)mapPos.x, 0f, (float)mapPos.y) + this._offset;
		}
		/// <summary>
		/// Inverse of CalculateMapIndexToPosition, rounding to the nearest cell and ignoring
		/// height; with offset (10, 0, 5), position (12.4, 1, 7.6) gives (2, 3).
		/// </summary>
		public IntVector2 CalculatePositionToMapIndex(Vector3 pos)
		{
			Vector3 vector = pos - this.offset;
			return new IntVector2(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.z));
		}
		/// <summary>
		/// Returns what is left after rounding to a cell, so each component stays within half a
		/// cell of zero; the same (12.4, 1, 7.6) gives about (0.4, 0, -0.4).
		/// </summary>
		public Vector3 CalculatePositionToMicroPos(Vector3 pos)
		{
			Vector3 vector = pos - this.offset;
			return new Vector3(vector.x - (float)Mathf.RoundToInt(vector.x), 0f, vector.z - (float)Mathf.RoundToInt(vector.z));
		}
		public MovementRangeMap FindMovementRange(UnitMoveTypes.MoveType moveType, int x, int y, IRangeSource range, int cost, int teamIndex)
		{
			return this._rangeFinder.FindMovementRange(moveType, x, y, range, cost, teamIndex);
		}
		public MovementPath FindMovementPathAtMovementRange(UnitMoveTypes.MoveType moveType, MovementRangeMap range, IntVector2 start, IntVector2 end, int moveCost, int team)
		{
			// The finder is built over the given range's map rather than over this map's cells.
			this._pathFinder = new MovementPathFinder(range.map);
			return this._pathFinder.FindPath(moveType, start, end, moveCost, team);
		}
		/// <summary>
		/// Refills every grid node from the cells before searching, so each call reflects the
		/// objects currently on the map for the given move type.
		/// </summary>
		public MovementPath FindMovementPathByAStar(UnitMoveTypes.MoveType moveType, IntVector2 start, IntVector2 end)
		{
			for (int i = 0; i < this.cells.GetLength(0); i++)
			{
				for (int j = 0; j < this.cells.GetLength(1); j++)
				{
					bool passableX = true;
					bool passableY = true;
					this.grid.nodes[i][j].canStop = true;
					// A cell holding an object blocks both axes and cannot be stopped on. The two
					// checks below reopen an axis when both neighbours along it are free, so a
					// unit may pass straight through without stopping. Border cells on an axis
					// never get that reopening.
					if (this.cells[i, j].IsObjectOn(moveType))
					{
						passableX = false;
						passableY = false;
						this.grid.nodes[i][j].canStop = false;
					}
					if (i > 0 && i < this.cells.GetLength(0) - 1 && !this.cells[i - 1, j].IsObjectOn(moveType) && !this.cells[i + 1, j].IsObjectOn(moveType))
					{
						passableX = true;
					}
					if (j > 0 && j < this.cells.GetLength(1) - 1 && !this.cells[i, j - 1].IsObjectOn(moveType) && !this.cells[i, j + 1].IsObjectOn(moveType))
					{
						passableY = true;
					}
					// Step cost is this cell's Manhattan distance from start, not a constant: with
					// start (0, 0), cell (2, 3) costs 5 on an open axis, and a blocked axis costs
					// positive infinity.
					if (passableX)
					{
						this.grid.nodes[i][j].costX = (float)(Mathf.Abs(i - start.x) + Mathf.Abs(j - start.y));
					}
					else
					{
						this.grid.nodes[i][j].costX = float.PositiveInfinity;
					}
					if (passableY)
					{
						this.grid.nodes[i][j].costY = (float)(Mathf.Abs(i - start.x) + Mathf.Abs(j - start.y));
					}
					else
					{
						this.grid.nodes[i][j].costY = float.PositiveInfinity;
					}
				}
			}
			// When end cannot be reached, Grid.FindPath returns a path to the reached cell closest
			// to end.
			return this.grid.FindPath(start, end, 1f);
		}
		/// <summary>
		/// Depth-first flood from (x, y) in the order +x, -x, +y, -y. Cells are marked isDirty on
		/// first visit, and out-of-range cells end a branch. Once a cell without an object is
		/// found, every later call returns at once. The result is the first free cell in this
		/// visiting order, which depends on that order rather than on distance.
		/// </summary>
		private void _FindEmptyPoint(UnitMoveTypes.MoveType moveType, int x, int y)
		{
			this._depth++;
			// Only logs once nesting passes 50; the search carries on.
			if (this._depth > 50)
			{
				Debug.LogError("too deep");
			}
			if (!this._foundEmptyPoint)
			{
				Cell cellSafe = this.GetCellSafe(x, y);
				if (cellSafe != null && !cellSafe.isDirty)
				{
					cellSafe.isDirty = true;
					if (cellSafe.IsObjectOn(moveType))
					{
						this._FindEmptyPoint(moveType, x + 1, y);
						this._FindEmptyPoint(moveType, x - 1, y);
						this._FindEmptyPoint(moveType, x, y + 1);
						this._FindEmptyPoint(moveType, x, y - 1);
					}
					else
					{
						this._foundEmptyPoint = true;
						this._emptyPointResult = new IntVector2(x, y);
					}
				}
			}
			this._depth--;
		}
		/// <summary>
		/// Starts a fresh search from (sx, sy), then clears every isDirty mark and the depth
		/// counter so the next search can visit all cells again. If (sx, sy) itself holds no
		/// object, it is returned as is.
		/// </summary>
		public void FindNearestRevivablePoint(UnitMoveTypes.MoveType moveType, int sx, int sy, out int nx, out int ny)
		{
			this._foundEmptyPoint = false;
			this._FindEmptyPoint(moveType, sx, sy);
			this._depth = 0;
			for (int i = 0; i < this.cells.GetLength(0); i++)
			{
				for (int j = 0; j < this.cells.GetLength(1); j++)
				{
					this.cells[i, j].isDirty = false;
				}
			}
			nx = this._emptyPointResult.x;
			ny = this._emptyPointResult.y;
		}
		/// <summary>
		/// Scores a candidate cell by where it lies relative to the target's facing. The direction
		/// from the cell to the target is taken relative to the target's current direction. Up then
		/// scores 10, Left or Right 5, Down 1, and any other value 0.
		/// </summary>
		private int EvalPos(IntVector2 pos, IBattler source, IBattler target)
		{
			BattlerProperty.Direction direction = BattleCharacterController.Vector2Direction(target.controller.cellPos - pos, BattleCharacterController.angleOffset);
			direction = BattleCharacterController.NormalizedDirection((int)target.controller.currentDir - (int)direction);
			int result = 0;
			switch (direction)
			{
			case BattlerProperty.Direction.Right:
			case BattlerProperty.Direction.Left:
				result = 5;
				break;
			case BattlerProperty.Direction.Up:
				result = 10;
				break;
			case BattlerProperty.Direction.Down:
				result = 1;
				break;
			}
			return result;
		}
		public IntVector2[] FindActiveSkillShootableArea(IBattler source, int skillIndex, MovementRangeMap range, IBattler target)
		{
			// targetIndex is the target's place in the skill's candidate list: 0 when target is
			// null, and -1 when target is not in the list, as List.IndexOf returns -1.
			int targetIndex = 0;
			if (target != null)
			{
				List<IBattler> activeSkillTargetCandidates = source.owner.GetActiveSkillTargetCandidates(source, skillIndex);
				targetIndex = activeSkillTargetCandidates.IndexOf(target);
			}
			List<IntVector2> list = new List<IntVector2>();
			// The loops use this map's dimensions but read range.map.cells, so the range map must
			// be at least as large.
			for (int i = 0; i < this.cells.GetLength(0); i++)
			{
				for (int j = 0; j < this.cells.GetLength(1); j++)
				{
					Cell cell = range.map.cells[i, j];
					if (!cell.IsAllowEntry(source.moveType, true))
					{
						continue;
					}
					if (!cell.IsActiveSkillShootableArea(skillIndex, targetIndex))
					{
						continue;
					}
					list.Add(new IntVector2(i, j));
				}
			}
			// Orders cells by Manhattan distance from the source's cell, nearest first: with the
			// source at (4, 4), (5, 4) at distance 1 comes before (2, 5) at distance 3. List.Sort
			// is not stable, so cells at equal distance come in no fixed order.
			list.Sort(delegate(IntVector2 l, IntVector2 r)
			{
				int lDistance = Mathf.Abs(l.x - source.controller.cellPos.x) + Mathf.Abs(l.y - source.controller.cellPos.y);
				int rDistance = Mathf.Abs(r.x - source.controller.cellPos.x) + Mathf.Abs(r.y - source.controller.cellPos.y);
				if (lDistance < rDistance)
				{
					return -1;
				}
				if (lDistance > rDistance)
				{
					return 1;
				}
				return 0;
			});
			return list.ToArray();
		}
		/// <summary>
		/// nx and ny stay -1 when no cell qualifies. A negative skill index looks for a cell near
		/// `to`; otherwise it scans for the best-scored firing cell for that skill.
		/// </summary>
		public void FindNearestMovablePoint(IBattler source, IBattler target, IntVector2 to, MovementRangeMap range, int checkSkillAreaIndex, out int nx, out int ny)
		{
			int bestX = -1;
			int bestY = -1;
			int bestScore = -1;
			// Move mode uses `to` directly when it lies inside the range and can be entered;
			// otherwise it walks an A* path from the source's cell toward `to` and keeps its last
			// usable step.
			if (checkSkillAreaIndex < 0)
			{
				Cell cellSafe = range.map.GetCellSafe(to.x, to.y);
				if (cellSafe != null && cellSafe.IsAllowEntry(source.moveType, true))
				{
					bestX = to.x;
					bestY = to.y;
				}
				else
				{
					MovementPath movementPath = this.FindMovementPathByAStar(source.moveType, source.controller.cellPos, to);
					// Keeps the latest step reached. A step that cannot be entered is still taken
					// when the step after it can, so a single blocked cell is passed over. Two
					// blocked steps in a row, or a blocked final step, end the walk at the step
					// kept before. Example: steps A, B (blocked), C, D (blocked) end at C.
					for (int i = 0; i < movementPath.indices.Length; i++)
					{
						KeyValuePair<int, int> step = movementPath.indices[i];
						cellSafe = range.map.cells[step.Key, step.Value];
						if (!cellSafe.IsAllowEntry(source.moveType, true))
						{
							if (i == movementPath.indices.Length - 1)
							{
								break;
							}
							KeyValuePair<int, int> nextStep = movementPath.indices[i + 1];
							Cell nextCell = range.map.cells[nextStep.Key, nextStep.Value];
							if (!nextCell.IsAllowEntry(source.moveType, true))
							{
								break;
							}
						}
						bestX = step.Key;
						bestY = step.Value;
					}
					Debug.Log("find by aster : " + bestX + ", " + bestY);
				}
			}
			else
			{
				// Skill mode works out targetIndex the same way as FindActiveSkillShootableArea.
				int targetIndex = 0;
				if (target != null)
				{
					List<IBattler> activeSkillTargetCandidates = source.owner.GetActiveSkillTargetCandidates(source, checkSkillAreaIndex);
					targetIndex = activeSkillTargetCandidates.IndexOf(target);
				}
				for (int j = 0; j < this.cells.GetLength(0); j++)
				{
					for (int k = 0; k < this.cells.GetLength(1); k++)
					{
						Cell candidate = range.map.cells[j, k];
						if (!candidate.IsAllowEntry(source.moveType, true))
						{
							continue;
						}
						if (checkSkillAreaIndex >= 0 && !candidate.IsActiveSkillShootableArea(checkSkillAreaIndex, targetIndex))
						{
							continue;
						}
						// With no target every cell scores 0, which still beats the starting
						// bestScore of -1, so the first qualifying cell in scan order (x, then y,
						// ascending) wins. With a target, a later cell replaces the best only with
						// a strictly higher EvalPos score, so ties keep the earlier cell.
						int score = (target != null) ? this.EvalPos(new IntVector2(j, k), source, target) : 0;
						if (score > bestScore)
						{
							bestX = j;
							bestY = k;
							bestScore = score;
						}
					}
				}
				if (checkSkillAreaIndex >= 0)
				{
					Debug.Log(string.Concat(new object[]
					{
						"find for skill ",
						checkSkillAreaIndex,
						" : ",
						bestX,
						", ",
						bestY
					}));
				}
				else
				{
					Debug.Log("find : " + bestX + ", " + bestY);
				}
			}
			nx = bestX;
			ny = bestY;
		}
	}
}
