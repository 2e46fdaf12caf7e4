/*
 * Two stacked sliders show experience gain. The before slider marks the starting fill, while the
 * after slider animates from it and may wrap once for each level gained. The overflow callback
 * hides the before marker, because the old fill no longer applies after a level change.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using System;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class ExpResultGauge : BaseBehaviour {
		[SerializeField] private Slider			_beforeSlider;
		[SerializeField] private Slider			_afterSlider;

		public void Init( float before ) {
			if( _beforeSlider != null ) {
				_beforeSlider.Set( before );
			}
			if( _afterSlider != null ) {
				_afterSlider.Set( before );
			}
		}

		/// <summary>
		/// If there is no after slider, an empty sequence is returned, so callers can still read
		/// its Duration.
		/// </summary>
		public Tween Play( float before, float after, int levelUp, Action onComplete = null, Action onOverflow = null ) {
			if( _afterSlider == null ) {
				return DOTween.Sequence();
			}
			_beforeSlider.SetActive( true );
			_beforeSlider.Set( before );
			var t = _afterSlider.Play( before, after, levelUp, onComplete,
				()=> {
					if( _beforeSlider != null ) {
						_beforeSlider.SetActive( false );
					}
					if( onOverflow != null ) {
						onOverflow();
					}
				});
			return t;
		}
	}
}
