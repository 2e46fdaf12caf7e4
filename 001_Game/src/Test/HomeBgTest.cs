/*
 * Loads master data and plays two HomeBackground transitions, HomeLoop and then HomeToWorld,
 * printing progress as "c/d". Start creates the executor before starting Load, because Load hands
 * it to ContentsManager and AssetPool. Update runs the executor and HomeBackground every frame to
 * drive the loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Game;
using Game.MasterLegacy;

using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;

using Network;
using Game.Scene;
using Game.Studio;

namespace Test
{
    public class HomeBgTest : MonoBehaviour
    {
        private TaskExecutor _tasks;

        // Use this for initialization
        IEnumerator Load()
        {

            // コンテンツマネージャ初期化
            ContentsManager.instance.Initialize(_tasks);

            // アセットプールの実行エンジンとしてタスク実行エンジンを登録
            AssetPool.instance.RegistExecutor(_tasks);
            // The bundle URL and version key are set before any asset load starts.
            AssetPool.instance.SetBundleUrl(Game.Constants.assetURL);
            AssetPool.instance.SetVersionKey(Game.Constants.assetVersion);
            Actor.LoadShadow();

            //HomeBackgroundのロード
            yield return MasterHolder.instance.LoadMasters();
            // Each transition is awaited, so HomeToWorld starts only after HomeLoop completes.
            yield return HomeBackground.instance.Transit(HomeBackground.TransitType.HomeLoop, false, true, (c, d) => print(""+c+"/"+d));
            yield return HomeBackground.instance.Transit(HomeBackground.TransitType.HomeToWorld, false, true, (c, d) => print("" + c + "/" + d));
        }

        void Start()
        {
            _tasks = new TaskExecutor();

            StartCoroutine(Load());
        }

        // Update is called once per frame
        void Update()
        {
            _tasks.Execute();
            HomeBackground.instance.Execute();
        }

    }
}
