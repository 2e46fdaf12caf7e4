/*
 * Base class for a horizontal paging scroll built from a template item. Show clones the template
 * once per initializer and lays the clones out in a row. Select, the arrow buttons or a drag then
 * slide the container so that one item sits on the template's slot. Each page change updates the
 * dot indicator and calls the focus and blur handlers, which by default fade items in and out.
 * Paging stops at both ends, and subclasses override the virtual members to change item storage
 * and movement.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Scene.UI;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    /// <summary>
    ///     페이징 스크롤이 상속할 class 입니다.
    /// </summary>
    public class PagingScroll : InteractionView
    {
        [SerializeField] protected int _buttonMargin = 20;

        /// <summary>
        /// Cloned once per entry and then hidden; its local position becomes the slot that every
        /// page aligns to.
        /// </summary>
        [SerializeField] protected InteractionView _itemSrc;

        /// <summary>
        /// Parent of the clones; moving it along x is what scrolls the pages.
        /// </summary>
        [SerializeField] protected Transform _itemContainer;

        [Header("Dot")] [SerializeField] private Transform _dotContainer;

        [SerializeField] private Dots _dots;

        [Header("Arrow")] [SerializeField] private InteractionView _leftArrow;

        [SerializeField] private InteractionView _rightArrow;

        /// <summary>
        /// -1 means nothing has focus yet, as right after Show.
        /// </summary>
        protected int _currentFocusIndex = -1;
        protected bool _initialized;

        private List<UISprite> _dotList;
        protected Tweener _scrollTween;
        protected float _duration = 0.25f;

        /// <summary>
        /// Private, so only this class's Show fills it; a subclass with its own storage must
        /// override every member that reads it.
        /// </summary>
        private List<InteractionView> _itemInstanceList;

        /// <summary>
        /// Set in UpdateFocus and cleared in Show, so that a focus handler added later can be
        /// applied to the item already in focus.
        /// </summary>
        private InteractionView _currentItem;
        protected Vector3 _itemOffset;
        protected Action<InteractionView> _onItemFocus;
        protected Action<InteractionView> _onItemBlur;
        /// <summary>
        /// Run once on each new item, and on existing unfocused items when a blur handler is added,
        /// so they start blurred without animation.
        /// </summary>
        protected Action<InteractionView> _onItemInitBlur;

        public virtual InteractionView currentItem
        {
            get
            {
                // Null until the first slide after Show, because the index starts at -1.
                if (currentIndex == -1)
                    return null;
                return _itemInstanceList[currentIndex];
            }
        }

        protected virtual int _itemCount
        {
            get
            {
                if (null == _itemInstanceList)
                    return 0;

                return _itemInstanceList.Count;
            }
        }

        public event Action<int> onItemChanging;

        public event Action<int> onItemChanged;

        public float duration
        {
            set => _duration = value;
            get => _duration;
        }

        public virtual int currentIndex => _currentFocusIndex;

        protected virtual void Initialize()
        {
            if (null != _leftArrow)
            {
                _leftArrow.pressedAction += LeftArrowPress;
                _leftArrow.releasedAction += LeftArrowRelease;

                // Each arrow moves 10 units outward over 0.5 seconds, and the motion restarts
                // every cycle.
                var tweenPosition = _leftArrow.gameObject.AddComponent<TweenPosition>();
                tweenPosition.SetStartToCurrentValue();
                tweenPosition.to = _leftArrow.transform.localPosition + Vector3.left * 10;
                tweenPosition.duration = 0.5f;
                tweenPosition.style = UITweener.Style.Loop;
                tweenPosition.method = UITweener.Method.EaseOut;
            }

            if (null != _rightArrow)
            {
                _rightArrow.pressedAction += RightArrowPress;
                _rightArrow.releasedAction += RightArrowRelease;

                var tweenPosition = _rightArrow.gameObject.AddComponent<TweenPosition>();
                tweenPosition.SetStartToCurrentValue();
                tweenPosition.to = _rightArrow.transform.localPosition + Vector3.right * 10;
                tweenPosition.duration = 0.5f;
                tweenPosition.style = UITweener.Style.Loop;
                tweenPosition.method = UITweener.Method.EaseOut;
            }

            // Default handlers: focus fades alpha to 1 and blur fades it to 0 over 0.25 seconds,
            // while new items go to alpha 0 at once. Later handlers are added alongside these
            // rather than replacing them.
            OnItemFocusAction(obj =>
            {
                DOTween.To(pNewValue => { obj.widget.alpha = pNewValue; }, obj.widget.alpha, 1.0f, 0.25f);
            });
            OnItemBlurAction(
                obj =>
                {
                    DOTween.To(pNewValue => { obj.widget.alpha = pNewValue; }, obj.widget.alpha, 0f, 0.25f);
                },
                obj => { obj.widget.alpha = 0f; });
        }

        public virtual void Show<INITIALIZER>(List<INITIALIZER> item_initializer,
            Action<InteractionView, INITIALIZER> item_initialize_action)
        {
            if (false == _initialized)
            {
                Initialize();
                _initialized = true;
            }

            // Nothing is focused after Show; the first Select or right-arrow press moves to item 0
            // and calls the focus handler.
            _currentFocusIndex = -1;
            _currentItem = null;
            if (null != _itemInstanceList)
                for (var i = 0; i < _itemInstanceList.Count; ++i)
                    DestroyImmediate(_itemInstanceList[i].gameObject);

            _itemOffset = _itemSrc.transform.localPosition;
            _itemInstanceList = new List<InteractionView>();
            for (var i = 0; i < item_initializer.Count; ++i)
            {
                var item = Instantiate(_itemSrc);
                _itemInstanceList.Add(item);

                item.transform.ResetTo(_itemContainer);

                item.transform.localPosition = _itemOffset;
                // Item i sits (width + _buttonMargin) * i to the right of the template, so width
                // 100 and margin 20 put item 3 at +360.
                item.transform.localPosition += Vector3.right * (item.width + _buttonMargin) * i;
                item.inputTransfer = this;

                item_initialize_action(item, item_initializer[i]);
                item.gameObject.SetActive(true);
                _onItemInitBlur?.Invoke(item);
            }

            _itemSrc.gameObject.SetActive(false);

            if (_itemCount > 0)
                _itemContainer.transform.LocalPositionX(-_itemInstanceList[0].transform.localPosition.x +
                                                        _itemOffset.x);

            InitDot();
        }

        protected void InitDot()
        {
            if (null != _dots && _itemCount > 0)
            {
                _dots.Init(_itemCount, _itemSrc.depth + 1);
                // Right after a base Show the active dot index is -1.
                _dots.SetOn(_currentFocusIndex);
                _dotContainer.gameObject.SetActive(true);
            }
        }

        public virtual void Select(int index)
        {
            // Out-of-range requests land on the first or last item.
            index = Mathf.Clamp(index, 0, _itemCount - 1);

            SlideTo(index);
        }

        public virtual void LeftArrowPress(InteractionView arrow)
        {
            // Stops at either end; from the -1 left by a fresh Show, only the right arrow does
            // anything.
            if (_currentFocusIndex > 0)
                SlideTo(_currentFocusIndex - 1);
        }

        public virtual void RightArrowPress(InteractionView arrow)
        {
            if (_currentFocusIndex < _itemCount - 1)
                SlideTo(_currentFocusIndex + 1);
        }

        protected virtual void LeftArrowRelease(InteractionView arrow)
        {
        }

        protected virtual void RightArrowRelease(InteractionView arrow)
        {
        }

        /// <summary>
        /// The index and both events change at once, so onItemChanged is raised as the tween
        /// starts, not when it ends. The target x is the template's x minus the item's, so index 3
        /// with width 100 and margin 20 goes to -360.
        /// </summary>
        private void SlideTo(int to_index)
        {
            if (_currentFocusIndex == to_index)
                return;

            var from_index = _currentFocusIndex;
            _currentFocusIndex = to_index;

            onItemChanging?.Invoke(to_index);

            UpdateDot(to_index);
            UpdateFocus(from_index, to_index);
            _itemContainer.transform.DOLocalMoveX(-_itemInstanceList[to_index].transform.localPosition.x +
                                                  _itemOffset.x, _duration);

            onItemChanged?.Invoke(to_index);
        }

        protected virtual void UpdateDot(int to_index)
        {
            if (null != _dots && _itemCount > 0)
                _dots.SetOn(to_index);
        }

        private void UpdateFocus(int from_index, int to_index)
        {
            if (from_index == to_index)
                return;

            var toItem = _itemInstanceList[to_index];
            _currentItem = toItem;
            if (null != _onItemFocus && null != toItem)
                _onItemFocus(toItem);
            // When coming from -1, no blur handler runs.
            var fromItem = from_index < 0 ? null : _itemInstanceList[from_index];
            if (null != _onItemBlur && null != fromItem)
                _onItemBlur(fromItem);
        }

        public void OnItemFocusAction(Action<InteractionView> onactive)
        {
            // Handlers stack, and a new one also runs at once on the focused item.
            _onItemFocus += onactive;
            if (null != _currentItem)
                onactive(_currentItem);
        }


        public virtual void OnItemBlurAction(Action<InteractionView> oninactive,
            Action<InteractionView> init_inactive = null)
        {
            if (null == init_inactive)
                init_inactive = oninactive;
            _onItemBlur += oninactive;
            _onItemInitBlur += init_inactive;

            for (var i = 0; i < _itemCount; ++i)
                if (_currentItem != _itemInstanceList[i])
                    init_inactive(_itemInstanceList[i]);
        }

        protected override void OnBeginDrag(Vector2 delta)
        {
            if (0 == _itemCount)
                return;

            // Dragging left (negative x) goes to the next item and dragging right to the previous
            // one, stopping at the ends.
            if (delta.x < 0 && _currentFocusIndex < _itemCount - 1)
                SlideTo(_currentFocusIndex + 1);

            if (delta.x > 0 && _currentFocusIndex > 0)
                SlideTo(_currentFocusIndex - 1);
        }

        protected override void OnEndDrag(Vector2 delta)
        {
            // The page change happens when the drag begins; the end of the drag only checks for an
            // empty list.
            if (0 == _itemCount)
                return;
        }
    }
}
