/*
 * Extends the paging scroll so that items wrap around: any integer index maps onto the items by
 * modulo, and sliding past either end keeps going instead of stopping. Items are held twice, in a
 * dictionary by logical index and in a linked list in on-screen order. When the outermost item in
 * the direction of travel is inside the view rect, the item at the far end of the list is moved
 * across, so a neighbour always exists. Show builds the items, and Select, the arrows and drags
 * start the SlideTo coroutine. An optional timer in Update calls onUpdate every loopSpan seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    /// <summary>
    ///     끝에 다음게 존재하는 loop scroll 입니다.
    /// </summary>
    public class LoopScroll : PagingScroll
    {
        /// <summary>
        /// Container position the current slide is heading to; a slide that interrupts it snaps the
        /// container here first.
        /// </summary>
        private Vector3 _nextPosition = Vector3.zero;

        /// <summary>
        /// Resized in Initialize to one item slot; SlideTo converts item positions into this
        /// widget's local space before testing them against _rect.
        /// </summary>
        [SerializeField] private UIWidget _itemWidget;

        public Rect _rect;
        private Tweener _tween;

        /// <summary>
        /// Seconds between onUpdate calls; zero or less turns the timer off.
        /// </summary>
        public float loopSpan;

        /// <summary>
        /// Items by logical index 0..count-1, fixed at Show; unlike the linked list, this order
        /// never changes when items are recycled.
        /// </summary>
        private Dictionary<int, InteractionView> _itemDict;
        protected LinkedList<InteractionView> _itemInstanceList;

        private float _delta;
        /// <summary>
        /// Show clears this callback, so it has to be assigned again after each Show.
        /// </summary>
        public Action onUpdate;

        /// <summary>
        /// Overridden so base members such as InitDot count the looping items; zero before the
        /// first Show.
        /// </summary>
        protected override int _itemCount
        {
            get
            {
                if (null == _itemInstanceList)
                    return 0;

                return _itemInstanceList.Count;
            }
        }

        public override InteractionView currentItem => GetItem(_currentFocusIndex);

        /// <summary>
        /// Wraps any index onto 0..count-1: with 5 items, 7 gives 2, -1 gives 5 + (-1 % 5) = 4, and
        /// -5 gives 0 through the first check.
        /// </summary>
        public int GetIndex(int index)
        {
            if (0 == index || 0 == Mathf.Abs(index) % _itemCount)
                return 0;
            // 0보다 큰 경우
            if (0 < index)
                return index %= _itemCount;
            if (0 > index)
                return index = _itemCount + (index % _itemCount);

            return -1;
        }

        public InteractionView GetItem(int index) =>
            0 > GetIndex(index) ? null : _itemDict[GetIndex(index)];

        public event Action<InteractionView> onItemViewChanging;

        public event Action<InteractionView> onItemViewChanged;

        protected override void Initialize()
        {
            base.Initialize();
            // The slot is the template's size plus _itemOffset; Show calls this before it assigns
            // _itemOffset from the template.
            var area = new Vector2(_itemSrc.width + (int) _itemOffset.x, _itemSrc.height + (int) _itemOffset.y);
            _rect = new Rect(_itemContainer.transform.localPosition, area);
            _itemWidget.width = (int) _rect.width;
            _itemWidget.height = (int) _rect.height;
        }

        public override void Show<INITIALIZER>(List<INITIALIZER> item_initializer,
            Action<InteractionView, INITIALIZER> item_initialize_action)
        {
            if (false == _initialized)
            {
                Initialize();
                _initialized = true;
            }

            if (null != _itemInstanceList)
                foreach (var item in _itemInstanceList)
                    DestroyImmediate(item.gameObject);

            _itemDict?.Clear();

            _itemOffset = _itemSrc.transform.localPosition;
            _itemInstanceList = new LinkedList<InteractionView>();
            _itemDict = new Dictionary<int, InteractionView>();
            for (var i = 0; i < item_initializer.Count; ++i)
            {
                var item = Instantiate(_itemSrc);
                _itemInstanceList.AddLast(item);
                _itemDict.Add(i, item);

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

            _currentFocusIndex = 0;
            _itemSrc.gameObject.SetActive(false);

            if (_itemCount > 0)
            {
                // Item 0 sits exactly at _itemOffset, so GetPosition(0) has x = 0 and the
                // container returns to its origin.
                var position = GetPosition(_currentFocusIndex);
                _itemContainer.transform.LocalPositionX(position.x);
            }

            onUpdate = null;
            _delta = 0;

            InitDot();
        }

        public override void Select(int index)
        {
            if (false == gameObject.GetActive())
                return;

            // Snaps without animation to the neighbour on the side it comes from, so only the last
            // step animates: from 0 to 3 the container jumps to item 2 and slides to 3. Indices
            // are compared raw, so 3 to 0 counts as leftward.
            if (index != _currentFocusIndex)
            {
                var right = CheckDirection(_currentFocusIndex, index);
                var to = 0;
                if (right)
                    to = index - 1;
                else
                    to = index + 1;

                _currentFocusIndex = to;

                var position = GetPosition(to);
                _itemContainer.transform.LocalPositionX(position.x);
            }

            StartCoroutine(SlideTo(index));
        }

        private void Update()
        {
            if (false == isUpdateTaskEnable())
                return;

            _delta += Time.deltaTime;

            if (_delta >= loopSpan)
            {
                onUpdate();
                _delta = 0;
            }
        }

        private bool isUpdateTaskEnable()
        {
            if (Mathf.Epsilon < loopSpan && null != onUpdate)
                return true;

            return false;
        }

        public override void LeftArrowPress(InteractionView arrow)
        {
            // No bounds check: the index may drop below zero or pass the count, and GetItem wraps
            // it.
            var to = _currentFocusIndex - 1;
            StartCoroutine(SlideTo(to));
        }

        public override void RightArrowPress(InteractionView arrow)
        {
            var to = _currentFocusIndex + 1;
            StartCoroutine(SlideTo(to));
        }

        private IEnumerator SlideTo(int index)
        {
            // When the index wraps onto the focused item, as with a single item, only the focus
            // callback runs.
            var toItem = GetItem(index);
            if (toItem == currentItem)
            {
                UpdateFocus(null, toItem);
                yield break;
            }

            // 이동 중인경우 중지하고 위치 보정
            if (null != _tween && _tween.IsPlaying())
            {
                _tween.Kill(true);
                _tween = null;
                _itemContainer.transform.localPosition = _nextPosition;
                yield return null;
            }

            var right = CheckDirection(_currentFocusIndex, index);
            var currentPosition = GetPosition(_currentFocusIndex);

            _nextPosition = currentPosition + (right ? Vector3.left : Vector3.right) * (_itemSrc.width + _buttonMargin);

            // 밖에서 가까운 오브젝트 근방으로 이동
            if (right)
            {
                // The last item in screen order is taken to world space through this transform,
                // then into _itemWidget's space. If it lies in _rect, nothing is beyond it, so the
                // first item moves to the end.
                var checkTarget = _itemInstanceList.Last.Value;
                var checkPosition = transform.TransformPoint(
                    checkTarget.transform.localPosition + _itemContainer.transform.localPosition);
                var wPosition = _itemWidget.transform.InverseTransformPoint(checkPosition);

                if (_rect.Contains(wPosition))
                {
                    var value = _itemInstanceList.First.Value;
                    _itemInstanceList.RemoveFirst();
                    _itemInstanceList.AddLast(value);
                    // Placed so that it lands on the template slot once the container arrives:
                    // with the container heading to x = -600, it goes to _itemOffset.x + 600.
                    value.transform.localPosition = _itemOffset - _nextPosition;
                }
            }
            else
            {
                var checkTarget = _itemInstanceList.First.Value;

                var checkPosition = transform.TransformPoint(
                    checkTarget.transform.localPosition + _itemContainer.transform.localPosition);

                var wPosition = _itemWidget.transform.InverseTransformPoint(checkPosition);

                if (_rect.Contains(wPosition))
                {
                    var value = _itemInstanceList.Last.Value;
                    _itemInstanceList.RemoveLast();
                    _itemInstanceList.AddFirst(value);
                    value.transform.localPosition = _itemOffset - _nextPosition;
                }
            }

            onItemViewChanging?.Invoke(toItem);

            UpdateDot(index);
            UpdateFocus(currentItem, toItem);

            // Keeps the raw, unwrapped index; GetItem and UpdateDot wrap it where needed.
            _currentFocusIndex = index;

            var finish = false;
            _tween = _itemContainer.transform.DOLocalMoveX(_nextPosition.x, _duration)
                .OnComplete(() => { finish = true; });

            while (false == finish)
                yield return null;

            onItemViewChanged?.Invoke(currentItem);
        }


        protected override void UpdateDot(int to_index)
        {
            var index = GetIndex(to_index);
            base.UpdateDot(index);
        }

        /// <summary>
        /// Focuses the new item before blurring the old one, and any focus change restarts the
        /// auto-advance timer.
        /// </summary>
        protected void UpdateFocus(InteractionView fromItem, InteractionView toItem)
        {
            if (null != _onItemFocus && null != toItem)
                _onItemFocus(toItem);

            if (null != _onItemBlur && null != fromItem)
                _onItemBlur(fromItem);

            if (true == isUpdateTaskEnable())
                _delta = 0;
        }


        /// <summary>
        /// Walks the linked list because the base class's private list is never filled here. During
        /// Initialize no items exist yet, so only the handlers are stored.
        /// </summary>
        public override void OnItemBlurAction(Action<InteractionView> oninactive,
            Action<InteractionView> init_inactive = null)
        {
            if (null == init_inactive)
                init_inactive = oninactive;

            _onItemBlur += oninactive;
            _onItemInitBlur += init_inactive;

            if (null == _itemInstanceList)
                return;

            foreach (var item in _itemInstanceList)
                if (currentItem != item)
                    init_inactive(item);
        }

        protected override void OnBeginDrag(Vector2 delta)
        {
            if (0 == _itemCount)
                return;

            if (delta.x < 0)
            {
                var to = _currentFocusIndex + 1;
                StartCoroutine(SlideTo(to));
            }

            if (delta.x > 0)
            {
                var to = _currentFocusIndex - 1;
                StartCoroutine(SlideTo(to));
            }
        }

        protected override void OnEndDrag(Vector2 delta)
        {
            if (0 == _itemCount)
                return;
        }

        private bool CheckDirection(int fromIndex, int toIndex)
        {
            var right = fromIndex < toIndex;
            return right;
        }

        /// <summary>
        /// Gives the container x that brings the item onto the template slot: an item at
        /// _itemOffset.x + 240 gives -240. A missing item gives _itemOffset.
        /// </summary>
        private Vector3 GetPosition(int index)
        {
            var item = GetItem(index);
            return _itemOffset - (null == item ? Vector3.zero : item.transform.localPosition);
        }
    }
}
