/*
 * Full-screen fader that tweens a panel's alpha with DOTween toward 0 for a fade-in or 1 for a
 * fade-out, starting opaque in Awake. Fade runs StartFade as a coroutine. StartFade first
 * completes any unfinished tween, then applies the depth, runs the tween and calls the stored
 * completion callback. The panel is switched off only when the latest fade-in ends.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene {
public class ScreenFade : SingletonBehaviour<ScreenFade> {
	#region field

	[SerializeField]
	private UIPanel _fader;

	[SerializeField]
	private UISprite _fadePlane;

	private UICamera _camera;

	public System.Action EventOnFadeComplete;
	private Tweener _tween;

	private bool _fadeDone;

	/// <summary>
	/// Rises with each fade, so only the newest fade-in deactivates the panel.
	/// </summary>
	private int _fadeId;

	private int _defaultDepth = 5000;

	private int _currentDepth = 5000;

	/// <summary>
	/// With no stored tween this reports complete; OnFadeComplete clears the tween.
	/// </summary>
	public bool isComplete => _tween == null ? true : _tween.IsComplete();
	#endregion

	#region UNITY
	private void Awake() {
		_camera = GetComponentInParent<UIRoot>().GetComponentInChildren<UICamera>();

		_fader.alpha = 1.0f;
		_currentDepth = _defaultDepth;
		ApplyDepth(_currentDepth);

		_fader.transform.localPosition = new Vector3(_fader.transform.localPosition.x, _fader.transform.localPosition.y, Constants.uiOffsetZ);
	}
	#endregion

	public void SetFadeColor(Color color) {
		_fadePlane.color = color;
	}

	public void Fade(bool isFadeIn, float duration, System.Action onFadeComplete = null ,  int depth = 5100) {
		base.StartCoroutine(StartFade(isFadeIn, duration, onFadeComplete, depth));
	}

	public IEnumerator StartFade(bool isFadeIn, float duration, System.Action onFadeComplete = null, int depth = 5100) {
		// Completing the old tween runs its OnComplete, which calls OnFadeComplete and clears
		// _tween; the null check keeps that callback from running a second time.
		if(isComplete == false) {
			_tween.Complete();
			if (_tween != null) OnFadeComplete();
		}
		if (depth == _defaultDepth) {
			_currentDepth = _defaultDepth;
		}
		else {
			_currentDepth = depth;
		}
		ApplyDepth(depth);

		_fadeDone = false;
		int fadeId = ++_fadeId;
		EventOnFadeComplete = onFadeComplete;

		float startVal = _fader.alpha;
		float endVal = isFadeIn ? 0.0f : 1.0f;

		// A negative duration jumps straight to the end alpha and completes in the same call.
		if (duration < 0) {
			if (!isFadeIn) _fader.gameObject.SetActive(true);
			_fader.alpha = endVal;
			_fadeDone = true;
			OnFadeComplete();
			yield break;
		}

		if (!isFadeIn) _fader.gameObject.SetActive(true);

		// The tween starts from the alpha the panel had when this fade began.
		_tween = DOTween.To(() => startVal,
			(alpha) => { _fader.alpha = alpha; }, endVal,
			duration)
			.OnComplete(() => { _fadeDone = true; OnFadeComplete(); });

		while (!_fadeDone) {
			yield return null;
		}

		if (isFadeIn && fadeId == _fadeId) _fader.gameObject.SetActive(false);
	}

	private void OnFadeComplete() {
		if (EventOnFadeComplete != null) {
			EventOnFadeComplete();
		}
		_tween = null;
	}

	private void ApplyDepth(int depth) {
		_fader.depth = depth;
		int currentDepth = depth;
		// Child widgets get consecutive depths, e.g. depth 5100 gives the panel 5100 and its
		// widgets 5100, 5101 and so on.
		foreach (UIWidget widget in _fader.GetComponentsInChildren<UIWidget>(true)) {
			widget.depth = currentDepth;
			++currentDepth;
		}
	}
}
}
