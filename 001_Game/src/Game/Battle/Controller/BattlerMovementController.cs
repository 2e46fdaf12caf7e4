/*
 * Moves a battler across the cell map in two ways: free movement every frame, and cell-by-cell
 * movement along a found path. UpdateMove snaps the input to one of
 * BattleRuler.numMoveDirectionDivision directions and scales it by speed and frame time. It then
 * passes the step to CheckCollision, which pushes the landing point out of blocked neighbor cells
 * through repeated CorrectPosition calls, before the actor is placed, turned and given a new
 * cellPos. _currentMoveWait, reset by InitMove, holds the battler in place for a while after each
 * reset. MoveByPath is a coroutine that sends one MoveTo request per path step and waits for each
 * action to finish, then restores idle state and refreshes skill ranges.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Game.Battle.Battler;
using Game.Battle.Map;
using Game.Battle.Sound;
using Game.Battle.Utility;
using Game.Scene.Battle;
using Master;
using UnityEngine;

namespace Game.Battle.Controller
{
    public class BattlerMovementController
    {
        /// <summary>
        /// Per-frame displacement reused across UpdateMove calls; only x and z carry movement, y is
        /// kept at 0, and its angle also sets the actor's facing.
        /// </summary>
        private Vector3 currentMoveVec = Vector3.zero;

        /// <summary>
        /// 現在の回避待ち時間
        /// </summary>
        private float _currentMoveWait;

        /// <summary>
        /// Battle this controller belongs to; its mapInstance supplies cell lookups and conversions
        /// between positions, map indices and in-cell offsets.
        /// </summary>
        private BattleInstance _bi;

        public BattlerMovementController(BattleInstance instance)
        {
            _bi = instance;
            // Starts the wait at its maximum, so a freshly created controller also delays its
            // first movement.
            InitMove();
        }

        /// <summary>
        /// 現在の向いている方向
        /// </summary>
        public BattlerProperty.Direction currentDirection { get; protected set; } 

        /// <summary>
        /// 現在の衝突方向
        /// </summary>
        public BattlerProperty.Direction principalCollisionDirection { get; protected set; } 

        /// <summary>
        /// 移動前に必ず呼び出す。
        /// ※前回の回避待ち時間はキャンセルされるので注意
        /// </summary>
        public void InitMove()
        {
            // While this stays above zero, UpdateMove counts it down by frame time and discards
            // the computed position, so the battler turns but does not move.
            _currentMoveWait = BattleRuler.moveWaitMax;
        }

        /// <summary>
        /// Snaps a direction to the nearest of numMoveDirectionDivision evenly spaced angles while
        /// keeping its length. Adding half a span before truncating rounds to the nearest step:
        /// with 8 divisions the span is 45, so 100 degrees gives (100 + 22.5) / 45 = 2.72,
        /// truncated to 2, which is 90 degrees. A zero input has zero magnitude, so the output is
        /// zero whatever angle is computed.
        /// </summary>
        private void CorrectMoveDirection(float inX, float inY, out float outX, out float outY)
        {
            Vector3 vec = new Vector3(inX, 0, inY);
            float temp = MathUtility.ConvertNormalizedVector2Angle(vec.normalized);
            float spanAngle = 360f / BattleRuler.numMoveDirectionDivision;

            float correctedAngle = (int)((temp + (spanAngle * 0.5f)) / spanAngle) * spanAngle;
            var correctedDirection = MathUtility.ConvertAngle2Vector(correctedAngle) * vec.magnitude;
            outX = correctedDirection.x;
            // The y output is the negated z of the rebuilt vector, not z itself.
            outY = -correctedDirection.z;
        }

        /// <summary>
        /// 移動方向更新
        /// </summary>
        public bool UpdateMove(IBattler target, float dirX, float dirY, float speed)
        {
            CorrectMoveDirection(dirX, dirY, out dirX, out dirY);

            // Both directions are cleared first, so an early return or a step without collision
            // leaves them at NA.
            currentDirection = BattlerProperty.Direction.NA; // 移動方向をリセットする
            principalCollisionDirection = BattlerProperty.Direction.NA; // 衝突方向をリセットする
            
            currentMoveVec.x = dirX * speed * Time.deltaTime;
            currentMoveVec.y = 0;
            currentMoveVec.z = dirY * speed * Time.deltaTime;
            // Steps with a squared length under 0.00001 count as no input: position, rotation and
            // cellPos are left alone and false is returned.
            if (currentMoveVec.sqrMagnitude < 0.00001f) {
                return false;
            }

            var resultVec = target.controller.pos;
            bool collided = false;
            // Collision is evaluated even during the wait, so the return value and
            // principalCollisionDirection still reflect the attempted step.
            collided = CheckCollision(target, target.controller.pos, currentMoveVec, out resultVec);
            if (_currentMoveWait > 0)
            {
                _currentMoveWait -= Time.deltaTime;
                // During the wait the corrected position is thrown away and the actor stays where
                // it is.
                resultVec = target.controller.pos;
            }
            target.controller.SetActorPosition(resultVec);

            //向きを移動方向に合わせる
            float angle = MathUtility.ConvertNormalizedVector2Angle(currentMoveVec.normalized);

            // Facing follows the attempted step, not the corrected position, so a battler pushed
            // back by a wall still faces into it.
            target.controller.SetActorRotation(0, angle + BattleCharacterController.angleOffset, 0);

            // cellPos is recomputed from the final position, so the map index follows free
            // movement.
            target.controller.cellPos = _bi.mapInstance.CalculatePositionToMapIndex(target.controller.pos);

            currentDirection = BattleCharacterController.Angle2Direction(angle + BattleCharacterController.angleOffset);

            return collided;
        }

        private static bool IsCellAllowEntry(UnitMoveTypes.MoveType type, Cell cell)
        {
            // Cells outside the map come back null and count as blocked.
            return cell != null && cell.IsAllowEntry(type, true);
        }
        /// <summary>
        /// Pushes pos, an offset inside the landing cell, away from one blocked neighbor whose
        /// center is collisionCenter, one unit away. The flags tell, for each of the eight
        /// neighbors, whether it can be entered. Returns true if pos was moved by the circle push
        /// or by any of the edge clamps.
        /// </summary>
        private bool CorrectPosition(out Vector3 result, Vector3 pos, Vector3 collisionCenter,
            bool up, bool dw, bool rh, bool lf, bool ur, bool ul, bool dr, bool dl)
        {
            const float color = 1.2f;
            // Radius of the keep-out circle around a blocked neighbor's center: sqrt(0.5) * 1.2,
            // about 0.8485.
            float UV_WH = Mathf.Sqrt(0.5f) * color;
            Vector3 pureResult = pos - collisionCenter;
            float z = pureResult.sqrMagnitude;
            bool gain = false;
            // Inside the circle the point is moved onto its edge. Example: top blocked, center
            // (0,0,-1), pos (0,0,-0.5); the distance 0.5 is below 0.8485, so the result is
            // (0,0,-1) + (0,0,1) * 0.8485 = (0,0,-0.1515).
            if (z < UV_WH * UV_WH)
            {
                //UVSphereと点の最近傍を求める
                result = pureResult.normalized * UV_WH + collisionCenter;
                gain = true;
            }
            else
            {
                result = pos;
            }

            // 0.5 - (0.8485 - 0.5) is about 0.1515, the distance from the cell center at which an
            // orthogonal neighbor's circle ends, so the clamps below stop at the same line as the
            // circle push.
            float cellAreaRange = 0.5f - (UV_WH - 0.5f);//UVSphereに押し出す領域

            //当たった座標から伸びる直線がセルからはみ出す場合は押し出し処理をする
            //左
            if (!lf && result.x < -cellAreaRange)
            {
                // An edge clamp applies only when the side neighbor and the diagonal on the same
                // half of the cell are both blocked; with that diagonal open, the point may stay
                // past the line toward the open corner.
                if (!ul && result.z < 0)
                {
                    result.x = -cellAreaRange;
                    gain = true;
                }
                if (!dl && result.z >= 0)
                {
                    result.x = -cellAreaRange;
                    gain = true;
                }
            }
            //右
            if (!rh && result.x > cellAreaRange)
            {
                if (!ur && result.z < 0)
                {
                    result.x = cellAreaRange;
                    gain = true;
                }
                //下
                if (!dr && result.z >= 0)
                {
                    result.x = cellAreaRange;
                    gain = true;
                }
            }
            //上
            if (!up && result.z < -cellAreaRange)
            {
                if (!ul && result.x < 0)
                {
                    result.z = -cellAreaRange;
                    gain = true;
                }
                if (!ur && result.x >= 0)
                {
                    result.z = -cellAreaRange;
                    gain = true;
                }
            }
            //下
            if (!dw && result.z > cellAreaRange)
            {
                if (!dl && result.x < 0)
                {
                    result.z = cellAreaRange;
                    gain = true;
                }
                if (!dr && result.x >= 0)
                {
                    result.z = cellAreaRange;
                    gain = true;
                }
            }
            return gain;
        }
        
        /// <summary>
        /// マップの衝突フラグとの判定
        /// </summary>
        private bool CheckCollision(IBattler battler, Vector3 currentPos, Vector3 dir, out Vector3 resultPos)
        {
            // Tentative landing point; neighbors are taken around the cell it falls in, and that
            // cell itself is not tested.
            resultPos = currentPos + dir;
            var resultIndex = _bi.mapInstance.CalculatePositionToMapIndex(resultPos);

            var top = _bi.mapInstance.GetCellSafe(resultIndex.x, resultIndex.y - 1);
            var th = _bi.mapInstance.GetCellSafe(resultIndex.x + 1, resultIndex.y - 1);
            var tl = _bi.mapInstance.GetCellSafe(resultIndex.x - 1, resultIndex.y - 1);

            var bottom = _bi.mapInstance.GetCellSafe(resultIndex.x, resultIndex.y + 1);
            var br = _bi.mapInstance.GetCellSafe(resultIndex.x + 1, resultIndex.y + 1);
            var bl = _bi.mapInstance.GetCellSafe(resultIndex.x - 1, resultIndex.y + 1);

            var rh = _bi.mapInstance.GetCellSafe(resultIndex.x + 1, resultIndex.y);
            var lf = _bi.mapInstance.GetCellSafe(resultIndex.x - 1, resultIndex.y);

            // The landing point as an offset within its cell; the corrections below move this
            // value.
            var pos = _bi.mapInstance.CalculatePositionToMicroPos(resultPos);

            // The names pair with cells as written: leftHead holds the x+1 cell and leftFoot the
            // x-1 cell, while the diagonals follow their cell variables.
            bool up = IsCellAllowEntry(battler.moveType, top);
            bool dw = IsCellAllowEntry(battler.moveType, bottom);
            bool leftHead = IsCellAllowEntry(battler.moveType, rh);
            bool leftFoot = IsCellAllowEntry(battler.moveType, lf);
            bool upRightHead = IsCellAllowEntry(battler.moveType, th);
            bool upLeftHead = IsCellAllowEntry(battler.moveType, tl);
            bool downRightFoot = IsCellAllowEntry(battler.moveType, br);
            bool downLeftFoot = IsCellAllowEntry(battler.moveType, bl);
            bool gain = false;

            // Orthogonal neighbors are handled first, then diagonals; each call starts from the
            // pos left by the previous one, so a later push can move a point an earlier one
            // placed.
            if (!up)
            {
                gain |= CorrectPosition(out pos, pos, new Vector3(0, 0, -1),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot);
            }

            if (!dw)
            {
                gain |= CorrectPosition(out pos, pos, new Vector3(0, 0, 1),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot);
            }

            if (!leftHead)
            {
                gain |= CorrectPosition(out pos, pos, new Vector3(1, 0, 0),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot);
            }

            if (!leftFoot)
            {
                gain |= CorrectPosition(out pos, pos, new Vector3(-1, 0, 0),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot);
            }

            if (!upRightHead)
            {
                if (CorrectPosition(out pos, pos, new Vector3(1, 0, -1),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot))
                {
                    gain = true;
                }
            }

            if (!upLeftHead)
            {
                if (CorrectPosition(out pos, pos, new Vector3(-1, 0, -1),
                    up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot))
                {
                    gain = true;
                }
            }

            if (!downRightFoot)
            {
                if (CorrectPosition(out pos, pos, new Vector3(1, 0, 1),
                          up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot))
                {
                    gain = true;
                }
            }

            if (!downLeftFoot)
            {
                if (CorrectPosition(out pos, pos, new Vector3(-1, 0, 1),
                         up, dw, leftHead, leftFoot, upRightHead, upLeftHead, downRightFoot, downLeftFoot))
                {
                    gain = true;
                }
            }

            // The corrected offset is added back onto the position of the tentative landing cell.
            resultPos = _bi.mapInstance.CalculateMapIndexToPosition(
                _bi.mapInstance.CalculatePositionToMapIndex(resultPos)) + pos;

            if (gain)
            {
                // The collision direction comes from the step's dominant axis, not from the
                // neighbor that pushed: positive x gives Right, negative x Left, positive z Up,
                // otherwise Down. A tie such as (0.03, 0, -0.03) takes the z branch and gives
                // Down.
                if (Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
                {
                    if (dir.x > 0)
                    {
                        principalCollisionDirection = BattlerProperty.Direction.Right;
                    }
                    else {
                        principalCollisionDirection = BattlerProperty.Direction.Left;
                    }
                }
                else
                {
                    if (dir.z > 0)
                    {
                        principalCollisionDirection = BattlerProperty.Direction.Up;
                    }
                    else {
                        principalCollisionDirection = BattlerProperty.Direction.Down;
                    }
                }    

            }

            return gain;
        }

        /// <summary>
        /// Walks battler to cell (x, y) one path step at a time, then faces target if one is given
        /// and ends the move. It yields while bi.player.IsPlayingAction is true, so each step waits
        /// for the previous action.
        /// </summary>
        public IEnumerator MoveByPath(BattleInstance bi, IBattler battler, int x, int y, IBattler target, IBattleRpcFunction rpc, System.Action onMoveEnd = null)
        {
            IntVector2 to = new IntVector2(x, y);
            MapInstance map = bi.mapInstance;

            var path = map.FindMovementPathAtMovementRange(battler.moveType, bi.movementRange,
                battler.controller.cellPos, to, battler.property.combatParameters.movementValue,
                battler.luaInterface.team_index);
            // path.indices must hold at least one entry; its last entry shows whether the
            // destination was reachable within the movement range.
            var lastCell = path.indices[path.indices.Length - 1];
            if (lastCell.Key != x || lastCell.Value != y)
            {
                // If it was not, the nearest movable cell is looked up and an A* path to it
                // replaces the range path, but only when a cell was found and unitSize is 1 or
                // less; otherwise the coordinates are logged and the partial range path is kept.
                map.FindNearestMovablePoint(battler, null, to, bi.movementRange, -1, out var nx, out var ny);
                if (nx >= 0 && ny >= 0 && battler.unitSize <= 1)
                {
                    path = map.FindMovementPathByAStar(battler.moveType, battler.controller.cellPos, new IntVector2(nx, ny));
                }
                else
                {
                    Debug.LogWarning(nx + ", " + ny);
                }
            }
            
            // Entry 0 is not sent; each request carries the offset from the battler's cellPos at
            // the moment of sending to the next entry.
            for (int i = 1; i < path.indices.Length; i++)
            {
                rpc.RpcSendRequest(true, BattlePlayer.RpcMethod.MoveTo, 
                    path.indices[i].Key - battler.controller.cellPos.x, path.indices[i].Value - battler.controller.cellPos.y);
                while (bi.player.IsPlayingAction)
                {
                    yield return null;
                }
            }

            Singleton<BattleSoundPlayer>.instance.PlaySE_StopRun();

            if (target != null) { 
                yield return _bi.LookToTarget(battler, target.pointer, _bi.player.selector.currentSelectedActiveSkillIndex, () => { });
            }
            // cellPos is set to the path's last entry after the walk and after any turn toward the
            // target.
            battler.controller.cellPos = new IntVector2(path.indices[path.indices.Length - 1].Key, path.indices[path.indices.Length - 1].Value);
            battler.controller.SetIdleMotion(null, false);
            battler.hpBar.ShowRotateArrow(true);
            _bi.player.selector.ShowActiveSkillRange();
            // Waits again, so the closing calls run only after any action started above has
            // finished.
            while (bi.player.IsPlayingAction)
            {
                yield return null;
            }
            onMoveEnd?.Invoke();
            // The Lua hook runs after the C# callback.
            _bi.lua.Call("onBattleMoveEnd", battler.luaInterface);
            _bi.visualizer.ShowAllAutoSkillRange(battler);
        }
    }
}
