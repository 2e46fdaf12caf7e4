/*
 * Fades the UIWidget on the same GameObject in and out with DOTween alpha tweens that last
 * Constants.viewTransitDuration. Awake sets alpha to zero once, so the first fade-in starts from
 * transparent. The coroutine variants poll the tween each frame and then call onfinish, while Show
 * and Hide start the tween and return at once.
 */
using System;
using UnityEngine;
using Engine.Common;
using System.Collections;
using DG.Tweening;

namespace Game.Scene.UI
{
	public class AlphaTransitioner : MonoBehaviour, IUITransitioner, IView
	{
		private UIWidget _wi;
		private bool _prepared;

		void Awake()
		{
			_wi = GetComponent<UIWidget>();
			PrepareTransition();
		}

		/// <summary>
		/// Starts a fade to zero without waiting for it; the GameObject stays active.
		/// </summary>
		public void Hide(bool walkthrough)
		{
			var tw = DOTween.ToAlpha(() => { return _wi.color; }, (a) => { _wi.color = a; }, 0.0f, Constants.viewTransitDuration);
		}

		public IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			// If the widget is already transparent, the coroutine ends at once and onfinish is not
			// called.
			if (_wi.alpha <= 0.0f)
			{
				yield break;
			}
			var tw = DOTween.ToAlpha(() => { return _wi.color; }, (a) => { _wi.color = a; }, 0.0f, Constants.viewTransitDuration);
			while (tw.IsPlaying() == true)
			{
				yield return null;
			}
			if (onfinish != null) onfinish();
		}
		public void PrepareTransition()
		{
			// The flag makes the reset happen only once per component, so later calls from Show or
			// ContentsView.ShowTransition do not snap a visible widget back to transparent.
			if (_prepared) return;
			_prepared = true;
			_wi.alpha = 0.0f;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			PrepareTransition();
			var tw = DOTween.ToAlpha(
				() => { return _wi.color; },
				(a) => { _wi.color = a; }, 1.0f,
				Constants.viewTransitDuration
			);
		}

		public IEnumerator ShowTransition(Action onfinish = null)
		{
			if (_wi.alpha >= 1.0f)
			{
				yield break;
			}
			var tw = DOTween.ToAlpha(
				() => { return _wi.color; },
				(a) => { _wi.color = a; },
				1.0f,
				Constants.viewTransitDuration
			);
			while (tw.IsPlaying() == true)
			{
				yield return null;
			}
			if (onfinish != null) onfinish();
		}

		/// <summary>
		/// Counts down by frame time. For example, 0.5 at 60 fps takes about 30 frames, and zero or
		/// a negative value ends at once.
		/// </summary>
		public IEnumerator Wait(float duration)
		{
			var wait = duration;
			while (wait > 0.0f)
			{
				wait -= Time.deltaTime;
				yield return null;
			}
		}
	}
}
