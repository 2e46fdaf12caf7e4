// Stand-in for UnityEngine.Time: advanced by a fixed step per headless frame; realtimeSinceStartup is the wall clock.
using System.Diagnostics;

namespace UnityEngine
{
	public class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float s_TimeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Unlike Unity, these echo deltaTime or time, unsmoothed and never reset.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float timeSinceLevelLoad => time;
		public static float fixedTime => time;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static int captureFramerate { get; set; }
		public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step; unscaledTime += step;
			deltaTime = step * s_TimeScale; time += deltaTime;
		}

		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; s_TimeScale = 1f; }
	}
}
