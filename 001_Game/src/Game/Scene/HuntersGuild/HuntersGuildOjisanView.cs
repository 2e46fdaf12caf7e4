/*
 * Guide character view with a speech label whose text is typed out. Awake hides the label and
 * finds its TypewriterEffect. ShowTransition makes the label visible and restarts the typing, so
 * the speech appears only once the transition runs.
 */
using System;
using System.Collections;
using Game.Model.Proxy;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildOjisanView : ContentsView
	{
		[SerializeField]
		private UITexture _ojisan;
		[SerializeField]
		private UILabel _serif;
		private TypewriterEffect _typing;

		protected override void Awake()
		{
			base.Awake();

			this._serif.alpha = 0f;
			this._typing = this._serif.GetComponent<TypewriterEffect>();
		}

		public void UpdateData(UserHunterTasksProxy userHunterTasksProxy)
		{
		}


		/// <summary>
		/// Ends at once, without calling the base transition or onfinish.
		/// </summary>
		public override IEnumerator ShowTransition(System.Action onfinish = null)
		{
			this._serif.alpha = 1f;
			this._typing.ResetToBeginning();
			yield break;
		}

	}
}
