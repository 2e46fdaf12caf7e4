/*
 * Shows the outcome of a draw after the animation or directly after the draw. OnLoad starts the
 * gacha BGM. OnArrive restores the header, footer and background and pushes the result dialog for
 * the CharacterConvertProxy at argument 0. Closing that dialog either shows the exchange dialog
 * for converted rewards or returns to the parent scene. OnLeave waits for the home background
 * actor to reload. Back does nothing, so the dialogs are the only way out.
 */
using System;
using System.Collections;
using Network.Api;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.Chara;
using Game.Utility;
using Game.Model.Proxy;
using Game.Scene.Gacha;
using Game.Scene.UI;

using UnityEngine;

namespace Game.Scene
{
	/// <summary>
	/// ガチャ結果シーン
	/// </summary>
	public class GachaResultScene : SceneTree.SceneObject
	{
		public GachaResultScene()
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
			// Plays the same BGM track as GachaScene with the same arguments.
			Singleton<SoundPlayer>.instance.PlayBgm(
				"bgm",
				"bgm_ui01_gacha01",
				1.0f, 
				0.0f
			);

			return base.OnLoad(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			// Turns back on the header and footer that GachaPerformanceScene turned off.
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);

			SingletonBehaviour<BgView>.instance.Show("bgGuild");

			var view = GachaResultDialogView.Create();
			var proxy = scene_request.GetArg(0) as CharacterConvertProxy;
			view.Initialize(proxy);
			
			// The close callback pops the result dialog first, then decides the next step from the
			// conversion list.
			SingletonBehaviour<DialogStack>.instance.PushInstance(
				view, 
				(DialogResult obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop(1);

					// If at least one reward was converted, the exchange dialog appears before
					// leaving. With an empty list, the scene goes straight to "../".
					if(0 < proxy.conversionResultList.Count)
					{
						ShowConvertedList(proxy);
					}
					else
					{
						SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("../");
					}
				});

			// Returns without waiting for the dialog. The scene stays in place until a dialog
			// callback navigates away.
			return base.OnArrive(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			// Waits for the home background actor to reload before the scene is left.
			yield return Singleton<HomeBackground>.instance.ReloadActor();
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

		}

		/// <summary>
		/// Pushes the exchange dialog for the converted rewards. Closing it pops one dialog and
		/// goes to the parent scene.
		/// </summary>
		private void ShowConvertedList(CharacterConvertProxy proxy)
		{
			var view = GachaExchangeDialogView.Create();
			view.Initialize(proxy.conversionResultList);

			SingletonBehaviour<DialogStack>.instance.PushInstance(
				view, 
				(DialogResult obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop(1);
					SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("../");
				});
		}
	}
}
