/*
 * Fills a grid with one login bonus icon per entry in the model, under a title taken from the
 * model, and lays them out.
 */
using System;
using System.Collections;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.LoginBonus
{
	public class ScheduleView : ContentsView
	{
		[SerializeField]
		private UILabel _title;

		[SerializeField]
		private UIGrid _grid;

		private UserLoginBonusProxy _model;

		public void Init(UserLoginBonusProxy model)
		{
			this._model = model;

			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;

			this.GetComponent<UITransitioner>().maxHeight = this.GetComponent<UIWidget>().height;
			this.GetComponent<UITransitioner>().maxWidth = this.GetComponent<UIWidget>().width;
			// タイトル
			_title.text = _model.name;

			// Old cells are detached before Destroy because Unity destroys objects only at the end
			// of the frame, so Reposition would still lay them out; this lets Init rebuild the
			// grid without duplicates.
			foreach (Transform t in _grid.GetChildList())
			{
				t.parent = null;
				UnityEngine.Object.Destroy(t.gameObject);
			}

			// スケジュール
			foreach (LoginBonusItemProxy itemProxy in _model.proxyList)
			{
				LoginBonusIconView loginBonusIconView = LoginBonusIconView.Create(_grid.gameObject, itemProxy);
			}
			// Reposition runs once, after all cells are created.
			_grid.Reposition();
		}

		public override void PrepareTransition()
		{
			base.PrepareTransition();
		}

		public override IEnumerator ShowTransition(Action onfinish = null)
		{
			return base.ShowTransition(onfinish);
		}

		public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			return base.HideTransition(onfinish, walkthrough);
		}

		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
