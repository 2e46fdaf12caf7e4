/*
 * Loads a named effect and spawns it at the origin. Start creates a TaskExecutor, registers
 * ContentsManager and AssetPool with it, and adds a serial task queue whose first entry loads
 * master data. A second task sets up a BattleCamera in Constraint mode. Update drives everything
 * by calling Execute once per frame. The GUI text field edits the effect name, and Generate
 * appends loading and then spawning of that effect to the serial queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Common;
using Game;
using Game.Studio;
using Game.MasterLegacy;
using Game.Battle;
using Game.Battle.Controller;
using Game.Studio.Effect;
using MsgPack;
using Game.Network;

namespace Test
{
    public class EffectTest : MonoBehaviour
    {

        private TaskExecutor _tasks;
        private BattleCamera _camera;
   
        /// <summary>
        /// Master loading, effect loading and effect generation are appended here in that order.
        /// </summary>
        private SerialExecutableTask serialTasks = new SerialExecutableTask(false);
        private Actor _actor;

        private string _effectName = "S_Cold_bark";

        /// <summary>
        /// Read when the component is constructed, before Start runs.
        /// </summary>
        private EffectPool _pool = EffectPool.instance;
        // Use this for initialization
        void Start()
        {

            _tasks = new TaskExecutor();

            // コンテンツマネージャ初期化
            ContentsManager.instance.Initialize(_tasks);

            // アセットプールの実行エンジンとしてタスク実行エンジンを登録
            AssetPool.instance.RegistExecutor(_tasks);
            _tasks.AddTask(AssetPool.instance);

            _tasks.AddTask(serialTasks);

            // Master loading is queued ahead of any effect tasks that the Generate button adds
            // later.
            serialTasks.AddTask(new CoroutineTask(MasterHolder.instance.LoadMasters(),0));
            // マップの生成とキャラクタの初期配置
            _tasks.AddTask(new CoroutineTask(InitializeMap(),0));
       
        }

        // Update is called once per frame
        void Update()
        {
            _tasks.Execute();
        }


        /// <summary> マップの生成  </summary>
        IEnumerator InitializeMap()
        {

            // カメラコントローラ初期化
            _camera = new BattleCamera(null);

            // カメラモード指定
            _camera.mode = BattleCamera.CameraMode.Constraint;
            _tasks.AddTask(new Task(_camera.Update));

            yield break;
        }


        /// <summary> キャラクタの生成(マップが生成された後に呼び出される)  </summary>
        IEnumerator InitializeCharacters(string modelName)
        {
            // The previous actor is destroyed and cleared first, so the wait below cannot end at
            // once on the old actor.
            if (_actor != null)
            {
                _actor.Destroy();
                _actor = null;
            }

            // BuildActor reports the actor through the callback; the loop waits one frame at a
            // time until it has been set.
            var state = ContentsManager.instance.BuildActor(modelName, (Actor obj) => { _actor = obj; });

            while (_actor == null)
            {
                yield return null;
            }

            //仮対応
            _actor.timeScale = 1.0f;
            _tasks.AddTask(_actor);
        }
        IEnumerator GenerateEffect()
        {
            _pool.Generate(_effectName, Vector3.zero, 10, 0);
            yield break;
        }

        private void OnGUI()
        {
            _effectName =  GUI.TextField(new Rect(10, 10, 200, 50), _effectName);
            int i = 0;
            int height = 50;
            // With i = 0 the button sits at y = 60, just below the 50-high text field at y = 10.
            if (GUI.Button(new Rect(10, 60 + height * i, 100, height), "Generate"))
            {
                serialTasks.AddTask(new CoroutineTask(_pool.LoadEffect(_effectName),0));
                serialTasks.AddTask(new CoroutineTask(GenerateEffect(),0));
            }
        
        }

    }
}
