using System;

using Engine.Common;

using UnityEngine;

namespace Engine.Platforms.Unity
{
	/// <summary>
	/// キー入力検出クラス
	/// </summary>
	public class KeyDetector : SingletonBehaviour<KeyDetector>
	{
		/// <summary>
		/// 戻るボタン
		/// </summary>
		private static readonly  KeyCode _keyCodeBackButton = KeyCode.Escape;

		/// <summary>
		/// 戻るボタンが押されたら
		/// </summary>
		public event Action onBack;



		/// <summary>
		/// 毎 Frame の最後に1回呼ばれる。
		/// Debug メニューの状態に影響を受けたくないので
		/// あらゆる入力検知をここで行う。
		/// </summary>
		void LateUpdate( ) {
			// Runs after every Update, so the back key is checked once per frame regardless of the
			// debug menu's input.
			DetectKey( );
		}
		
		/// <summary>
		/// キー入力を行う
		/// </summary>
		private void DetectKey( ) {
			// The key is checked only when someone is subscribed; handlers run on the first frame
			// of the press.
			if ( Input.GetKeyDown ( _keyCodeBackButton ) && onBack != null ) {
				onBack ( );
			}
		}
	}
}
