/*
 * Main present list dialog, built from a prefab. It hands the presents to a PresentBoxView and
 * turns row taps, the receive-all button and the history button into the public onReceive,
 * onReceiveAll and onShowHistory callbacks, which the owner assigns. The back button stays
 * off-screen until the push transition finishes, then slides in; on pop it is disabled and slides
 * out again. UpdateData rescrolls and reorders the existing list instead of rebuilding the dialog.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentBoxDialogView : DialogView
    {
        [SerializeField] private ButtonTweener _allReceiveButtonTweener;
        [SerializeField] private InteractionView _allReceiveButton;
        [SerializeField] private InteractionView _historyButton;
        [SerializeField] private InteractionView _backButton;

        [SerializeField] private GameObject _backButtonBase;

        [SerializeField] private PresentBoxView _presentBoxView;
        /// <summary>
        /// Returned by _presentBoxView.Init. UpdateData uses it, so UpdateData must not run before
        /// Init.
        /// </summary>
        private ICachedListHandler<UserPresentProxy> _handler;
        private List<UserPresentProxy> _userPresentProxyList;


        public System.Action<UserPresentProxy> onReceive;

        public System.Action onReceiveAll;

        public System.Action onShowHistory;

        /// <summary>
        /// X positions for the back button base: hidden at -500 and shown at -364. It is tweened
        /// between them over Constants.viewTransitDuration.
        /// </summary>
        private const float _backButtonBaseHideX = -500f;
        private const float _backButtonBaseDefaultX = -364f;

        public static PresentBoxDialogView Create(List<UserPresentProxy> userPresentProxyList)
        {
            string filePath = "Scene/PresentBox/PresentBoxDialog";

            PresentBoxDialogView original = Resources.Load<PresentBoxDialogView>(filePath);
            PresentBoxDialogView instance = Instantiate(original);
            // Init runs right after instantiation. Callbacks the caller assigns afterwards are
            // still in time, because the handlers look them up only when tapped.
            instance.Init(userPresentProxyList);
            return instance;
        }

        private void Awake()
        {
            // Starts inactive and off-screen so the back button cannot be used before OnPush shows
            // it.
            _backButtonBase.SetActive(false);
            _backButtonBase.transform.LocalPositionX(_backButtonBaseHideX);
        }

        private void Start()
        {
        }

        public void Init(List<UserPresentProxy> userPresentProxyList)
        {
            _userPresentProxyList = userPresentProxyList;
            // Init attaches every handler with +=, so calling it twice on one instance would fire
            // each callback twice. Only the second row callback does anything: it plays the
            // confirm sound and passes the row's present to onReceive. Neither happens if
            // onReceive is unset.
            _handler = _presentBoxView.Init(
                    new TaskExecutor(),
                    _userPresentProxyList,
                    cell =>
                    {
                    },
                    cell =>
                    {
                        if (onReceive != null)
                        {
                            Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
                            onReceive(cell.model);
                        }
                    },
                    "プレゼントはありません")
                .OnPressAction((arg1, arg2) => { Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch); });
            _allReceiveButton.tappedAction += obj =>
            {
                if (onReceiveAll != null)
                {
                    onReceiveAll();
                }
            };

            // Disabled once here when the initial list is null or empty. UpdateData leaves the
            // button state unchanged.
            if (_userPresentProxyList.IsNullOrEmpty())
            {
                _allReceiveButtonTweener.Disable();
            }

            _historyButton.tappedAction += obj =>
            {
                if (onShowHistory != null)
                {
                    onShowHistory();
                }
            };

            // Closing submits an empty DialogResult. The PushInstance callback of the owner
            // decides what closing leads to.
            _backButton.tappedAction += obj => { Submit(new DialogResult()); };
        }

        public void UpdateData(List<UserPresentProxy> userPresentProxyList)
        {
            _userPresentProxyList = userPresentProxyList;
            // Scrolls back to the top before reordering with the new list.
            _handler.ScrollByRatio(0);
            _handler.Reorder(_userPresentProxyList);
        }

        public override IEnumerator OnPush()
        {
            // hide表示を待ってからボタンを表示したい（ダブルタップ対策）
            yield return base.OnPush();
            // OnPush is an iterator, so this runs only after the base push enumeration has
            // finished.
            ShowBackButton();
        }

        public override IEnumerator OnPop()
        {
            // OnPop is not an iterator, so the hide tween starts as soon as OnPop is called,
            // before the caller steps through the base enumerator.
            HideBackButton();
            return base.OnPop();
        }

        public override IEnumerator OnUnder()
        {
            // OnUnder and OnPeek are both replaced with empty enumerations, so the base behaviour
            // for them is skipped.
            yield break;
        }

        public override IEnumerator OnPeek()
        {
            yield break;
        }

        public override void OnBack()
        {
            _backButton.Tap();
        }

        private void ShowBackButton()
        {
            _backButtonBase.SetActive(true);
            _backButtonBase.transform.DOLocalMoveX(_backButtonBaseDefaultX, Constants.viewTransitDuration)
                .SetEase(Ease.OutQuad);
            _backButton.enableInput = true;
        }

        private void HideBackButton(System.Action onComplete = null)
        {
            // Input is cut before the slide-out starts so the button cannot be tapped while it
            // leaves.
            _backButton.enableInput = false;
            _backButtonBase.transform.DOLocalMoveX(_backButtonBaseHideX, Constants.viewTransitDuration)
                .SetEase(Ease.InQuad)
                .OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
        }
    }
}
