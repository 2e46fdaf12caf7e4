/*
 * Lists the items the user holds, leaving out any with a count of zero, in a select list whose
 * cells open item details when tapped. The list view is built in OnLoad and filled in OnArrive.
 * The list handler is given a TaskExecutor that Update pumps every frame, so whatever the handler
 * hands to it runs from Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.Home;
using Game.Scene.UI;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
	public class ItemListScene : SceneObject
	{
		private SelectListView _list;
		private SelectListViewHandler<UserItem, CountUserItemIconView> _listHandler;
		private TaskExecutor _te;

		private void Start()
		{
			this._te = new TaskExecutor();
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			this._list = SelectListView.Create(base.transform, string.Empty);
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Show("アイテム一覧");
			SceneBackButtonView.SetBack("../", false);
			List<UserItem> itemProxyList = new List<UserItem>(Singleton<UserDataProxy>.instance.userItems);
			// The user's items are copied into a new list first, so removing zero-count entries
			// leaves the proxy's own collection untouched.
			itemProxyList.RemoveAll((UserItem obj) => obj.num == 0);
			itemProxyList = itemProxyList.Sort(true, new Func<UserItem, int>[]
			{
				(UserItem obj) => obj.item_id
			});
			this._listHandler = new SelectListViewHandler<UserItem, CountUserItemIconView>(this._list);
			this._listHandler.emptyText = "アイテムを所持していません";
			this._listHandler.SetTitle("所持アイテム一覧");
			this._listHandler.SetCellSourceInstance(CountUserItemIconView.CreateLarge());
			// The lambda captures the variable, so the counter reports the count of the filtered
			// and sorted list, e.g. 3 when five items are held but two are at zero.
			this._listHandler.SetCounterFunc(() => itemProxyList.Count, null);
			this._listHandler.Init(this._te, itemProxyList, delegate(CountUserItemIconView obj)
			{
			}, delegate(CountUserItemIconView obj)
			{
				obj.ShowDetail();
			});
			yield return this._list.ShowTransition(null);
			yield break;
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			SceneBackButtonView.Hide();
			return this._list.HideTransition(null, false);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		private void Update()
		{
			if (this._te != null)
			{
				this._te.Execute();
			}
		}
	}
}
