/*
 * Builds the lucky-box schedule confirm dialog. It collects the ids of shop lucky boxes on sale at
 * this moment, removes those the user already holds, and disables the confirm button when none
 * remain. It then clones the hidden row template once for each held box, passing the current
 * reward and the box's total reward count, and lays the rows out in the grid.
 */
namespace Game.Scene.Luckybox {
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Game.Model.Proxy;
	using Game.Scene.UI;
	using Master.Entity;
	using System.Collections.Generic;
	using UnityEngine;

	public class LuckyboxScheduleDialogView : CommonConfirmDialogView {
		[SerializeField] private LuckyboxScheduleItemView _src;
		[SerializeField] private UIGrid _container;

		public static LuckyboxScheduleDialogView Create () {
			var view = PrefabInstantiate.Create<LuckyboxScheduleDialogView>("Scene/Luckybox/LuckyboxScheduleDialog");

			view.Initialize();

			return view;
		}

		private void Initialize() {
			var new_list = new List<int>();

			foreach (var entry in Master.HcShopItems.List) {
				if (entry.LuckyBox == null) {
					continue;
				}
				if (!Game.Utility.DateUtility.WithInStartEnd(entry.start_date, entry.end_date)) {
					continue;
				}

				new_list.Add(entry.lucky_box_id);
			}

			// List.Remove drops only the first matching id, so an id listed twice in the shop
			// keeps one entry after one held copy is removed.
			foreach (var entry in Singleton<UserDataProxy>.instance.userLuckyBoxes) {
				new_list.Remove(entry.lucky_box_id);
			}

			if (new_list.Count == 0) {
				submitEnable=false;
			}

			// The template stays hidden so only its clones show; each clone is activated on its
			// own.
			_src.SetActive(false);

			foreach (var entry in Singleton<UserDataProxy>.instance.userLuckyBoxes) {
				var box = Master.LuckyBoxes.GetById(entry.lucky_box_id);
				var reward = box.LuckyBoxRewards_by_lucky_box_id[entry.received_days];
				var total = box.LuckyBoxRewards_by_lucky_box_id.Count;
				var prefab_ins = Instantiate(_src);

				prefab_ins.SetActive(true);
				prefab_ins.transform.ResetTo(this);

				prefab_ins.Initialize(entry, reward, total);
				// Reparenting under the grid lets the Reposition call below include this row in
				// the layout.
				prefab_ins.transform.parent = _container.transform;
			}

			_container.Reposition();
		}
	}
}
