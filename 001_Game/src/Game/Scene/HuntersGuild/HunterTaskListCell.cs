/*
 * Displays one hunter task as a list cell and forwards taps on its detail and complete buttons to
 * callbacks that the owning list sets. Awake subscribes to the buttons once. Init runs each time
 * the cell is reused: it stores the task, fills the task view and chooses which button is visible.
 * The forwarded callbacks receive this cell and whichever task the most recent Init stored.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Network.Api;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
    public class HunterTaskListCell : InteractionView
    {
        [SerializeField]
        private HunterTaskView _hunterTaskView = null;

        [SerializeField]
        private InteractionView _detailButton = null;

        [SerializeField]
        private InteractionView _completeButton = null;

        [SerializeField]
        private UIWidget _cover = null;

        private UserHunterTaskProxy _userHunterTaskProxy = null;
        
        public Action<InteractionView, UserHunterTaskProxy> onTapDetail = null;

        public Action<InteractionView, UserHunterTaskProxy> onTapComplete = null;

        private void Awake()
        {
            if (_detailButton != null)
            {
                _detailButton.tappedAction += OnTapDetail;
            }

            if (_completeButton != null)
            {
                _completeButton.tappedAction += OnTapComplete;
            }
        }

        public void Init(UserHunterTaskProxy userHunterTaskProxy)
        {
            // The task is stored before the null check, so after Init(null) the buttons forward
            // null.
            _userHunterTaskProxy = userHunterTaskProxy;

            // A null task leaves the buttons and cover in the state the previous task set.
            if (_userHunterTaskProxy == null)
            {
                return;
            }

            if (_hunterTaskView != null)
            {
                _hunterTaskView.Init(userHunterTaskProxy);
            }

            // Exactly one button shows: complete when the task is both done and active, and detail
            // otherwise. For example, a done but inactive task shows detail.
            var showCompleteButton = _userHunterTaskProxy.done && _userHunterTaskProxy.active;
            _completeButton.SetActive(showCompleteButton);
            _detailButton.SetActive(!showCompleteButton);
            // The cover depends only on DISABLE status, separately from the button choice.
            _cover.SetActive(_userHunterTaskProxy.status == UserHunterTaskStatusType.DISABLE);
        }

        private void OnTapDetail(InteractionView btn)
        {
            // With no callback assigned, the tap is ignored.
            if (onTapDetail != null)
            {
                onTapDetail(this, _userHunterTaskProxy);
            }
        }

        private void OnTapComplete(InteractionView btn)
        {
            if (onTapComplete != null)
            {
                onTapComplete(this, _userHunterTaskProxy);
            }
        }
    }
}
