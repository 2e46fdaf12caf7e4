/*
 * Full-screen rank-up effect that fades in a dark backdrop and a content panel, then pops in the
 * new rank. PrepareTransition must run first: it zeroes the new-rank scale and both alphas and
 * activates the object. ShowTransition's tweens then raise those values back. ShowTransition waits
 * for both the content transition and the backdrop fade before scaling the new rank in.
 * HideTransition fades both out while it runs the content's hide.
 */
using System;
using System.Collections;
using DG.Tweening;
using Engine.Common;
using Engine.Sound;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildRankUpView : ContentsView
	{
		[SerializeField]
		private UIWidget _black;
		[SerializeField]
		private ContentsView _content;
		[SerializeField]
		private UILabel _appendedTask;
		[SerializeField]
		private UILabel _before;
		[SerializeField]
		private UILabel _after;

		public void Init(int before, int after, bool task_appended)
		{
			if (this._before != null)
			{
				this._before.text = before.ToString();
			}

			if (this._after != null)
			{
				this._after.text = after.ToString();
			}

			if (null != this._appendedTask)
			{
				// The task-added label is toggled by enabling its component, not by deactivating
				// its object.
				this._appendedTask.enabled = task_appended;
			}
		}

		public override void PrepareTransition()
		{
			this._after.transform.localScale = Vector3.one * 0f;
			this._black.alpha = 0f;
			this._content.alpha = 0f;

			this.gameObject.SetActive(true);
			
			this._content.PrepareTransition();
		}


		public override IEnumerator ShowTransition(System.Action onfinish = null)
		{
			bool complete = false;
			Singleton<SoundPlayer>.instance.PlaySe(
				SoundPlayer.SeType.se_levelup,
				1.0f
			);
			// The content fades to full alpha over 0.1 seconds on a linear ease.
			DOTween.To(() => this.alpha, a => this._content.alpha = a, 1f, 0.1f).SetEase(Ease.Linear);
			DOTween.ToAlpha(() => this._black.color, color => this._black.color = color, 1f, 0.25f)
				.OnComplete(() => complete = true);
			yield return this._content.ShowTransition(onfinish);

			// The backdrop fade takes 0.25 seconds and sets complete when it ends, so the scale-in
			// starts only after both it and the content transition are done.
			yield return new WaitUntil(() => complete);

			// The new rank grows from zero to full size over 0.3 seconds with an overshooting
			// ease.
			this._after.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
		}

		public override IEnumerator HideTransition(System.Action onfinish = null, bool walkthrough = false)
		{
			DOTween.ToAlpha(() => this._black.color, color => this._black.color = color, 0f, 0.25f);
			DOTween.ToAlpha(() => this._content.widget.color, color => this._content.widget.color = color, 0f, 0.25f);
			yield return this._content.HideTransition(onfinish, walkthrough);
		}
	}
}
