/*
 * Chooses what the lucky-box screen shows on load, based on three UserDataProxy flags. Unreceived
 * rewards go through the receive flow; otherwise an available box opens the schedule dialog;
 * otherwise the announcement dialog opens. Both dialogs close themselves and navigate to the shop
 * on yes or home on no. The receive flow gathers the current reward of every owned box, posts the
 * receive request, shows the rewards dialog, and after it closes picks the schedule or
 * announcement dialog from the availability flag as it stands then.
 */
namespace Game.Scene {
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Game.Model.Proxy;
	using Game.Network;
	using Game.Scene.LoginBonus;
	using Game.Scene.UI;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using SceneTree;
	using global::Network.Api;
	using DG.Tweening;
	using Master.Entity;
	using Game.Model;
	using UnityEngine.SceneManagement;
	using DG.Tweening.Core;
	using DG.Tweening.Core.Enums;
	using Game.Utility;
	using Game.Scene.Luckybox;
	using Game.Scene.Shop;

	public class LuckyBoxScene : SceneObject {
		public LuckyBoxScene() {
		}

		public override IEnumerator OnLoad(SceneRequest scene_request) {
			var proxy = Singleton<UserDataProxy>.instance;

			// The checks run in priority order. Only the receive branch is awaited; the other two
			// push a dialog and return immediately.
			if (proxy.hasLuckyBoxUnrecieved) {
				yield return RecieveProcess();
			} else if(proxy.hasLuckyBoxAvaiable) {
				ShowLuckyBox();
			} else {
				ShowAnnounce();
			}
		}

		public override IEnumerator OnArrive(SceneRequest scene_request) {
			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request) {
			return base.OnLeave(scene_request);
		}
		public override IEnumerator OnUnload(SceneRequest scene_request) {
			// Clearing the shared stack keeps dialogs pushed by this scene from remaining open
			// after it unloads.
			var dialogStack = SingletonBehaviour<DialogStack>.instance;
			dialogStack.Wipe();
			return base.OnUnload(scene_request);
		}

		private void ShowAnnounce() {
			// shop_id starts at 1 and is replaced by the shop of the first master shop item with a
			// positive lucky_box_id. For example, items with lucky_box_id 0, 0, 5 where the third
			// is in shop 3 give 3; with no match it stays 1.
			int shop_id = 1;
			foreach (var entry in Master.HcShopItems.List) {
				if (0 < entry.lucky_box_id) {
					shop_id = entry.shop_id;
					break;
				}
			}

			var prefab = Resources.Load<CommonConfirmDialogView>("Scene/Luckybox/LuckyboxAnnounceDialog");
			SingletonBehaviour<DialogStack>.instance.PushPrefab(
				prefab,
				(DialogResult res) => {
					// The dialog pops itself before navigating, and its result is cast to
					// ConfirmDialogResult to read isYes.
					SingletonBehaviour<DialogStack>.instance.Pop(1);
					if (((ConfirmDialogResult)res).isYes) {
						SingletonBehaviour<SceneProcessor>.instance.Goto("/Shop",shop_id);
					} else {
						SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
					}
				}
			);
		}

		private void ShowLuckyBox() {
			// Same shop lookup and same default of 1 as in ShowAnnounce.
			int shop_id = 1;
			foreach (var entry in Master.HcShopItems.List) {
				if (0 < entry.lucky_box_id) {
					shop_id = entry.shop_id;
					break;
				}
			}
			
			var view = LuckyboxScheduleDialogView.Create();
			SingletonBehaviour<DialogStack>.instance.PushInstance(
				view,
				(DialogResult res) => {
					SingletonBehaviour<DialogStack>.instance.Pop(1);
					if (((ConfirmDialogResult)res).isYes) {
						SingletonBehaviour<SceneProcessor>.instance.Goto("/Shop",shop_id);
					} else {
						SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
					}
				}
			);
		}

		private IEnumerator RecieveProcess() {
			List<LuckyBoxReward> rewards = new List<LuckyBoxReward>();
			// Rewards are collected before the request is sent: for each owned box, the entry at
			// received_days in that box's reward collection.
			foreach (var entry in Singleton<UserDataProxy>.instance.userLuckyBoxes) {
				var box = Master.LuckyBoxes.GetById(entry.lucky_box_id);
				rewards.Add(box.LuckyBoxRewards_by_lucky_box_id[entry.received_days]);
			}

			var req = new LuckyBoxReceiveRequest {
				
			};

			yield return Singleton<RequestProcessor>.instance.Request<LuckyBoxReceiveRequest, LuckyBoxReceiveResponse>(
				req,
				() => {
					// The rewards dialog is built inside the request callback, so it appears only
					// after the server call returns.
					var recieve_dialog = LuckyboxRecieveDialogView.Create();
					recieve_dialog.Initialize(rewards);
					SingletonBehaviour<DialogStack>.instance.PushInstance(
						recieve_dialog,
						res => {
							SingletonBehaviour<DialogStack>.instance.Pop(1);
							// Availability is read again at close time, after the request, instead
							// of reusing the value checked in OnLoad.
							if (Singleton<UserDataProxy>.instance.hasLuckyBoxAvaiable)
							{
								ShowLuckyBox();
							}
							else
							{
								ShowAnnounce();
							}
						}
					);
				},
				false);
		}
	}
}
