/*
 * Speaker portrait for a dialogue row. Set places a character icon under the portrait anchor and
 * adds an emote prefab chosen by name when one exists. For right-side speakers it mirrors both
 * anchors. The height property returns the icon's height, so Set must run first.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;

namespace Game.Line {
	public class LinePortraitView : MonoBehaviour {

		public static LinePortraitView Create () {
			var prefab = Resources.Load<LinePortraitView>( "Cinema/LinePortrait");
			return GameObject.Instantiate( prefab );
		}

		[SerializeField] Transform _portraitAnchor = null;
		[SerializeField] Transform _emoteAnchor = null;

		CharacterIconTallView _thumb;

		public void  Set( string model_name, string emote, bool is_left ) {

			_thumb = CharacterIconTallView.Create( _portraitAnchor.gameObject );
			_thumb.SetPortrait( model_name );
			if( !string.IsNullOrEmpty( emote ) ) {

				// Emote prefabs are found by name, so emote "smile" loads "Cinema/emo_smile". An
				// unknown name loads null and is skipped without an error.
				var prefab = Resources.Load<GameObject>( "Cinema/emo_" + emote );
				if( prefab != null ) {
					var emo = GameObject.Instantiate( prefab );
					emo.transform.ResetTo( _emoteAnchor );
				}
			}

			if( !is_left )
				Right();
		}

		public void		Right() {

			var local_position = _portraitAnchor.transform.localPosition;
			// Only x is negated, so each anchor flips across the parent's centre; every call flips
			// it again.
			local_position.x = -local_position.x;
			_portraitAnchor.transform.localPosition = local_position;

			local_position = _emoteAnchor.transform.localPosition;
			local_position.x = -local_position.x;
			_emoteAnchor.transform.localPosition = local_position;
		}

		public int		height {
			get {

				return _thumb.height;
			}
		}
	}
}
