/*
 * Drives the battle view through two camera resources, the main one and Sub1, each moved by its
 * own BattleCameraManipurator. The constructor fetches both cameras, activates the main one, saves
 * its clip planes before changing them, then applies the stored rotation; Destroy undoes the
 * floor-layer split and restores those saved planes. Once per frame, Update may pull the main
 * camera toward constraintTarget, runs both manipulators, eases the zoom toward targetDistance and
 * clamps the camera root inside the map cell area. The mode decides which of these steps run.
 */
using DG.Tweening;
using Engine.Common;
using Game.Studio;
using UnityEngine;

namespace Game.Battle.Controller
{
    /// <summary>
    /// バトルカメラ
    /// </summary>
    public class BattleCamera
    {
        /// <summary>
        /// Stop skips all per-frame work, Pause still runs the manipulators but skips zoom easing
        /// and clamping, Constraint follows constraintTarget, and Free accepts input from
        /// OnUpdateFreeMode.
        /// </summary>
        public enum CameraMode
        {
            Constraint,
            Free,
            Pause,
            Stop
        }

        // デフォルトパラメータ
        public static readonly float baseRotationX = 65;
        public static readonly float baseDistance = -42;
        public static readonly float baseFov = 13;
        public static readonly float baseRotationY;
        public static readonly float baseRotationZ;

        /// <summary>
        /// Mutable copies of the base values above; ResetToDefault copies the base values back into
        /// them. Instance fields read them only in their initializers, so a change affects only
        /// cameras created afterwards.
        /// </summary>
        public static float defaultRotationX = 65;
        public static float defaultRotationY;
        public static float defaultRotationZ;
        public static float defaultDistance = -42;
        public static float defaultFov = 13;
        public static float defaultNearClipDistance = 0.5f;

        private ICameraResource _camera;

        private ICameraResource _subCamera1;



        private BattleCameraManipurator _manipurator;

        private BattleCameraManipurator _subCamera1Manipurator;




        private CameraMode _mode;

        public Vector3 currentRotation = new Vector3(defaultRotationX, defaultRotationY, defaultRotationZ);

        // 現在の距離
        private float _currentDistance = defaultDistance;

        // 目標の距離
        private float _targetDistance = defaultDistance;
        /// <summary>
        /// Working value that Update eases toward _targetDistance each frame, separate from
        /// _currentDistance, which only the setter writes.
        /// </summary>
        private float _tmpDistance = defaultDistance;
        public BattleCharacterController constraintTarget;

        // 行動可能エリアとかバトル空間限界とか
        private BattleMapCellDescription _cellDesc;

        public static void ResetToDefault()
        {
            defaultRotationX = BattleCamera.baseRotationX;
            defaultRotationY = BattleCamera.baseRotationY;
            defaultRotationZ = BattleCamera.baseRotationZ;
            defaultDistance = BattleCamera.baseDistance;
            defaultFov = BattleCamera.baseFov;
        }

        public ICameraResource cameraResource
        {
            get
            {
                return _camera;
            }
        }

        public ICameraResource subCamera1
        {
            get
            {
                return _subCamera1;
            }
        }

        public BattleCameraManipurator manipurator
        {
            get { return _manipurator; }
        }
        
        public BattleCameraManipurator subCamera1Manipurator
        {
            get { return _subCamera1Manipurator; }
        }

        public CameraMode mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// x holds the near clip plane and y the far clip plane as they were before the battle
        /// changed them.
        /// </summary>
        private Vector2 oldMainCameraClipPlaneDistance = Vector2.zero;

        public BattleCamera(BattleMapCellDescription cellDesc)
        {
            _camera = Singleton<CameraResourceFactory>.instance.Get(CameraName.Main);
            _camera.SetFloorDrawSeparated(true);	// 床を別レイヤー _Controller呼びだし
            _cellDesc = cellDesc;

            _manipurator = new BattleCameraManipurator(_camera);
     
            _subCamera1 = Singleton<CameraResourceFactory>.instance.Get(CameraName.Sub1);
            _subCamera1Manipurator = new BattleCameraManipurator(_subCamera1);
            

            Singleton<CameraResourceFactory>.instance.Activate(CameraName.Main);

            // カメラのNearClipDistanceを保持しておく
            oldMainCameraClipPlaneDistance = new Vector2(_camera.camera.nearClipPlane, _camera.camera.farClipPlane);
            // Must come after the snapshot above, or the snapshot would save the battle near plane
            // instead of the original one.
            SetBattleCameraClipDistance();

            Reset();
        }
			

        // カメラの初期化
        public void Reset()
        {
            _manipurator.BattleTilt(0f);
            _manipurator.RootRotate(currentRotation, 0f);

            _camera.SetFloorDrawSeparated(true);
            _manipurator.timeScale = 1f;
        }

        public float currentDistance
        {
            get { return _currentDistance; }
            // Writing all three distances means Update sees no gap to ease across, so the zoom
            // jumps instead of animating.
            set { _currentDistance = value; _targetDistance = _currentDistance; _tmpDistance = _currentDistance; }
        }

        public float targetDistance
        {
            get { return _targetDistance; }
            set { _targetDistance = value; }
        }

        // 現在の距離の基準値から割合を求める
        public float currentDistanceScale
        {
            // Ratio of the camera's local z to baseDistance, for example z = -21 gives -21 / -42 =
            // 0.5.
            get { return cameraResource.camera.transform.localPosition.z / BattleCamera.baseDistance; }
        }

        #region Background

        public void RegistBackground(BattleBackground bg)
        {
        }

        #endregion

        #region Update

        /// <summary>
        /// Clamps the camera root's x and z to the map cell rectangle and returns at once when no
        /// cell description exists. With the margin at zero, a map 10 wide with offset.x 0 gives
        /// minX -0.5 and maxX 9.5.
        /// </summary>
        void Collide()
        {
            if (_cellDesc == null)
            {
                return;
            }

            Vector3 pos = _camera.root.transform.localPosition;

            float aspect = Screen.width / (float)Screen.height;
            float fovOffset = -defaultDistance * Mathf.Tan((Mathf.Deg2Rad * _camera.camera.fieldOfView) * 0.5f);
            float offset = -0.5f;

            fovOffset = 0f;

            float minX = offset + fovOffset * aspect + _cellDesc.offset.x;
            float maxX = offset + _cellDesc.width - fovOffset * aspect + _cellDesc.offset.x;
            float minZ = offset + fovOffset + _cellDesc.offset.z;
            float maxZ = offset + _cellDesc.height - fovOffset + _cellDesc.offset.z;

            // A map smaller than the margins would give an empty range, so the upper bound is
            // raised to the lower one and Clamp gets a single point.
            if (minX > maxX)
            {
                maxX = minX;
            }

            if (minZ > maxZ)
            {
                maxZ = minZ;
            }

            pos.x = Mathf.Clamp(pos.x, minX, maxX);
            pos.z = Mathf.Clamp(pos.z, minZ, maxZ);

            _manipurator.Slide(pos, 0f);
        }

        public void ConstraintImmediate()
        {
            if (constraintTarget != null)
            {
                _manipurator.Slide(constraintTarget.actor.transform.localPosition, 0f);
                Collide();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            if (_mode == CameraMode.Stop)
            {
                return false;
            }

            if (_mode == CameraMode.Constraint && constraintTarget != null)
            {
                // Moves the root a fraction of the remaining gap each frame, 4 × deltaTime of it,
                // so it approaches the target smoothly and slows as it gets closer.
                _manipurator.Slide(cameraResource.root.transform.localPosition + ((constraintTarget.actor.transform.position - cameraResource.root.transform.localPosition) * Time.deltaTime * 4f), 0f);
            }

            _manipurator.Execute();
            _subCamera1Manipurator.Execute();

            if (_mode != CameraMode.Pause)
            {
                // Easing stops once the values are approximately equal; otherwise each frame moves
                // a share of the gap scaled by movementCameraZoomSpeed and applies it at once
                // through ZoomAbsolute.
                if (Mathf.Approximately(_tmpDistance, _targetDistance) == false)
                {
                    _tmpDistance += (_targetDistance - _tmpDistance) * Time.deltaTime * BattleRuler.movementCameraZoomSpeed;
                    _manipurator.ZoomAbsolute(_tmpDistance);
                }

                Collide();
            }


            return false;
        }

        #endregion

        public void OnUpdateFreeMode(Vector2 vec)
        {
            if (_mode != BattleCamera.CameraMode.Free)
            {
                return;
            }

            // Input pans against the vector on the XZ plane, scaled by 0.02: vec (10, 0) moves the
            // root -0.2 along x. Update's Collide still clamps the result.
            _manipurator.Slide(cameraResource.root.transform.position - new Vector3(vec.x, 0, vec.y) * 0.02f, 0f);
        }
        public void SetDefaultCameraClipDistance()
        {
            _camera.camera.nearClipPlane = oldMainCameraClipPlaneDistance.x;
            _camera.camera.farClipPlane = oldMainCameraClipPlaneDistance.y;
        }

        // カメラのClipDistanceを設定
        public void SetBattleCameraClipDistance()
        {
            _camera.camera.nearClipPlane = BattleCamera.defaultNearClipDistance;
        }

        public void Destroy()
        {
            _camera.SetFloorDrawSeparated(false);
            SetDefaultCameraClipDistance();
        }
    }
}
