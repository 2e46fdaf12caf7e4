/*
 * Floods movement range from a starting cell and records, in each reachable cell's costForPath,
 * the most movement a unit still has on arriving there. FindMovementRange resets every cell to -1
 * and recurses from the start. Each step is checked against every offset in the range source, and
 * the step is charged the first offset's move cost. Crossing an object is a straight jump, and an
 * enemy zone of control stops further expansion. The result is left on the shared map cells and
 * wrapped in a MovementRangeMap.
 */
using Master;
using UnityEngine;
using Game.Battle.Controller;

namespace Game.Battle.Map.Path
{
    public class MovementRangeFinder
    {
        MapInstance _map;
        /// <summary>
        /// The points give cell offsets checked on every step; points[0] is treated as the main
        /// cell, and jumping is allowed only when there is exactly one point.
        /// </summary>
        IRangeSource _range;

        int _sx;
        int _sy;

        int _team;

        /// <summary>
        /// Call and depth counters are updated during the search but not read here.
        /// </summary>
        int numCall;
        int numMaxDepth;
        int cellSizeX;
        int cellSizeY;

        public MovementRangeFinder(MapInstance map)
        {
            _map = map;
            cellSizeX = map.cells.GetLength(0);
            cellSizeY = map.cells.GetLength(1);
        }

        /// <summary>
        /// Tests whether the cell at (nowX, nowY) can be entered with cost movement left. Only when
        /// isMainCell is set does it write the cell's move cost into moveCost and set isJump if the
        /// step crosses an object.
        /// </summary>
        protected bool CheckCell(UnitMoveTypes.MoveType moveType, 
            int nowX, int nowY, int prevX, int prevY, int cost, bool allowJump, ref int moveCost, bool isMainCell, ref bool isJump)
        {
            if (nowX < 0 || nowX >= cellSizeX || nowY < 0 || nowY >= cellSizeY)
                return false;

            var cell = _map.cells[nowX, nowY];

            var requireCost = cell.moveCost;
            
            // 動けないなら動けない
            if (requireCost < 0)
                return false;

            // 消費移動力を超えてるので無理
            if (cost < requireCost)
                return false;

            // Prunes revisits: with cost 5 and a move cost of 2, a cell already holding 3 or more
            // is rejected, while one holding 2 is accepted and later overwritten with 3.
            if (isMainCell)
            {
                // 経路探索の結果上書きされて上限超えてるから無理
                if (_map.cells[nowX, nowY].costForPath >= cost - requireCost)
                    return false;
            }

            // Jumping requires a single-point range and a cell that does not ban leaping for this
            // team.
            if (cell.IsObjectOn(moveType))
            {
                // ジャンプ不可地点
                if (!allowJump || cell.banLeap(_team))
                    return false;

                var dx = nowX - prevX;
                var dy = nowY - prevY;
                var frontCell = _map.GetCellSafe(nowX + dx, nowY + dy);

                // The landing cell continues in the same direction and must exist, be free of
                // objects, and be affordable together with the crossed cell; for example, cost 4
                // allows move costs 1 and 3, but not 2 and 3.
                if ((frontCell == null || 
                    (frontCell.moveCost + requireCost) - cost > 0) ||
                    frontCell.IsObjectOn(moveType))
                {
                    return false;
                }

                if (isMainCell)
                    isJump = true;
            }

            if (isMainCell)
                moveCost = requireCost;

            return true;
        }

        /// <summary>
        /// Recursive flood: it subtracts the entry cost, stores what remains in costForPath, then
        /// expands. A jump continues only straight ahead; otherwise it expands to the four
        /// neighbours.
        /// </summary>
        protected void FindPath(UnitMoveTypes.MoveType moveType, 
            int nowX, int nowY, int prevX, int prevY, int cost, int depth, bool isStart = false)
        {
            numCall++;
            if (numMaxDepth < depth)
            {
                numMaxDepth = depth;
            }
            if (nowX < 0 || nowX >= cellSizeX || nowY < 0 || nowY >= cellSizeY)
                return;

            var isJump = false;

            var cell = _map.cells[nowX, nowY];

            // The start cell is not charged a move cost; it simply records the full movement.
            if (isStart)
            {
                cell.costForPath = cost;
            }
            else
            {
                var moveCost = 0;

                // Multi-point ranges never jump, so any object under any offset blocks the step.
                var allowJump = _range.points.Length == 1;

                var check = true;

                for (int i = 0; i < _range.points.Length; ++i)
                {
                    var p = _range.points[i];
                    if (!CheckCell(moveType, nowX + p.x, nowY + p.y, prevX, prevY, cost, allowJump, ref moveCost, i == 0, ref isJump))
                    {
                        check = false;
                        break;
                    }
                }

                if (!check)
                    return;

                // moveCost comes only from points[0], even though every offset had to pass the
                // check.
                cost -= moveCost;
                cell.costForPath = cost;
            }

            // ZOC適用
            if (cell.isInZoC && cell.teamIndex != _team && cost > 1)
            {
                // Capping happens after costForPath is stored, so the cell itself still shows its
                // full remaining value.
                cost = 1;
            }

            // 敵のZOCならば移動はできない
            // ただし、depth=0(移動せず)の場合は可能
            if (!cell.isInZoC || cell.teamIndex == _team || depth == 0)
            {
                // Expansion from a cell in an enemy zone of control is allowed only at depth 0, so
                // the cap above affects only a unit that starts inside one.
                if (isJump)
                {
                    FindPath(moveType, nowX + (nowX - prevX), nowY + (nowY - prevY), nowX, nowY, cost, depth + 1);
                }
                else
                {
                    FindPath(moveType, nowX - 1, nowY, nowX, nowY, cost, depth + 1);
                    FindPath(moveType, nowX + 1, nowY, nowX, nowY, cost, depth + 1);
                    FindPath(moveType, nowX, nowY - 1, nowX, nowY, cost, depth + 1);
                    FindPath(moveType, nowX, nowY + 1, nowX, nowY, cost, depth + 1);
                }
            }
        }

        /// <summary>
        /// Fills costForPath with the movement minus the Manhattan distance, ignoring terrain cost
        /// and objects; impassable cells get -1. Example: cost 4 at distance 3 gives 1.
        /// </summary>
        protected void FindMap(int sx, int sy, int cost)
        {
            for (int cx = 0; cx < cellSizeX; ++cx)
            {
                for (int cy = 0; cy < cellSizeY; ++cy)
                {
                    var cell = _map.cells[cx, cy];
                    var distance = Mathf.Abs(cx - sx) + Mathf.Abs(cy - sy);
                    if (cell.moveCost < 0)
                        _map.cells[cx, cy].costForPath = -1;
                    else
                        _map.cells[cx, cy].costForPath = cost - distance;
                }
            }
        }

        /// <summary>
        /// The search overwrites costForPath on the shared map. The returned MovementRangeMap wraps
        /// that same map, so a later call changes what an earlier result reports.
        /// </summary>
        public MovementRangeMap FindMovementRange(UnitMoveTypes.MoveType moveType, int sx, int sy, IRangeSource range, int cost, int team)
        {
            _sx = sx;
            _sy = sy;
            _team = team;
            _range = range;
            numCall = 0;
            numMaxDepth = 0;

            // -1 marks unreached cells; the pruning in CheckCell depends on this reset so that any
            // reachable value replaces it.
            for (int cx = 0; cx < cellSizeX; ++cx)
                for (int cy = 0; cy < cellSizeY; ++cy)
                    _map.cells[cx, cy].costForPath = -1;

            FindPath(moveType, _sx, _sy, _sx, _sy, cost, 0, true);

            return new MovementRangeMap(_map);
        }
    }
}
