/*
 * Lists the user's owned equipment with a sort dialog, a counter against capacity, and a detail
 * view on tap. Unlike the material list, the handler is built once in OnLoad from a copy of
 * UserDataProxy's userEquipment array taken at load time. OnArrive only sets the title and back
 * button and shows the list, so arriving again does not rebuild the rows. OnLeave hides the title
 * and back button before waiting for the list to hide. OnBack clears the dialog stack before going
 * back.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.Scene
{
	public class EquipmentListScene : SceneTree.SceneObject
	{
		private UI.SelectListView _list;
		private UI.SelectListViewHandler<global::Network.Api.UserEquipment, Equipment.UserEquipmentIconView> _listHandler;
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

			_listHandler = new UI.SelectListViewHandler<global::Network.Api.UserEquipment, Equipment.UserEquipmentIconView>(_list);
			_listHandler.emptyText = "装備を所持していません";
			_listHandler.SetTitle("装備選択");
			_listHandler.SetCellSourceInstance(Equipment.UserEquipmentIconView.CreateLarge());
			// Both functions read UserDataProxy each time they are called, so the counter shows
			// the current equipment count against the user's equipment_max even after the proxy
			// changes.
			_listHandler.SetCounterFunc(() => Model.Proxy.UserDataProxy.instance.userEquipment.Length, () => Model.Proxy.UserDataProxy.instance.user.equipment_max);
			_listHandler.SetSort(Equipment.EquipmentSortDialogView.Prefab(), "list");
			// The rows come from a copy of the array made here, so later changes to userEquipment
			// do not reach the list, although the counter above reads the live length.
			_listHandler.Init(_te, new List<global::Network.Api.UserEquipment>(Model.Proxy.UserDataProxy.instance.userEquipment), obj =>
			{
				// do nothing
			}, obj =>
			{
				// A tap plays the confirm sound and then opens the equipment detail.
				SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
				obj.ShowDetail();
			}).OnPressAction((arg1, arg2) =>
			{
				SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_touch);
			});

			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Show("装備一覧");
			UI.SceneBackButtonView.SetBack("../", false);
			_list.Show();

			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{

			UI.SceneTitleView.Hide();
			UI.SceneBackButtonView.Hide();
			yield return _list.HideTransition();
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override void OnBack()
		{
			// Any open dialogs are removed first, so none remain on the stack when the back
			// navigation runs.
			DialogStack.instance.Wipe();
			UI.SceneBackButtonView.Back();

		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}
	}
}
