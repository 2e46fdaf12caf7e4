/*
 * Slides its panel horizontally: x = 0 is on screen, +uiWidth is off to the right, and walkthrough
 * hides use -uiWidth on the left. Each entry point first kills running tweens on the transform, so
 * a new slide replaces a half-finished one instead of competing with it. The coroutine variants
 * skip the move, and onfinish, when the panel already sits at the target.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Engine.Common;

namespace Game.Scene.UI
{
	public class ScreenSlideTransitioner : MonoBehaviour, IUITransitioner, IView
	{
		bool _prepared;

		void Awake() {
			PrepareTransition();
		}

		public void Hide(bool walkthrough = false) {
			transform.DOKill();
			transform.DOLocalMoveX(walkthrough ? -Constants.uiWidth : Constants.uiWidth, Constants.viewTransitDuration);
		}

		public IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false) {
			transform.DOKill();
			// NOTE: すでに消えている時は処理しない
			const float hide_x = Constants.uiWidth;
			if(Mathf.Approximately(transform.localPosition.x, walkthrough ? -hide_x : hide_x)) {
				yield break;
			}
			var tw = transform.DOLocalMoveX(walkthrough ? -Constants.uiWidth : Constants.uiWidth, Constants.viewTransitDuration);
			while(tw.IsPlaying()) {
				yield return null;
			}
			if(onfinish != null) {
				onfinish();
			}
		}

		public void PrepareTransition() {
			// Only the first call parks the panel off to the right, normally from Awake; later
			// Show calls slide from wherever the panel currently is.
			if(_prepared) {
				return;
			}
			_prepared = true;
			// slide from the right
			var pos = transform.localPosition;
			pos.x = Constants.uiWidth;
			transform.localPosition = pos;
		}

		public void Show() {
			transform.DOKill();
			gameObject.SetActive(true);
			// 動的にアクティブにされた場合位置が定まらない
			PrepareTransition();
			transform.DOLocalMoveX(0f, Constants.viewTransitDuration);
		}

		public IEnumerator ShowTransition(Action onfinish = null) {
			transform.DOKill();
			// NOTE: すでに出ている時は処理しない
			const float show_x = 0f;
			if(Mathf.Approximately(transform.localPosition.x, show_x)) {
				yield break;
			}
			var tw = transform.DOLocalMoveX(0f, Constants.viewTransitDuration);
			while(tw.IsPlaying()) {
				yield return null;
			}
			if(onfinish != null) {
				onfinish();
			}
		}

		public IEnumerator Wait(float duration) {
			var wait = duration;
			// Counts down by frame time, so a duration of 0 or less returns without yielding.
			while(wait > 0f) {
				wait -= Time.deltaTime;
				yield return null;
			}
		}
	}
}
