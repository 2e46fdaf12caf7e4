/*
 * Lets Lua scripts drive one Picture, forwarding each call with integer flags turned into booleans
 * and ease names mapped to DOTween Ease values. The offset given at construction is added to every
 * position from move and pos, and to every key value of the three position curves, so scripts can
 * use coordinates relative to that origin. The public skip flag zeroes the duration of move, pos,
 * rot, curve, scale and color at the moment each call is made.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Game.Studio;
using UnityEngine;


namespace Game.Script
{
	public class PictureLuaInterface
	{
		Game.Studio.Picture _picture;
		Vector3 _offset;
		public bool skip = false;

		/// <summary>
		/// Without an offset, _offset keeps its default of zero, so positions pass through
		/// unchanged.
		/// </summary>
		public PictureLuaInterface(Picture _picture)
		{
			this._picture = _picture;
		}
		public PictureLuaInterface(Picture _picture, Vector3 _offset)
		{
			this._picture = _picture;
			this._offset = _offset;
		}

		public Game.Studio.Picture picture
		{
			get { return _picture; }
		}

		/// <summary>
		/// This overload always uses linear easing, and any rot above zero turns rotation tweening
		/// on.
		/// </summary>
		public void move(float x, float y, float z, int rot, float duration)
		{
			_picture.Move(
				x + _offset.x,
				y + _offset.y,
				z + _offset.z,
				skip ? 0.0f : duration,
				0 < rot,
				Ease.Linear
			);
		}
		public void move(float x, float y, float z, int rot, float duration, string ease)
		{
			_picture.Move(
				x + _offset.x,
				y + _offset.y,
				z + _offset.z,
				skip ? 0.0f : duration,
				0 < rot,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void pos(float x, float y, float z, int tween_rotation, float duration, string ease)
		{
			_picture.Position(
				x + _offset.x,
				y + _offset.y,
				z + _offset.z,
				skip ? 0.0f : duration,
				0 < tween_rotation,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		/// <summary>
		/// The short rot overloads fill missing elevation and twist with zero, turn nearest off and
		/// use linear easing.
		/// </summary>
		public void rot(float angle, float duration)
		{
			_picture.Rotate(
				angle,
				0,
				0,
				skip ? 0.0f : duration,
				false,
				Ease.Linear
			);
		}
		public void rot(float angle, float elevation, float duration)
		{
			_picture.Rotate(
				angle,
				elevation,
				0,
				skip ? 0.0f : duration,
				false,
				Ease.Linear
			);
		}
		public void rot(float angle, float elevation, float duration, int nearest, string ease)
		{
			_picture.Rotate(
				angle,
				elevation,
				0.0f,
				skip ? 0.0f : duration,
				nearest != 0,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void rot(float angle, float elevation, float twist, float duration, int nearest, string ease)
		{
			_picture.Rotate(
				angle,
				elevation,
				twist,
				skip ? 0.0f : duration,
				nearest != 0,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void curve(string too_many_args)
		{
			string[] strArray = too_many_args.Split(',');
			List<string> stringList = new List<string>((IEnumerable<string>) strArray);
			Converter<string, float> fArray = new Converter<string, float>(s => float.Parse(s, CultureInfo.InvariantCulture));
			List<float> floatList = stringList.ConvertAll<float>(fArray);
			curve(floatList.ToArray());
		}
		/// <summary>
		/// Reads a key count, then four floats for each key, and leaves itr at the next block's
		/// count; value_offset shifts the value of each key.
		/// </summary>
		private void ParseCurveKeys(ref int itr, float[] args, AnimationCurve anim_curve, float value_offset)
		{
			int count = (int)args[itr];
			for (int i = 0; i < count; ++i) {
				Keyframe key = default(Keyframe);
				key.time = args[++itr];
				key.value = args[++itr] + value_offset;
				key.inTangent = args[++itr];
				key.outTangent = args[++itr];
				anim_curve.AddKey(key);
			}
			++itr;
		}
		/// <summary>
		/// The three blocks are the X, Y and Z position curves, each shifted by its matching offset
		/// component: with _offset.x = 1, a key value of 2 in the first block becomes 3. After the
		/// blocks come a flag at args[itr], which is true when above zero, and the duration at
		/// args[itr+1].
		/// </summary>
		public void curve(params float[] args)
		{
			int itr = 0;
			AnimationCurve pos_curveX = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveX, this._offset.x);
			AnimationCurve pos_curveY = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveY, this._offset.y);
			AnimationCurve pos_curveZ = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveZ, this._offset.z);

			_picture.Curve(
				pos_curveX,
				pos_curveY,
				pos_curveZ,
				skip ? 0.0f : args[itr+1],
				0.0f < args[itr]
			);
		}
		public void show()
		{
			_picture.Show();
		}
		public void hide()
		{
			_picture.Hide();
		}
		public void scale(float x, float y, float z, string ease, float duration)
		{
			_picture.Scale(
				x,
				y,
				z,
				Game.Script.EasingString.Str2Ease(ease),
				skip ? 0.0f : duration
			);
		}
		public void color(float r, float g, float b, float a, float duration)
		{
			_picture.SetColor(
				new Color(r, g, b, a),
				skip ? 0.0f : duration
			);
		}
		/// <summary>
		/// The tween runs from the first color to the second with the given interval; any method
		/// value above zero becomes true.
		/// </summary>
		public void color_tween(float fr, float fg, float fb, float fa, float tr, float tg, float tb, float ta, float interval, int method, float duration)
		{
			_picture.SetColorTween(
				new Color(fr, fg, fb, fa),
				new Color(tr, tg, tb, ta),
				interval,
			  0 < method
		  );
		}
		public void color_tween_end()
		{
			_picture.SetColorTweenEnd();
		}
		public void snap(float offset)
		{
			_picture.Snap(offset);
		}
	}

}
