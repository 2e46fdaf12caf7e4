/*
 * Entry point for dialogue playback. The constructor builds a panel under the scene's "UI Root"
 * object with a LineView inside it, and PlayRaw hands script text to that view. When the view
 * finishes, the caller's callback runs and the panel is destroyed together with its child view.
 */
using UnityEngine;
using System;
using Engine.Platforms.Unity;

namespace Game.Line {
	public class LinePlayer {

		GameObject	_panel;
		LineView	_view;
		Action		_onComplete;

		public LinePlayer( Action on_complete ) {

			// ダイアログデータオブジェクト
			var prefab = Resources.Load<GameObject>( "Cinema/LinePanel" );
			var new_panel = GameObject.Instantiate( prefab );

			// 親ノード
			new_panel.transform.parent = GameObject.Find("UI Root").transform;
			new_panel.transform.Reset();

			// ダイアログデータオブジェクトプレファブ
			var prefab2 = Resources.Load<LineView>( "Cinema/Line" );
			var line_view = GameObject.Instantiate( prefab2 );
			
			// 親子登録をする。
			line_view.transform.parent = new_panel.transform;
			line_view.transform.Reset();

			_panel = new_panel;
			_view = line_view;
			_onComplete = on_complete;
		}

		// ファイル（アセット）からロード再生
		public void		PlayFromAsset( string asset_name ) {
			;
		}

		// 生データスクリプトから再生
		public void		PlayRaw( string src ) {

			_view.Show( src, OnComplete );
		}

		public void		Dispose() {
			GameObject.Destroy( _panel );
		}

        void		OnComplete() {
			if( null != _onComplete )
				_onComplete();
        	// Runs after the callback, so the callback can still reach the view; Unity destroys
        	// the panel at the end of the frame.
        	Dispose();
        }

		public bool		auto {
			get {
				return _view.auto;
			}
			set {
				_view.auto = value;
			}
		}
	}
}
