using UnityEngine;
using DG.Tweening;
using Engine.Platforms.Unity;

namespace Game.Scene.UI
{
	/// <summary>
	/// Scene title view.
	/// </summary>
	public class SceneTitleView : SingletonBehaviour<SceneTitleView>
	{
		/// <summary>
		/// タイトル
		/// </summary>
		[SerializeField] private UILabel _pagetitle = null;

		// 初期位置
		public static readonly float defaultX = -640.0f;

		/// <summary>
		/// Starts off-screen to the left; Show slides it to x = 0 and Hide slides it back.
		/// </summary>
		protected override void OnAwake() {
			transform.localPosition = new Vector3(defaultX, 0f, 0f);
		}

		/// <summary>
		/// タイトルを表示する
		/// </summary>
		/// <param name="scene_title">A scene title.</param>
		public static void Show(string scene_title) {
			// タイトル表示(位置を変える)
			instance.transform.DOLocalMoveX(0f, Constants.viewTransitDuration).SetEase(Ease.OutQuad);
			// タイトルをセット
			instance._pagetitle.text = scene_title;
		}

		/// <summary>
		/// タイトルを非表示に
		/// </summary>
		public static void Hide() {
			// タイトル非表示に(位置を変える)
			instance.transform.DOLocalMoveX(defaultX, Constants.viewTransitDuration).SetEase(Ease.InQuad);
		}

	}

}
