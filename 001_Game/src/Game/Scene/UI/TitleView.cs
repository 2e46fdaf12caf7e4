/*
 * Header view with a title label, a page title object that can be toggled, and a return button
 * whose taps are forwarded to a replaceable onTapReturn action.
 */
using System;
using UnityEngine;

using Engine.Common;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.UI
{
    public class TitleView : ContentsView
    {
        [SerializeField] UILabel _title;
        [SerializeField] private InteractionView _btnReturn;
        private System.Action								_onTapReturn;
        [SerializeField] GameObject _pageTitle;
        public System.Action onTapReturn{ get{ return _onTapReturn; } set
		{
			_onTapReturn = value;
        } }

        /// <summary>
        /// Toggles the return button's InteractionView component and leaves its GameObject active.
        /// </summary>
        public bool buttonEnabled{ get{ return _btnReturn.enabled; } set{ _btnReturn.enabled = value; } }
        public void SetActiveTitle(bool enable)
        {
            _pageTitle.SetActive(enable);
        }

        public void SetText(string text)
        {
            _title.text = text;
        }

        void Start()
        {

        }

        protected override void Awake()
        {
            base.Awake();

            // Subscribed once here; assigning onTapReturn later only swaps the action this handler
            // reads, and a null action makes taps do nothing.
            _btnReturn.tappedAction += OnTapReturn;
        }

        
        private void OnTapReturn( InteractionView btn )
        {
            if( null != _onTapReturn )
            {
                _onTapReturn();
            }
        }
        
        public override void PrepareTransition()
        {
            base.PrepareTransition();
        }

    }
}
