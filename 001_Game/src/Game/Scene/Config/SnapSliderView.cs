/*
 * Horizontal slider that snaps to _divide evenly spaced ticks. A press or drag turns the touch x
 * position into the nearest tick, reports it, plays a sound only when the tick changes, and
 * redraws the fill gauge and cursor.
 */
using System;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Engine.Sound;

namespace Game.Scene.Config
{
	public class SnapSliderView : InteractionView
	{
		[SerializeField]
		private UISprite _leftGauge;
		[SerializeField]
		private UISprite _backgroundGauge;
		[SerializeField]
		private Transform _cursor;
		[SerializeField]
		private int _divide;
		[SerializeField]
		private SoundPlayer.SeType _slideSound = SoundPlayer.SeType.se_touch;

		private int _val;

		private Action<int> _onChange;

		/// <summary>
		/// Aligns the fill gauge with the background's position and full width, pivoted left, so
		/// scaling it on x fills from the left.
		/// </summary>
		public void Initialize(int val, Action<int> on_change)
		{
			_val = val;
			_onChange = on_change;
			_leftGauge.width = _backgroundGauge.width;
			_leftGauge.pivot = UIWidget.Pivot.Left;
			_leftGauge.transform.position = _backgroundGauge.transform.position;
			UpdateVisiblity();
		}

		private int tappedTick
		{
			get
			{
				// Half a tick is added before truncating, so a touch rounds to the nearest tick.
				// For example, width 400 with 5 ticks gives 100 per tick, and a touch 160 past the
				// origin becomes (160+50)/100 = 2.1, which is tick 2. The clamp keeps the result
				// within 0 to _divide-1.
				float tickWidth = _backgroundGauge.width / (_divide - 1);
				float pos = tapPosition.x;
				pos -= _backgroundGauge.transform.localPosition.x;
				pos += tickWidth / 2f;
				pos = Mathf.Clamp(pos, 0f, _backgroundGauge.width);
				pos /= tickWidth;
				return (int)(pos);
			}
		}

		protected override void OnPressed()
		{
			int val = tappedTick;
			// The callback fires on every press and drag even when the tick is unchanged; only the
			// sound depends on a change.
			_onChange.Invoke(val);
			if (val != _val)
			{
				_val = val;
				Singleton<SoundPlayer>.instance.PlaySe(_slideSound);
			}
			UpdateVisiblity();
		}

		protected override void OnDragging(Vector2 delta)
		{
			int val = tappedTick;
			_onChange.Invoke(val);
			if (val != _val)
			{
				_val = val;
				Singleton<SoundPlayer>.instance.PlaySe(_slideSound);
			}
			UpdateVisiblity();
		}

		private void UpdateVisiblity()
		{
			// Fraction along the gauge. Tick 2 of 5 gives 0.5, which scales the fill and puts the
			// cursor at half the background width.
			var percentage = (float)_val / (_divide - 1);
			_leftGauge.transform.localScale = new Vector3(percentage, 1f, 1f);
			_cursor.transform.localPosition = _backgroundGauge.transform.localPosition + Vector3.right * _backgroundGauge.width * percentage;
		}
	}
}
