/*
 * Plays the draw animation between the draw request and the result screen. OnLoad reads the
 * CharacterConvertProxy at argument 0, downloads the assets every unit reward refers to and hides
 * the header, footer, title, back button and background. OnArrive plays the animation and then
 * moves to GachaResult with the same argument. Back skips the animation instead of leaving the
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Network.Api;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Model.Proxy;
using Game.Scene.Chara;
using Game.Scene.Gacha;
using Game.Scene.UI;

using UnityEngine;


namespace Game.Scene
{
	/// <summary>
	/// ガチャ演出シーン
	/// </summary>
	public class GachaPerformanceScene : SceneTree.SceneObject
	{
		/////////////////////////////////////////////////////////////////////
		// Serialized Field

		[SerializeField]
		private GachaAnimationController _gacha;
		public GachaPerformanceScene()
		{
		}

		/////////////////////////////////////////////////////////////////////
		// Method
		private void Start()
		{
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// Argument 0 is the draw result that GachaScene passes after a successful draw.
			var result = scene_request.GetArg(0) as CharacterConvertProxy;

			var asset_names = new List<string>();

			// Only unit rewards add asset names here. Item and equipment rewards trigger no
			// download in this scene.
			for (int i = 0; i<result.rewardList.Count; ++i)
			{
				InventoryProxy inventoryProxy = result.rewardList[i];
				if (inventoryProxy.type == InventoryProxy.InventoryType.UNIT)
				{
					// For unit rewards, the inventory object is cast to a unit entity to list the
					// assets it references.
					Studio.UnitAssetDescripter descripter = new Studio.UnitAssetDescripter(inventoryProxy.inventory as Master.Entity.Unit);
					asset_names.AddRange(descripter.ReferencedAssetNameList());
				}
			}

			// All surrounding UI is hidden before the download starts, so the animation later
			// plays without it.
			SceneTitleView.Hide();
			SceneBackButtonView.Hide();

			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);
			SingletonBehaviour<BgView>.instance.Hide();

			yield return DownloadView.Download(asset_names);

			// If the download reported an error, the installer handles it and loading stops here.
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			// Turns the UI camera on before the animation plays.
			UICameraSet.EnableUI(true);
			// Waits for the animation coroutine, passing it the same draw result.
			yield return _gacha.Play(scene_request.GetArg(0) as CharacterConvertProxy);

			// Passes argument 0 unchanged, so the result scene receives the same
			// CharacterConvertProxy.
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("../GachaResult", scene_request.GetArg(0));
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			return base.OnLeave(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		/// <summary>for override</summary>
		public override void OnBack()
		{
			// Back does not navigate away. It asks the animation controller to skip.
			_gacha.Skip();
		}
	}
}
