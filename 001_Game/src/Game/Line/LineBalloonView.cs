/*
 * Speech balloon for one dialogue row. Set fills the speaker and message labels, picks the tail
 * sprite for a first or continued line, and estimates the text width from character counts. It
 * then mirrors the layout for right-side speakers. The height property reports the vertical space
 * the balloon needs, which LineItemView uses for row layout.
 */
using UnityEngine;

namespace Game.Line {
	public class LineBalloonView : MonoBehaviour {

		public static LineBalloonView Create() {

			var prefab = Resources.Load<LineBalloonView>( "Cinema/LineBalloon" );
			return GameObject.Instantiate<LineBalloonView>( prefab );
		}

		[SerializeField] UILabel	_actorName = null;
		[SerializeField] UILabel	_message = null;
		[SerializeField] UISprite	_serifInitial = null;
		[SerializeField] UISprite	_serifContinuous = null;
		[SerializeField] UISprite	_balloon = null;


		int		_textWidth;
		UISprite	_serif;

		public void Set( string actor_name, string message, bool is_initial, bool is_left ) {

			_actorName.text = actor_name;
			_message.text = message;

			// シリフ
			if( is_initial ) {
				_serifContinuous.enabled = false;
				// _serif records the visible tail so that Right can flip it; the other tail sprite
				// is disabled.
				_serif = _serifInitial;
			} else {
				_serifInitial.enabled = false;
				_serif = _serifContinuous;
			}

			// メッセージベース幅
			var messages = message.Split('\n');
			var msg_count = 0;
			for( int i = 0; i < messages.Length; i++ ) {

				msg_count = Mathf.Max( messages[i].Length, msg_count );
			}
			var actor_name_width = actor_name.Length * ( _actorName.fontSize + _actorName.spacingX ) - _actorName.spacingX;
			// Width is estimated as characters times (fontSize + spacingX), minus one spacing.
			// With fontSize 20 and spacingX 2, a 10-character longest line gives 218.
			var message_width = msg_count * ( _message.fontSize + _message.spacingX ) - _message.spacingX;
			_textWidth = Mathf.Max( actor_name_width, message_width );

			// When the speaker name is wider than the message, the message label is widened to
			// match and grows in height instead.
			if( message_width < actor_name_width ) {

				_message.overflowMethod = UILabel.Overflow.ResizeHeight;
				_message.width = _textWidth;
			}

			// 右寄せ
			if( !is_left )
				Right();
		}

		void Right() {

			// メッセージ
			var trans = _message.transform.localPosition;
			trans.x = - trans.x;
			// x is negated to mirror the label around its parent, then shifted left by the
			// estimated text width.
			trans.x = trans.x - _textWidth;
			_message.transform.localPosition = trans;

			// 話者
			_actorName.pivot = UIWidget.Pivot.TopLeft;

			// シリフ分離
			var left = _serif.leftAnchor.absolute;
			// Both offsets are read before either is written, because the swap below needs the old
			// values: left 10 and right 40 become left -40 and right -10.
			var right = _serif.rightAnchor.absolute;

			// シリフ
			var scale = _serif.transform.localScale;
			// Negating the x scale mirrors the tail graphic. Setting relative to 1 makes both
			// anchors measure from the right edge of their target.
			scale.x = - scale.x;
			_serif.leftAnchor.relative = 1f;
			_serif.rightAnchor.relative = 1f;
			_serif.transform.localScale = scale;

			_serif.leftAnchor.absolute = -right;
			_serif.rightAnchor.absolute = -left;
		}

		public int height {
			get {

				// Label height plus the fixed span between the balloon's top and bottom anchor
				// offsets.
				return _message.height + ( _balloon.topAnchor.absolute - _balloon.bottomAnchor.absolute );
			}
		}
	}
}
