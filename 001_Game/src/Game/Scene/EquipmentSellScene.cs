/*
 * Sells the equipment the player selects. The sell view calls OnSubmit with user equipment ids.
 * OnSubmit checks each id against level and rarity thresholds and, if any item exceeds one, asks
 * for confirmation in a disposal dialog before selling. Submit sends an EquipmentSellRequest
 * through RequestProcessor and shows the gold from the response in a result dialog. Closing that
 * dialog initializes the sell view again with OnSubmit, as on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Network.Api;
using UnityEngine;

namespace Game.Scene
{
	public class EquipmentSellScene : SceneTree.SceneObject
	{
		[SerializeField]
		private Equipment.EquipmentSellView _sell;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			_sell.PrepareTransition();
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Show("装備売却");
			UI.SceneBackButtonView.SetBack("../", false);
			_sell.Show();
			// Runs after Show and registers OnSubmit as the callback the view invokes with the
			// chosen user equipment ids.
			_sell.Initialize(OnSubmit);

			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Hide();
			UI.SceneBackButtonView.Hide();
			var pe = new ParallelExecutableTask();
			yield return _sell.HideTransition();
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override void OnBack()
		{
			DialogStack.instance.Wipe();
			UI.SceneBackButtonView.Back();
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		private void OnSubmit(List<long> user_equipment_id_list)
		{
			// The flags are collected over the whole selection, so one dialog covers every item; a
			// flag is set only when a value is strictly greater than its threshold, e.g. with a
			// threshold of 5, level 5 passes silently and level 6 sets detailAlert.
			var detailAlert = false;
			var starAlert = false;
			foreach (long userEquipmentId in user_equipment_id_list)
			{
				var userEquipment = UserDataProxy.instance.GetUserEquipment(userEquipmentId);
				if (userEquipment.level > Constants.equipmentConsumeLevelAlertThreashold)
				{
					detailAlert = true;
				}
				if (userEquipment.Equipment.rarity > Constants.equipmentConsumeRarityAlertThreashold)
				{
					starAlert = true;
				}
			}
			if (starAlert || detailAlert)
			{
				var dialog = Equipment.EquipmentDisposalDialogView.CreateSell();
				// Both flags go to the dialog, so it can show only the warnings that apply to this
				// selection.
				dialog.SetParam(starAlert, detailAlert);
				DialogStack.instance.PushInstance(dialog, obj =>
				{
					// The dialog is popped before its answer is checked; only a yes result starts
					// the sale, and any other answer leaves the equipment unsold.
					DialogStack.instance.Pop();
					if ((obj as ConfirmDialogResult).isYes)
					{
						StartCoroutine(Submit(user_equipment_id_list));
					}
				});
			}
			else
			{
				StartCoroutine(Submit(user_equipment_id_list));
			}
		}

		private IEnumerator Submit(List<long> user_equipment_id_list)
		{
			var request = new EquipmentSellRequest(user_equipment_id_list.ToArray());
			// The callback runs once the request has completed and reads the gold earned from that
			// request's response.
			yield return StartCoroutine(RequestProcessor.instance.Request(request, () =>
			{
				var resultDialog = Equipment.EquipmentSellResultDialogView.Create();
				resultDialog.SetParam(request.GetResponse().gold);
				DialogStack.instance.PushInstance(resultDialog, obj =>
				{
					DialogStack.instance.Pop();
					// After the player closes the result dialog, the sell view is initialized
					// again with the same callback, ready for another selection.
					_sell.Initialize(OnSubmit);
				});
			}));
		}
	}
}
