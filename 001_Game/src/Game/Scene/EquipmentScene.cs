/*
 * Equipment hub menu that routes each menu button to an equipment sub-scene. OnLoad connects the
 * menu's six tap events to SceneProcessor.Goto, shows the shared background and starts the menu
 * BGM. Arrive and leave only run the menu's transitions. On unload the background is hidden unless
 * the last routing path contains "CharacterMenu". The back action clears dialogs and returns to
 * "/Home".
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Network.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
	/// <summary>
	/// Equipment scene.
	/// </summary>
	public class EquipmentScene : SceneTree.SceneObject
	{
		[SerializeField]
		private Equipment.EquipmentMenuView _menu;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			yield break;
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// These route names have no leading slash, unlike the "/Home" target used in OnBack.
			_menu.attachTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentAttach");
			};
			_menu.listTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentList");
			};
			_menu.enhanceTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentEnhance");
			};
			_menu.sellTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentSell");
			};
			_menu.craftTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentCraft");
			};
			_menu.listItemTapped += () =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("EquipmentItemList");
			};

			// Starts the background fade over viewTransitDuration without waiting; OnUnload
			// decides whether it is hidden again.
			SingletonBehaviour<BgView>.instance.Show("bgCharaMenu", Constants.viewTransitDuration);

			{
				SoundPlayer.instance.PlayBgm("bgm", "bgm_cut15_operation", 1F);
			}

			yield break;
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Show("装備メニュー");
			// The hub shows no back button; back handling goes through OnBack, which targets
			// "/Home".
			UI.SceneBackButtonView.Hide();
			yield return _menu.ShowTransition();
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			yield return _menu.HideTransition();
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			// Keeps the background when the last route path contains "CharacterMenu", so the
			// "bgCharaMenu" background stays visible on that route; any other path fades it out.
			if (!scene_request.lastRouting.path.Contains("CharacterMenu"))
			{
				SingletonBehaviour<BgView>.instance.Hide(Constants.viewTransitDuration);
			}
			yield break;
		}

		public override void OnBack()
		{
			DialogStack.instance.Wipe();
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
		}

		public override IEnumerator OnAbort(Exception e)
		{
			yield break;
		}
	}
}
