/*
 * Shows the player's hunter points against the points the next hunter rank needs, and lets them
 * rank up through a confirm dialog. On arrival, UpdateData fills the labels from user data. The
 * rank-up button opens the dialog, and a yes answer starts RankUp. Once the server request's
 * callback runs, the scene plays a rank-up view that waits for a tap before hiding. The rank view
 * comes in as the scene's first argument and is refreshed by each UpdateData call.
 */
using Master;
using Master.Entity;
using Game.Model.Proxy;
using Game.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;
using Network.Api;
using Game.Scene.HuntersGuild;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildRankUpScene : SceneObject
    {
        [SerializeField]
        private UILabel _body;

        [SerializeField]
        private UILabel _current;

        [SerializeField]
        private UILabel _next;

        [SerializeField]
        private InteractionView _rankUpButton;

        [SerializeField]
        private ButtonTweener _rankUpButtonTweener;

        [SerializeField]
        private ContentsView _rankUpTopView;

        [SerializeField]
        private HuntersGuildRankUpView _rankUpView;

        [SerializeField]
        private InteractionView _tapListner;

        /// <summary>
        /// Set by the tap listener and polled by ShowRankUpView to end the rank-up view.
        /// </summary>
        private bool _tapped;
        /// <summary>
        /// Holds the body label's authored text, captured in OnPrepare and later used as a format
        /// string with the next rank as {0}.
        /// </summary>
        private string _bodyFormat;
        private HunterRankView _hunterRankView;

        // Use this for initialization
        private void Start()
        {
        }

        #region SceneProcess

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            // The tap catcher's collider stays off, so it receives no taps until ShowRankUpView
            // turns it on.
            _tapListner.boxCollider.enabled = false;
            _rankUpTopView.PrepareTransition();
            _rankUpView.PrepareTransition();

            if (_body != null)
            {
                // Must run before UpdateData overwrites the label, or the format string would be
                // lost.
                _bodyFormat = _body.text;
            }

            // The as cast yields null when the first argument is not a HunterRankView; UpdateData
            // then skips refreshing it.
            _hunterRankView = scene_request.GetArg(0) as HunterRankView;

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _rankUpButton.tappedAction += (view) => { ShowRankUpDialog(); };

            if (_tapListner != null)
            {
                _tapListner.tappedAction += (view) => { _tapped = true; };
            }

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.SetBack(OnBack);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);

            UpdateData();
            yield return _rankUpTopView.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            yield return _rankUpTopView.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        #endregion

        private void UpdateData()
        {
            var currentHunterPoint = Singleton<UserDataProxy>.instance.hunterPoint;
            if (_current != null)
            {
                _current.text = currentHunterPoint.ToString();
            }

            var currentRank = Singleton<UserDataProxy>.instance.user.hunter_rank;

            if (_hunterRankView != null)
            {
                _hunterRankView.Init(currentRank);
            }

            // The button is disabled when no next rank exists or the points fall short. For
            // example, 900 points against 1000 required disables it, while 1000 points leaves it
            // unchanged.
            var nextRankTable = HunterRankTables.GetNextRank(currentRank);
            if (nextRankTable == null || nextRankTable.hunter_rank_point > currentHunterPoint)
            {
                _rankUpButtonTweener.Disable();
            }

            // At the top rank, SetMaxRank puts a fixed message in the body and a dash in the
            // next-points label instead of the next rank's figures.
            if (HunterRankTables.IsMaxRank(currentRank))
            {
                SetMaxRank();
                return;
            }

            if (_body != null)
            {
                _body.text = string.Format(_bodyFormat, nextRankTable.hunter_rank);
            }

            if (_next != null)
            {
                _next.text = nextRankTable.hunter_rank_point.ToString();
            }
        }

        private void SetMaxRank()
        {
            if (_body != null)
            {
                _body.text = "ハンターランクは最大です";
            }

            if (_next != null)
            {
                _next.text = "-";
            }
        }


        private void ShowRankUpDialog()
        {
            // Rank and next-rank table are re-read at tap time rather than reused from UpdateData,
            // so they match the user data current at the tap.
            var currentRank = Singleton<UserDataProxy>.instance.user.hunter_rank;
            var nextRankTable = HunterRankTables.GetNextRank(currentRank);

            if (nextRankTable == null)
            {
                Debug.Log("最大ランクのためランクアップできません");
                return;
            }

            var dialog = HuntersGuildRankUpDialogView.Create();
            dialog.Init(nextRankTable.hunter_rank_point, currentRank, nextRankTable.hunter_rank);
            // The dialog is popped after the result is handled either way; a yes answer starts the
            // rank-up coroutine on this scene.
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (DialogResult result) =>
            {
                if (((ConfirmDialogResult)result).isYes)
                {
                    StartCoroutine(RankUp(currentRank, nextRankTable.hunter_rank));
                }

                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        private IEnumerator RankUp(int current, int next)
        {
            // Tasks whose premise is the new rank are looked up first, so the rank-up view can be
            // told whether new tasks open.
            var open_list = HunterTasks.GetByPremiseHunterRank(next);

            var request = new HunterRankUpRequest();
            yield return Singleton<RequestProcessor>.instance.Request(request, () =>
            {
                // Runs inside the request's callback. UpdateData follows so the labels, button
                // state and rank view are refreshed from user data after the request.
                _rankUpView.Init(current, next, 0 < open_list.Count);
                _rankUpView.PrepareTransition();
                StartCoroutine(ShowRankUpView());

                UpdateData();
            });
        }

        private IEnumerator ShowRankUpView()
        {
            _tapListner.boxCollider.enabled = true;
            _tapped = false;
            yield return _rankUpView.ShowTransition();
            // Blocks until the tap listener sets _tapped, then hides the view and turns the tap
            // catcher off again.
            yield return new WaitUntil(() => _tapped);
            yield return _rankUpView.HideTransition(null, true);
            _tapListner.boxCollider.enabled = false;
        }
    }
}
