/*
 * Singleton tutorial button that slides to x = 0 when Show is given a key and slides back to its
 * starting x on Hide. Tapping it blocks UI input, loads the tutorial dialog for the stored key,
 * pushes the dialog on the dialog stack, and restores input once loading is done. Show also runs
 * the tap handler by itself when the key has not been seen yet.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using Game.Scene.Tutorial;

namespace Game.Scene.UI
{
    public class FirstViewTutorialButtonView : SingletonBehaviour<FirstViewTutorialButtonView>
    {
        [SerializeField] Engine.Platforms.Unity.NGUI.InteractionView _button;

        string _key;
        /// <summary>
        /// Static and captured in OnAwake, so Hide always returns the button to where it sat when
        /// it awoke.
        /// </summary>
        static float defaultX;

        protected override void OnAwake()
        {
            SingletonBehaviour<FirstViewTutorialButtonView>.instance._button.tappedAction += _button_TappedAction;
            defaultX = transform.localPosition.x;
        }

        void _button_TappedAction(Engine.Platforms.Unity.NGUI.InteractionView button)
        {
            UICameraSet.EnableUI(false);
            StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            // The dialog is created and pushed inside the load callback, and it is popped when it
            // reports back. UI input is turned back on only after the load coroutine finishes.
            yield return FirstViewTutorialDialogView.Load(_key, () => 
                {
                    FirstViewTutorialDialogView dialogView = FirstViewTutorialDialogView.Create(_key);
                    DialogStack.instance.PushInstance(dialogView, (obj) =>
                        {
                            DialogStack.instance.Pop();
                        });
                });
            UICameraSet.EnableUI(true);
        }

        public static void Show(string key)
        {
            // The key is stored before the tap handler can run, because Load reads _key.
            SingletonBehaviour<FirstViewTutorialButtonView>.instance._key = key;
            SingletonBehaviour<FirstViewTutorialButtonView>.instance.transform.DOLocalMoveX(0, Constants.viewTransitDuration).SetEase(Ease.InQuad);
            // When the key is not yet seen, the tap handler runs at once and opens the dialog
            // without a tap.
            if (!FirstViewTutorialDialogView.IsSeen(key))
            {
                // Null is passed as the button because the handler ignores its argument.
                SingletonBehaviour<FirstViewTutorialButtonView>.instance._button_TappedAction(null);
            }
        }

        public static void Hide()
        {
            SingletonBehaviour<FirstViewTutorialButtonView>.instance.transform.DOLocalMoveX(defaultX, Constants.viewTransitDuration).SetEase(Ease.InQuad);
        }
    }
}
