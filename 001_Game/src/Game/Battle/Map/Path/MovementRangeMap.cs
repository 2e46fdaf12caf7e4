/*
 * Answers movement queries against a map whose cells were filled by the range search. CheckMove
 * tries a single step first and then a leap over the adjacent cell. The remaining methods are
 * bounds-safe lookups of zone of control, leap bans and entry permission.
 */
using Master;
using UnityEngine;
using Game.Battle.Controller;
using Game.Battle.Utility;

namespace Game.Battle.Map.Path
{
    public class MovementRangeMap
    {
        public enum MovementState
        {
            Stop,
            Move,
            Jump
        }

        private MapInstance _map;
        public MovementRangeMap(MapInstance map)
        {
            _map = map;
        }

        public MapInstance map
        {
            get
            {
                return _map;
            }
        }

        /// <summary>
        /// Returns Move when the adjacent cell allows entry. Otherwise it returns Jump when the
        /// cell two steps away allows entry and the adjacent cell does not ban leaping for the
        /// team. Otherwise it returns Stop and leaves rx and ry untouched. Remaining movement in
        /// costForPath is not consulted.
        /// </summary>
        public MovementState CheckMove(UnitMoveTypes.MoveType moveType, int team, int cx, int cy, int dx, int dy,
            ref int rx, ref int ry)
        {
            var nextX = cx + dx;
            var nextY = cy + dy;
            MovementState result = MovementState.Stop;
            if (CheckRange(moveType, nextX, nextY, true))
            {
                result = MovementState.Move;
                rx = nextX;
                ry = nextY;
            }
            else if (CheckRange(moveType, nextX + dx, nextY + dy, true) && !BanLeap(nextX, nextY, team))
            {
                result = MovementState.Jump;
                rx = nextX + dx;
                ry = nextY + dy;
            }
            return result;
        }

        public bool isInZoc(int x, int y)
        {
            var cell = _map.GetCellSafe(x, y);

            return cell != null && cell.isInZoC;
        }

        public bool BanLeap(int x, int y, int team)
        {
            var cell = _map.GetCellSafe(x, y);
            return cell != null && cell.banLeap(team);
        }

        /// <summary>
        /// Coordinates outside the grid count as not enterable instead of throwing.
        /// </summary>
        public bool CheckRange(UnitMoveTypes.MoveType type, int x, int y, bool checkObject)
        {
            if (x < 0 || x >= _map.cells.GetLength(0))
                return false;
            if (y < 0 || y >= _map.cells.GetLength(1))
                return false;

            return _map.cells[x, y].IsAllowEntry(type, checkObject);
        }
    }
}
