// Stand-in for UnityEngine.AnimationCurve and Keyframe (evaluated as cubic Hermite curves).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// A public field, so editing an element of keys changes the curve in place; in Unity the
		/// keys property returns a copy, and edits take effect only once that copy is assigned
		/// back.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
		public AnimationCurve() { }
		public int length => keys.Length;
		public Keyframe this[int i] => keys[i];
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe k)
		{
			var l = new System.Collections.Generic.List<Keyframe>(keys); var i = 0;
			while (i < l.Count && l[i].time < k.time) i++;
			if (i < l.Count && l[i].time == k.time) return -1;
			l.Insert(i, k); keys = l.ToArray(); return i;
		}
		public void MoveKey(int i, Keyframe k) { keys[i] = k; Array.Sort(keys, (a, b) => a.time.CompareTo(b.time)); }
		public void RemoveKey(int i) { var l = new System.Collections.Generic.List<Keyframe>(keys); l.RemoveAt(i); keys = l.ToArray(); }
		public float Evaluate(float t)
		{
			var n = keys.Length; if (n == 0) return 0f; if (n == 1) return keys[0].value;
			float t0 = keys[0].time, t1 = keys[n - 1].time, len = t1 - t0;
			if (t < t0) t = Wrap(preWrapMode, t, t0, len); else if (t > t1) t = Wrap(postWrapMode, t, t0, len);
			if (t <= t0) return keys[0].value; if (t >= t1) return keys[n - 1].value;
			var i = 0; while (keys[i + 1].time < t) i++;
			Keyframe a = keys[i], b = keys[i + 1]; var dt = b.time - a.time; if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			var s = (t - a.time) / dt; float s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
		static float Wrap(WrapMode m, float t, float t0, float len) => len <= 0f ? t0 : m == WrapMode.Loop ? t0 + Mathf.Repeat(t - t0, len) : m == WrapMode.PingPong ? t0 + Mathf.PingPong(t - t0, len) : t;
		public static AnimationCurve Linear(float ts, float vs, float te, float ve) { var k = te == ts ? 0f : (ve - vs) / (te - ts); return new AnimationCurve(new Keyframe(ts, vs, 0f, k), new Keyframe(te, ve, k, 0f)); }
		public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs, 0f, 0f), new Keyframe(te, ve, 0f, 0f));
		public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v, 0f, 0f), new Keyframe(te, v, 0f, 0f));
	}
}
