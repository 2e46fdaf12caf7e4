// Angle helpers of the battle map: y angles in degrees, where angle a faces (cos a, 0, -sin a).
using UnityEngine;

namespace Game.Battle.Utility
{
	public static class MathUtility
	{
		public static float NormalizeAngle(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		public static float ConvertNormalizedVector2Angle(this Vector3 v)
		{
			return NormalizeAngle(Mathf.Atan2(-v.z, v.x) * Mathf.Rad2Deg);
		}

		public static Vector3 ConvertAngle2Vector(float angle)
		{
			float rad = angle * Mathf.Deg2Rad;
			return new Vector3(Mathf.Cos(rad), 0f, -Mathf.Sin(rad));
		}

		/// <summary>
		/// Turns the short way round, so 350 to 10 passes through 0.
		/// </summary>
		public static float LerpAngle(float from, float to, float t)
		{
			float delta = NormalizeAngle(to - from);
			if (delta > 180f)
				delta -= 360f;
			return from + delta * t;
		}
	}
}
