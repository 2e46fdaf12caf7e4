using UnityEngine;

namespace Game.Studio
{
	/// <summary>
	/// periodic object
	/// </summary>
	public class Periodic
	{
		public float pos;
		public float phase;
		public float speed;
		public float amp;

		private float _time;

		/// <summary>
		/// constructor
		/// </summary>
		public Periodic(float phase, float speed, float amp)
		{
			this.phase = phase;
			this.speed = speed;
			this.amp = amp;
			this.Update(0.0f);
		}
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="delta"></param>
		public void Update(float delta)
		{
			this._time += delta;
			// Result lies in [-amp, amp]; speed is in radians per second, since no 2π factor is
			// applied here.
			this.pos = Mathf.Sin((this.phase + this._time) * this.speed) * this.amp;
		}
		/// <summary>
		/// 評価
		/// </summary>
		/// <param name="time"></param>
		public void Evaluate(float time)
		{
			// Sets absolute time, unlike Update, which accumulates, so scrubbing to a time gives
			// the same pos as playing up to it.
			this._time = time;
			this.pos = Mathf.Sin((this.phase + this._time) * this.speed) * this.amp;
		}
	}
}
