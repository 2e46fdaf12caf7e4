/*
 * Test scene that loads a character and then an effect unit, binds the effect to that character,
 * and replays it every frame. OnLoad queues the loading steps as one serial task inside a
 * TaskExecutor. Update pumps that executor, so the steps advance only while the component updates.
 * characterInstance is the hand-off between steps: the character callback sets it, and LoadTest
 * waits for it before building the effect. The other scene lifecycle overrides just defer to
 * SceneObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game;
using Game.MasterLegacy;
using Game.Studio;
using Game.Studio.Effect;
using Game.Studio.Voice;
using Master.Entity;
using Master.Util;
using SceneTree;
using UnityEngine;

namespace Test
{
    public class AssetTest : SceneObject
    {
        [SerializeField]
        private UITexture _bg;
        
        private TaskExecutor _executor;

        private EffectUnitHandler _effectUnitHandler;
        
        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            Debug.Log("OnLoad");
                
            // Steps run in order: initialise TestMain, load character c001a_001 and set it idle,
            // create the effect handler with a null argument, then load the effect unit.
            var serial = new SerialExecutableTask();
            serial.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.Initialize()));
            serial.AddTask(new CoroutineTask(SingletonBehaviour<TestMain>.instance.InitializeCharacters("c001a_001",()=>
            {
                characterInstance = SingletonBehaviour<TestMain>.instance.actor.gameObject;

                SingletonBehaviour<TestMain>.instance.actor.Motion(ActorMotion.IDLE);
            })));

            serial.AddTask(new Task(() =>
            {
                _effectUnitHandler = new EffectUnitHandler(null);
                return true;
            }));
            
            serial.AddTask(new CoroutineTask(LoadTest("effectunit_common_hit_001")));
            _executor = new TaskExecutor();
            _executor.AddTask(serial);
            
            // Returns the base coroutine at once; the queued tasks run later from Update, not
            // inside this load phase.
            return base.OnLoad(scene_request);
        }

        private IEnumerator LoadTest(string eu_name)
        {
            // Polls each frame until the character callback has stored the spawned actor.
            while (characterInstance == null)
            {
                yield return null;
            }
            EffectUnit eu = null;
               
            IAssetLoadState asset = Singleton<ContentsManager>.instance.BuildEffectUnit(eu_name, (obj) =>
            {
                eu = obj;
                
                // Instantiates a copy of the loaded effect unit; the handler drops any effect it
                // holds before binding the new copy to the character.
                var instance = UnityEngine.Object.Instantiate(eu);
                
                _effectUnitHandler.DestroyEffect();
                _effectUnitHandler.SetChara(characterInstance);
                _effectUnitHandler.SetUnit(instance);
            
            });
            // Keeps this coroutine, and so the serial task, running until the build callback has
            // fired.
            while (eu == null)
            {
                yield return null;
            }
        }

        private IEnumerator LoadEffect()
        {
            // Yields a single frame when the handler is not yet created, then plays it.
            if (_effectUnitHandler == null)
            {
                yield return null;
            }
            
            _effectUnitHandler.Play();
        }

        private void DestroyEffect()
        {
            if (_effectUnitHandler != null) 
                _effectUnitHandler.Execute(Camera.main);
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

        public override string scenePath
        {
            get
            {
                return base.scenePath;
            }
            set
            {
                base.scenePath = value;
            }
        }
        
        public override SceneObject instance
        {
            get
            {
                return base.instance;
            }
        }

        public GameObject characterInstance;
            
        void Start()
        {

        }

        void Update()
        {
            if (_executor != null)
            {
                _executor.Execute();
            }

            // Once the handler exists, every frame updates it against the main camera, puts the
            // actor in attack motion and plays the effect again.
            if (_effectUnitHandler != null)
            {
                _effectUnitHandler.Execute(Camera.main);

                SingletonBehaviour<TestMain>.instance.actor.Motion(ActorMotion.ATTACK);

                _effectUnitHandler.Play();
            
            }

            if (SingletonBehaviour<TestMain>.instance.actor != null)
            {
                SingletonBehaviour<TestMain>.instance.actor.Execute();
            }
        }
        
        private class TestTask : ITask
        {
            private TaskStatus _status;

            public TestTask()
            {
            
            }
            
            /// <summary>
            /// Logs the last frame's duration to two decimals, so 0.016 seconds prints as 0.02.
            /// </summary>
            public void Execute()
            {
                Debug.Log("test task->" + Time.deltaTime.ToString("F2"));
            }

            public int priority
            {
                get { return 0; }
            }

            public TaskStatus status
            {
                get { return _status; }
            }
        }
    }
}
