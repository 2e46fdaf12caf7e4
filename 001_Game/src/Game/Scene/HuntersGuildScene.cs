/*
 * Runs the hunters' guild hub: a fading background and a hunter rank view that stay up while the
 * player moves among guild sub-scenes, plus four buttons for tasks, rank-up, treasure hunt and
 * events. Start hides everything. OnLoad wires the buttons, shows the rank view and fades the
 * background in. OnArrive refreshes badges and button states from user data each time the hub is
 * reached. Each button passes the shared rank view to its target scene as the first argument,
 * which the rank-up and select scenes read back. OnLeave and OnUnload hide the rank view and
 * background only when the destination path is outside the guild.
 */
using DG.Tweening;
using Game.Scene.HuntersGuild;
using Game.Scene.UI;
using Master;
using Master.Entity;
using Game.Model.Proxy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildScene : SceneObject
    {
        /// <summary>
        /// Length in seconds of each background fade in or out.
        /// </summary>
        private const float BACKGROUND_DURATION = 0.25f;

        [SerializeField]
        private UIWidget _bg;

        [SerializeField]
        private ContentsView _container;

        [SerializeField]
        private HunterRankView _hunterRankView;

        [SerializeField]
        private InteractionView _hunterTaskButton;

        [SerializeField]
        private InteractionView _rankUpButton;

        [SerializeField]
        private InteractionView _tresureHuntButton;

        [SerializeField]
        private InteractionView _eventButton;

        [SerializeField]
        private UISprite _hunterTaskBadge;

        [SerializeField]
        private UISprite _rankUpBadge;

        [SerializeField]
        private UISprite _tresureHuntBadge;

        [SerializeField]
        private UISprite _eventBadge;

        // Use this for initialization
        private void Start()
        {
            // Starting transparent lets the fade in OnLoad run from alpha 0 up to 1.
            _bg.alpha = 0f;
            _container.PrepareTransition();
            _hunterRankView.PrepareTransition();
        }

        #region SceneProcess

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            // When the request carries TargetMapData, the hub's rank view is attached to it; any
            // other argument is ignored.
            var param = scene_request.GetArg(0) as TargetMapData;
            if (param != null)
            {
                param.hunterRankView = _hunterRankView;
            }

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _hunterTaskButton.tappedAction += Goto("./HuntersGuildSelect");
            _rankUpButton.tappedAction += Goto("./HuntersGuildRankUp");
            _tresureHuntButton.tappedAction += Goto("./HuntersGuildTreasureHunt");
            _eventButton.tappedAction += Goto("./HuntersGuildEvent");

            _hunterRankView.Init(Singleton<UserDataProxy>.instance.user.hunter_rank);
            StartCoroutine(_hunterRankView.ShowTransition());
            DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 1, BACKGROUND_DURATION);

            Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut14_detective", 1, 0f);
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.SetBack(OnBack);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);

            FirstViewTutorialButtonView.Show("hunters_guild");

            // Badges mark pending work. The task badge shows for tasks that are enabled or
            // completed, the rank-up badge when a rank-up is possible, and the treasure and event
            // badges when a quest of that kind is uncleared. The last two buttons are disabled
            // when no quest of their kind exists.
            _hunterTaskBadge.SetActive(Singleton<UserDataProxy>.instance.HasHunterTask(UserHunterTaskStatusType.ENABLE, UserHunterTaskStatusType.COMPLETED));
            _rankUpBadge.SetActive(Singleton<UserDataProxy>.instance.canHunterRankUp);
            _tresureHuntBadge.SetActive(UserQuestsProxy.HasNotClearQuest(UserQuestsProxy.SPQuestTypes));
            _eventBadge.SetActive(UserQuestsProxy.HasNotClearQuest(UserQuestsProxy.EventQuestTypes));
            _tresureHuntButton.GetComponent<ButtonTweener>().SetEnable(UserQuestsProxy.HasQuest(UserQuestsProxy.SPQuestTypes));
            _eventButton.GetComponent<ButtonTweener>().SetEnable(UserQuestsProxy.HasQuest(UserQuestsProxy.EventQuestTypes));

            yield return _container.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            FirstViewTutorialButtonView.Hide();
            // A destination such as "/Home" hides the rank view and fades the background out. A
            // destination whose path contains "/HuntersGuild/" keeps both on screen for the
            // sub-scene.
            if (!scene_request.toPath.Contains("/HuntersGuild/"))
            {
                StartCoroutine(_hunterRankView.HideTransition());
                DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 0, BACKGROUND_DURATION);
            }

            yield return _container.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            // Uses the same destination test as OnLeave, but here the coroutine waits for the rank
            // view to finish hiding.
            if (!scene_request.toPath.Contains("/HuntersGuild/"))
            {
                DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 0, BACKGROUND_DURATION);
                yield return _hunterRankView.HideTransition();
            }
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        #endregion

        /// <summary>
        /// Back leaves the guild and goes straight to the home scene.
        /// </summary>
        public override void OnBack()
        {
            SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
        }

        /// <summary>
        /// Returns a tap handler bound to one scene path, so the four buttons share the same
        /// navigation code and all pass the rank view along.
        /// </summary>
        private Action<InteractionView> Goto(string scene_path)
        {
            return obj => { SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto(scene_path, _hunterRankView); };
        }
    }
}
