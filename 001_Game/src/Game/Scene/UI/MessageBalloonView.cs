/*
 * Keeps a static pool of speech balloons over scene objects, recycling them instead of destroying
 * them. Caching fills the pool with invisible copies of a resource prefab, Create takes one out
 * (making a new one if the pool is empty) and calls Show, and Kill puts a view back after Close's
 * shrink tween ends. Show sizes the text from its longest line, turns the tail and tweens the
 * balloon open, and SetType picks the frame margins, sprite, text colour and sound. Each
 * LateUpdate projects the target into UI space, keeps the balloon and its text on screen, and
 * counts down an auto-tap timer that calls Tap.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Studio;
using UnityEngine;
using DG.Tweening;
using Engine.Sound;
using Engine.Common;
using Engine.Platforms.Unity;
using System;

namespace Game.Scene.UI
{
    public class MessageBalloonView : Engine.Platforms.Unity.NGUI.InteractionView
    {
        /// <summary>
        /// Talk shows the tail sprite with tight frame margins, and every other value hides it and
        /// uses wider margins (see SetType).
        /// </summary>
        public enum BalloonType : int
        {
            Talk = 0,
            Radio,
            Television,
        }

        public static class TAIL_DIRECTION
        {
            public const int LEFT_RIGHT = 2;
        }

        //mono
        [SerializeField] private Transform _size;
        [SerializeField] private UISprite _balloon;
        [SerializeField] private UISprite _serif;
        [SerializeField] private UILabel _text;
        [SerializeField] private UILabel _actor;

        //property
        [SerializeField] private GameObject _target;
        /// <summary>
        /// Close sets this to null, so LateUpdate stops moving the balloon and stops the auto-tap
        /// countdown while it shrinks.
        /// </summary>
        private CameraManipulator _camera;
        [SerializeField] private Vector3 _worldOffset;
        [SerializeField] private Vector2 _uiOffset;
        /// <summary>
        /// Pixel width of the longest text line, set in Show and used in LateUpdate to keep the
        /// text inside the screen.
        /// </summary>
        private float _textWidth;
        /// <summary>
        /// Guards Kill so a view goes back into the pool only once per Show, and Show clears it
        /// again.
        /// </summary>
        private bool _finished = false;
        /// <summary>
        /// Guards Close so the shrink tween and close sound run once per Show.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// When set, LateUpdate places the balloon from the target once and then drops the
        /// reference, so the balloon stays at that first position.
        /// </summary>
        private bool _separate = false;  //ターゲット更新しない
        /// <summary>
        /// Last UI-space position. It is kept as is when there is no target, which is why Show
        /// resets it.
        /// </summary>
        [SerializeField] private Vector3 _targetPos = Vector3.zero;
        private MessageBalloonView.BalloonType _balloonType;
        /// <summary>
        /// Seconds left before an automatic Tap. Zero or less means no auto tap.
        /// </summary>
        private float _autoTapDuration;

        /// <summary>
        /// Shared by every instance. It stays null until Caching or Create creates it, and Kill
        /// enqueues into it.
        /// </summary>
        private static Queue<MessageBalloonView> _cache = null;

        /// <summary>
        /// Pre-instantiates count balloons with alpha 0 so they stay invisible until Show. A count
        /// of 0 leaves an empty queue for Create to refill.
        /// </summary>
        public static void Caching(int count)
        {
            MessageBalloonView baseMessageBalloonView = Resources.Load<MessageBalloonView>("Cinema/MessageBalloon");
            // Wipe destroys pooled objects and empties the queue, then a fresh queue replaces it
            // before anything is enqueued.
            Wipe();
            _cache = new Queue<MessageBalloonView>();

            for (var i = 0; i < count; i++)
            {
                MessageBalloonView balloon = MessageBalloonView.Instantiate(baseMessageBalloonView);
                balloon.alpha = 0f;
                _cache.Enqueue(balloon);
            }
        }

        /// <summary>
        /// Does nothing when the pool was never created. Views already taken out by Create are not
        /// in the queue, so they are not destroyed here.
        /// </summary>
        public static void Wipe()
        {
            if (null != _cache)
            {
                foreach (MessageBalloonView view in _cache)
                {
                    MessageBalloonView.Destroy(view.gameObject);
                }
                _cache.Clear();
            }
        }

        /// <summary>
        /// When the queue is empty, one fresh instance is added first, so Dequeue never runs on an
        /// empty queue. The caller holds the view until Close or Kill returns it.
        /// </summary>
        public static MessageBalloonView Create(GameObject target, CameraManipulator targetting_camera, Vector3 world_offset, string actor, string str, Vector2 ui_offset, bool is_down, bool separate, float auto_tap_duration_magnitude = 0f)
        {
            if (null == _cache)
            {
                _cache = new Queue<MessageBalloonView>();
            }
            if (0 == _cache.Count)
            {
                MessageBalloonView baseMessageBalloonView = Resources.Load<MessageBalloonView>("Cinema/MessageBalloon");
                MessageBalloonView balloon = MessageBalloonView.Instantiate(baseMessageBalloonView);
                _cache.Enqueue(balloon);
            }

            MessageBalloonView messageBalloonView = _cache.Dequeue();
            messageBalloonView.Show(target, targetting_camera, world_offset, actor, str, ui_offset, is_down, separate, auto_tap_duration_magnitude);
            return messageBalloonView;
        }
        /// <summary>
        /// A pooled instance still holds values from its last use, so every piece of per-use state
        /// is reset here before layout.
        /// </summary>
        public void Show(GameObject target, CameraManipulator targetting_camera, Vector3 world_offset, string actor, string str, Vector2 ui_offset, bool is_down, bool separate, float auto_tap_duration_magnitude = 0f)
        {
            _target = target;
            _camera = targetting_camera;

            _worldOffset = world_offset;
            _uiOffset = ui_offset;
            _separate = separate;
            // Without this reset, a null target would leave the balloon at its previous position
            // instead of the UI origin.
            _targetPos = Vector3.zero;

            _closing = false;
            _finished = false;

            //文字数
            string[] serif = str.Split('\n');
            // Only the longest line sets the width. For "abc\nhello" the lines are 3 and 5
            // characters long, so maxLength is 5.
            int maxLength = 0;
            for (int i=0; i<serif.Length; i++)
            {
                maxLength = Mathf.Max(maxLength, serif[i].Length);
            }

            //大きさ確認
            _textWidth = (_text.fontSize + _text.spacingX) * maxLength - _text.spacingX;  //間隔の未達な分
            float leftPivot = _textWidth / -2;

            //文字
            _text.text = str;
            
            // The actor label stays hidden until the open tween completes.
            _actor.enabled = false;
            _actor.text = actor;
            // Each character costs one magnitude and each extra line three more, plus 1.2 s when
            // the magnitude is positive. For "ab\ncd" (length 5, 2 lines) at 0.1 this gives
            // 0.5+0.3+1.2 = 2.0 s, and a magnitude of 0 gives 0, so there is no auto tap.
            _autoTapDuration = str.Length * auto_tap_duration_magnitude + (serif.Length-1) * auto_tap_duration_magnitude * 3;
            if (0 < auto_tap_duration_magnitude)
            {
                _autoTapDuration += 1.2f;
            }
            
            //吹き出し向き
            if (is_down)
            {
                _serif.transform.localScale = new Vector3(-1f, 1f, 1f);
                _text.pivot = UIWidget.Pivot.TopLeft;
                _text.transform.LocalPositionY(-50f);
            }
            else
            {
                _serif.transform.localScale = new Vector3(1f, 1f, 1f);
                _text.pivot = UIWidget.Pivot.BottomLeft;
                _text.transform.LocalPositionY(40f);
            }

            // This runs after the y change above, so that y is kept and only x is set to the
            // centred left edge.
            _text.transform.localPosition = new Vector3(leftPivot, _text.transform.localPosition.y, 0f);
            
            //トゥイーン初期化
            _size.localScale = Vector3.zero;

            //可視化
            alpha = 1f;


            //吹き出しオープン
            DG.Tweening.DOTween.To(delegate (float pNewValue)
            {
                _size.transform.localScale = Vector3.one * pNewValue;
                _text.UpdateAnchors();
                _balloon.UpdateAnchors();
            }, 0f, 1f, 0.1f).OnComplete(()=> {
                _actor.enabled = true;
            });


        }

        /// <summary>
        /// Radio and Television share the default margins and hidden tail, but each gets its own
        /// sprite and white text. Only those two play a sound here, while Talk plays its sound in
        /// Close instead.
        /// </summary>
        public void SetType(BalloonType balloon_type)
        {
            switch (balloon_type)
            {
                case BalloonType.Talk:
                    _balloon.leftAnchor.absolute = -20;
                    _balloon.rightAnchor.absolute = 20;
                    _balloon.topAnchor.absolute = 22;
                    _balloon.bottomAnchor.absolute = -12;
                    _serif.enabled = true;
                    break;

                default:
                    _balloon.leftAnchor.absolute = -35;
                    _balloon.rightAnchor.absolute = 35;
                    _balloon.topAnchor.absolute = 35;
                    _balloon.bottomAnchor.absolute = -30;
                    _serif.enabled = false;
                    break;
            }

            _balloonType = balloon_type;
            
            switch (balloon_type)
            {
                case BalloonType.Talk:
                    _balloon.spriteName = "base_fukida";
                    _text.color = Color.black;
                    break;

                case BalloonType.Radio:
                    _balloon.spriteName = "base_fukida_02";
                    _text.color = Color.white;
                    break;

                case BalloonType.Television:
                    _balloon.spriteName = "base_fukida_03";
                    _text.color = Color.white;
                    break;
            }


            //音
            switch (_balloonType)
            {
                case BalloonType.Talk:
                    break;

                case BalloonType.Radio:
                    SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_message_close2, 1f);
                    break;

                case BalloonType.Television:
                    SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_message_close3, 1f);
                    break;
            }

        }

        /// <summary>
        /// Hides the view by alpha instead of destroying it, so Create can hand it out again.
        /// Without the _finished guard, a second call would enqueue the same view twice and two
        /// callers could get it.
        /// </summary>
        public void Kill()
        {
            if (_finished)
            {
                return;
            }
            _finished = true;
            
            alpha = 0f;
            _cache.Enqueue(this);
        }

        /// <summary>
        /// Clears the camera so LateUpdate stops positioning the balloon and stops the auto-tap
        /// countdown. The view goes back to the pool through Kill only after the 0.1 s shrink.
        /// </summary>
        public void Close()
        {
            if (_closing)
            {
                return;
            }
            _closing = true;

            ClearAction();
            _actor.enabled = false;
            _camera = null;

            _size.DOScale(Vector3.zero, 0.1f).OnComplete(() =>
            {
                Kill();
            });

            //音
            switch (_balloonType)
            {
                case BalloonType.Talk:
                    SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_message_close1, 1f);
                    break;

                case BalloonType.Radio:
                    break;

                case BalloonType.Television:
                    break;
            }
        }

        /// <summary>
        /// Forces full scale, runs one positioning pass and then applies alpha a. A view with no
        /// parent is first passed to NGUITools.CreateUI on its own layer.
        /// </summary>
        public void Evaluate(float a)
        {
            if (null == transform.parent)
            {
                NGUITools.CreateUI(transform, false, gameObject.layer);
            }

            _size.transform.localScale = Vector3.one;
            this.LateUpdate();
            alpha = a;
        }

        /// <summary>
        /// Uses the same formula as Show but reads the label's current text, so the countdown can
        /// be restarted. A magnitude of 0 turns it off.
        /// </summary>
        public void SetAutoTap(float duration_magnitude = 0f)
        {
            string[] serif = _text.text.Split('\n');

            _autoTapDuration = _text.text.Length * duration_magnitude + (serif.Length - 1) * duration_magnitude * 3;
            if (0 < duration_magnitude)
            {
                _autoTapDuration += 1.2f;
            }
        }

        #region MonoBehaviour
        /// <summary>
        /// Returns at once without a camera, camera instance or root, so a closed balloon neither
        /// moves nor auto-taps.
        /// </summary>
        void LateUpdate()
        {
            if (null == _camera || null == _camera.instance || null == _camera.instance.root)
            {
                return;
            }

            //位置更新
            if (null != _target)
            {
                // The y offset runs along the target's own up direction, so it follows the
                // target's tilt, while the x and z offsets are added along the world axes.
                Vector3 worldPosition = _target.transform.position + (_target.transform.rotation * Vector3.up * _worldOffset.y);
                worldPosition.x += _worldOffset.x;
                worldPosition.z += _worldOffset.z;

                _targetPos = _camera.WorldToUIPosition(worldPosition);
            }

            // Keeps the balloon 75 px inside each side of the screen. With manualWidth 1136 the
            // range is [-493, 493].
            _targetPos.x = Mathf.Clamp(_targetPos.x, -root.manualWidth / 2 + 75, root.manualWidth / 2 - 75);
            _size.localPosition = _targetPos;

            //box突き抜け
            if (root.manualWidth < _textWidth + 100f)
            {
                //生まれたてを確認できるので一旦放置していい
            }
            else
            {
                //座標更新
                Vector3 textPosition = _text.transform.localPosition;
                // The text's left edge in screen space is clamped to [-w/2+50, w/2-50-textWidth]
                // and then turned back into balloon-local x. For example, w 1136, textWidth 258,
                // balloon x 450 and text x -129 give a screen x of 321, clamped to 260, so the
                // local x becomes -190.
                float overLeftX = Mathf.Clamp(textPosition.x + _size.localPosition.x, -root.manualWidth/2 + 50, root.manualWidth/2 - 50 - _textWidth) - _size.localPosition.x;
                _text.transform.localPosition = new Vector3(overLeftX, _text.transform.localPosition.y, 0f);
            }

            //補正
            _size.localPosition = _size.localPosition + new Vector3(_uiOffset.x, _uiOffset.y, 0f);


            // Dropping the target only after the first positioning pass is what fixes a separate
            // balloon in place.
            if (_separate && null != _target)
            {
                //更新させない
                _target = null;
            }

            //自動Tap
            if (0f < _autoTapDuration)
            {
                // Tap fires once, because the timer then stays at or below zero and the outer
                // check fails.
                _autoTapDuration -= Time.deltaTime;
                if (_autoTapDuration <= 0f)
                {
                    Tap();
                }
            }

        }
        #endregion
    }
}
