/*
 * Pans child InteractionViews inside a fixed _bounds rectangle by moving this object's own local
 * position, rather than by widget overflow clipping. contentsRect merges the children's edges with
 * _bounds and caches the result until the child list changes. Every drag, snap and clamp measures
 * against that rect. While dragging, movement is halved once a content edge has passed a bound. On
 * release the content either tweens back to the aligned edge or coasts with decaying velocity
 * clamped to the limits. A press kills whichever tween is running, and ToTop and ToBottom start
 * their own.
 */
using UnityEngine;
using Engine.Utility;
using Engine.Common;
using DG.Tweening;

namespace Engine.Platforms.Unity.NGUI
{
	/// <summary>
	/// ウィジェットのオーバーフローを使用しないスクロール
	/// </summary>
	public class AnnoyingScrollView : InteractionView
	{
		/// <summary>
		/// スクロール範囲
		/// </summary>
		[SerializeField]
		private Rect _bounds;

		/// <summary>
		/// スクロールトゥイーン
		/// </summary>
		private Tweener _scrollTween;

		/// <summary>
		/// 縦スクロール可能
		/// </summary>
		[SerializeField]
		private bool _verticalScroll;

		/// <summary>
		/// 横スクロール可能
		/// </summary>
		[SerializeField]
		private bool _horizontalScroll;

		/// <summary>
		/// ローカル拡張領域
		/// </summary>
		[SerializeField]
		private Vector2 _padding;

		/// <summary>
		/// 初期位置
		/// </summary>
		private Vector3 _initialPosition;

		/// <summary>
		/// 子変化通知
		/// </summary>
		private void OnTransformChildrenChanged()
		{
			// Only changes to direct children reach this callback; the flag makes the next
			// contentsRect read recompute instead of returning the cached _ct.
			_trChanged = true;
		}

		/// <summary>
		/// トランスフォーム変更
		/// </summary>
		private bool _trChanged = true;

		/// <summary>
		/// コンテンツの矩形
		/// </summary>
		private Rect contentsRect
		{
			get
			{
				if (!_trChanged)
					return _ct;
				_trChanged = false;
				// 矩形を算出
				InteractionView[] viewList = gameObject.GetComponentsInChildren<InteractionView>();
				// Edges start at zero, so the local origin always lies inside the result even if
				// every child sits on one side of it; y grows upward, so top uses Max and bottom
				// uses Min.
				float top = 0f;
				float left = 0f;
				float right = 0f;
				float bottom = 0f;
				foreach (InteractionView view in viewList)
				{
					if (view == this) continue; // 自分はコンテンツに入らない
					top = Mathf.Max(top, view.top);
					left = Mathf.Min(left, view.left);
					right = Mathf.Max(right, view.right);
					bottom = Mathf.Min(bottom, view.bottom);
				}
				float width = right - left;
				float height = top - bottom;

				// Growing the rect to at least the size of _bounds keeps the lower limit at or
				// below the upper in the clamps of OnEndDrag; e.g. a bounds height of 300 with 200
				// of content gives a height of 300, so both vertical limits coincide instead of
				// inverting.
				if (top < _bounds.y)
					top = _bounds.y;
				if (_bounds.x < left)
					left = _bounds.x;
				if (width < _bounds.width)
					width = _bounds.width;
				if (height < _bounds.height)
					height = _bounds.height;

				_ct = new Rect(left, top, width, height);
				return _ct;
			}
		}

		/// <summary>
		/// コンテンツの矩形（ギズモ用）
		/// </summary>
		[SerializeField]
		private Rect _ct;

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			_initialPosition = transform.localPosition;
		}

		/// <summary>
		/// 一番上にスクロール
		/// </summary>
		public void ToTop()
		{
			Vector3 src_pos = transform.localPosition;
			// Puts the content's top edge (localPosition.y + contentsRect.y) on _bounds.y, so a
			// content top of 50 gives y = _bounds.y - 50; the tween runs t from 0 to 1 over 0.333
			// s and lerps from the position captured at the call.
			Vector3 dst_pos = new Vector3(transform.localPosition.x, _bounds.y - contentsRect.y, 0f);
			_scrollTween = DOTween.To(t => transform.localPosition = Vector3.Lerp(src_pos, dst_pos, t), 0f, 1f, 0.333f).SetEase(Ease.OutQuart);
		}

		/// <summary>
		/// 一番下にスクロール
		/// </summary>
		public void ToBottom()
		{
			Vector3 src_pos = transform.localPosition;
			// Puts the content's bottom edge on the bounds' bottom: with _bounds.y 0, height 300,
			// content top 50 and height 800 this gives 0 - 300 + 800 - 50 = 450, and 450 + 50 -
			// 800 = -300 as required.
			Vector3 dst_pos = new Vector3(transform.localPosition.x, _bounds.y - _bounds.height + contentsRect.height - contentsRect.y, 0f);
			_scrollTween = DOTween.To(t => transform.localPosition = Vector3.Lerp(src_pos, dst_pos, t), 0f, 1f, 0.333f).SetEase(Ease.OutQuart);
		}

		/// <summary>
		/// 一番下か？
		/// </summary>
		public bool onBottom
		{
			get
			{
				// Uses the same target as ToBottom; Mathf.Epsilon is the smallest positive float,
				// so in practice only an exact match counts.
				if (Mathf.Abs(transform.localPosition.y - (_bounds.y - _bounds.height + contentsRect.height - contentsRect.y)) < Mathf.Epsilon)
					return true;

				return false;
			}
		}

		/// <summary>
		/// 押された
		/// </summary>
		protected override void OnPressed()
		{
			// Stopping the tween on touch lets a press halt coasting or a snap-back, so the drag
			// starts from where the content is now.
			if (_scrollTween != null)
			{
				_scrollTween.Kill();
				_scrollTween = null;
			}
		}

		/// <summary>
		/// ドラッグ中
		/// </summary>
		/// <param name="delta">差分</param>
		protected override void OnDragging(Vector2 delta)
		{
			if (_verticalScroll)
			{
				// Content top below the bounds' top, or in the next branch content bottom above
				// the bounds' bottom, means a gap is showing; the drag is halved there to give
				// rubber-band resistance.
				if (transform.localPosition.y + contentsRect.y < _bounds.y)
				{
					// 上に出ていたら
					transform.localPosition += new Vector3(0f, delta.y, 0f) / 2f;
				}
				else if (_bounds.y - _bounds.height < transform.localPosition.y + contentsRect.y - contentsRect.height)
				{
					// 下に出ていたら
					transform.localPosition += new Vector3(0f, delta.y, 0f) / 2f;
				}
				else
				{
					// _boundsの中なら
					transform.localPosition += new Vector3(0f, delta.y, 0f);
				}
			}
			if (_horizontalScroll)
			{
				// Horizontal mirror: a gap shows when the content's left edge is right of
				// _bounds.x or its right edge is left of the bounds' right edge.
				if (_bounds.x < transform.localPosition.x + contentsRect.x)
				{
					// 左に出ていたら
					transform.localPosition += new Vector3(delta.x, 0f, 0f) / 2f;
				}
				else if (transform.localPosition.x + contentsRect.x + contentsRect.width < _bounds.x + _bounds.width)
				{
					// 右に出ていたら
					transform.localPosition += new Vector3(delta.x, 0f, 0f) / 2f;
				}
				else
				{
					// _boundsの中なら
					transform.localPosition += new Vector3(delta.x, 0f, 0f);
				}
			}
		}

		/// <summary>
		/// ドラッグ終了
		/// </summary>
		/// <param name="delta">差分</param>
		protected override void OnEndDrag(Vector2 delta)
		{
			// Starts equal to the current position and changes only on axes that show a gap, so
			// the comparison below detects an overshoot.
			Vector3 outside_dst_pos = transform.localPosition;
			if (_verticalScroll)
			{
				if (transform.localPosition.y + contentsRect.y < _bounds.y)
				{
					// 上に出ていたら
					outside_dst_pos.y = _bounds.y - contentsRect.y;
				}
				else if (_bounds.y - _bounds.height < transform.localPosition.y + contentsRect.y - contentsRect.height)
				{
					// 下に出ていたら
					outside_dst_pos.y = _bounds.y - _bounds.height + contentsRect.height - contentsRect.y;
				}
			}
			if (_horizontalScroll)
			{
				if (_bounds.x < transform.localPosition.x + contentsRect.x)
				{
					// 左に出ていたら
					outside_dst_pos.x = _bounds.x - contentsRect.x;
				}
				else if (transform.localPosition.x + contentsRect.x + contentsRect.width < _bounds.x + _bounds.width)
				{
					// 右に出ていたら
					outside_dst_pos.x = _bounds.x + _bounds.width - contentsRect.width - contentsRect.x;
				}
			}
			// Any axis out of range triggers a 0.333 s snap back to the aligned edge; otherwise
			// the content coasts.
			if (outside_dst_pos != transform.localPosition)
			{
				// 上下左右どっちかに出ていたら
				Vector3 src_pos = transform.localPosition;
				_scrollTween = DOTween.To(t => transform.localPosition = Vector3.Lerp(src_pos, outside_dst_pos, t), 0f, 1f, 0.333f).SetEase(Ease.OutQuart);
			}
			else
			{
				// 枠の内側にいたら
				_scrollTween = DOTween.To(pNewValue => {
					// Each tween update adds a velocity lerped from the last drag delta down to
					// zero, then clamps to the allowed range; the duration is 0.1·√|delta|, so a
					// delta of length 25 coasts for 0.5 s.
					Vector2 v = Vector2.Lerp(delta, Vector2.zero, pNewValue);
					Vector3 p = transform.localPosition;
					p += new Vector3(_horizontalScroll ? v.x : 0f, _verticalScroll ? v.y : 0f, 0f);
					if (_horizontalScroll)
						p.x = Mathf.Clamp(p.x, _bounds.x + _bounds.width - contentsRect.width - contentsRect.x, _bounds.x - contentsRect.x);
					if (_verticalScroll)
						p.y = Mathf.Clamp(p.y, _bounds.y - contentsRect.y, _bounds.y - _bounds.height + contentsRect.height - contentsRect.y);
					transform.localPosition = p;
				}, 0f, 1f, 0.1f * Mathf.Sqrt(delta.magnitude)).SetEase(Ease.Linear);
			}
		}
	}
}
