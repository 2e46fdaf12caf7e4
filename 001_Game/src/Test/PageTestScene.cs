/*
 * Scene object that shows a task view while preparing and again, with fade-in, on arrival. It then
 * runs a 0.5-second screen fade whose callback hides the header and footer. On arrival, the Scene1
 * branch queues master loading and TestMain initialization in a TaskExecutor, and Update advances
 * that executor each frame.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.MasterLegacy;
using Game.Scene;
using SceneTree;
using UnityEngine;

namespace Test
{
    public class PageTestScene : SceneObject
    {
        private TaskExecutor _tasks;

        public enum Type
        {
            Scene1,
            Scene2,
        }

        public string nextScenePath = string.Empty;
        /// <summary>
        /// Starts as Scene2, so OnArrive takes the Scene1 branch only if this value is changed.
        /// </summary>
        private Type _type = Type.Scene2;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            // The yields run in order: the task view finishes before the base preparation runs.
            yield return ShowTask();

            yield return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            Debug.Log("arrive");
            // nextScenePath defaults to string.Empty, which passes this check; only null skips the
            // switch.
            if (null != this.nextScenePath)
            {
                switch (this._type)
                {
                    case Type.Scene1:
                        // Each arrival in Scene1 mode replaces the executor. The two tasks run
                        // later through Update, not inside this coroutine.
                        this._tasks = new TaskExecutor();
                        this._tasks.AddTask(new CoroutineTask(Singleton<MasterHolder>.instance.LoadMasters()));
                        this._tasks.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.Initialize(() => { })));

                        break;

                    case Type.Scene2:
                        break;
                }
            }
            
            yield return ShowTask(isFadeIn:true);
            // The header and footer are hidden inside the fade callback, and the base OnArrive
            // runs only after the fade coroutine ends.
            yield return SingletonBehaviour<ScreenFade>.instance.StartFade(isFadeIn: true, 0.5f, () =>
            {
                SingletonBehaviour<HeaderView>.instance.SetActive(false);
                SingletonBehaviour<FooterView>.instance.SetActive(false);
            });
            yield return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // _tasks stays null unless the Scene1 branch ran, so nothing executes in Scene2 mode.
            if (this._tasks != null)
            {
                this._tasks.Execute();
            }
        }

        void OnDestroy()
        {
        }
    }
}
