/*
 * Makes its object pulse forever: four 0.1 s scale steps (1.2, 0.9, 1.05, then back to 1) followed
 * by a 1 s pause, so each cycle lasts 1.4 s.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scene.Area
{
	public class NextIcon : BaseBehaviour
	{
		private void Start()
		{
			var animationSequence = DOTween.Sequence();
			// A loop count of -1 repeats the sequence indefinitely.
			animationSequence.SetLoops(-1);
			animationSequence.Append(transform.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.InQuad));
			animationSequence.Append(transform.DOScale(Vector3.one * 0.9f, 0.1f).SetEase(Ease.Linear));
			animationSequence.Append(transform.DOScale(Vector3.one * 1.05f, 0.1f).SetEase(Ease.Linear));
			animationSequence.Append(transform.DOScale(Vector3.one * 1f, 0.1f).SetEase(Ease.OutQuad));
			animationSequence.AppendInterval(1f);
		}
	}
}
