/*
 * Finds a step-by-step route between two grid cells using the remaining-movement values that an
 * earlier range search left in each cell's costForPath. FindPath clears every cell's isDirty flag
 * and checks both ends. It then runs a depth-first search from the end cell back to the start and
 * keeps the shortest complete branch, reversed so it runs start-first. Cells with an object on
 * them can only be crossed by continuing straight over them into the next cell. The search state
 * (_start, _end, _team, posList, posListOptimized) lives in fields, so an instance handles one
 * search at a time.
 */
using Game.Battle.Map.Path.AStar;
using Game.Battle.Master;
using Game.Battle.Utility;
using Master;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game.Battle.Map.Path
{
    public class MovementPathFinder
    {
        /// <summary>
        /// Only the cells' costForPath and isDirty fields are read or written here; costForPath
        /// must already be filled before FindPath is called.
        /// </summary>
        MapInstance _map;

        IntVector2 _start;
        IntVector2 _end;
        /// <summary>
        /// Cells on the branch currently being explored, pushed on entry and popped on unwind;
        /// because the search walks from end to start, this list is end-first.
        /// </summary>
        List<KeyValuePair<int, int>> posList;
        /// <summary>
        /// Best complete path found so far, stored start-first; it stays null until the start is
        /// reached, and its length prunes longer branches.
        /// </summary>
        KeyValuePair<int, int>[] posListOptimized;

        int _team;

        int numCall;

        public MovementPathFinder(MapInstance map)
        {
            _map = map;
        }

        /// <summary>
        /// Picks the unvisited neighbour with the highest costForPath, which is the neighbour with
        /// the most movement left, and so the one closest to the start. It returns that cost and
        /// writes the step into the ref arguments. If no neighbour beats the current cell, dirX and
        /// dirY keep their incoming values.
        /// </summary>
        int GetNextIndex(UnitMoveTypes.MoveType moveType, int nowX, int nowY, ref int nextX, ref int nextY, ref int dirX, ref int dirY)
        {
            var result = false;
            var nowValue = GetCost(moveType, nowX, nowY, 0, 0, false);
            var leftValue = GetCost(moveType, nowX, nowY, -1, 0, true);
            var rightValue = GetCost(moveType, nowX, nowY, +1, 0, true);
            var topValue = GetCost(moveType, nowX, nowY, 0, -1, true);
            var bottomValue = GetCost(moveType, nowX, nowY, 0, +1, true);
            // The comparisons are strict and run left, right, top, bottom, so on a tie the earlier
            // direction wins; for example, left 3 and bottom 3 both above a current 2 gives left.
            if (nowValue < leftValue)
            {
                nowValue = leftValue;
                dirX = -1;
                dirY = 0;
                result = true;
            }
            if (nowValue < rightValue)
            {
                nowValue = rightValue;
                dirX = +1;
                dirY = 0;
                result = true;
            }
            if (nowValue < topValue)
            {
                nowValue = topValue;
                dirX = 0;
                dirY = -1;
                result = true;
            }
            if (nowValue < bottomValue)
            {
                nowValue = bottomValue;
                dirX = 0;
                dirY = +1;
                result = true;
            }

            nextX = nowX + dirX;
            nextY = nowY + dirY;

            // No neighbour had more remaining movement than the current cell, so the state is
            // logged for diagnosis and the current cell's cost is returned.
            if (!result)
            {
                Debug.Log("start " + _start.x + "," + _start.y);
                Debug.Log("end " + _end.x + "," + _end.y);
                Debug.Log(nowX + "," + nowY);
                Debug.Log(_map.cells[nowX, nowY].costForPath);
                Debug.Log(_map.cells[nowX - 1, nowY].costForPath);
                Debug.Log(_map.cells[nowX + 1, nowY].costForPath);
                Debug.Log(_map.cells[nowX, nowY - 1].costForPath);
                Debug.Log(_map.cells[nowX, nowY + 1].costForPath);

                for (int i = 0; i < posList.Count; ++i)
                    Debug.Log(i + " : " + posList[i].Key + "," + posList[i].Value);

                Debug.Log(leftValue + "," + rightValue + "," + topValue + "," + bottomValue);

                Debug.LogError("Invalidate GetNextIndex");
            }

            return nowValue;
        }

        /// <summary>
        /// Linear scan of the current branch, so each check costs time in proportion to the branch
        /// length.
        /// </summary>
        bool IsAlreadyPassed(int x, int y)
        {
            for (int i = 0; i < posList.Count; ++i)
                if (x == posList[i].Key)
                    if (y == posList[i].Value)
                        return true;

            return false;
        }

        // ポジションリストに入っていない(すでに探索したポジションではない)かつ残り移動力がプラスかつZOCフリー故にremainCostを-1したとしても残り移動力はマイナスにならない
        // また、残り移動力の動きでマスを通過できる
        // なので、プラスならOKという条件になる
        int GetCost(UnitMoveTypes.MoveType type, int x, int y, int dx, int dy, bool checkPassed)
        {
            // Returns -1 for a cell that is outside the grid, that cannot be leapt over, whose
            // landing cell one step further along (dx, dy) is missing or refuses entry, or (with
            // checkPassed) that is already on the branch. Otherwise it returns the cell's
            // remaining movement, which may itself be -1 when the range search never reached the
            // cell.
            var nx = x;
            var ny = y;
            if (nx < 0 || nx >= _map.cells.GetLength(0) ||
                ny < 0 || ny >= _map.cells.GetLength(1))
                return -1;

            var cell = _map.GetCellSafe(nx, ny);

            if (cell.IsObjectOn(type))
            {
                // ジャンプ不可地点
                if (cell.banLeap(_team))
                    return -1;

                var nextCell = _map.GetCellSafe(nx + dx, ny + dy);
                if (nextCell == null || !nextCell.IsAllowEntry(type, true))
                    return -1;
            }

            if (checkPassed && IsAlreadyPassed(nx, ny))
                return -1;

            return cell.costForPath;
        }

        /// <summary>
        /// Greedy variant of the search: it only steps to cells whose remaining movement is
        /// strictly higher than the previous one, stops at depth 30, and keeps the first path that
        /// reaches the start.
        /// </summary>
        protected void _FindPath(UnitMoveTypes.MoveType moveType, int nowX, int nowY, int dirX, int dirY, int prevCost, int depth)
        {
            if (posListOptimized != null)
                return;

            if (depth > 30)
                return;

            var nextCost = GetCost(moveType, nowX, nowY, dirX, dirY, true);
            // Moving from end toward start, remaining movement must rise at every step; an equal
            // or lower value means the step leads away from the start, so the branch is dropped.
            if (nextCost <= prevCost)
                return;

            var cell = _map.GetCellSafe(nowX, nowY);
            if (cell == null || cell.costForPath < 0)
            {
                if (cell == null)
                {
                    Debug.Log("now : " + nowX + ", " + nowY);
                    Debug.Log("dir : " + dirX + ", " + dirY);
                }
                return;
            }

            if (IsAlreadyPassed(nowX, nowY))
            {
                Debug.LogError("???");
                return;
            }

            numCall++;

            posList.Add(new KeyValuePair<int, int>(nowX, nowY));

            // The start closes the branch; posList is copied in reverse so the stored path begins
            // at the start cell.
            if (nowX == _start.x && nowY == _start.y)
            {
                if (posListOptimized == null)
                {
                    posListOptimized = new KeyValuePair<int, int>[posList.Count];
                    for (int i = 0; i < posList.Count; ++i)
                        posListOptimized[posList.Count - 1 - i] = posList[i];
                }
            }
            else if (cell.IsObjectOn(moveType))
            {
                _FindPath(moveType, nowX + dirX, nowY + dirY, dirX, dirY, nextCost, depth + 1);
            }
            else
            {
                _FindPath(moveType, nowX + 1, nowY, 1, 0, nextCost, depth + 1);
                _FindPath(moveType, nowX - 1, nowY, -1, 0, nextCost, depth + 1);
                _FindPath(moveType, nowX, nowY + 1, 0, 1, nextCost, depth + 1);
                _FindPath(moveType, nowX, nowY - 1, 0, -1, nextCost, depth + 1);
            }
            posList.RemoveAt(posList.Count - 1);
        }

        /// <summary>
        /// Exhaustive depth-first search that keeps the shortest path. Cells on the current branch
        /// are marked isDirty so the branch cannot loop back, and the mark is cleared on unwind so
        /// other branches may reuse the cell.
        /// </summary>
        protected void _FindPathDepth(UnitMoveTypes.MoveType moveType, int nowX, int nowY, int dirX, int dirY)
        {
            // Once a path of length L is known, any branch already holding L or more cells cannot
            // produce a shorter one.
            if (posListOptimized != null)
                if (posListOptimized.Length <= posList.Count)
                    return;

            // Caps a branch at 16 cells: a push happens only while the list holds 15 or fewer.
            if (posList.Count > 15)
                return;

            if (GetCost(moveType, nowX, nowY, dirX, dirY, false) < 0)
                return;

            var cell = _map.GetCellSafe(nowX, nowY);
            if (cell == null)
            {
                Debug.Log("now : " + nowX + ", " + nowY);
                Debug.Log("dir : " + dirX + ", " + dirY);
                return;
            }

            // Object cells skip the dirty check so they can be crossed again while jumping; an
            // ordinary cell already on the branch ends this branch.
            if (cell.IsObjectOn(moveType) == false && cell.isDirty)
                return;
            cell.isDirty = true;

            numCall++;

            posList.Add(new KeyValuePair<int, int>(nowX, nowY));

            // Example: with end (2,4) and start (2,2), the branch [(2,4),(2,3),(2,2)] is stored as
            // [(2,2),(2,3),(2,4)] if no shorter path is known.
            if (nowX == _start.x && nowY == _start.y)
            {
                // posListOptimized != null は上でチェックしている
                if (posListOptimized == null || posListOptimized.Length > posList.Count)
                {
                    posListOptimized = new KeyValuePair<int, int>[posList.Count];
                    for (int i = 0; i < posList.Count; ++i)
                        posListOptimized[posList.Count - 1 - i] = posList[i];
                }
            }
            else if (cell.IsObjectOn(moveType))
            {
                // A cell with an object on it may only be passed straight over, so the search
                // keeps the incoming direction instead of branching.
                _FindPathDepth(moveType, nowX + dirX, nowY + dirY, dirX, dirY);
            }
            else
            {
                _FindPathDepth(moveType, nowX + 1, nowY, 1, 0);
                _FindPathDepth(moveType, nowX - 1, nowY, -1, 0);
                _FindPathDepth(moveType, nowX, nowY + 1, 0, 1);
                _FindPathDepth(moveType, nowX, nowY - 1, 0, -1);
            }
            // Clearing the mark and popping the cell restores the state for the sibling branches
            // tried by the caller.
            cell.isDirty = false;
            posList.RemoveAt(posList.Count - 1);
        }

        /// <summary>
        /// Returns a path from start to end; on any failure it returns a one-cell path holding only
        /// the start, so callers always get at least one position.
        /// </summary>
        public MovementPath FindPath(UnitMoveTypes.MoveType moveType, IntVector2 start, IntVector2 end, int moveCost, int team)
        {
            _start = start;
            _end = end;
            _team = team;

            // マップを綺麗に掃除しておく
            for (int cx = 0; cx < _map.cells.GetLength(0); ++cx)
                for (int cy = 0; cy < _map.cells.GetLength(1); ++cy)
                    _map.cells[cx, cy].isDirty = false;

            var cellStart = _map.GetCellSafe(_start.x, _start.y);
            var cellEnd = _map.GetCellSafe(_end.x, _end.y);

            // Missing or unreachable end cells (costForPath below zero) fall back to staying at
            // the start.
            if (cellStart == null || cellEnd == null)
            {
                Debug.Log(_start + "=>" + _end);
                Debug.LogError("out of movement range");
                return new MovementPath(new KeyValuePair<int, int>[]{new KeyValuePair<int, int>(_start.x, _start.y)});
            }

            if (cellStart.costForPath < 0 || cellEnd.costForPath < 0)
            {
                Debug.LogError("out of movement range");
                return new MovementPath(new KeyValuePair<int, int>[] { new KeyValuePair<int, int>(_start.x, _start.y) });
            }

            numCall = 0;
            posListOptimized = null;
            posList = new List<KeyValuePair<int, int>>();

            // The search runs backward from the end with no direction, so the first cell branches
            // in all four directions unless it holds an object.
            _FindPathDepth(moveType, _end.x, _end.y, 0, 0);

            if (posListOptimized == null)
            {
                posListOptimized = new KeyValuePair<int, int>[] { new KeyValuePair<int, int>(_start.x, _start.y) };
                Debug.LogWarning("なんらかの理由でパスが見つけられなかった");
            }
                

            return new MovementPath(posListOptimized);
        }
    }
}
