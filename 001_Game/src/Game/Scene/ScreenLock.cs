/*
 * Shows and hides a full-screen overlay carrying a loading or connecting message, followed by an
 * animated row of dots. The static ShowLoading, ShowConnecting and Hide methods all act on the
 * singleton instance, so the component must exist in the scene before any of them is called. Both
 * Show methods restart the single dot coroutine held in _dotAnim, and Hide stops it before
 * switching every overlay part off.
 */
using System.Collections;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Scene
{
    public class ScreenLock : SingletonBehaviour<ScreenLock>
    {
        [SerializeField]
        private UIPanel _panel = null;

        [SerializeField]
        private TweenAlpha _tween = null;

        [SerializeField]
        private GameObject _loading = null;

        [SerializeField]
        private GameObject _connecting = null;

        [SerializeField]
        private UILabel _dot = null;

        /// <summary>
        /// Handle of the running dot animation; null whenever no animation is running, and it is
        /// checked by every public method.
        /// </summary>
        private Coroutine _dotAnim;

        /// <summary>
        /// Cycles the label through empty, ".", ".." and "...", each held for a quarter second, so
        /// one full cycle takes one second; it loops until StopCoroutine is called on the handle.
        /// </summary>
        IEnumerator DotAnim() {
            while (true) {
                _dot.text = string.Empty;
                yield return new WaitForSeconds(1f / 4);
                _dot.text = ".";
                yield return new WaitForSeconds(1f / 4);
                _dot.text = "..";
                yield return new WaitForSeconds(1f / 4);
                _dot.text = "...";
                yield return new WaitForSeconds(1f / 4);
            }
        }

        public static void ShowLoading()
        {
            // Stopping the earlier coroutine first means a repeated Show call restarts the dots
            // instead of running two animations on the same label.
            if (null != instance._dotAnim) {
                instance.StopCoroutine(instance._dotAnim);
                instance._dotAnim = null;
            }
            instance._dotAnim = instance.StartCoroutine(instance.DotAnim());
            instance._dot.SetActive(true);
            instance._loading.SetActive(true);
            instance._tween.PlayForward();
            instance._panel.SetActive(true);
        }

        public static void ShowConnecting()
        {
            if (null != instance._dotAnim) {
                instance.StopCoroutine(instance._dotAnim);
                instance._dotAnim = null;
            }
            instance._dotAnim = instance.StartCoroutine(instance.DotAnim());
            instance._dot.SetActive(true);
            instance._connecting.SetActive(true);
            instance._tween.PlayForward();
            instance._panel.SetActive(true);
        }

        public static void Hide()
        {
            // Clearing the handle lets the next Show call start a fresh animation without stopping
            // a finished coroutine.
            if (null != instance._dotAnim) {
                instance.StopCoroutine(instance._dotAnim);
                instance._dotAnim = null;
            }
            instance._dot.SetActive(false);
            instance._loading.SetActive(false);
            instance._connecting.SetActive(false);
            instance._tween.PlayReverse();
            instance._panel.SetActive(false);
        }
    }
}
