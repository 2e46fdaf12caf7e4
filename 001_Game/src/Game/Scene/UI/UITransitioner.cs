/*
 * Slides or scales a UI panel in and out according to transitType. Awake runs Calculate, which
 * either measures the enabled widgets to learn how far the panel must travel or picks the first
 * child widget to fade and scale. PrepareTransition places the panel at its start state,
 * ShowTransition tweens it to local zero and HideTransition tweens it back out, each as a
 * coroutine that waits for the tween to complete and then calls the optional callback; Show and
 * Hide jump to the same end states without animation.
 */
using Engine.Platforms.Unity;
using Engine.Common;
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections;

namespace Game.Scene.UI
{
	public class UITransitioner : MonoBehaviour, IUITransitioner, IView
	{
		/// <summary>
		/// Top, Bottom, Right and Left slide along an axis; Scale and ScaleY grow and fade the
		/// content instead.
		/// </summary>
		public TransitType transitType;

		public float transitDuration;

		[SerializeField] private float _maxHeight = 0f;
		[SerializeField] private float _maxWidth = 0f;

		private UIWidget	_content;

		private float _startAlpha = 0.0f;
		private float _offset = 20f;
		private Vector3 _startScale = new Vector3( 0.6f, 0.6f, 1f ); 
		private Vector3 _endScale = new Vector3( 1f, 1f, 1f ); 
		private float _endAlpha = 1.0f; 

		public float offset
		{
			set{_offset = value;}
			get { return _offset; }
		}

		public float maxHeight
		{
			set{_maxHeight = value;}
			get { return _maxHeight; }
		}

		public float maxWidth
		{
			set{_maxWidth = value;}
			get { return _maxWidth; }
		}

		protected virtual void Awake()
		{
			Calculate();
		}

		public void Calculate()
		{
			var top = float.NegativeInfinity;
			var right = float.NegativeInfinity;
			var bottom = float.PositiveInfinity;
			var left = float.PositiveInfinity;

			switch (transitType)
			{
				case TransitType.Top:
				case TransitType.Bottom:
				case TransitType.Right:
				case TransitType.Left:
					// diag is half of the larger UI dimension and converts world positions to UI
					// units.
					float diag = Mathf.Max( Constants.uiHeight, Constants.uiWidth) / 2; //UIRectの対角線キッカリまで広げる。きっかり、でないと誤差が生じる。

					// Passing true includes widgets on inactive objects, but disabled widget
					// components are skipped.
					foreach (var widget in GetComponentsInChildren<UIWidget>(true))
					{
						if (!widget.enabled)
							continue;

						// Each edge combines the scaled position with the pivot: with diag 640, a
						// widget at world x 0.1 with width 200 and pivot x 0.5 spans from 64 - 100
						// = -36 to 64 + 100 = 164.
						right = Mathf.Max( right, widget.transform.position.x * diag + widget.width * (1 - widget.pivotOffset.x) );
						left = Mathf.Min( left, widget.transform.position.x * diag -  widget.width * widget.pivotOffset.x );
						top = Mathf.Max( top, widget.transform.position.y * diag + widget.height * (1 - widget.pivotOffset.y) );
						bottom = Mathf.Min( bottom, widget.transform.position.y * diag -  widget.height * widget.pivotOffset.y );
					}

					_maxWidth = right - left;
					_maxHeight = top - bottom;

					break;
				case TransitType.Scale:
				case TransitType.ScaleY:

					// Only the first child widget is faded and scaled; setting its alpha to 0
					// keeps the panel hidden until a transition shows it.
					_content = GetComponentInChildren<UIWidget>();
					_content.alpha = 0;

					break;
			}
		}

		public virtual void PrepareTransition()
		{
			gameObject.SetActive(true);
			switch (transitType)
			{
				case TransitType.Top:
				// Top starts one panel height plus offset above the resting position and Bottom
				// the same distance below; Right and Left start one width plus offset to the side.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + (_maxHeight + _offset), transform.localPosition.z);
					break;
				case TransitType.Bottom:
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - (_maxHeight + _offset), transform.localPosition.z);
					break;
				case TransitType.Right:
				transform.localPosition = new Vector3(transform.localPosition.x + (_maxWidth + _offset), transform.localPosition.y, transform.localPosition.z);
					break;
				case TransitType.Left:
				transform.localPosition = new Vector3(transform.localPosition.x - (_maxWidth + _offset), transform.localPosition.y, transform.localPosition.z);
					break;
				case TransitType.Scale:
					_content.alpha = 0;
					_content.transform.localScale = _startScale;
					break;
				case TransitType.ScaleY:
					_content.alpha = 0;
					_content.transform.localScale = new Vector3( transform.localScale.x, _startScale.y, transform.localScale.z);
					break;
			}
		}

		public void Show()
		{
			switch (transitType)
			{
				case TransitType.Top:
				case TransitType.Bottom:
					// The resting position is local 0 on the transition axis; the other axis is
					// left as it is.
					transform.LocalPositionY(0);
					break;
				case TransitType.Right:
				case TransitType.Left:
					transform.LocalPositionX(0);
					break;
				case TransitType.Scale:
					break;
				case TransitType.ScaleY:
					break;
			}
		}

		public IEnumerator ShowTransition(Action onfinish = null)
		{
			bool complete = false;
			switch (transitType)
			{
				case TransitType.Top:
				case TransitType.Bottom:
					// Top and Bottom share a tween to y 0, and Right and Left share one to x 0, so
					// the side the panel enters from is set only by PrepareTransition.
					transform.DOLocalMoveY(0, transitDuration).SetEase(Ease.OutQuad).OnComplete(delegate() { complete = true; });
					break;
				case TransitType.Right:
				case TransitType.Left:
					transform.DOLocalMoveX(0, transitDuration).SetEase(Ease.OutQuad).OnComplete(delegate() { complete = true; });
					break;
				case TransitType.Scale:

					var startScale = this._startScale;
					var endScale = this._endScale;

					this._content.alpha = this._startAlpha;
					this._content.transform.localScale = startScale;
					DOTween.To( ()=>startScale, 
							(Vector3 pNewValue)=>
					{
						// Alpha follows the ratio of scale magnitudes, not tween progress: the
						// start (0.6, 0.6, 1) has magnitude about 1.31 against 1.73 for (1, 1, 1),
						// so alpha jumps to about 0.76 on the first update and reaches 1 at the
						// end.
						_content.alpha = Mathf.Clamp01( pNewValue.magnitude / endScale.magnitude ) * ( this._endAlpha - this._startAlpha );
						_content.transform.localScale = pNewValue; 
					},
						endScale, 
						transitDuration 
					).OnComplete( delegate(){ complete = true; this._content.alpha = this._endAlpha; });
				
					break;
				case TransitType.ScaleY:

					float startValue = this._startScale.y;
					float endValue = this._endScale.y;

					this._content.alpha = this._startAlpha;
					// Sets the content's x scale to the start value and keeps its y; the tween
					// below then drives y and copies x and z from this object's own transform.
					this._content.transform.localScale = new Vector3( startValue, this._content.transform.localScale.y, this._content.transform.localScale.z);
					DOTween.To( ()=>{ return startValue; }, 
						(float pNewValue)=>
						{
							// Alpha starts at 0.6 / 1 = 0.6 and rises with the y scale.
							_content.alpha = Mathf.Clamp01( pNewValue / endValue ) * ( this._endAlpha - this._startAlpha );
							_content.transform.localScale = new Vector3( transform.localScale.x, pNewValue, transform.localScale.z); 
						},
						endValue, 
						transitDuration 
					).OnComplete( delegate(){ complete = true;  this._content.alpha = this._endAlpha;});

					break;
			}
			// Polls once per frame until the tween's OnComplete sets complete.
			while (!complete)
			{
				yield return null;
			}
			if (onfinish != null)
			{
				onfinish();
			}
		}

		public void Hide(bool walkthrough = false)
		{
			switch (transitType)
			{
				case TransitType.Top:
					transform.LocalPositionY(_maxHeight + _offset);
					break;
				case TransitType.Bottom:
					transform.LocalPositionY(-(_maxHeight + _offset));
					break;
				case TransitType.Right:
					// walkthrough places a Right panel on the left side instead, and a Left panel
					// on the right.
					if (walkthrough)
					{
						transform.LocalPositionX(-(_maxWidth + _offset));
					}
					else
					{
						transform.LocalPositionX(_maxWidth + _offset);
					}
					break;
				case TransitType.Left:
					if (walkthrough)
					{
						transform.LocalPositionX(_maxWidth + _offset);
					}
					else
					{
						transform.LocalPositionX(-(_maxWidth + _offset));
					}
					break;
				case TransitType.Scale:
					break;
				case TransitType.ScaleY:
					break;
			}
		}

		public IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			bool complete = false;
			switch (transitType)
			{
				case TransitType.Top:
					// Exits mirror PrepareTransition's start positions with an InQuad ease, except
					// that walkthrough flips the side for Right and Left.
					transform.DOLocalMoveY(_maxHeight + _offset, transitDuration).SetEase(Ease.InQuad).OnComplete(delegate() { complete = true; });
					break;
				case TransitType.Bottom:
					transform.DOLocalMoveY(-(_maxHeight + _offset), transitDuration).SetEase(Ease.InQuad).OnComplete(delegate () { complete = true; });
					break;
				case TransitType.Right:
					if (walkthrough)
					{
						transform.DOLocalMoveX(-(_maxWidth + _offset), transitDuration).SetEase(Ease.InQuad).OnComplete(delegate() { complete = true; });
					}
					else
					{
						transform.DOLocalMoveX(_maxWidth + _offset, transitDuration).SetEase(Ease.InQuad).OnComplete(delegate() { complete = true; });
					}
					break;
				case TransitType.Left:
					if (walkthrough)
					{
						transform.DOLocalMoveX(_maxWidth + _offset, transitDuration).SetEase(Ease.InQuad).OnComplete(delegate() { complete = true; });
					}
					else
					{
						transform.DOLocalMoveX(-(_maxWidth + _offset), transitDuration).SetEase(Ease.InQuad).OnComplete(delegate() { complete = true; });
					}
					break;
				case TransitType.Scale:


					var startScale = this._endScale;
					var endScale = this._startScale;

					this._content.alpha = this._endAlpha;
					this._content.transform.localScale = startScale;

					DOTween.To( ()=>startScale, 
						(Vector3 pNewValue)=>
						{
							// Dividing by the smaller end magnitude keeps the ratio at or above 1
							// until the last step, so alpha stays at 1 during the shrink and
							// OnComplete drops it to 0.
							_content.alpha = Mathf.Clamp01( pNewValue.magnitude / endScale.magnitude ) * ( this._endAlpha - this._startAlpha );
							_content.transform.localScale = pNewValue; 
						},
						endScale, 
						transitDuration 
					).OnComplete( delegate(){ complete = true; this._content.alpha = this._startAlpha; } );

					break;

				case TransitType.ScaleY:

					float startValue = this._endScale.y;
					float endValue = this._startScale.y;
					this._content.alpha = this._endAlpha;
					this._content.transform.localScale = new Vector3( startValue, this._content.transform.localScale.y, this._content.transform.localScale.z);

					DOTween.To( ()=>{ return startValue; }, 
						(float pNewValue)=>
						{
							// The same holds here: 1 / 0.6 clamps to 1, so the content only fades
							// when OnComplete sets alpha to 0.
							_content.alpha = Mathf.Clamp01( pNewValue / endValue ) * ( this._endAlpha - this._startAlpha );
							_content.transform.localScale = new Vector3( transform.localScale.x, pNewValue, transform.localScale.z); 
						},
						endValue, 
						transitDuration 
					).OnComplete( delegate(){ complete = true; this._content.alpha = this._startAlpha;} );
					
					break;
			}
			while (!complete)
			{
				yield return null;
			}
			if (onfinish != null)
			{
				onfinish();
			}
		}


		/// <summary>
		/// Counts down with scaled Time.deltaTime one frame at a time, so it pauses while timeScale
		/// is zero and ends at once for a duration of zero or less.
		/// </summary>
		public IEnumerator Wait( float duration )
		{
			float wait = duration;

			while( wait > 0 )
			{
				wait -= Time.deltaTime;
				yield return null;
			}
		}
	}
}
