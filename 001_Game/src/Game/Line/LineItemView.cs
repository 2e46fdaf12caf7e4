/*
 * One dialogue row. Show adds a portrait when a model name is given and always adds a balloon.
 * Each frame, the row's widget height is set to the taller of the two plus a 30-unit margin, a
 * value LineView also reads to scroll rows.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;

namespace Game.Line {
	public class LineItemView : InteractionView {

		LinePortraitView	_portriat;
		LineBalloonView		_balloon;

		public static LineItemView Create() {

			var prefab = Resources.Load<LineItemView>( "Cinema/LineItem" );
			var inst = GameObject.Instantiate<LineItemView>( prefab );
			
			return inst;
		}

		public void Show( string model_name, string actor_name, string message, string emote, bool is_left ) {

			// A portrait marks a speaker's first line, and only then does the balloon use its
			// initial tail sprite.
			var is_initial = false;

			// モデルが存在しなければ頭なし
			if( !string.IsNullOrEmpty( model_name ) ) {

				_portriat = LinePortraitView.Create();
				_portriat.Set( model_name, emote, is_left );
				_portriat.transform.ResetTo( gameObject );
				is_initial = true;
			}

			_balloon = LineBalloonView.Create();
			_balloon.Set( actor_name, message, is_initial, is_left );

			// 親へセットする
			_balloon.transform.ResetTo( gameObject );
		}

		void Update() {

			// Higet更新
			widget.height = (int)maxHeight;
		}


		public float		maxHeight {
			get {
				// Show must have run before this is read. With no portrait, only the balloon
				// counts.
				if( null == _portriat )
					return _balloon.height + 30;
				if( null == _balloon )
					return _portriat.height + 30;

				return Mathf.Max( _portriat.height, _balloon.height ) + 30;
			}
		}

		/// <summary>
		/// メッセージの高さ取得
		/// </summary>
		public float		messageHeight {
			get {
				return _balloon.height + 30;
			}
		}
	}
}
