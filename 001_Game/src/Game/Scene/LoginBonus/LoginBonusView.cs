/*
 * Builds the login bonus panel from a prefab, fills the schedule grid from the user's bonus model,
 * and shows today's reward when the model has one.
 */
using System;
using System.Collections;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.LoginBonus
{
	public class LoginBonusView : ContentsView
	{
		[SerializeField]
		private ScheduleView _scheduleView;

		[SerializeField]
		private EarnedRewardView _earnedRewardView;

		private UserLoginBonusProxy _model;

		public static LoginBonusView Create(UserLoginBonusProxy model)
		{
			string path = "Scene/LoginBonus/LoginBonusView";
			LoginBonusView source = Resources.Load<LoginBonusView>(path);
			// Unlike the icon cells, the panel is not attached to any parent here.
			LoginBonusView loginBonusView = Instantiate<LoginBonusView>(source);
			loginBonusView.Init(model);
			return loginBonusView;
		}

		private void Init(UserLoginBonusProxy model)
		{
			this._model = model;

			// スケジュール
			this._scheduleView.gameObject.SetActive(true);
			this._scheduleView.Init(this._model);

			// GET報酬
			LoginBonusItemProxy itemProxy = model.GetProxy(model.todayIndex);
			// If there is no entry at todayIndex, the reward view is neither activated nor
			// initialized, so it stays as the prefab left it.
			if (itemProxy != null)
			{
				this._earnedRewardView.gameObject.SetActive(true);
				this._earnedRewardView.Init(itemProxy.model);
			}
		}

		public override IEnumerator ShowTransition(Action onfinish = null)
		{
			yield return base.ShowTransition(onfinish);
		}

		public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			return base.HideTransition(onfinish, walkthrough);
		}
	}
}
