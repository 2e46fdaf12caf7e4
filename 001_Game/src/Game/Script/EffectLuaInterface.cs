/*
 * Lets Lua scripts drive one particle effect. Each call is forwarded to the wrapped
 * ParticleEffect, with Lua's integer flags turned into booleans and ease names mapped to DOTween
 * Ease values by EasingString.Str2Ease. The public skip flag is read at call time: when it is set,
 * move, pos, rot, curve and scale pass a zero duration and start returns without starting the
 * effect, while show, hide and stop are unaffected.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Game.Studio;
using MsgPack.Serialization;
using UnityEngine;
using UnityEngine.Rendering;


namespace Game.Script {
	public class EffectLuaInterface {
		Game.Studio.ParticleEffect _effect;
		Vector3 _offset;
		public bool skip = false;

		public EffectLuaInterface(ParticleEffect _effect) {
			this._effect = _effect;
		}
		public EffectLuaInterface(ParticleEffect _effect, Vector3 _offset) {
			this._effect = _effect;
			this._offset = _offset;
		}

		public Game.Studio.ParticleEffect effect {
			get { return _effect; }
		}

		public void move(float x, float y, float z, int rot, float duration, string ease) {
			_effect.Move(
				x,
				y,
				z,
				skip ? 0.0f : duration,
				0 < rot,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		public void pos(float x, float y, float z, int tween_rotation, float duration, string ease) {
			_effect.Position(
				x,
				y,
				z,
				skip ? 0.0f : duration,
				0 < tween_rotation,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		/// <summary>
		/// Unlike move and pos, which need a value above zero, nearest is tested with != 0, so -1
		/// counts as true here.
		/// </summary>
		public void rot(float angle, float elevation, float twist, float duration, int nearest, string ease) {
			_effect.Rotate(
				angle,
				elevation,
				twist,
				skip ? 0.0f : duration,
				nearest != 0,
				Game.Script.EasingString.Str2Ease(ease)
			);
		}
		/// <summary>
		/// Reads one curve block starting at args[itr]: a key count, then time, value, in tangent
		/// and out tangent for each key, with value_offset added to every value. The int cast
		/// truncates the count, so 2.9 reads two keys. On return itr points just past the block, at
		/// the next block's count, which is what lets calls be chained.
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
		/// Takes the same numbers as the float overload, written as one comma-separated string.
		/// float.Parse uses the invariant culture and throws on any entry that is empty or not a
		/// number.
		/// </summary>
		public void curve(string too_many_args)
		{
			string[] strArray = too_many_args.Split(',');
			List<string> stringList = new List<string>((IEnumerable<string>) strArray);
			Converter<string, float> fArray = new Converter<string, float>(s => float.Parse(s, CultureInfo.InvariantCulture));
			List<float> floatList = stringList.ConvertAll<float>(fArray);
			curve(floatList.ToArray());
		}
		/// <summary>
		/// Expects three blocks for the position, rotation and scale curves, then a flag and a
		/// duration. For [1, 0,5,0,0, 0, 0, 1, 2] the first block reads one key and leaves itr at
		/// 5, and the two empty blocks bring it to 7, so args[7]=1 gives true and args[8]=2 is the
		/// duration.
		/// </summary>
		public void curve(params float[] args)
		{
			int itr = 0;
			AnimationCurve pos_curve = new AnimationCurve();
			ParseCurveKeys(ref itr, args, pos_curve, 0.0f);
			AnimationCurve rot_curve = new AnimationCurve();
			ParseCurveKeys(ref itr, args, rot_curve, 0.0f);
			AnimationCurve scale_curve = new AnimationCurve();
			ParseCurveKeys(ref itr, args, scale_curve, 0.0f);
						
			_effect.Curve(
				pos_curve,
				rot_curve,
				scale_curve,
				skip ? 0.0f : args[itr+1],
				0.0f < args[itr]
			);
		}
		public void scale(float x, float y, float z, string ease, float duration) {
			_effect.Scale(
				x,
				y,
				z,
				Game.Script.EasingString.Str2Ease(ease),
				skip ? 0.0f : duration
			);
		}
		public void show() {
			_effect.Show();
		}
		public void hide() {
			_effect.Hide();
		}
		public void start() {
			if (skip) {
				return;
			}
			_effect.Start();
		}
		public void stop() {
			_effect.Stop();
		}
		public void motion(string gameobject_name, string state_name, float duration) {
		}
		public void motion(string gameobject_name, string state_name, float duration, int apply_root_motion) {
		}
	}
}
