/*
 * A singleton back button driven through static methods. It slides in from x = -500 to x = 0 when
 * shown and slides back out when hidden. SetBack stores either a scene path or a callback in
 * static fields, and the tap handler hooked up in OnAwake reads them later. Show and Hide only
 * move, enable and re-layer the button, keeping whatever target SetBack last stored.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.UI
{
	public class SceneBackButtonView : SingletonBehaviour<SceneBackButtonView>
	{
		[SerializeField] private UIPanel _panel;
		[SerializeField] private Engine.Platforms.Unity.NGUI.InteractionView _btn_return_circle;

		public static int depthDefault = 2000;//明示的に変更するまではNGUIのエディタでセットしたdepth値. ここでしか参照しない.
		public static int depthOffset = 0;

		protected override void OnAwake() {
			// Derived from the dialog depth constants, so the button can be raised toward the
			// dialog layers when SetBack or Show receive depth_offset = true.
			depthOffset = Constants.depthDialog + DialogStack.depthSegmentUnit * 2 - 10;

			// Captured before any SetBack or Show changes the depth, so Hide can put the editor
			// value back.
			depthDefault = instance._panel.depth;
			//初期値を y = をゼロ、 x = には画面外を設定
			instance._btn_return_circle.enableInput = false;
			transform.localPosition = new Vector3(defaultX, 0f, 0f);
			_btn_return_circle.tappedAction += OnBack;
		}

		/// <summary>
		/// バックボタン操作
		/// </summary>
		public static void Back() {
			instance._btn_return_circle.Tap();
		}

		private static System.Action _backAction = null;

		private static void OnBack(Engine.Platforms.Unity.NGUI.InteractionView obj) {
			// A callback from the second SetBack overload wins over the path; the first overload
			// clears it, so the most recent SetBack call decides where a tap leads.
			if (null != _backAction) {
				_backAction();
				return;
			}
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto(_currentBackScenePath);
		}

		private static string _currentBackScenePath;


		/// <summary>
		/// 戻る先のシーンパスをセットする
		/// </summary>
		/// <param name="back_scene_path">Back scene_path.</param>
		public static void SetBack(string back_scene_path, bool depth_offset = false) {
			// ボタンタップ時に参照されます
			_currentBackScenePath = back_scene_path;
			_backAction = null;
			// 表示させる
			instance.transform.DOLocalMoveX(0f, Constants.viewTransitDuration).SetEase(Ease.OutQuad);
			// ボタンを有効に
			instance._btn_return_circle.enableInput = true;
			instance._panel.depth = depth_offset ? depthOffset : depthDefault;
		}

		public static void SetBack(System.Action back_action, bool depth_offset = false) {
			// ボタンタップ時に参照されます
			_currentBackScenePath = string.Empty;
			_backAction = back_action;
			// 表示させる
			instance.transform.DOLocalMoveX(0f, Constants.viewTransitDuration).SetEase(Ease.OutQuad);
			// ボタンを有効に
			instance._btn_return_circle.enableInput = true;
			instance._panel.depth = depth_offset ? depthOffset : depthDefault;
		}

		/// <summary>
		/// ボタンを非表示に
		/// </summary>
		public static void Hide() {
			// Restores the captured editor depth while the button slides out.
			instance._panel.depth = depthDefault;
			// ボタンを無効に
			instance._btn_return_circle.enableInput = false;
			// 非表示に(位置を変える)
			instance.transform.DOLocalMoveX(defaultX, Constants.viewTransitDuration).SetEase(Ease.InQuad);
		}

		// 初期位置
		public static readonly float defaultX = -500f;
		/// <summary>
		/// Shows the button.
		/// </summary>
		/// <param name="depth_offset">If set to <c>true</c> depth_offset.</param>
		public static void Show(bool depth_offset = false) {
			instance._panel.depth = depth_offset ? depthOffset : depthDefault;
			// ボタンを有効に
			instance._btn_return_circle.enableInput = true;
			instance.transform.DOLocalMoveX(0f, Constants.viewTransitDuration).SetEase(Ease.OutQuad);
		}

	}

}
