/*
 * Links one battler's map state to its on-screen actor. It keeps map-cell occupancy and facing in
 * the battler's properties and mirrors them on the actor and a lazily created position marker
 * plane. Coroutine tasks animate turning, moving, jumping, snapping to a cell, dying and shaking,
 * and they commit the logical position once the animation ends. An action-start snapshot of cell
 * and facing lets ResetPosition undo a move. Update re-applies rotation every frame, so the
 * actor's tilt follows the camera's pitch.
 */
using Game.Battle.Battler;
using Game.Battle.Map;
using Game.Battle.Skill;
using Game.Battle.Sound;
using Game.Battle.Utility;
using Game.MasterLegacy;
using Game.Scene.Battle;
using Game.Studio;
using Game.Studio.Effect;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Utility;
using UnityEngine;



namespace Game.Battle.Controller
{
    public class BattleCharacterController
    {
        

        #region Static

        public static float moveDuration = 0.125f;
        public static float rotateDuration = 0.08f;

        public static float jumpWait = 0.25f;

        public static float angleOffset = 90f;

        public static float tiltAngle = 40f;

        /// <summary>
        /// Yaw in degrees for each facing, indexed by the numeric value of
        /// BattlerProperty.Direction, so that enum must map to 0 through 3.
        /// </summary>
        public static float[] angleTable = {
            0.0f,		// +y		players upvector
            90.0f,		// -x
            180.0f,	    // -y
            270.0f,	    // +x
        };

        public static IntVector2[] directionTable = {
            new IntVector2(0, 1),		// +y
            new IntVector2(1, 0),		// -x
            new IntVector2(0, -1),		// -y
            new IntVector2(-1, 0),	    // +x
        };



        #endregion

        #region Inner Variables

        /// <summary>
        /// Cell and facing recorded by ResetActionStartPos, restored by ResetPosition(true).
        /// </summary>
        protected IntVector2 _actionStartPos;
        protected BattlerProperty.Direction _actionStartDirection;


        protected BattleInstance _owner;
        protected IBattler _battler;

        protected ActorMotion currentMotion;

        public Vector3 actorPositionOffset = new Vector3(0f, 0f, -0.2f);

        public Vector3 actorCenter;

        protected GameObject _posPlane;

        public ActorMotion idleMotionId = ActorMotion.IDLE;
        public ActorMotion damageMotionId = ActorMotion.DAMAGE;
        public EffectUnitHandler deathVfxHandler;

        public bool showDeathVfx = true;

        protected IRangeSource _ownArea;

        private Actor _actor;

        private Vector3 _pos;

        private Vector3 _rot;

        #endregion

        public BattleCharacterController(BattleInstance owner, IBattler battler)
        {
            _owner = owner;
            _battler = battler;

            isTilt = true;

            // The battler's footprint as cell offsets from its own cell, built as a box from
            // unitSize.
            _ownArea = Utility.BattleRangeCreator.CreateRange(BattleRangeCreator.RangeType.Range_Box, IntVector2.zero, 0, false, _battler.unitSize);

            // モデル中点取得
            actorCenter = Vector3.zero;
            foreach (IntVector2 p in _ownArea.points)
            {
                actorCenter += (new Vector3(p.x, 0, p.y));
            }
            // actorCenter is the mean of the footprint offsets. Points (0,0), (1,0), (0,1), (1,1)
            // give (0.5, 0, 0.5), which centres a multi-cell model over its area.
            actorCenter /= _ownArea.points.Length;
        }


        public virtual IntVector2 actionStartPos { get { return _actionStartPos; } }

        public virtual IntVector2 cellPos
        {
            get { return _battler.property.cellPos; }
            set
            {
                if (_owner.scheduler != null)
                {
                    // The scheduler's current battler is passed as the one to ignore, so while
                    // this battler is the current one it frees its cells but does not claim new
                    // ones.
                    UpdateCellPos(value, _owner.scheduler.currentBattler);
                }
                else
                {
                    UpdateCellPos(value, null);
                }
            }
        }

        private GameObject posPlane
        {
            get
            {
                if (_posPlane == null)
                {
                    _posPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
                    _posPlane.name = "pos_" + _battler.modelName;
                    _posPlane.transform.localRotation = Quaternion.Euler(90, 0, 0);
                    // A unitSize of 1 gives scale 1 and a unitSize of 2 gives 3.
                    _posPlane.transform.localScale = Vector3.one * (float)(_battler.unitSize * 2 - 1);

                    if (_battler.type == BattlerType.ENEMY_BATTLER)
                    {
                        _posPlane.GetComponent<Renderer>().sharedMaterial =Singleton<BattleEffectController>.instance.outlineEnemy;
                    }
                    else
                    {
                        _posPlane.GetComponent<Renderer>().sharedMaterial = Singleton<BattleEffectController>.instance.outlineFrind;
                    }
                    // The collider is removed so the marker plane takes no part in physics or
                    // raycasts.
                    GameObject.Destroy(_posPlane.GetComponent<Collider>());
                }

                return _posPlane;
            }
        }

        private void _MovePosPlane(Vector3 pos)
        {
            // Moves only a plane that already exists; the plane is created only when the posPlane
            // getter is read.
            if (_posPlane != null)
            {
                _posPlane.transform.position = pos;
            }
        }

        public void UpdateCellPos(IntVector2 newPos, IBattler ignore = null)
        {
            // 現在の位置を開放
            for (int i = 0; i < _ownArea.points.Length; i++)
            {
                // 占有中
                IntVector2 pos = cellPos + _ownArea.points[i];
                // GetCellSafe returns null outside the map, and those offsets are skipped.
                Cell cell = _owner.mapInstance.GetCellSafe(pos.x, pos.y);
                if (cell != null)
                {
                    // Occupancy is cleared only for battlers that occupy cells, but every in-map
                    // cell of the footprint is visited.
                    if(_battler.occupyCell)
                    {
                        cell.SetObjectOn(false);
                    }
                }
            }

            // 位置を更新
            IntVector2 prevPos = _battler.property.cellPos;
            _battler.property.cellPos = newPos;

            // 位置が変わっていたらイベント呼び出し
            if (prevPos != newPos && onChangeCellPos != null)
            {
                // Fires only on an actual change, after the property already holds the new cell.
                onChangeCellPos(_battler);
            }

            _MovePosPlane(new Vector3(_owner.mapInstance.offset.x + newPos.x, 0, _owner.mapInstance.offset.z + newPos.y));

            // 新たな現在地に占有
            if (ignore == null || ignore.controller != this)
            {
                if (!_battler.property.isDead && !_battler.hasParent)
                {
                    for (int i = 0; i < _ownArea.points.Length; i++)
                    {
                        IntVector2 pos = cellPos + _ownArea.points[i];
                        Cell cell = _owner.mapInstance.GetCellSafe(pos.x, pos.y);
                        if (cell != null)
                        {
                            if(_battler.occupyCell)
                            {
                                cell.SetObjectOn(true);
                            }
                            // The leap ban is written on each new cell whether or not the battler
                            // occupies cells, and it is set when the battler cannot leap.
                            cell.SetBanLeap(_battler.property.canLeap == false);
                        }
                    }
                }
            }
        }

        public BattlerProperty.Direction currentDir { get { return _battler.property.curDir; } }

        public virtual IRangeSource ownArea
        {
            get { return _ownArea; }
            set { _ownArea = value; }
        }

        public Action<IBattler> onChangeCellPos { get; set; }
        public Action<IBattler> onChangeDirection { get; set; }

        public Actor actor
        {
            get { return _actor; }
            set
            {
                // Assigning a non-null actor shows it at once through SetVisible, which also
                // creates the marker plane.
                _actor = value;
                if (_actor != null)
                {
                    SetVisible(true);
                }
            }
        }

        public virtual Vector3 pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public virtual Vector3 rot
        {
            get { return _rot; }
        }

        public bool isTilt
        {
            get;
            set;
        }

        #region Visual

        public virtual void Destroy()
        {
            // Reading posPlane creates the plane if none exists yet, so there is always a plane to
            // destroy here.
            GameObject.Destroy(posPlane);

            if (deathVfxHandler != null)
            {
                deathVfxHandler.DestroyEffect();
                deathVfxHandler.ReleaseResources();
            }
        }

        public virtual void SetVisible(bool visible)
        {
            // 本当はここでやらないほうがいい
            if (_battler.type == BattlerType.NPC_INVISIBLE_BATTLER)
            {
                visible = false;
            }


            if (visible)
            {
                actor.Show();
            }
            else
            {
                actor.Hide();
            }
            posPlane.SetActive(visible);

            // 親がいれば親と一緒に動かす
            if (_battler.children != null)
            {
                // Visibility is passed down to each child battler's controller.
                foreach (IBattler child in _battler.children)
                {
                    child.controller.SetVisible(visible);
                }
            }
        }

        public virtual void SetPosMarkerVisible(bool visible)
        {
            // 本当はここでやらないほうがいい
            if (_battler.type == BattlerType.NPC_INVISIBLE_BATTLER)
            {
                visible = false;
            }
            posPlane.SetActive(visible);

        }

        public virtual void SetActorPosition(Vector3 p)
        {
            pos = p;
            // pos stays the logical position; the actor is drawn offset from it by
            // actorPositionOffset and actorCenter.
            actor.transform.localPosition = pos + actorPositionOffset + actorCenter;
        }

        public virtual void ResetTransform()
        {
            actor.transform.localPosition = pos + actorPositionOffset + actorCenter;
            actor.Rotate(_rot.y, 0f, 0f);
        }

        public virtual void AddActorPosition(Vector3 vec)
        {
            SetActorPosition(pos + vec);
        }

        protected void UpdateRotation()
        {
            if (actor == null)
            {
                return;
            }

            float tilt = 0f;
            if (isTilt)
            {
                if (_owner.camera != null)
                {
                    // Tilt scales with the camera root's pitch: at 65° it is the full 40°, and at
                    // 32.5° it is 20°.
                    tilt = tiltAngle * _owner.camera.cameraResource.root.transform.localRotation.eulerAngles.x / BattleCamera.baseRotationX;
                }
            }

            actor.Tilt(tilt, 0f);
            actor.Rotate(_rot.y, 0f, 0f);
        }

        private void UpdateMotion()
        {
            // とりあえず今は個々にやらずまとめてやらないと重い
        }

        public virtual float SetMotion(ActorMotion motion, Action onComplete = null, bool force = false)
        {
            // Asking again for the playing motion does not restart it, and onComplete is not
            // passed on in that case. The duration is still returned so callers can wait on it.
            if (!force && currentMotion == motion)
            {
                return actor.GetMotionDuration(motion);
            }

            currentMotion = motion;
            actor.Motion(motion, false, 0f, 0f, onComplete);

            return actor.GetMotionDuration(motion);
        }

        #endregion



        public void SetActorDirection(BattlerProperty.Direction dir)
        {
            _battler.property.curDir = dir;

            // 回転角
            float angle = angleTable[(int)dir];
            // Only yaw is kept; UpdateRotation applies it together with the camera-based tilt.
            _rot = new Vector3(0f, angle, 0f);
            UpdateRotation();

            // イベント
            if (onChangeDirection != null)
            {
                onChangeDirection(_battler);
            }

            // Skill ranges, including the children's ranges through recursion, are turned only
            // after the actor and listeners have been updated.
            SetSkillDirections(currentDir);
        }

        public void SetSkillDirections(BattlerProperty.Direction dir)
        {
            _battler.property.curDir = dir;
            foreach (BattleActiveSkill skill in _battler.activeSkills)
            {
                if (skill.isNull)
                {
                    continue;
                }
                skill.range.SetDirection(dir);
            }
            foreach (List<BattleAutoSkill> list in _battler.autoSkills)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    BattleAutoSkill skill = list[i];
                    if (skill == null)
                    {
                        continue;
                    }
                    skill.range.SetDirection(dir);
                }
            }

            // The same facing is pushed into every child battler's skill ranges.
            foreach (var child in _battler.children)
            {
                child.controller.SetSkillDirections(dir);
            }
        }

        public void SetActorRotation(Vector3 rot)
        {
            _rot = rot;
            UpdateRotation();
        }

        public void SetActorRotation(float x, float y, float z)
        {
            SetActorRotation(new Vector3(x, y, z));
        }

        public static BattlerProperty.Direction NormalizedDirection(int dir)
        {
            // Wraps any integer into 0–3, for example -1 becomes 3 and 5 becomes 1.
            while (dir < 0)
            {
                dir += 4;
            }
            while (dir >= 4)
            {
                dir -= 4;
            }

            return (BattlerProperty.Direction)dir;
        }

        public static BattlerProperty.Direction Vector2Direction(Vector3 vec, float offset = 0f)
        {
            float angle = MathUtility.ConvertNormalizedVector2Angle(vec.normalized) + offset;
            return Angle2Direction(angle);
        }

        public static BattlerProperty.Direction Vector2Direction(IntVector2 vec, float offset = 0f)
        {
            return Vector2Direction(new Vector3(vec.x, 0, vec.y), offset);
        }

        public static BattlerProperty.Direction Angle2Direction(float angle)
        {
            while (angle < 0)
            {
                angle += 360;
            }

            while (angle >= 360)
            {
                angle -= 360f;
            }

            // After wrapping into [0, 360), the 45° shift makes each facing cover a 90° sector.
            // 100° becomes 55°, which is Right, and 350° becomes 305°, above every table entry, so
            // it falls through to Up.
            angle -= 45f;

            if (angle <= angleTable[0])
            {
                return BattlerProperty.Direction.Up;
            }
            else if (angle <= angleTable[1])
            {
                return BattlerProperty.Direction.Right;
            }
            else if (angle <= angleTable[2])
            {
                return BattlerProperty.Direction.Down;
            }
            else if (angle <= angleTable[3])
            {
                return BattlerProperty.Direction.Left;
            }

            return BattlerProperty.Direction.Up;
        }

        public virtual IEnumerator RotatePlayerTask(BattlerProperty.Direction dir, Action onRotate)
        {
            // The facing's table angle minus angleOffset becomes a unit vector (cos, 0, -sin). Up
            // gives -90°, which is (0, 0, 1).
            float rad = (angleTable[(int)dir] - angleOffset) * Mathf.Deg2Rad;
            yield return RotatePlayerTask(new Vector3(Mathf.Cos(rad), 0, -Mathf.Sin(rad)), onRotate);
        }

        public virtual IEnumerator RotatePlayerTask(Vector3 dir, Action onRotate)
        {
            float duration = rotateDuration;
            float ratio = 0;

            float angle = angleTable[(int)currentDir];
            float currentAngle = MathUtility.NormalizeAngle(angle);
            // angleOffset is added back on top of the vector's angle, so the vector overload turns
            // the actor to that adjusted yaw.
            float targetAngle = MathUtility.NormalizeAngle(MathUtility.ConvertNormalizedVector2Angle(dir.normalized) + angleOffset);

            var nextDir = Angle2Direction(targetAngle);
            if (_battler.property.curDir != nextDir)
            {
                // Facing and listeners are updated before any animation, so game logic sees the
                // new direction at once.
                _battler.property.curDir = nextDir;
                // Notifies listeners, if any, that the facing changed here.
                if (onChangeDirection != null)
                {
                    onChangeDirection(_battler);
                }
            }

            // アクティブスキルの方向をアップデート
            foreach (BattleActiveSkill skill in _battler.activeSkills)
            {
                if (skill.isNull)
                {
                    continue;
                }
                skill.range.SetDirection(currentDir);
            }
            foreach (List<BattleAutoSkill> list in _battler.autoSkills)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    BattleAutoSkill skill = list[i];
                    if (skill == null)
                    {
                        continue;
                    }
                    skill.range.SetDirection(currentDir);
                }
            }

            if (onRotate != null)
            {
                onRotate();
            }

            // The animation is skipped when the angles already match; otherwise yaw is
            // interpolated over rotateDuration by deltaTime and snapped exactly to the target at
            // the end.
            if (Mathf.Abs(currentAngle - targetAngle) > 0.001f)
            {
                while (ratio < 1f)
                {
                    angle = MathUtility.LerpAngle(currentAngle, targetAngle, ratio);
                    SetActorRotation(0, angle, 0);
                    ratio += Time.deltaTime * (1f / duration);
                    yield return null;
                }
                angle = targetAngle;
                SetActorRotation(0, angle, 0);
            }
        }

        public virtual IEnumerator MovePlayerTask(Vector3 to, Action onRotate)
        {
            float duration = moveDuration;
            Vector3 p = pos;

            Vector3 diff = to - p;

            // Moves shorter than 0.1 units do nothing, so neither the run motion nor the turn
            // plays.
            if (diff.sqrMagnitude > 0.01f)
            {
                SetMotion(ActorMotion.RUN);
                CoroutineTask rotTask = Singleton<TaskPool>.instance.CreateCoroutine(RotatePlayerTask(diff, onRotate));
                // Runs the rotation coroutine inline and yields only while it has not finished, so
                // the move starts in the same frame the turn ends.
                while (rotTask.status != TaskStatus.End)
                {
                    rotTask.Execute();
                    if (rotTask.status != TaskStatus.End)
                    {
                        yield return null;
                    }
                }
                rotTask.locked = false;

                actor.Move(diff.x, diff.z, duration, false);

                yield return new SleepCoroutine(duration);
                // The actor tween moves only the visual; committing to the target afterwards keeps
                // pos in step with it.
                SetActorPosition(to);
            }
        }

        public virtual IEnumerator JumpPlayerTask(Vector3 to, Action onRotate)
        {
            Vector3 p = pos;

            Vector3 diff = to - p;

            // The jump sound plays even when the distance is too small to jump.
            Singleton<BattleSoundPlayer>.instance.PlaySE_Jump();

            if (diff.sqrMagnitude > 0.01f)
            {
                CoroutineTask rotTask = Singleton<TaskPool>.instance.CreateCoroutine(RotatePlayerTask(diff, onRotate));
                while (rotTask.status != TaskStatus.End)
                {
                    rotTask.Execute();
                    if (rotTask.status != TaskStatus.End)
                    {
                        yield return null;
                    }
                }
                rotTask.locked = false;

                var beforeWait = BattleRuler.jumpWaitBefore;
                var jumpDuration = BattleRuler.jumpDuration;

                // Forced so a repeated jump restarts the motion; the jump arc starts only after
                // jumpWaitBefore has passed.
                SetMotion(ActorMotion.JUMP, null, true);
                yield return new SleepCoroutine(beforeWait);
                actor.Jump(diff.x, diff.z, 3f, jumpDuration);
                yield return new SleepCoroutine(jumpDuration);
                yield return new SleepCoroutine(BattleRuler.jumpWaitAfter);
                SetActorPosition(to);
            }
        }

        public virtual IEnumerator FitToCellTask(int x, int y, Action onRotate)
        {
            // Assigning cellPos re-runs occupancy for the new cell before the visual snap starts.
            cellPos = new IntVector2(x, y);

            Vector3 curPos = pos;
            Vector3 fitPos = _owner.mapInstance.CalculateMapIndexToPosition(cellPos);
            float len = (curPos - fitPos).magnitude;

            float angle = _rot.y;
            // Snaps the current yaw to its nearest facing, for example 100° becomes Right.
            BattlerProperty.Direction targetDir = Angle2Direction(angle);
            SetActorDirection(targetDir);
            if (onRotate != null)
            {
                onRotate();
            }

            // Position and yaw ease together, and the duration grows with distance: length ×
            // fitToCellSpeed. Yaw goes from the old angle to the facing's table angle; the _rot.y
            // written here reaches the actor through Update's UpdateRotation.
            var tween = DOTween.To(pNewValue =>
            {

                _rot.y = MathUtility.LerpAngle(angle, angleTable[(int)targetDir], pNewValue);

                SetActorPosition(Vector3.Lerp(curPos, fitPos, pNewValue));
            }, 0f, 1f, len * BattleRuler.fitToCellSpeed);

            while (tween.IsPlaying())
            {
                yield return null;
            }
        }

        public virtual IEnumerator ReviveTask()
        {
            // Scales back up from the flattened death scale without waiting for the tween.
            actor.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            yield break;
        }

        public virtual IEnumerator DeadTask(BattleView view)
        {
            float wait = SetMotion(ActorMotion.DIED);
            _battler.UpdateHPBar(false);

            // 死んだ時のしゃべり
            _battler.voicePlayer.OnDied();

            // The remaining death time is capped at 2 s. Counting down, the VFX starts at 0.75 s
            // left, the squash at 0.4 s, and hiding at 0. With a 2 s cap these happen at about
            // 1.25 s, 1.6 s and 2 s.
            wait = Mathf.Min(2f, wait);
            // Copied battlers never show a drop; otherwise the battler's own drop type is used, or
            // a rare drop when forceDropEffect is set.
            if (!_battler.property.isCopied)
            {
                //ドロップアイテム
                if (_battler.dropItemType != BattlerDropItemType.NONE)
                {
                    Singleton<BattleEffectController>.instance.ShowDropItem(pos, _battler.dropItemType);
                }//強制ドロップアイテム
                else if (BattleRuler.forceDropEffect)
                {
                    Singleton<BattleEffectController>.instance.ShowDropItem(pos, BattlerDropItemType.RARE);
                }
            }
			
            while (wait > 0.75f)
            {
                wait -= Time.deltaTime;
                yield return null;
            }

            if (showDeathVfx)
            {
                if (deathVfxHandler == null)
                {
                    Singleton<BattleEffectController>.instance.Play(BattleEffectController.EffectType.Dead, actor, _battler.effectOffset, EffectMotionTimings.GetEmpty());
                }
                else
                {
                    deathVfxHandler.Play(actor.gameObject, _battler.effectOffset, EffectMotionTimings.GetEmpty());
                }
            }

            while (wait > 0.4f)
            {
                wait -= Time.deltaTime;
                yield return null;
            }
            actor.gameObject.transform.DOScale(new Vector3(0, 2f, 0), 0.3f).SetEase(Ease.OutSine);


            while (wait > 0f)
            {
                wait -= Time.deltaTime;
                yield return null;
            }

            // Re-running the setter frees the footprint cells; when the battler is marked dead,
            // UpdateCellPos does not claim them again.
            cellPos = cellPos;
            SetVisible(false);
        }
        public virtual IEnumerator ShakeTask(float duration)
        {
            // DOTween shake with strength 0.2, vibrato 50 and randomness 10, without snapping.
            actor.transform.DOShakePosition(duration, 0.2f, 50, 10, false);
            yield return new SleepCoroutine(duration);
        }

        public void Update()
        {
            UpdateRotation();
            UpdateMotion();
            if (deathVfxHandler != null)
            {
                // The death VFX is given the battle's main camera each frame, so _owner.camera
                // must be set while a handler exists.
                deathVfxHandler.Execute(_owner.camera.cameraResource.camera);
            }
        }

        public void ResetActionStartPos()
        {
            _actionStartPos = cellPos;
            _actionStartDirection = currentDir;
        }

        public void OnActionStart()
        {
            ResetActionStartPos();
        }

        public void OnChangeUnit()
        {
            _actionStartPos = cellPos;
            _actionStartDirection = currentDir;
            // Self-assignment re-runs occupancy with the scheduler's current battler as the one to
            // ignore.
            cellPos = cellPos;
            SetMotion(idleMotionId);
        }

        public void ResetPosition(bool toStartPos)
        {
            // Running actor tweens are stopped first so they cannot move the actor after the snap
            // below.
            _actor.DisposeTween();
            SetMotion(idleMotionId);
            if (toStartPos)
            {
                // Restoring the cell goes through the setter, which frees the current footprint
                // and claims the start cells.
                cellPos = _actionStartPos;
            }
            SetActorPosition(_battler.owner.mapInstance.CalculateMapIndexToPosition(cellPos));
            SetActorDirection(_actionStartDirection);
        }

        public void SetIdleMotion(Action onComplete = null, bool force = false)
        {
            SetMotion(idleMotionId, onComplete, force);
        }

        public void SetDamageMotion(Action onComplete = null, bool force = false)
        {
            SetMotion(damageMotionId, onComplete, force);
        }
    }
}
