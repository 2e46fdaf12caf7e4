/*
 * Bottom navigation bar. Each of its six buttons first runs an optional hook that other code can
 * assign, then sends SceneProcessor to a fixed top-level scene. SetActive shows or hides the bar
 * through panel alpha. While showing, it enables or disables four of the buttons from the tutorial
 * lock, provided a user is loaded. The bar owns a TaskExecutor that Update runs every frame and
 * OnDestroy clears; other code can queue work on it through te. OnTapBattleTask hides both header
 * and footer, then runs the current scene's ShowTask.
 */
using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Network;
using UnityEngine;

namespace Game.Scene
{
	/// <summary>
	/// footer view.
	/// </summary>
	public class FooterView : SingletonBehaviour<FooterView>
	{
		[SerializeField]
		private UIPanel _content;

		[SerializeField]
		private InteractionView _buttonHome;

		[SerializeField]
		private InteractionView _buttonBattle;

		[SerializeField]
		private InteractionView _buttonCharaMenu;

		[SerializeField]
		private InteractionView _buttonEquipment;

		[SerializeField]
		private InteractionView _buttonGacha;

		[SerializeField]
		private InteractionView _buttonShop;

		/// <summary>
		/// Replaced in OnAwake and set to null in OnDestroy, after which Update stops running it.
		/// </summary>
		private TaskExecutor _te = new TaskExecutor();

		/// <summary>
		/// The on tap home.
		/// </summary>
		public Action onTapHome { get; set; }

		/// <summary>
		/// The on tap battle.
		/// </summary>
		public Action onTapBattle { get; set; }

		/// <summary>
		/// The on tap chara menu.
		/// </summary>
		public Action onTapCharaMenu { get; set; }

		/// <summary>
		/// The on tap equipment.
		/// </summary>
		public Action onTapEquipment { get; set; }

		/// <summary>
		/// The on tap gacha.
		/// </summary>
		public Action onTapGacha { get; set; }

		/// <summary>
		/// The on tap shop.
		/// </summary>
		public Action onTapShop { get; set; }

		/// <summary>
		/// The task executor.
		/// </summary>
		public TaskExecutor te
		{
			get
			{
				return _te;
			}
		}

		/// <summary>
		/// Sets whether this <see cref="Scene.FooterView"/> is enabled.
		/// </summary>
		public void SetActive(bool enable)
		{
			// Visibility changes only the panel alpha; the buttons' enable state is updated only
			// when showing.
			if (enable)
			{
				_content.alpha = 1F;
				// Button states change only for a user_id above zero; with 0 the four buttons keep
				// whatever enable state they last had.
				if (0 < Model.Proxy.UserDataProxy.instance.user.user_id)
				{
					// Home and Battle are not touched here, so the tutorial lock does not change
					// them.
					if (Model.Proxy.UserDataProxy.instance.userUnlock.tutorialLocked)
					{
						// チュートリアル中は判定する.
						_buttonCharaMenu.SetButtonEnable(false);
						_buttonEquipment.SetButtonEnable(false);
						_buttonGacha.SetButtonEnable(false);
						_buttonShop.SetButtonEnable(false);
					}
					else
					{
						_buttonCharaMenu.SetButtonEnable(true);
						_buttonEquipment.SetButtonEnable(true);
						_buttonGacha.SetButtonEnable(true);
						_buttonShop.SetButtonEnable(true);
					}
				}
			}
			else
			{
				_content.alpha = 0F;
			}
		}

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		protected override void OnAwake()
		{
			_te = new TaskExecutor();

			// Each handler runs its optional hook before calling Goto, so the hook still runs
			// while the current scene is active.
			_buttonHome.tappedAction += obj =>
			{
				if (null != onTapHome)
				{
					onTapHome();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
			};
			_buttonBattle.tappedAction += obj =>
			{
				if (null != onTapBattle)
				{
					onTapBattle();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/WorldMap");
			};
			_buttonCharaMenu.tappedAction += obj =>
			{
				if (null != onTapCharaMenu)
				{
					onTapCharaMenu();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/CharacterMenu");
			};
			_buttonEquipment.tappedAction += obj =>
			{
				if (null != onTapEquipment)
				{
					onTapEquipment();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Equipment");
			};
			_buttonGacha.tappedAction += obj =>
			{
				if (null != onTapGacha)
				{
					onTapGacha();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Gacha");
			};
			_buttonShop.tappedAction += obj =>
			{
				if (null != onTapShop)
				{
					onTapShop();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Shop");
			};
		}

		private void Start()
		{
		}

		private void Update()
		{
			if (null != _te)
			{
				_te.Execute();
			}
		}

		private void OnDestroy()
		{
			// Clearing before nulling drops queued tasks, and the null makes any later Update skip
			// the executor.
			_te.Clear();
			_te = null;
		}

		/// <summary>
		/// バトルタップ処理タスク.
		/// </summary>
		/// <returns>The battle task.</returns>
		/// <param name="currentScenePath">currentScenePath.</param>
		public IEnumerator OnTapBattleTask(string currentScenePath)
		{
			// Both bars are hidden through their singletons, including this footer, before the
			// scene is shown.
			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);
			// If no scene matches currentScenePath, the result is null and the task ends once the
			// bars are hidden.
			var scene = SingletonBehaviour<SceneTree.SceneProcessor>.instance.GetScene<SceneTree.SceneObject>(currentScenePath);
			if (null != scene)
			{
				yield return scene.ShowTask(false, 0F);
			}
		}
	}
}
