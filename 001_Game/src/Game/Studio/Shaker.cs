/*
 * Produces a shake offset for each axis as a sum of sine octaves, scaled by a power that moves
 * from from_power to to_power over duration. Update advances internal clocks by frame deltas, and
 * Evaluate computes the same value for explicit times. position returns the last result. Set
 * chains a new target that starts from the previous target power and restarts the ramp.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Studio
{
	/// <summary>
	/// Shaker
	/// </summary>
	public class Shaker
	{
		private class OctaveVector
		{
			private class OctaveItem
			{
				public float amp;
				public float freq;
				public float phase;

				public OctaveItem(float amp, float freq, float phase)
				{
					this.amp = amp;
					this.freq = freq;
					this.phase = phase;
				}
			}

			private List<OctaveItem> _xOct;
			private List<OctaveItem> _yOct;
			private List<OctaveItem> _zOct;

			public OctaveVector()
			{
				_xOct = new List<OctaveItem>();
				_yOct = new List<OctaveItem>();
				_zOct = new List<OctaveItem>();
			}
			public void Set(int x, int y, int z)
			{
				var nrm = Vector3.zero;
				_xOct.Clear();
				_yOct.Clear();
				_zOct.Clear();
				// The amplitudes of each axis are divided by their sum so the octaves together
				// peak near 1. Calling Set again replaces the existing octaves.
				nrm.x = _Set(_xOct, x);
				nrm.y = _Set(_yOct, y);
				nrm.z = _Set(_zOct, z);

				for (int i = 0; i < _xOct.Count; i++)
					_xOct[i].amp /= nrm.x;
				for (int i = 0; i < _yOct.Count; i++)
					_yOct[i].amp /= nrm.y;
				for (int i = 0; i < _zOct.Count; i++)
					_zOct[i].amp /= nrm.z;
			}

			public float ValueX(float phase, float time, float freq)
			{
				return _Value(_xOct, phase, time, freq);
			}
			public float ValueY(float phase, float time, float freq)
			{
				return _Value(_yOct, phase, time, freq);
			}
			public float ValueZ(float phase, float time, float freq)
			{
				return _Value(_zOct, phase, time, freq);
			}

			/// <summary>
			/// Octave i gets amplitude octave - 0.9*(i+1), frequency 1 + 0.9*(i+1) and phase i. For
			/// example, octave 2 gives amplitudes 1.1 and 0.2 (sum 1.3) and frequencies 1.9 and
			/// 2.8. Octave 1 gives one term of amplitude 0.1, which Set scales to 1. Octave 0
			/// leaves the list empty, so that axis outputs 0.
			/// </summary>
			private static float _Set(List<OctaveItem> src, int octave)
			{
				float nrm = 0f;
				float amp = octave;
				float freq = 1f;
				for (int i = 0; i < octave; i++)
				{
					amp -= 0.9f;
					freq += 0.9f;
					src.Add(new OctaveItem(amp, freq, (float)i));
					nrm += amp;
				}
				return nrm;
			}
			/// <summary>
			/// The last amplitude is 0.1*octave, so every amplitude is positive, and after Set they
			/// sum to 1. The result therefore stays within -1..1.
			/// </summary>
			private static float _Value(List<OctaveItem> src, float phase, float time, float freq)
			{
				float ret = 0f;
				for (int i = 0; i < src.Count; i++)
				{
					ret += src[i].amp *
						Mathf.Sin((phase + time + src[i].phase) * freq * src[i].freq);
				}
				return ret;
			}
		}

		public Vector3 from_power;
		public Vector3 to_power;
		public Vector3 speed;
		public float duration;

		/// <summary>
		/// Per-axis sign, +1 or -1, added into the sine argument. It stays zero until the first
		/// Set.
		/// </summary>
		private Vector3 phase;
		private Vector3 pos;
		private float time;
		private float totalTime;
		private OctaveVector _octave;

		/// <summary>
		/// constructor
		/// </summary>
		public Shaker(Vector3 from_power, Vector3 to_power, Vector3 speed, float duration)
		{
			this.from_power = from_power;
			this.to_power = to_power;
			// Speed is given in cycles per second and converted to radians per second.
			this.speed = speed * Mathf.PI * 2.0f;
			this.duration = duration;

			this.phase = Vector3.zero;
			this.time = 0.0f;
			this.totalTime = 0.0f;

			_octave = new OctaveVector();
			_octave.Set(1, 1, 1);
		}
		/// <summary>
		/// オクターブを設定
		/// </summary>
		public void Octave(int x, int y, int z)
		{
			_octave.Set(x, y, z);
		}
		/// <summary>
		/// 値を設定
		/// </summary>
		/// <param name="to_power"></param>
		/// <param name="speed"></param>
		/// <param name="duration"></param>
		public void Set(Vector3 to_power, Vector3 speed, float duration)
		{
			if (Vector3.zero == phase)
			{
				// The signs are picked once, seeded from the hashes of the parameters, so the same
				// first Set arguments give the same signs.
				var rand = new System.Random(this.from_power.GetHashCode() + to_power.GetHashCode() + speed.GetHashCode() + duration.GetHashCode());
				this.phase = new Vector3(0 >= rand.Next(2) ? -1 : 1, 0 >= rand.Next(2) ? -1 : 1, 0 >= rand.Next(2) ? -1 : 1);
			}

			// The new ramp begins at the old target power. time restarts but totalTime does not,
			// so the sine continues without a jump.
			this.from_power = this.to_power;
			this.to_power = to_power;
			this.speed = speed * Mathf.PI * 2.0f;
			this.duration = duration;

			this.time = 0.0f;
		}
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="delta"></param>
		public void Update(float delta)
		{
			this.time += delta;
			this.totalTime += delta;

			// InverseLerp clamps progress to 0..1, and a zero duration counts as already finished.
			var progress = Mathf.InverseLerp(0.0f, this.duration, this.time);
			if (Mathf.Approximately(this.duration, 0.0f))
			{
				progress = 1.0f;
			}

			var prog = Vector3.one * progress;
			// Rising power eases in with the square, and falling or equal power eases out with the
			// square root. At progress 0.25, a rising axis uses 0.0625 and a falling axis uses
			// 0.5.
			prog.x = this.from_power.x < this.to_power.x ? prog.x * prog.x : Mathf.Sqrt(prog.x);
			prog.y = this.from_power.y < this.to_power.y ? prog.y * prog.y : Mathf.Sqrt(prog.y);
			prog.z = this.from_power.z < this.to_power.z ? prog.z * prog.z : Mathf.Sqrt(prog.z);

			this.pos.x = _octave.ValueX(phase.x, totalTime, this.speed.x) *
				Mathf.Lerp(this.from_power.x, this.to_power.x, prog.x);

			this.pos.y = _octave.ValueY(phase.y, totalTime, this.speed.y) *
				Mathf.Lerp(this.from_power.y, this.to_power.y, prog.y);

			this.pos.z = _octave.ValueZ(phase.z, totalTime, this.speed.z) *
				Mathf.Lerp(this.from_power.z, this.to_power.z, prog.z);
		}
		/// <summary>
		/// 評価
		/// </summary>
		/// <param name="evaluate_time"></param>
		/// <param name="statement_time"></param>
		public void Evaluate(float evaluate_time, float statement_time)
		{
			// statement_time drives the power ramp and evaluate_time drives the sine. Neither
			// stored clock changes.
			var progress = Mathf.InverseLerp(0.0f, this.duration, statement_time);
			if (Mathf.Approximately(this.duration, 0.0f))
			{
				progress = 1.0f;
			}

			var prog = Vector3.one * progress;
			prog.x = this.from_power.x < this.to_power.x ? prog.x * prog.x : Mathf.Sqrt(prog.x);
			prog.y = this.from_power.y < this.to_power.y ? prog.y * prog.y : Mathf.Sqrt(prog.y);
			prog.z = this.from_power.z < this.to_power.z ? prog.z * prog.z : Mathf.Sqrt(prog.z);

			this.pos.x = _octave.ValueX(phase.x, evaluate_time, this.speed.x) *
				Mathf.Lerp(this.from_power.x, this.to_power.x, prog.x);

			this.pos.y = _octave.ValueY(phase.y, evaluate_time, this.speed.y) *
				Mathf.Lerp(this.from_power.y, this.to_power.y, prog.y);

			this.pos.z = _octave.ValueZ(phase.z, evaluate_time, this.speed.z) *
				Mathf.Lerp(this.from_power.z, this.to_power.z, prog.z);
		}

		public Vector3 position { get { return this.pos; } }
	}
}
