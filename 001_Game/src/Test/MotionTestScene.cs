/*
 * Scene object for previewing character motions. OnPrepare queues TestMain's Initialize and
 * InitializeMap coroutines in a TaskExecutor, and Update advances that executor each frame. OnGUI
 * draws a model-name field with a Load button that queues InitializeCharacters for the typed name.
 * It also draws one button per ActorMotion value, sent to TestMain's actor, and two camera presets
 * that set FOV and the camera root's rotation.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using SceneTree;
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using Game.Studio;

namespace Test
{
    public class MotionTestScene : SceneObject
    {
        /// <summary>
        /// Null until OnPrepare creates it; Update checks for null before running it.
        /// </summary>
        private TaskExecutor _tasks;

        /// <summary>
        /// Default model name, replaced by whatever the text field holds.
        /// </summary>
        private string _modelName = "c001a_001";

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            this._tasks = new TaskExecutor();
            // The tasks are only queued here and are advanced later by Update. OnPrepare returns
            // the base enumerator straight away, so it does not wait for them.
            this._tasks.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.Initialize()));
            this._tasks.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.InitializeMap()));
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        private void Start()
        {

        }

        private void Update()
        {
            if (this._tasks != null)
            {
                this._tasks.Execute();
            }
        }

        private void OnGUI()
        {
            float buttonWidth = 100;
            float buttonHeight = 40;
            GUILayout.BeginArea(new Rect(10, 10, Screen.width - 10, Screen.height - 10));
            // TextField returns the edited text each GUI pass, and assigning it back keeps the
            // edit between frames.
            _modelName = GUILayout.TextField(_modelName, GUILayout.Width(buttonWidth*2), GUILayout.Height(buttonHeight));
            // Placed at x = buttonWidth * 2 = 200, right beside the 200-wide text field.
            if (GUI.Button(new Rect(0 + buttonWidth * 2, 0 , buttonWidth, buttonHeight), "Load"))
            {
                this._tasks.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.InitializeCharacters(_modelName)));
            }
            var count = 0;
            // Enum.GetValues is read on every GUI pass, so any ActorMotion value gets a button
            // with no other change.
            foreach (ActorMotion motion in Enum.GetValues(typeof(Game.Studio.ActorMotion)))
            {
                if (GUILayout.Button(motion.ToString(), GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)) == true)
                {
                    SingletonBehaviour<TestMain>.instance.actor.Motion(motion);
                }
                count++;
            }

            if (GUILayout.Button("center", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)) == true)
            {
                // "center" preset: FOV 10 with duration 0, and the root turned 180 degrees about
                // Y. "default" sets FOV 14.4 and tilts the root 55 degrees about X instead.
                SingletonBehaviour<TestMain>.instance.battleCamera.manipurator.FOV(10, 0.0f, DG.Tweening.Ease.OutSine);
                SingletonBehaviour<TestMain>.instance.battleCamera.cameraResource.root.transform.localRotation =
                    Quaternion.Euler(0f, 180f, 0f);
            }
            
            if (GUILayout.Button("default", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)) == true)
            {
                SingletonBehaviour<TestMain>.instance.battleCamera.manipurator.FOV(14.4f, 0.0f, DG.Tweening.Ease.OutSine);
                SingletonBehaviour<TestMain>.instance.battleCamera.cameraResource.root.transform.localRotation =
                    Quaternion.Euler(55f, 0f, 0f);
            }
            GUILayout.EndArea();
        }

    }
}
