/*
 * Passes taps on a return button to a callback that can be swapped at any time, and buttonEnabled
 * turns the button component on or off.
 */
using UnityEngine;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.UI
{
    public class NavigateButtonView : ContentsView
    {
        [SerializeField] private InteractionView _btnReturn;
        private System.Action _onTapReturn = null;
        public System.Action onTapReturn { get { return _onTapReturn; } set { _onTapReturn = value; } }
        public bool buttonEnabled { get { return _btnReturn.enabled; } set { _btnReturn.enabled = value; } }

        /// <summary>
        /// The handler is subscribed once here, so a callback set later is still reached, and a tap
        /// with no callback is ignored.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _btnReturn.tappedAction += OnTapReturn;
        }

        private void OnTapReturn(InteractionView btn)
        {
            if (null != _onTapReturn)
            {
                _onTapReturn();
            }
        }


        void Start()
        {

        }

        void Update()
        {

        }
    }
}
