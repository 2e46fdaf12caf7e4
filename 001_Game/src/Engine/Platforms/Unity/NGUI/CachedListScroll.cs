/*
 * Shows a long, multi-column list in a clipped NGUI panel, keeping views only for the rows near
 * the visible area and recycling the rest through a pool. Initialize stores the data list and
 * builds a CachedListHandler, which owns the scroll math, item placement, slider sync and drag
 * inertia. The scroll's own press, release and drag events reach that handler through transfer
 * delegates set in Initialize. Scrolling moves the container's local y, which grows as the list
 * moves toward its end and stays between _scrollTop and _scrollBottom. Scroll offsets can be
 * remembered per string key in a static dictionary shared by every instance: they are saved on
 * re-initialize and on destroy, and restored by Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
	public class CachedListScroll : InteractionView
	{
		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private Transform _container;

		[SerializeField]
		private UIWidget _sliderRange;

		[SerializeField]
		private UISprite _sliderSprite;

		[SerializeField]
		public InteractionView _sliderInteraction;

		/// <summary>
		/// Template cloned for every list cell; its width and height set the cell size and row
		/// pitch used in all layout math.
		/// </summary>
		[PrefabReference]
		public InteractionView src;

		[SerializeField]
		private Vector2 _padding;

		[SerializeField]
		private int _columnCount;

		[SerializeField]
		private float _displayMargin;

		/// <summary>
		/// Shared by all instances for the life of the app domain, so a list reopened with the same
		/// key resumes at its last container y.
		/// </summary>
		private static Dictionary<string, float> _defaultScrollPosDict = new Dictionary<string, float>();

		private string _defaultScrollPosKey;

		/// <summary>
		/// Maps a data index to the view currently showing it; views returned to the pool are
		/// removed from it, so its keys are only indices in or near the visible range.
		/// </summary>
		private Dictionary<int, InteractionView> _itemInstanceList; // key: index

		/// <summary>
		/// Point at the current handler's methods; Awake subscribes once to forwarders that read
		/// these fields, so a new Initialize retargets input without subscribing again.
		/// </summary>
		private Action<InteractionView> _handlerPressedTransfer;

		private Action<InteractionView> _handlerReleasedTransfer;

		private Action<InteractionView, Vector2> _handlerDragTransfer;

		private Action<InteractionView, Vector2> _handlerDragEndTransfer;

		/// <summary>
		/// Shared with the handler so that both Initialize and a new press can stop a running
		/// snap-back or inertia tween.
		/// </summary>
		private Tweener _scrollTween;

		public int columnCount
		{
			get { return _columnCount; }
			set { _columnCount = value; }
		}
		public float displayMargin
		{
			get { return _displayMargin; }
			set { _displayMargin = value; }
		}

		public Vector2 padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		public Dictionary<int, InteractionView> itemInstanceList
		{
			get{ return _itemInstanceList; }
		}

		/// <summary>
		/// Subscribed once per component; each forwarder does nothing until Initialize sets its
		/// transfer field.
		/// </summary>
		void Awake()
		{
			pressedAction += (InteractionView obj) =>
			{
				if (null != _handlerPressedTransfer)
				{
					_handlerPressedTransfer(obj);
				}
			};

			releasedAction += (InteractionView obj) =>
			{
				if (null != _handlerReleasedTransfer)
				{
					_handlerReleasedTransfer(obj);
				}
			};

			dragAction += (arg1, arg2) =>
			{
				if (null != _handlerDragTransfer)
				{
					_handlerDragTransfer(arg1, arg2);
				}
			};

			endDragAction += (arg1, arg2) =>
			{
				if (null != _handlerDragEndTransfer)
				{
					_handlerDragEndTransfer(arg1, arg2);
				}
			};
		}

		/// <summary>
		/// Saves the current offset under the key so a later instance initialized with it starts
		/// where this one ended.
		/// </summary>
		void OnDestroy()
		{
			if (!string.IsNullOrEmpty(_defaultScrollPosKey))
			{
				if (_defaultScrollPosDict.ContainsKey(_defaultScrollPosKey))
				{
					_defaultScrollPosDict[_defaultScrollPosKey] = _container.transform.localPosition.y;
				}
				else
				{
					_defaultScrollPosDict.Add(_defaultScrollPosKey, _container.transform.localPosition.y);
				}
			}
		}

		/// <summary>
		/// The old key's offset is saved before the key is replaced, otherwise reinitializing with
		/// a new key would lose the previous list's position. The previous handler is disposed, which
		/// destroys its item views and its cached ones, and its transfers are overwritten.
		/// </summary>
		public ICachedListHandler<INITIALIZER> Initialize<INITIALIZER>(List<INITIALIZER> initializer, Action<InteractionView, INITIALIZER> initialize_action, string default_scroll_pos_key = "")
		{
			if (!string.IsNullOrEmpty(_defaultScrollPosKey))
			{
				if (_defaultScrollPosDict.ContainsKey(_defaultScrollPosKey))
				{
					_defaultScrollPosDict[_defaultScrollPosKey] = _container.transform.localPosition.y;
				}
				else
				{
					_defaultScrollPosDict.Add(_defaultScrollPosKey, _container.transform.localPosition.y);
				}
			}
			_defaultScrollPosKey = default_scroll_pos_key;

			// A tween from the old handler would otherwise keep moving the container after the new
			// layout is set.
			if (null != _scrollTween)
			{
				_scrollTween.Kill();
				_scrollTween = null;
			}

			if (null != _handlerPressedTransfer)
			{
				(_handlerPressedTransfer.Target as IDisposable)?.Dispose();
			}

			if (null != _itemInstanceList)
			{
				foreach (var item in _itemInstanceList.Values)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}

			// Must be created before the handler is constructed, since its constructor already
			// calls UpdateItem, which fills this dictionary.
			_itemInstanceList = new Dictionary<int, InteractionView>();

			var handler = new CachedListHandler<INITIALIZER>(initializer, initialize_action, this, _defaultScrollPosKey);

			_handlerPressedTransfer = handler.OnPressed;
			_handlerReleasedTransfer = handler.OnReleased;
			_handlerDragTransfer = handler.OnDragging;
			_handlerDragEndTransfer = handler.OnEndDrag;
			// A prefab asset has no scene name; when src is a view placed in the scene, it is
			// hidden so that only its clones appear.
			if (!string.IsNullOrEmpty(src.gameObject.scene.name))
			{
				src.Inactive();
			}

			// Sizes this view's collider to the panel's clip region so that presses anywhere in
			// the visible area reach the scroll.
			width = (int)_panel.baseClipRegion.z;
			height = (int)_panel.baseClipRegion.w;

			NGUITools.UpdateWidgetCollider(this.gameObject);

			// Restoring runs after the handler has laid out the first page; ScrollByPosition
			// clamps the stored value to the new list's range.
			if (!string.IsNullOrEmpty(_defaultScrollPosKey))
			{
				if (_defaultScrollPosDict.ContainsKey(_defaultScrollPosKey))
				{
					handler.ScrollByPosition(_defaultScrollPosDict[_defaultScrollPosKey]);
				}
			}

			return handler;
		}

		/// <summary>
		/// Built by Initialize for one data list; it lays out rows, pools views and handles drags
		/// until the next Initialize disposes it.
		/// </summary>
		class CachedListHandler<INITIALIZER> : ICachedListHandler<INITIALIZER>, IDisposable
		{
			private List<INITIALIZER> _initializer;

			private CachedListScroll _scroll;

			/// <summary>
			/// Inactive views kept for reuse; RemoveItem fills it and FetchCache drains it.
			/// </summary>
			private Queue<InteractionView> _cache;

			private Action<InteractionView, INITIALIZER> _onAdd;

			private Action<InteractionView, INITIALIZER> _onPress;

			private Action<InteractionView, INITIALIZER> _onTap;

			private Action<InteractionView, INITIALIZER> _onLongTap;

			private Action<InteractionView, INITIALIZER> _onRelease;

			private Action<InteractionView, INITIALIZER> _onRemove;

			private Action<float> _onScroll;

			/// <summary>
			/// Delta from the last end-drag; zero means no inertia tween was started, which
			/// OnReleased uses to decide whether to snap back itself.
			/// </summary>
			private Vector2 _lastDelta;

			private string _defaultScrollPosKey;

			public CachedListHandler(List<INITIALIZER> initializer, Action<InteractionView, INITIALIZER> on_add, CachedListScroll scroll, string default_scroll_pos_key)
			{
				_initializer = initializer;
				_onAdd = on_add;

				_scroll = scroll;
				_defaultScrollPosKey = default_scroll_pos_key;

				_onTap = null;
				_onLongTap = null;
				_onRemove = null;
				_onScroll = null;
				_onRelease = null;

				_cache = new Queue<InteractionView>();

				// Puts the container's left edge at the clip region's left edge plus softness, and
				// starts the list at its top.
				_scroll._container.transform.localPosition = new Vector3(
					-_scroll._panel.baseClipRegion.z / 2 + _scroll._panel.baseClipRegion.x + _scroll._panel.clipSoftness.x,
					_scrollTop,
					0);

				_scroll._sliderSprite.autoResizeBoxCollider = false;
				// Thumb length follows the visible fraction: a 200-high track, a 580 panel height
				// and a 1160 total height give 100. When everything fits, the fraction exceeds 1
				// and the clamp keeps the thumb at the track height.
				_scroll._sliderSprite.height = Mathf.Clamp((int)(_scroll._sliderRange.height * _panelHeight / _totalHeight), 0, _scroll._sliderRange.height);
				// The collider is 40 units larger than the thumb in each direction, so the thumb
				// is easier to grab.
				_scroll._sliderInteraction.boxCollider.size = new Vector3(_scroll._sliderSprite.width + 40, _scroll._sliderSprite.height + 40, 0);
				// Removes the slider's earlier subscriptions, including a previous handler's
				// OnDragSlider, before adding this one.
				_scroll._sliderInteraction.ClearAction();
				_scroll._sliderInteraction.dragAction += OnDragSlider;

				UpdateItem();
				UpdateSlider();
			}

			private Tweener _scrollTween
			{
				get { return _scroll._scrollTween; }
				set { _scroll._scrollTween = value; }
			}

			private Dictionary<int, InteractionView> _itemInstanceList
			{
				get { return _scroll._itemInstanceList; }
			}

			/// <summary>
			/// Invoked from Initialize through the pressed transfer's target when another list
			/// replaces this one; it empties the pool and the shown map and destroys every child
			/// view under the container.
			/// </summary>
			public void Dispose()
			{
				_onAdd = null;
				_onTap = null;
				_onRemove = null;

				if (null != _scrollTween)
				{
					_scrollTween.Kill();
				}
				_scroll.pressedAction -= OnPressed;
				_scroll.dragAction -= OnDragging;
				_scroll.endDragAction -= OnEndDrag;

				_scroll._sliderInteraction.dragAction -= OnDragSlider;

				var interactionList = _container.GetComponentsInChildren<InteractionView>(true);
				foreach (var interaction in interactionList)
				{
					interaction.Active();
					interaction.ClearAction();
				}

				_container.DestroyChildren();

				_itemInstanceList.Clear();
				_cache.Clear();
			}

			/// <summary>
			/// Rows are rounded up: 7 items in 3 columns with cell height 100 and padding 10 give 3
			/// rows, so 3*100 + 2*10 = 320.
			/// </summary>
			private float _totalHeight
			{
				get
				{
					int row = Mathf.CeilToInt((float)_initializer.Count / _scroll._columnCount);
					return row * _scroll.src.height + Mathf.Max(0, row - 1) * _scroll._padding.y;
				}
			}

			public int _itemCount
			{
				get { return _initializer.Count; }
			}

			private float _scrollPos
			{
				get
				{
					return _container.localPosition.y;
				}
			}

			private Transform _container
			{
				get { return _scroll._container; }
			}

			/// <summary>
			/// Container y at which the first row sits at the top of the clip area: a 600-high clip
			/// centred at 0 with softness 10 gives 300 - 10 = 290.
			/// </summary>
			private float _scrollTop
			{
				get
				{
					return _scroll._panel.baseClipRegion.w / 2 - _scroll._panel.clipSoftness.y +
						_scroll._panel.baseClipRegion.y;
				}
			}

			/// <summary>
			/// Top plus the overflowing content height; a list shorter than the panel gives a
			/// bottom equal to the top, so it cannot scroll.
			/// </summary>
			private float _scrollBottom
			{
				get
				{
					return _scrollTop + Mathf.Max(0, (_totalHeight - _panelHeight));
				}
			}

			/// <summary>
			/// Visible height minus the softness on both edges: 600 - 2*10 = 580.
			/// </summary>
			private float _panelHeight
			{
				get
				{
					return _scroll._panel.baseClipRegion.w - _scroll._panel.clipSoftness.y * 2;
				}
			}

			/// <summary>
			/// The row comes from integer division by the column count, so every item in a row
			/// shares one top.
			/// </summary>
			public float ItemTop(int index)
			{
				int rawIndex = index / _scroll._columnCount;
				return rawIndex * _scroll.src.height + Mathf.Max(0, rawIndex - 1) * _scroll._padding.y;
			}

			public float ItemBottom(int index)
			{
				return ItemTop(index) + _scroll.src.height;
			}

			public ICachedListHandler<INITIALIZER> OnAddAction(Action<InteractionView, INITIALIZER> action)
			{
				this._onAdd += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnPressAction(Action<InteractionView, INITIALIZER> action)
			{
				this._onPress += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnTapAction(Action<InteractionView, INITIALIZER> action)
			{
				this._onTap += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnLongTapAction(Action<InteractionView, INITIALIZER> action)
			{
				this._onLongTap += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnReleaseAction(Action<InteractionView, INITIALIZER> action)
			{
				_onRelease += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnRemoveAction(Action<InteractionView, INITIALIZER> action)
			{
				this._onRemove += action;
				return this;
			}

			public ICachedListHandler<INITIALIZER> OnScrollAction(Action<float> action)
			{
				this._onScroll += action;
				return this;
			}

			/// <summary>
			/// Every shown view is pooled while the old list is still set, because RemoveItem
			/// passes _initializer[index] to the remove callback. Only then is the new list
			/// installed and the thumb resized for its height. The scroll position is kept, and
			/// UpdateItem refills from it.
			/// </summary>
			public void Reorder(List<INITIALIZER> initializer)
			{
				var keyList = new List<int>(_itemInstanceList.Keys);

				for (int i=0; i<keyList.Count; ++i)
				{
					RemoveItem(keyList[i]);
				}
				_initializer = initializer;

				_scroll._sliderSprite.height = Mathf.Clamp((int)(_scroll._sliderRange.height * _panelHeight / _totalHeight), 0, _scroll._sliderRange.height);
				_scroll._sliderInteraction.boxCollider.size = new Vector3(_scroll._sliderSprite.width + 40, _scroll._sliderSprite.height + 40, 0);
				UpdateItem();
				UpdateSlider();
			}

			/// <summary>
			/// 0 at the top and 1 at the bottom; InverseLerp clamps overscroll into that range and
			/// returns 0 when the list cannot scroll.
			/// </summary>
			public float positionRatio
			{
				get
				{
					return Mathf.InverseLerp(_scrollTop, _scrollBottom, _scrollPos);
				}
			}

			/// <summary>
			/// Lerp clamps the ratio to 0..1, so an out-of-range ratio lands on an end.
			/// </summary>
			public void ScrollByRatio(float ratio)
			{
				_container.transform.LocalPositionY(Mathf.Lerp(_scrollTop, _scrollBottom, ratio));
				UpdateItem();
				UpdateSlider();
			}

			public void ScrollToDefault()
			{
				if (string.IsNullOrEmpty(_defaultScrollPosKey) ||
					!_defaultScrollPosDict.ContainsKey(_defaultScrollPosKey))
				{
					return;
				}
				ScrollByPosition(_defaultScrollPosDict[_defaultScrollPosKey]);
			}

			public List<InteractionView> SortedItemList()
			{
				var rvList = new List<InteractionView>();

				var indexList = new List<int>(_itemInstanceList.Keys);
				indexList.Sort(true, arg => arg);
				for (int i = 0; i < indexList.Count; i++)
				{
					rvList.Add(_itemInstanceList[indexList[i]]);
				}

				return rvList;
			}

			public float position
			{
				get { return _scrollPos; }
			}

			public void ScrollByPosition(float pos)
			{
				_container.transform.LocalPositionY(Mathf.Clamp(pos, _scrollTop, _scrollBottom));
				UpdateItem();
				UpdateSlider();
			}

			/// <summary>
			/// Index 7 with 3 columns is row 2, so the target is 2 * (height + padding) below the
			/// top, clamped by ScrollByPosition.
			/// </summary>
			public void ScrollByItemIndex(int index)
			{
				var rowNum = index / _scroll.columnCount;
				ScrollByPosition((_scroll.padding.y + _scroll.src.height) * rowNum + _scrollTop);
			}

			/// <summary>
			/// After the height changes, the view, its child panels and the track are re-anchored,
			/// then the thumb is resized and the list returns to the top.
			/// </summary>
			public void ModifyHeight(int height)
			{
				_scroll.height = height;
				_scroll.widget.ResetAndUpdateAnchors();
				foreach (Transform child in _scroll.transform)
				{
					UIPanel childPanel = child.GetComponent<UIPanel>();
					if (null != childPanel)
					{
						childPanel.ResetAndUpdateAnchors();
					}
				}
				_scroll._sliderRange.ResetAndUpdateAnchors();

				_scroll._sliderSprite.height = Mathf.Clamp((int)(_scroll._sliderRange.height * _panelHeight / _totalHeight), 0, _scroll._sliderRange.height);
				_scroll._sliderInteraction.boxCollider.size = new Vector3(_scroll._sliderSprite.width + 40, _scroll._sliderSprite.height + 40, 0);
				ScrollByRatio(0);
			}

			/// <summary>
			/// The thumb moves within plus or minus half the free track (track minus thumb), and
			/// its place maps back onto the list. At the upper end the ratio is 1 and the list is
			/// at _scrollTop; at the lower end the ratio is 0 and the list is at _scrollBottom.
			/// UpdateSlider is not called because the thumb was already placed directly.
			/// </summary>
			private void OnDragSlider(InteractionView slider, Vector2 delta)
			{
				var halfSpriteHeight = _scroll._sliderRange.height - _scroll._sliderSprite.height;
				var target = Mathf.Clamp(slider.transform.localPosition.y + delta.y, -halfSpriteHeight / 2, halfSpriteHeight / 2);
				slider.transform.LocalPositionY(target);

				var ratio = Mathf.InverseLerp(-halfSpriteHeight / 2, halfSpriteHeight / 2, target);
				var pos = Mathf.Lerp(_scrollBottom, _scrollTop, ratio);
				_container.transform.LocalPositionY(pos);
				UpdateItem();
			}

			public void OnPressed( InteractionView obj)
			{
				// A new press stops inertia or snap-back so the list stays under the finger.
				_lastDelta = Vector2.zero;
				if (null != _scrollTween)
				{
					_scrollTween.Kill();
					_scrollTween = null;
				}
			}

			/// <summary>
			/// A press with no fling still needs the overscroll snap-back, so this runs the
			/// end-drag path with a zero delta; when the list is within range, that inertia step
			/// only adds zero.
			/// </summary>
			public void OnReleased(InteractionView obj)
			{
				if (_lastDelta != Vector2.zero)
				{
					// 완료되지 않은 tween이 남아있다
					return;
				}
				OnEndDrag(obj, Vector2.zero);
			}

			public void OnDragging( InteractionView obj, Vector2 delta)
			{
				if (_itemCount == 0)
				{
					return;
				}

				// Past either end, only half of the drag is applied so that overscroll feels
				// resistant; OnEndDrag later pulls the list back.
				if (_scrollPos < _scrollTop ||
					_scrollBottom < _scrollPos)
				{
					_container.transform.localPosition += new Vector3(0, delta.y, 0) / 2;
				}
				else
				{
					_container.transform.localPosition += new Vector3(0, delta.y, 0);
				}
				UpdateItem();
				UpdateSlider();
			}

			public void OnEndDrag( InteractionView obj, Vector2 delta)
			{
				if (_itemCount == 0)
				{
					return;
				}

				_lastDelta = delta;

				// Overscroll snaps back to the nearest end in a third of a second, redrawing the
				// rows and the thumb on each step.
				if (_scrollPos < _scrollTop)
				{
					_scrollTween = DOTween.To(
						(pNewValue) =>
						{
							_container.localPosition = new Vector3(
								_container.localPosition.x, pNewValue, 0
							);
							UpdateItem();
							UpdateSlider();
						},
						_container.localPosition.y,
						_scrollTop,
						0.333f
					);
				}
				else if (_scrollBottom < _scrollPos)
				{
					_scrollTween = DOTween.To(
						(pNewValue) =>
						{
							_container.localPosition = new Vector3(
								_container.localPosition.x, pNewValue, 0
							);
							UpdateItem();
							UpdateSlider();
						},
						_container.localPosition.y,
						_scrollBottom,
						0.333f
					);
				}
				else
				{
					// Inertia: the tweened value falls from the release delta to 0, and each
					// update adds the current value to the position, clamped to the range. The
					// duration grows with the square root of the fling; for example, a delta of 25
					// lasts 0.1 * 5 = 0.5 seconds.
					_scrollTween = DOTween.To(
						(pNewValue) =>
						{
							var targetY = _scrollPos;
							targetY += pNewValue;
							targetY = Mathf.Clamp(targetY, _scrollTop, _scrollBottom);
							_container.LocalPositionY(targetY);
							UpdateItem();
							UpdateSlider();
						},
						delta.y, 0,
						0.1f * Mathf.Sqrt(Mathf.Abs(delta.y))
					);
				}
			}

			/// <summary>
			/// Runs after every position change. It first pools views whose rows have left the keep
			/// window, then adds views for every index in the fetch window. The keep window reaches
			/// padding.y * 2 past the margin on both sides, wider than the fetch window, so rows
			/// just outside the fetch range are kept rather than removed and re-added.
			/// </summary>
			protected virtual void UpdateItem()
			{
				_onScroll?.Invoke(_container.transform.localPosition.y);
				// With no items there is no valid index, and the clamps below would end at -1.
				if (_itemCount == 0)
				{
					return;
				}

				var existingTop = _scrollPos - _scroll._displayMargin - _scroll._padding.y * 2;
				var existingBottom = _scrollPos + _panelHeight + _scroll._displayMargin + _scroll._padding.y * 2;

				var removeKeyList = new List<int>();
				foreach (var key in _itemInstanceList.Keys)
				{
					// A view past either edge is collected first and removed after the loop, since
					// a Dictionary cannot change while it is enumerated. A key may be listed
					// twice; the second RemoveItem returns early because the key is gone.
					if (-_itemInstanceList[key].bottom + _scrollTop < existingTop)
					{
						removeKeyList.Add(key);
					}

					if (existingBottom < -_itemInstanceList[key].top + _scrollTop)
					{
						removeKeyList.Add(key);
					}
				}
				foreach (var key in removeKeyList)
				{
					RemoveItem(key);
				}

				var fetchTop = _scrollPos - _scroll._displayMargin + _scroll._padding.y;
				var fetchBottom = _scrollPos + _panelHeight + _scroll._displayMargin;

				// Whole rows are fetched and turned into first and last indices. Example: top 290,
				// softness 10, cell 100, padding 10, margin 0, three columns, 20 items, at the
				// top. (300 - 290 - 10) / 110 floors to row 0, which gives index 0. (870 - 290 +
				// 10) / 110 = 5.36 rounds up to 6, so the last index is 6*3 - 1 = 17, under the
				// cap of 19.
				int fetchTopIndex = Mathf.Clamp(Mathf.FloorToInt(
					(fetchTop - _scrollTop - _scroll._panel.clipSoftness.y)
					/ (_scroll.src.height + _scroll._padding.y)
				) * _scroll._columnCount, 0, _initializer.Count - 1);

				int fetchBottomIndex = Mathf.Clamp(Mathf.CeilToInt(
					(fetchBottom - _scrollTop + _scroll._panel.clipSoftness.y)
					/ (_scroll.src.height + _scroll._padding.y)
				) * _scroll._columnCount - 1, 0, _initializer.Count - 1);

				for (int i = fetchTopIndex; i <= fetchBottomIndex; ++i)
				{
					AddItem(i);
				}
			}

			/// <summary>
			/// Thumb y runs from plus half the free track at the top to minus half at the bottom; a
			/// ratio of 0 gives (track - thumb) * 0.5.
			/// </summary>
			private void UpdateSlider()
			{
				var ratio = Mathf.InverseLerp(_scrollTop, _scrollBottom, _scrollPos);
				_scroll._sliderSprite.transform.LocalPositionY((_scroll._sliderRange.height - _scroll._sliderSprite.height) * (0.5f - ratio));
			}

			/// <summary>
			/// Indices already shown are skipped, so UpdateItem can request the whole fetch range
			/// every time.
			/// </summary>
			private void AddItem(int index)
			{
				if (_itemInstanceList.ContainsKey(index))
				{
					return;
				}

				var view = FetchCache();
				view.Active();
				// A pooled view still holds the closures of the index it showed before; clearing
				// them first makes its taps report only this index's data.
				view.ClearAction();
				view.pressedAction += PressedActionClosure(_initializer[index]);
				view.tappedAction += TappedActionClosure(_initializer[index]);
				view.longTappedAction += LongTappedActionClosure(_initializer[index]);
				view.releasedAction += ReleaseActionClosure(_initializer[index]);
				// Called before the view is positioned and before it is recorded in the map.
				_onAdd(view, _initializer[index]);

				view.transform.localPosition = CalculateItemPosition(index);
				_itemInstanceList.Add(index, view);
			}

			private void RemoveItem(int index)
			{
				// Missing or already inactive views are left alone, so a second removal of the
				// same index does nothing.
				if (!_itemInstanceList.ContainsKey(index) || !_itemInstanceList[index].gameObject.activeSelf)
				{
					return;
				}

				if (UICamera.currentTouch != null &&
					UICamera.currentTouch.dragged == _itemInstanceList[index].gameObject)
				{
					// 현재 터치 중인 버튼이 화면 밖으로 벗어난 것이므로 버튼 눌림 처리를 취소
					UICamera.currentTouch.current = _scroll.gameObject;
					UICamera.currentTouch.pressed = _scroll.gameObject;
					UICamera.currentTouch.dragged = _scroll.gameObject;

					UICamera.controller.current = _scroll.gameObject;
					UICamera.controller.pressed = _scroll.gameObject;
					UICamera.controller.dragged = _scroll.gameObject;
				}

				if (null != _onRemove)
				{
					_onRemove(_itemInstanceList[index], _initializer[index]);
				}
				// The view is deactivated and queued for reuse rather than destroyed.
				_itemInstanceList[index].Inactive();
				_cache.Enqueue(_itemInstanceList[index]);
				_itemInstanceList.Remove(index);
			}

			/// <summary>
			/// New clones are made only when the pool is empty, so the number of instances stays at
			/// the most views shown at once.
			/// </summary>
			private InteractionView FetchCache()
			{
				if (_cache.Count == 0)
				{
					var view = UnityEngine.Object.Instantiate(_scroll.src);
					view.inputTransfer = _scroll;
					view.transform.ResetTo(_container);
					_cache.Enqueue(view);
				}

				return _cache.Dequeue();
			}

			/// <summary>
			/// The column is the remainder and the row comes from integer division before
			/// conversion to float. Index 7 with 3 columns sits at column 1, row 2, so x = width +
			/// padding.x and y = -2 * (height + padding.y).
			/// </summary>
			private Vector3 CalculateItemPosition(int index)
			{
				float itemX = index % _scroll._columnCount;
				float itemY = index / _scroll._columnCount;
				return new Vector3(
					itemX * (_scroll.src.width + _scroll._padding.x),
					-itemY * (_scroll.src.height + _scroll._padding.y),
					0
				);
			}

			/// <summary>
			/// Each closure captures the item's data and reads the handler's callback only when
			/// fired, so callbacks added later through the On...Action methods still reach views
			/// already shown.
			/// </summary>
			private Action<InteractionView> PressedActionClosure(INITIALIZER initializer)
			{
				return obj =>
				{
					if (null != _onPress)
					{
						_onPress(obj, initializer);
					}
				};
			}

			private Action<InteractionView> TappedActionClosure(INITIALIZER initializer)
			{
				return obj =>
				{
					if (null != _onTap)
					{
						_onTap(obj, initializer);
					}
				};
			}

			private Action<InteractionView> LongTappedActionClosure(INITIALIZER initializer)
			{
				return obj =>
				{
					if (null != _onLongTap)
					{
						_onLongTap(obj, initializer);
					}
				};
			}

			private Action<InteractionView> ReleaseActionClosure(INITIALIZER initializer)
			{
				return obj =>
				{
					if (null != _onRelease)
					{
						_onRelease(obj, initializer);
					}
				};
			}
		}
	}
}
