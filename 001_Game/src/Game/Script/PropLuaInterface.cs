/*
 * Lets Lua scripts drive one Prop, covering movement, rotation, curves, animator states, scale and
 * color. Each call is forwarded with integer flags turned into booleans and ease names mapped by
 * EasingString.Str2Ease. Unlike the picture interface, positions and curve values pass through
 * without the stored offset. The public skip flag zeroes the duration of each timed call at the
 * moment it is made.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Game.Studio;
using UnityEngine;


namespace Game.Script {
	public class PropLuaInterface {
		Game.Studio.Prop _prop;
		Vector3 _offset;
		public bool skip = false;

		public PropLuaInterface(Prop _props) {
			this._prop = _props;
		}
		public PropLuaInterface(Prop _props, Vector3 _offset) {
			this._prop = _props;
			this._offset = _offset;
		}

		public Game.Studio.Prop prop {
			get { return _prop; }
		}

		/// <summary>
		/// Linear easing is fixed for this overload. A rot above zero enables rotation tweening,
		/// and zero or below disables it.
		/// </summary>
		public void move(float x, float y, float z, int rot, float duration) {
			_prop.Move(
				x,
				y,
				z,
				skip ? 0.0f : duration,
				0 < rot,
				Ease.Linear
			);
		}
		public void move(float x, float y, float z, int rot, float duration, string ease) {
			_prop.Move(
				x,
				y,
				z,
				skip ? 0.0f : duration,
				0 < rot,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void pos(float x, float y, float z, int tween_rotation, float duration, string ease) {
			_prop.Position(
				x,
				y,
				z,
				skip ? 0.0f : duration,
				0 < tween_rotation,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		/// <summary>
		/// Elevation and twist default to zero, nearest is off and easing is linear.
		/// </summary>
		public void rot(float angle, float duration) {
			_prop.Rotate(
				angle,
				0,
				0,
				skip ? 0.0f : duration,
				false,
				Ease.Linear
			);
		}
		public void rot(float angle, float elevation, float duration) {
			_prop.Rotate(
				angle,
				elevation,
				0,
				skip ? 0.0f : duration,
				false,
				Ease.Linear
			);
		}
		/// <summary>
		/// nearest is tested with != 0, so -1 counts as true.
		/// </summary>
		public void rot(float angle, float elevation, float duration, int nearest, string ease) {
			_prop.Rotate(
				angle,
				elevation,
				0.0f,
				skip ? 0.0f : duration,
				nearest != 0,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void rot(float angle, float elevation, float twist, float duration, int nearest, string ease) {
			_prop.Rotate(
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
		/// Reads a key count, then time, value, in tangent and out tangent for each key, and leaves
		/// itr at the next block. The count is truncated, so 1.9 reads one key.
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
		/// Layout is the X, Y and Z curve blocks, then a flag and a duration. For [1, 0,3,0,0, 0,
		/// 0, 0, 1.5] the first block reads a key at time 0 with value 3 and leaves itr at 5, and
		/// the empty Y and Z blocks bring it to 7. The flag args[7]=0 is therefore false, and
		/// args[8]=1.5 is the duration.
		/// </summary>
		public void curve(params float[] args)
		{
			int itr = 0;
			AnimationCurve pos_curveX = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveX, 0.0f);
			AnimationCurve pos_curveY = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveY, 0.0f);
			AnimationCurve pos_curveZ = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curveZ, 0.0f);
						
			_prop.Curve(
				pos_curveX,
				pos_curveY,
				pos_curveZ,
				skip ? 0.0f : args[itr+1],
				0.0f < args[itr]
			);
		}
		public void show() {
			_prop.Show();
		}

		public void hide() {
			_prop.Hide();
		}

		/// <summary>
		/// This form always passes true for root motion. The four-argument form maps zero or below
		/// to false, so -1 disables it. Both forms pass 0.0f before the duration.
		/// </summary>
		public void motion(string gameobject_name, string state_name, float duration) {
			_prop.Motion(
				gameobject_name,
				state_name,
				0.0f,
				skip ? 0.0f : duration,
				true
			);
		}
		public void motion(string gameobject_name, string state_name, float duration, int apply_root_motion) {
			_prop.Motion(
				gameobject_name,
				state_name,
				0.0f,
				skip ? 0.0f : duration,
				apply_root_motion <= 0 ? false : true
			);
		}
		public void scale(float x, float y, float z, string ease, float duration) {
			_prop.Scale(
				x,
				y,
				z,
				Game.Script.EasingString.Str2Ease(ease),
				skip ? 0.0f : duration
			);
		}
		public void color(float r, float g, float b, float a, float duration) {
			_prop.SetColor(
				new Color(r, g, b, a),
				skip ? 0.0f : duration
			);
		}
		/// <summary>
		/// Colors go from the first four values to the last four over the given interval; a method
		/// value above zero becomes true.
		/// </summary>
		public void color_tween(float fr, float fg, float fb, float fa, float tr, float tg, float tb, float ta, float interval, int method, float duration) {
			_prop.SetColorTween(
				new Color(fr, fg, fb, fa),
				new Color(tr, tg, tb, ta),
				interval,
				0 < method
			);
		}
		public void color_tween_end() {
			_prop.SetColorTweenEnd();
		}
	}
}
