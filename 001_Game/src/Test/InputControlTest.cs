/*
 * Moves a TestPlayer with a virtual pad. OnLoad takes the main camera, makes it a perspective
 * camera with a 0.3–100 clip range, and places it 1000 units up, looking straight down. It finds
 * the UI camera under the parent UIRoot to create the pad and starts an executor holding an empty
 * coroutine task. While the pad is enabled, each Update maps pad x to world x and pad y to world
 * z, scales them by the player's speed, and advances a new move task.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using SceneTree;
using System.Collections;
using System;
using Game.Studio;
using Engine.Platforms.Unity.CrossPlatformInput;
using static Game.Battle.Battler.BattlerProperty;
using Engine.Common;
using Test.Scene;
using DG.Tweening;

namespace Test
{
    /// <summary>
    /// バーチャルパッドによるプレイヤーの移動を確認する
    /// </summary>
    public class InputControlTest : SceneObject
    {
        
        
        [SerializeField] TestPlayer _player;
        private IVirtualPad _virtualPad;
        private ICameraResource _camera;
        private Camera _uiCamera;
        private TaskExecutor _executor;
        public Direction _charaDirection;
        public GameObject[] targets;
        private CoroutineTask _task;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
             yield return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {

            _camera = CameraResourceFactory.instance.Get(CameraName.Main, null);

            _camera.camera.gameObject.layer = LayerMask.NameToLayer("Default");
            _camera.camera.clearFlags = CameraClearFlags.SolidColor;
            _camera.camera.orthographic = false;
            // orthographicSize has no effect while orthographic is false.
            _camera.camera.orthographicSize = 1f;
            _camera.camera.nearClipPlane = .30f;
            _camera.camera.farClipPlane = 100f;

            _camera.camera.transform.localPosition = new Vector3(0, 1000, 0);
            // A 90° pitch points the camera's forward along -Y, so the XZ plane is seen from
            // above.
            _camera.camera.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

            var uiRoot = GetComponentInParent<UIRoot>();
            // The pad is created with the camera found under the parent UIRoot, so the scene must
            // sit beneath one.
            _uiCamera = uiRoot.GetComponentInChildren<Camera>();
            _virtualPad = VirtualPad.Create(_uiCamera, gameObject, default(Quaternion));
            _executor = new TaskExecutor();
            _executor.AddTask(new CoroutineTask(testTargetTask(), 0));
            yield return base.OnLoad(scene_request);
        }

			public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			yield return base.OnArrive (scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			yield return base.OnLeave (scene_request);
		}

		public override IEnumerator OnUnload (SceneRequest scene_request)
		{
			yield return base.OnUnload (scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
            return base.OnAbort(e);
		}


        IEnumerator testTargetTask()
        {

            yield break;
        }
        private void Update()
        {
            // Both checks are needed because Update can run before OnLoad has created the executor
            // and the pad.
            if (_executor != null)
            {
                _executor.Execute();
            }
            //横向きでやる
            if (_virtualPad != null && _virtualPad.enable)
            {
                //X軸が左右、Y軸が上下、Z軸が奥行き
                Vector2 _direction = _virtualPad.position;
                //出力
                Vector3 destination = new Vector3(_direction.x * _player.speed.x, 0, _virtualPad.position.y * _player.speed.y);

                // A new task is built every frame and executed directly, not through _executor, so
                // it advances MovePlayerTask by one step this frame.
                _task = new CoroutineTask(_player.MovePlayerTask(destination, 0.01f), 0);
                _task.Execute(); 
            }


        }
    }
}
