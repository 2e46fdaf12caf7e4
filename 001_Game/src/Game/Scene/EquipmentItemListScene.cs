/*
 * Shows the user's equipment-material items as a selectable icon list. The list view is created in
 * OnLoad. On each arrival the scene copies the user's items from UserDataProxy and drops entries
 * with a zero count or a type other than EQUIPMENT_MATERIAL. It sorts the rest by item_id, hands
 * them to a new list handler, and then waits for the show transition. Update runs the TaskExecutor
 * that the handler receives in Init, so the handler's queued work advances only while this object
 * updates.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Scene
{
	public class EquipmentItemListScene : SceneTree.SceneObject
	{
		private UI.SelectListView _list;
		private UI.SelectListViewHandler<global::Network.Api.UserItem, UI.CountUserItemIconView> _listHandler;
		/// <summary>
		/// Created in Start and passed to the list handler in OnArrive; Update skips it while it is
		/// still null.
		/// </summary>
		private TaskExecutor _te;

		private void Start()
		{
			_te = new TaskExecutor();
		}

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			_list = UI.SelectListView.Create(transform, string.Empty);
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Show("素材一覧");
			UI.SceneBackButtonView.SetBack("../", false);

			// 表示用object.
			var equipmentItems = new List<global::Network.Api.UserItem>(Model.Proxy.UserDataProxy.instance.userItems);

			{
				// 対象外を削除.
				equipmentItems.RemoveAll(obj => 0 == obj.num || Master.Entity.ItemType.EQUIPMENT_MATERIAL != obj.Item.type);
				// アイテムID順にソート.
				equipmentItems = equipmentItems.Sort(true, item => item.item_id);
			}

			// リストハンドラ.
			_listHandler = new UI.SelectListViewHandler<global::Network.Api.UserItem, UI.CountUserItemIconView>(_list);
			_listHandler.emptyText = "素材を所持していません";
			_listHandler.SetTitle("所持素材一覧");
			_listHandler.SetCellSourceInstance(UI.CountUserItemIconView.CreateLarge());
			// The count is read from the filtered list captured here, so it always matches the
			// rows built on this arrival; no second function is supplied.
			_listHandler.SetCounterFunc(() => equipmentItems.Count, null);
			// The first callback does nothing; the second opens the tapped item's detail through
			// ShowDetail.
			_listHandler.Init(_te, equipmentItems, obj =>
			{
				// do nothing
			}, obj =>
			{
				obj.ShowDetail();
			});

			// OnArrive completes only after the list has finished appearing.
			yield return _list.ShowTransition();
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			UI.SceneBackButtonView.Hide();
			return _list.HideTransition();
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		private void Update()
		{
			if (null != _te)
			{
				_te.Execute();
			}
		}
	}
}
