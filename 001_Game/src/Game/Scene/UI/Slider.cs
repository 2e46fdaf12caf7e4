/*
 * Sets an NGUI slider from a ratio, either at once or tweened with DOTween over half a second.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Game.Scene.UI {
	public class Slider : MonoBehaviour {
		private const float _duration = 0.5f;
		[SerializeField] private UISlider _slider;

		public void UpdateValue(long current, long max, bool animated = false) {
			if(_slider == null) {
				return;
			}

			var percent = (float)current / max; 
			// Only the fractional part is kept: 2.35 becomes 23.5, then 3.5, then 0.35; exactly 1
			// becomes 0.
			if(percent >= 1) { // 1を超えていたらループ風表現とする
				percent *= 10;
				percent %= 10;
				percent *= 0.1f;
			}
			if(animated) {
				DOTween.To(
					() => { return _slider.value; },
					(float value) => { _slider.value = value; },
					percent,
					_duration);
			}
			else {
				_slider.value = percent;
			}
		}

		public void Set(float current) {
			_slider.value = current;
		}
		
		/// <summary>
		/// アニメーション実行<para />
		/// 
		/// 1を超えた回数だけループする
		/// </summary>
		public Tween Play(float current, float end, int overflow_count, Action onComplete = null, Action onOverflow = null) {
			_slider.value = current;
			if(overflow_count == 0) {
				return Play(end, 1, onComplete);
			}
			var seq = DOTween.Sequence();
			// Splits the half second into overflow_count + 1 equal segments; with 2 overflows,
			// three segments of about 0.167 s each. The first two fill to 1, reset to 0 and fire
			// onOverflow, and the last fills to end.
			for(var i = 0; i <= overflow_count; i++){
				var amount = 1f;
				var speed = 1f / (overflow_count + 1);
				var isLast = i == overflow_count;
				if(isLast) {
					amount = end;
				}
				
				seq.Append(Play(amount, speed, () => {
					if(!isLast){
						_slider.value = 0;
						if(onOverflow != null) {
							onOverflow();
						}
					}
				}));
			}
			seq.OnComplete(() => {
				if(onComplete != null) {
					onComplete();
				}
			});
			return seq;
		}

		/// <summary>
		/// アニメーション実行<para />
		/// 
		/// ループ無し
		/// </summary>
		public Tween Play(float amount, float speed, Action onComplete = null) {
			// speed scales the 0.5 s duration: 1 gives the full half second, smaller values a
			// faster tween.
			return DOTween.To(
				() => { return _slider.value; },
				(float value) => { _slider.value = value; },
				amount, 
				_duration * speed)
					.SetEase(Ease.OutQuad)
					.OnComplete(()=> {
					if(onComplete != null) {
						onComplete();
					}
				});
		}
	}
}
