/*
 * Shows an integer on a label, either at once through Set or counting from a start value to an end
 * value over a duration with a DOTween tween through Play or PlayTask. The completion callback
 * sits in EventOnComplete and runs when the tween finishes, and a null _tween means nothing is
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game.Scene.UI
{
    public class NumberView : MonoBehaviour
    {
        [SerializeField] private UILabel _label;
        private Tweener _tween = null;
        public System.Action EventOnComplete;
        private bool _isComplete = false;
        /// <summary>
        /// When true, values use _format (N0 by default, which adds the current culture's group
        /// separators). When false, they use plain ToString.
        /// </summary>
        public bool _isPlaceHolder = true;

        private string _format = "N0";

        /// <summary>
        /// Having no tween counts as complete.
        /// </summary>
        public bool isComplete
        {
            get
            {
                if (null == _tween)
                {
                    return true;
                }
                return _tween.IsComplete();
            }
        }
        public string text
        {
            set
            {
                _label.text = value;
            }
        }

        public void Set(int startVal)
        {
            _label.text = startVal.ToString(_format);
        }

        public void SetFormat(string format)
        {
            _format = format;
        }

        public IEnumerator PlayTask(int startVal, int endVal, float duration, System.Action onComplete = null)
        {
            // Forcing a running tween to finish fires its OnComplete, which runs the previous
            // callback and clears _tween before the new callback replaces it.
            if (!isComplete)
            {
                _tween.Complete();
                if (null != _tween)
                {
                    OnComplete();
                }
            }

            this.EventOnComplete = onComplete;

            _tween = DOTween.To(() => startVal, (pNewValue) =>
            {
                if (_isPlaceHolder)
                {
                    _label.text = pNewValue.ToString(_format);
                }
                else
                {
                    _label.text = pNewValue.ToString();
                }
            }, endVal, duration).OnComplete(() =>
            {
                OnComplete();
            });

            // Yields each frame until the tween finishes or is cleared, so callers can wait on
            // this coroutine.
            while (!isComplete)
            {
                yield return null;
            }
        }

        private void OnComplete()
        {
            if (null != this.EventOnComplete)
            {
                this.EventOnComplete();
            }
            _tween = null;
        }

        /// <summary>
        /// Runs PlayTask as a coroutine on this component, so it stops if the GameObject is
        /// deactivated.
        /// </summary>
        public void Play(int startVal, int endVal, float duration, System.Action onComplete = null)
        {
            StartCoroutine(PlayTask(startVal, endVal, duration, onComplete));
        }

        /// <summary>
        /// Jumps the running tween to its end value, which also runs the completion callback.
        /// </summary>
        public void Complete()
        {
            if (null != _tween)
            {
                _tween.Complete();
            }
        }

        void Start()
        {

        }
    }
}
