/*
 * Runs the shop scene's lifecycle. Loading refreshes user data, loads the shared "shop_image"
 * bundle and downloads unit assets for items inside their display window, then hands OnPurchase to
 * the shop view. Items with master shop data are bought by a server request, followed by a result
 * dialog and OnPurchaseComplete. OnPurchaseComplete reloads shop records, downloads reward units
 * and shows conversion results. Other items take the in-app purchase path, which may first ask for
 * the user's age. OnUnload releases the bundle loaded in OnLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Network.Api;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.NGUI.Animation;
using Engine.Platforms.Unity.Asset;
using Engine.Sound;

using Master.Entity;

using SceneTree;

using Game.Network;
using Game.Scene.UI;
using Game.Scene.Shop;
using Game.Scene.Gacha;
using Game.Utility;
using Game.Model.Proxy;
using Game.Studio;

namespace Game.Scene
{
	public class ShopScene : SceneObject
	{
		[SerializeField] private ShopContentsView _shopView;

		/// <summary>
		/// One IAP request object serves every in-app purchase started in this scene.
		/// </summary>
		IAPRequest _iapRequest = new IAPRequest();

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			_shopView.PrepareTransition();
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut15_operation");

			UpdatedUserDataGetRequest req = new UpdatedUserDataGetRequest();
			// User data is brought up to date before anything below reads it.
			yield return Singleton<RequestProcessor>.instance.Request(req, () => { });

			bool loaded = false;
			// The callback only sets a flag, so the loop yields a frame at a time until the bundle
			// is loaded. Shop item views later fetch from it synchronously.
			Singleton<AssetPool>.instance.Load("shop_image", obj => { loaded = true; });
			while (!loaded)
			{
				yield return null;
			}

			// Stays -1 without scene arguments; otherwise the first argument picks the shop spec
			// shown first.
			int default_shop_spec_id = -1;
			if (0 < scene_request.args.Count)
			{
				default_shop_spec_id = (int)scene_request.GetArg(0);
			}

			List<string> bundle_names = new List<string>();
			foreach (ShopItem item in Master.ShopItems.List)
			{
				//	表示日時だけやる
				if (!DateUtility.WithInStartEnd(item.start_date, item.end_date))
				{
					continue;
				}

				// Only unit rewards of items currently in their display window add assets, so
				// those entries and their detail views can show without further downloads.
				if (item.item_1_type == ShopItemType.UNIT)
				{
					UnitAssetDescripter ad = new UnitAssetDescripter(Master.Units.GetById(item.item_1_id));
					bundle_names.AddRange(ad.ReferencedAssetNameList());
				}
			}

			yield return DownloadView.Download(bundle_names);

			// If the download fails, the installer's error handling runs and the shop view is
			// never initialized.
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();

				yield break;
			}

			this._shopView.Initialize(OnPurchase, default_shop_spec_id);

		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Show("ショップ");
			SceneBackButtonView.Hide();

			Singleton<AdjustWrapper>.instance.OnArriveScene(this.scenePath);

			yield return this._shopView.ShowTransition();
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			yield return this._shopView.HideTransition();
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			Singleton<AssetPool>.instance.Unload("shop_image");

			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
			// Back always returns to the Home scene.
			SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
		}

		private void OnPurchase(ShopItemProxy shop_item_proxy)
		{
			// An item with master shop data is bought through the server. One without it is
			// handled as an in-app currency purchase.
			if (null != shop_item_proxy.shopItem)
			{
				ShopItemPurchaseRequest req = new ShopItemPurchaseRequest(shop_item_proxy.shopItem.id, shop_item_proxy.shopItem.price_value);
				StartCoroutine(Singleton<RequestProcessor>.instance.Request<ShopItemPurchaseRequest, ShopItemPurchaseResponse, CharacterConvertProxy>(
				req,
				(res) =>
				{
					DialogView dv;
					bool overflow = false;
					// Overflow is set only when the response lists at least one overflow reward;
					// null or an empty array means none.
					if (null != req.GetResponse().overflow_reward_items && 0 < req.GetResponse().overflow_reward_items.Length)
					{
						overflow = true;
					}
					// Single-reward items use the single dialog; any other item uses the
					// multiple-item dialog. Both receive the overflow flag.
					if (shop_item_proxy.isSingleReward)
					{
						dv = SingleShopItemPurchaseDialog.Create();
						(dv as SingleShopItemPurchaseDialog).Initialize(shop_item_proxy, overflow);
					}
					else
					{
						dv = MultipleShopItemPurchaseDialog.Create();
						(dv as MultipleShopItemPurchaseDialog).Initialize(shop_item_proxy, overflow);
					}

					SingletonBehaviour<DialogStack>.instance.PushInstance(dv, obj =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop();
						// Follow-up work starts only after the player closes the result dialog.
						StartCoroutine(OnPurchaseComplete(res));
					});
				}));
			}
			else
			{
				StartCoroutine(PurchaseHCShopItem(shop_item_proxy));
			}
		}

		private IEnumerator OnPurchaseComplete(CharacterConvertProxy result)
		{
			// Reloads both shop and HC shop item records, then refreshes the view from them.
			UserDataGetRequest req = new UserDataGetRequest(new UserDataType[] { UserDataType.UserShopItem, UserDataType.UserHcShopItem });
			yield return Singleton<RequestProcessor>.instance.Request(req, () => { });
			this._shopView.Refresh();

			// Input stays disabled while reward unit assets download and is enabled again just
			// before the conversion dialog.
			UICameraSet.EnableUI(false);

			List<string> asset_names = new List<string>();
			foreach (InventoryProxy item in result.rewardList)
			{
				if (item.type == InventoryProxy.InventoryType.UNIT)
				{
					UnitAssetDescripter ad = new UnitAssetDescripter(item.inventory as Master.Entity.Unit);
					asset_names.AddRange(ad.ReferencedAssetNameList());

				}
			}

			yield return DownloadView.Download(asset_names);

			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();

				yield break;
			}

			UICameraSet.EnableUI(true);

			// Started as its own coroutine; it ends immediately when the purchase produced no
			// conversions.
			StartCoroutine(CharacterConvertService.ShowCharacterConvertDialog(result));
		}

		private IEnumerator PurchaseHCShopItem(ShopItemProxy shop_item_proxy)
		{

			// Only a UserShopItemProxy carries the HC item the store purchase needs; any other
			// proxy ends here.
			UserShopItemProxy shopItemProxy = shop_item_proxy as UserShopItemProxy;
			if(null == shopItemProxy)
			{
				Debug.Log("UserShopItemProxy is null.");
				yield break;
			}

			AgeType ageType = Singleton<UserDataProxy>.instance.user.age;
			uint agecheck_expire = Singleton<UserDataProxy>.instance.user.age_expire;
			// Asks for the age when none is stored or the expiry, compared in UTC Unix seconds,
			// has passed. For example, with an expiry of 1000 and a current time of 1000, the user
			// is asked again.
			if(AgeType.NONE == ageType || DateUtility.NowUtcUnixTime() >= agecheck_expire)
			{
				bool ageSelect = false;

				AgeCheckDialog dialog = AgeCheckDialog.Create();
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
					AgeCheckDialog.AgeCheckDialogResult result = (AgeCheckDialog.AgeCheckDialogResult)obj;
					ageType = result.age;
					ageSelect = true;
				});

				yield return new WaitUntil(() => ageSelect);

				// Choosing no age cancels the purchase. Otherwise the choice is sent to the server
				// before paying.
				if (ageType == AgeType.NONE)
				{
					yield break;
				}

				UserAgeSetRequest ageSet = new UserAgeSetRequest(ageType);
				yield return Singleton<RequestProcessor>.instance.Request(
					ageSet,
					() => { },
					true
				);
			}
			// The overlay covers the screen during the store purchase. The callback pops it on
			// both success and failure, after refreshing the view.
			OverlayStack.Push(Constants.depthDialog);

			yield return _iapRequest.Purchase(shopItemProxy.userHcShopItem,
			(result, reason) =>
			{
				this._shopView.Refresh();
				OverlayStack.Pop();

				if (!result)
				{
                    // 不明なエラーとユーザーキャンセル以外のエラーは通知
					if (reason != UnityEngine.Purchasing.PurchaseFailureReason.Unknown &&
						reason != UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled)
					{
						// Error texts are looked up by name in master constants.
						string title = Master.Consts.GetStringByName("ERROR_PURCHASE_OS_TITLE");
						string message = Master.Consts.GetStringByName("ERROR_PURCHASE_OS_MESSAGE");
						SingletonBehaviour<DialogStack>.instance.PushGenericNotify
						(
							title: title,
							message: message,
							close: obj => SingletonBehaviour<DialogStack>.instance.Pop()
						);
					}
					return;
				}
				
				// 決済成功画面
				Singleton<AdjustWrapper>.instance.OnPurchase(shopItemProxy.userHcShopItem.hc_shop_item_id);
				// The HC variant of the dialog confirms a successful payment, with the overflow
				// warning always off.
				DialogView dv = SingleShopItemPurchaseDialog.CreateHc();
				(dv as SingleShopItemPurchaseDialog).Initialize(shop_item_proxy, false);

				SingletonBehaviour<DialogStack>.instance.PushInstance(dv, obj =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
				}
				);
			});
		}
	}
}
