/*
 * Turns NGUI collider touch messages into tap, long-tap, press, release, hover, drag and swipe
 * notifications, each raised first through a protected virtual hook and then through a public
 * event. OnPress and OnDrag share the pressed and dragging flags. A press starts the CheckLongTap
 * coroutine. A drag converts screen deltas to UI units and may raise one swipe. A release ends the
 * drag and decides whether it was a tap. Both handlers forward the raw input to an optional
 * transfer target, and on disable or destroy the current NGUI touch is handed over to that target.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(UIWidget))]
    public class InteractionView : BaseBehaviour
    {
        /// <summary>
        /// Dominant axis of one drag step, chosen in CheckSwipe by comparing the absolute x and y.
        /// </summary>
        public enum SwipeDirection
        {
            Right,
            Left,
            Up,
            Down,
        }

        public event Action<InteractionView>                pressedAction;
        public event Action<InteractionView>                tappedAction;
        public event Action<InteractionView>                longTappedAction;
        public event Action<InteractionView>                releasedAction;
        public event Action<InteractionView>                enterHoverAction;
        public event Action<InteractionView>                exitHoverAction;
        public event Action<InteractionView, Vector2>       startDragAction;
        public event Action<InteractionView, Vector2>       dragAction;
        public event Action<InteractionView, Vector2>       endDragAction;
        public event Action<InteractionView, SwipeDirection> swipeAction;

        /// <summary>
        /// When set to another view, every press and drag received here is replayed on it. A touch
        /// in progress is also handed over to it when this object is disabled or destroyed.
        /// </summary>
        [SerializeField] private InteractionView _inputTransfer; // 입력을 전달할 대상

        private BoxCollider _collider;
        private UIWidget    _widget;
        private UIRoot      _root;
        /// <summary>
        /// True between press and release, but CheckLongTap clears it early after a long tap so
        /// that the release is not also reported as a tap.
        /// </summary>
        private bool        _isPressed;
        private bool        _isDragging;
        /// <summary>
        /// Limits swipes to one per drag; it is reset only when a new drag begins.
        /// </summary>
        private bool        _isSwiped;

        /// <summary>
        /// Seconds of real time a press must be held without dragging before it counts as a long
        /// tap, about a third of a second.
        /// </summary>
        private const float _threshold = 0.33333334f;
        /// <summary>
        /// Minimum absolute size of a single drag step on either axis, in UI units after OnDrag's
        /// conversion, for it to count as a swipe.
        /// </summary>
        private const float _swipeThreshold = 0.3f;
        private float       _tapTime;
        /// <summary>
        /// Last converted drag step, reported as the delta of the end-drag notifications.
        /// </summary>
        private Vector2     _lastDelta;
        /// <summary>
        /// Running long-tap coroutine, kept so that a later press or release can stop it.
        /// </summary>
        private IEnumerator _tapRoutine;

        /// <summary>
        /// Simulates a full tap. The press sets the pressed flag, so the release that follows
        /// raises the tap notifications and then the release ones. The long-tap coroutine started
        /// by the press is stopped at once.
        /// </summary>
        public void Tap() { OnPress(true); OnPress(false); }

        public void Press(bool press) { OnPress(press); }
        public void Drag(Vector2 delta) { OnDrag(delta); }

        public InteractionView inputTransfer
        {
            set { _inputTransfer = value; }
            get { return _inputTransfer; }
        }

        /// <summary>
        /// A disabled collider is not hit by raycasts, so no touch events reach this view while
        /// input is off.
        /// </summary>
        public bool enableInput { set { boxCollider.enabled = value; } }

        /// <summary>
        /// Looked up lazily in the parents and cached; OnDrag needs it for the screen-to-UI ratio.
        /// </summary>
        public UIRoot root
        {
            get
            {
                if (null == _root)
                {
                    _root = GetComponentInParent<UIRoot>();
                }
                return _root;
            }
        }

        public UIWidget widget
        {
            get
            {
                if (null == _widget)
                {
                    _widget = GetComponent<UIWidget>();
                }
                return _widget;
            }
        }

        public BoxCollider boxCollider
        {
            get
            {
                if (null == _collider)
                {
                    _collider = GetComponent<BoxCollider>();
                }
                return _collider;
            }
        }

        /// <summary>
        /// Size, alpha and depth pass through to the widget. With no widget, reads return 0, 0, 1
        /// and 0 and writes are ignored.
        /// </summary>
        public virtual int width
        {
            set
            {
                if (null != widget)
                {
                    widget.width = value;
                }
            }
            get
            {
                if (null != widget)
                {
                    return widget.width;
                }
                return 0;
            }
        }

        public virtual int height
        {
            set
            {
                if (null != widget)
                {
                    widget.height = value;
                }
            }
            get
            {
                if (null != widget)
                {
                    return widget.height;
                }
                return 0;
            }
        }

        public virtual float alpha
        {
            set
            {
                if (null != widget)
                {
                    widget.alpha = value;
                }
            }
            get
            {
                if (null != widget)
                {
                    return widget.alpha;
                }
                return 1f;
            }
        }

        public virtual int depth
        {
            get
            {
                if (null != widget)
                {
                    return widget.depth;
                }
                return 0;
            }
            set
            {
                if (null != widget)
                {
                    widget.depth = value;
                }
            }
        }

        /// <summary>
        /// Current pointer position in this view's local space, taken from the mouse position
        /// through NGUI's current camera. Returns Vector2.zero when not pressed, including after a
        /// long tap has cleared the pressed flag.
        /// </summary>
        public Vector2 tapPosition
        {
            get
            {
                if (_isPressed == false)
                {
                    return Vector2.zero;
                }

                Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                return transform.InverseTransformPoint(pos);
            }
        }

        /// <summary>
        /// The pivot decides which share of the width is added to or subtracted from
        /// localPosition.x, scaled by localScale.x. For example, a Center pivot at x = 100 with
        /// scale 1 and width 40 gives left 80, center 100 and right 120. A TopLeft pivot at the
        /// same x gives 100, 120 and 140.
        /// </summary>
        public virtual float left
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopLeft
                 || widget.pivot == UIWidget.Pivot.Left
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.x;
                }
                 
                if (widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Bottom)
                {
                    return transform.localPosition.x - transform.localScale.x * width / 2f;
                }
                
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.BottomRight)
                {
                    return transform.localPosition.x - transform.localScale.x * width;
                }

                // Reached only for a pivot outside the three groups above.
                return 0f;
            }
        }

        public virtual float center
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopLeft
                 || widget.pivot == UIWidget.Pivot.Left
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.x + transform.localScale.x * width / 2f;
                }
                 
                if (widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Bottom)
                {
                    return transform.localPosition.x;
                }
                
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.BottomRight)
                {
                    return transform.localPosition.x - transform.localScale.x * width / 2f;
                }

                return 0f;
            }
        }

        public virtual float right
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopLeft
                 || widget.pivot == UIWidget.Pivot.Left
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.x + transform.localScale.x * width;
                }
                 
                if (widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Bottom)
                {
                    return transform.localPosition.x + transform.localScale.x * width / 2f;
                }
                
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.BottomRight)
                {
                    return transform.localPosition.x;
                }

                return 0f;
            }
        }

        /// <summary>
        /// Same scheme vertically, with y growing upward, so a Top pivot sits on the top edge. For
        /// example, y = 50, height 30 and scale 1 give top 50, middle 35 and bottom 20.
        /// </summary>
        public virtual float top
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.TopLeft)
                {
                    return transform.localPosition.y;
                }

                if (widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Left)
                {
                    return transform.localPosition.y + transform.localScale.y * height / 2f;
                }

                if (widget.pivot == UIWidget.Pivot.BottomRight
                 || widget.pivot == UIWidget.Pivot.Bottom
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.y + transform.localScale.y * height;
                }

                return 0f;
            }
        }

        public virtual float middle
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.TopLeft)
                {
                    return transform.localPosition.y - transform.localScale.y * height / 2f;
                }

                if (widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Left)
                {
                    return transform.localPosition.y;
                }

                if (widget.pivot == UIWidget.Pivot.BottomRight
                 || widget.pivot == UIWidget.Pivot.Bottom
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.y + transform.localScale.y * height / 2f;
                }

                return 0f;
            }
        }

        public virtual float bottom
        {
            get
            {
                if (widget.pivot == UIWidget.Pivot.TopRight
                 || widget.pivot == UIWidget.Pivot.Top
                 || widget.pivot == UIWidget.Pivot.TopLeft)
                {
                    return transform.localPosition.y - transform.localScale.y * height;
                }

                if (widget.pivot == UIWidget.Pivot.Right
                 || widget.pivot == UIWidget.Pivot.Center
                 || widget.pivot == UIWidget.Pivot.Left)
                {
                    return transform.localPosition.y - transform.localScale.y * height / 2f;
                }

                if (widget.pivot == UIWidget.Pivot.BottomRight
                 || widget.pivot == UIWidget.Pivot.Bottom
                 || widget.pivot == UIWidget.Pivot.BottomLeft)
                {
                    return transform.localPosition.y;
                }

                return 0f;
            }
        }

        /// <summary>
        /// Drops every subscriber of all ten events at once, which outside callers cannot do. The
        /// virtual hooks and the transfer target stay in place.
        /// </summary>
        public virtual void ClearAction()
        {
            tappedAction     = null;
            longTappedAction = null;
            pressedAction    = null;
            releasedAction   = null;
            dragAction       = null;
            startDragAction  = null;
            endDragAction    = null;
            enterHoverAction = null;
            exitHoverAction  = null;
            swipeAction      = null;
        }

        /// <summary>
        /// Subclass hooks, each called just before the matching public event is raised; hover has
        /// events only.
        /// </summary>
        protected virtual void OnTapped() {}
        protected virtual void OnLongTapped() {}
        protected virtual void OnPressed() { }
        protected virtual void OnReleased() {}
        protected virtual void OnBeginDrag(Vector2 delta) { }
        protected virtual void OnDragging(Vector2 delta) { }
        protected virtual void OnEndDrag(Vector2 delta) { }
        protected virtual void OnSwipe(SwipeDirection direction) {}

        /// <summary>
        /// Shifts the depth of this view's widget and every active child widget by the same amount,
        /// keeping their relative order. Inactive children are skipped by GetComponentsInChildren's
        /// default.
        /// </summary>
        public void DepthOffset(int delta_depth) 
        { 
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            foreach (UIWidget w in widgets)
            {
                w.depth += delta_depth;
            }
        }

        /// <summary>
        /// Polls once per frame while the press lasts, and ends silently on release or once a drag
        /// starts. After _threshold seconds it raises the long-tap notifications and clears
        /// _isPressed, so the later release raises only the release notifications and no tap.
        /// </summary>
        private IEnumerator CheckLongTap()
        {
            _tapTime = Time.realtimeSinceStartup;

            // Waits one frame before the first check.
            yield return null;

            while (_isPressed)
            {
                if (_isDragging)
                    yield break;

                // Real time is used, so the threshold is unaffected by Time.timeScale.
                if (Time.realtimeSinceStartup - _tapTime > _threshold)
                {
                    OnLongTapped();

                    if (null != longTappedAction)
                    {
                        longTappedAction(this);
                    }

                    _isPressed = false;
                    yield break;
                }
                
                yield return null;
            }
        }

        /// <summary>
        /// Judges a single converted drag step, not the total drag distance. A step of (0.5, -0.2)
        /// passes the threshold on x, x dominates, and Right is reported; (0.1, 0.2) is ignored.
        /// Ties between the axes go to the vertical branch.
        /// </summary>
        private void CheckSwipe(Vector2 delta)
        {
            if (_isSwiped)
                return;
            
            float xdelta = Math.Abs(delta.x);
            float ydelta = Math.Abs(delta.y);
            
            if (xdelta < _swipeThreshold && ydelta < _swipeThreshold)
                return;

            SwipeDirection direction;
            if (xdelta > ydelta)
            {
                direction = delta.x > 0f ? SwipeDirection.Right : SwipeDirection.Left;
            }
            else
            {
                direction = delta.y > 0f ? SwipeDirection.Up : SwipeDirection.Down;
            }

            _isSwiped = true;
            OnSwipe(direction);

            if (null != swipeAction)
                swipeAction(this, direction);
        }

        /// <summary>
        /// Reached through NGUI's drag message on this collider and through Drag. Ignored unless
        /// pressed, so drags that follow a long tap are dropped as well.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (_isPressed == false)
                return;
            
            // Converts screen pixels to UI units from the root's manual size, and the larger ratio
            // wins. A manual size of 1280x720 on a 2560x1440 screen gives 0.5, so a pixel step of
            // (10, 4) becomes (5, 2).
            var ratio = Mathf.Max(root.manualWidth / (float)Screen.width, root.manualHeight / (float)Screen.height);
            var converted = new Vector2();
            converted.x = delta.x * ratio;
            converted.y = delta.y * ratio;

            // First step of a drag. Marking it as dragging stops the long-tap coroutine from
            // firing, suppresses the tap on release and re-arms swipe detection.
            if (_isPressed && !_isDragging)
            {
                _isDragging   = true;
                _isSwiped     = false;
                OnBeginDrag(converted);

                if (null != startDragAction)
                {
                    startDragAction(this, converted);
                }
            }

            OnDragging(converted);
            if (null != dragAction)
            {
                dragAction(this, converted);
            }
            
            CheckSwipe(converted);

            _lastDelta = converted;

            // Forwards the raw pixel delta so that the target applies its own root's ratio; the
            // self check keeps a view from re-entering itself.
            if (null != _inputTransfer && this != _inputTransfer)
            {
                _inputTransfer.OnDrag(delta);
            }
        }
        
        /// <summary>
        /// Hover enter and exit only raise events; there is no forwarding to the transfer target.
        /// </summary>
        private void OnHover(bool over)
        {
            if (over)
            {
                if (null != enterHoverAction)
                {
                    enterHoverAction(this);
                }
            }
            else 
            {
                if (null != exitHoverAction)
                {
                    exitHoverAction(this);
                }
            }
        }

        /// <summary>
        /// Handles both press and release, and the tap test uses the state from before this update.
        /// A release after a press with no drag and no long tap raises the tap just before the
        /// release notifications.
        /// </summary>
        private void OnPress(bool pressed)
        {
            if (_isPressed && !_isDragging)
            {
                OnTapped();

                if (null != tappedAction)
                {
                    tappedAction(this);
                }
            }

            _isPressed = pressed;
            
            // Any earlier long-tap check is stopped on every press or release, so only one runs at
            // a time.
            if (null != _tapRoutine)
            {
                StopCoroutine(_tapRoutine);
            }

            if (pressed)
            {
                OnPressed();
                if (null != pressedAction)
                {
                    pressedAction(this);
                }

                // StartCoroutine cannot run on an inactive object, so long taps are not tracked
                // then.
                if (gameObject.activeInHierarchy)
                {
                    _tapRoutine = CheckLongTap();
                    StartCoroutine(_tapRoutine);
                }
            }
            else
            {
                if (true == _isDragging)
                {
                    OnEndDrag(_lastDelta);

                    if (null != endDragAction)
                    {
                        endDragAction(this, _lastDelta);
                    }
                }

                // Reset only after the end-drag check, so the next press starts clean.
                _isDragging = false;
                OnReleased();

                if (null != releasedAction)
                {
                    releasedAction(this);
                }
            }

            // The transfer target gets the same press state after this view has finished its own
            // handling.
            if (null != _inputTransfer && this != _inputTransfer)
            {
                _inputTransfer.OnPress(pressed);
            }
        }

        /// <summary>
        /// Disabling or destroying this object mid-touch hands the touch to the transfer target.
        /// </summary>
        private void OnDisable()
        {
            Transfer();
        }

        private void OnDestroy()
        {
            Transfer();
        }
        
        /// <summary>
        /// Acts only when this object is the current NGUI touch target. It points the touch's
        /// dragged and pressed objects at the transfer target and moves the matching flags over.
        /// UICamera's later drag and release messages then go to the target, which ends the drag
        /// and reports the release.
        /// </summary>
        private void Transfer()
        {
            if (null!= _inputTransfer
             && null != UICamera.currentTouch
             && gameObject == UICamera.currentTouch.current)
            {
                if (_isDragging)
                {
                    UICamera.currentTouch.dragged = _inputTransfer.gameObject;
                    _isDragging                   = false;
                    _inputTransfer._isDragging    = true;
                }
                
                if (_isPressed)
                {
                    UICamera.currentTouch.pressed = _inputTransfer.gameObject;
                    _isPressed                    = false;
                    _inputTransfer._isPressed     = true;
                }
            }
        }
    }
}
