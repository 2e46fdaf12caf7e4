/*
 * Runs the arena loading screen between the battle start and the battle. OnPrepare takes the
 * ArenaBattleStartProxy from the first scene argument, starts the stage asset download in
 * parallel, and prepares both party panels and the follow marker. OnLoad fills the ally and
 * opponent panels with names, master-data tier names and units, then starts their show
 * transitions. OnArrive sets up a single quest room for the arena battle and sends the game start.
 * OnLeave hides the home UI, waits for the download, and fades, while Update drives the task
 * executor that OnLoad creates.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Quest;
using Game.Scene.Arena;
using Game.Stage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
    /// <summary>
    /// アリーナ　バトル読み込みロード画面
    /// </summary>
    public class ArenaLoadScene : SceneTree.SceneObject
    {
        private TaskExecutor _te;

        /// <summary>
        /// Set in OnPrepare, so OnLoad and OnArrive rely on OnPrepare having run first with a proxy
        /// as the first scene argument.
        /// </summary>
        private ArenaBattleStartProxy _proxy = null;

        [SerializeField] ArenaUserPartyView _ally;
        [SerializeField] ArenaUserPartyView _enemy;

        /// <summary>
        /// if follow
        /// </summary>
        [SerializeField] GameObject _ifFollow;

        /// <summary>
        /// Load
        /// </summary>
        /// <returns></returns>
        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            // 事前に画面を準備して終わらせる
            var spec = Master.ArenaSpecs.GetById(_proxy.arenaBattle.arena_spec_id);

            // GetByRankTier can return null here, and the Init calls below then pass an empty tier
            // name.
            var myRankTier = Master.ArenaData.GetByRankTier(spec.arena_data_id,
                                                            Singleton<UserDataProxy>.instance.userArena.rank,
                                                            Singleton<UserDataProxy>.instance.userArena.tier);
            var enemyRankTier = Master.ArenaData.GetByRankTier(spec.arena_data_id,
                                                               _proxy.arenaBattle.opponents_arena_info.rank,
                                                               _proxy.arenaBattle.opponents_arena_info.tier);

            _ally.Init(Singleton<UserDataProxy>.instance.user.user_name,
                       (null == myRankTier) ? string.Empty : myRankTier.name,
                       _proxy.arenaBattle.units
                       );

            _enemy.Init(_proxy.arenaBattle.opponents_name,
                        (null == enemyRankTier) ? string.Empty : enemyRankTier.name,
                        _proxy.arenaBattle.enemies);

            // Both transitions run as their own coroutines, so OnLoad does not wait for them.
            StartCoroutine(_ally.ShowTransition());
            StartCoroutine(_enemy.ShowTransition());

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            Singleton<Game.Utility.AdjustWrapper>.instance.OnPlayArena();

            // ロード完了したのでバトル更新をかける
            var quest = new SingleQuestRoom(_te, _proxy.arenaBattle.stage_id,
                                            true,
                                            false,
                                            new QuestClearConditionProxy(0),
                                            "/Battle/Stage");
            quest.SetArenaBattle(_proxy.arenaBattle);
            // The game start goes through the quest room, which holds _te; Update keeps running
            // that executor every frame.
            quest.SendGameStart();

            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            Singleton<HomeBackground>.instance.Destroy();
            SingletonBehaviour<HeaderView>.instance.SetActive(false);
            SingletonBehaviour<FooterView>.instance.SetActive(false);
            Scene.UI.SceneTitleView.Hide();
            Scene.UI.SceneBackButtonView.Hide();

            // Keeps the matchup on screen for at least five seconds before the download state is
            // checked.
            yield return new WaitForSeconds(5.0f);

            // Polls once per frame until the download completes or reports an error. Progress is
            // shown only once it is above zero, and an error also leaves the loop and goes on to
            // the fade.
            while (!Singleton<StageAssetDownloader>.instance.completed &&
                   !Singleton<StageAssetDownloader>.instance.error)
            {
                if (0.0f < Singleton<StageAssetDownloader>.instance.progress)
                {
                    SingletonBehaviour<DownloadView>.instance.Show(Singleton<StageAssetDownloader>.instance.progress);
                }

                yield return null;
            }

            SingletonBehaviour<DownloadView>.instance.Hide();

            // フェードイン・アウト
            yield return SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);

            yield return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            // The first scene argument must be an ArenaBattleStartProxy; any other type leaves
            // _proxy null.
            _proxy = scene_request.args[0] as ArenaBattleStartProxy;

            // アセットのダウンロードは並列で進めていく
            StartCoroutine(Engine.Common.Singleton<StageAssetDownloader>.instance.LoadArena(_proxy.arenaBattle));

            _ally.PrepareTransition();
            _enemy.PrepareTransition();

            // The follow marker is shown only when the battle data says the opponent is followed.
            _ifFollow.SetActive(_proxy.arenaBattle.opponents_follow);

            yield break;
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // _te stays null until OnLoad runs, so frames before that are skipped.
            if (null != _te)
            {
                _te.Execute();
            }
        }

    } // end class ArenaLoadScene
} // end namespace Game.Scene
