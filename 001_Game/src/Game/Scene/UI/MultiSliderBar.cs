/*
 * Draws a bar with two fills sized against the background width: the current value and a preview
 * of an updated value. Init must run first, because it reads the minimum fill widths from the
 * sprite padding in the atlas. SetCurrent stores the current fraction, SetUpdated draws the
 * preview and hides the current fill once the preview has wrapped past 1, and the animated
 * overload tweens through values above 1, calling back each time the bar wraps.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Game.Scene.UI {
	public class MultiSliderBar : MonoBehaviour {
        [SerializeField] private UISprite _current;
        [SerializeField] private UISprite _updated;
        [SerializeField] private UISprite _background;
        [SerializeField] private UILabel _dispValue;

        private bool _isInitialized    = false;
        /// <summary>
        /// Left plus right padding of the fill sprite. A fill narrower than this is squashed by
        /// scaling instead of being narrowed further.
        /// </summary>
        private int _currentSpriteMinWidth = 0;
        private int _updatedSpriteMinWidth = 0;
        private float _current01           = 0.0f;
        private Tweener _tween = null;

        public void Init()
        {
            if (_isInitialized) return;
            _dispValue.text = string.Empty;

            _isInitialized = true;
            var curSpriteName = _current.spriteName;
            _currentSpriteMinWidth = _current.atlas.GetSprite(curSpriteName).paddingLeft + _current.atlas.GetSprite(curSpriteName).paddingRight;

            var updatedSpriteName = _updated.spriteName;
            _updatedSpriteMinWidth = _current.atlas.GetSprite(updatedSpriteName).paddingLeft + _current.atlas.GetSprite(updatedSpriteName).paddingRight;
		}

        public void SetCurrent(float value01)
        {
            _current01 = value01;
            Set(value01, _current, _currentSpriteMinWidth);
        }

        /// <summary>
        /// Whole units above 1 count as extra overflows. For example, 2.3 adds 2 to overflow_count
        /// and leaves a fraction of about 0.3. Once any overflow exists, the current fill is hidden
        /// because the preview has passed it.
        /// </summary>
        public void SetUpdated(float value01, int overflow_count)
        {
            if (1f < value01)
            {
                overflow_count += (int)value01;
                value01 %= 1f;
            }
            if (1 <= overflow_count)
            {
                Set(0f, _current, _currentSpriteMinWidth);
            }
            else
            {
                Set(_current01, _current, _currentSpriteMinWidth);
            }
            Set(value01, _updated, _updatedSpriteMinWidth);
        }

        public void ClearUpdated()
        {
            Set(_current01, _current, _currentSpriteMinWidth);
            Set(0f, _updated, _updatedSpriteMinWidth);
        }

        /// <summary>
        /// A value of about 0 hides the sprite. For example, with a 200 px background and a value
        /// of 0.05, the width is 10, and with a minimum of 16 the x scale becomes 10/16 = 0.625.
        /// </summary>
        private void Set(float value01, UISprite spr, float min_width)
        {
            if (Mathf.Approximately(value01, 0f))
            {
                spr.enabled = false;
                return;
            }

            spr.enabled = true;
            float width = value01 * _background.width;
            spr.width = (int)width;

            //画像尻S字対策
            if (width < (float)min_width)
            {
                spr.transform.localScale = new Vector3(width / min_width, 1f, 1f);
            }
            else
            {
                spr.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Tweens from the current fraction to value01 + overflow_count with OutQuad easing,
        /// sending each step through SetUpdated(progress, 0) so it splits into overflows and a
        /// fraction. on_overflow fires when the fractional part drops below the previous one. For
        /// example, going from 0.8 to 1.5, a step from 0.95 to 1.05 gives 0.05 &lt; 0.95, so it
        /// fires once.
        /// </summary>
        public void SetUpdated(float value01, int overflow_count, float duration, Action<MultiSliderBar> on_completed = null, Action<MultiSliderBar> on_overflow = null)
        {
            Set(_current01, _current, _currentSpriteMinWidth);

            float recent = _current01;
            _tween = DOTween.To(delegate (float progress)
            {
                SetUpdated(progress, 0);

                if (null != on_overflow && progress % 1f < recent)
                {
                    on_overflow(this);
                }

                recent = progress % 1f;

            }, _current01, value01 + overflow_count, duration).SetEase(Ease.OutQuad).OnComplete(()=> {
                if (null != on_completed)
                {
                    on_completed(this);
                }
            });
        }

        public void SetText(string text)
        {
            _dispValue.text = text;
        }

    }
}
