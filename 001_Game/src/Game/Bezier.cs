// Cubic Bezier curve through two end points and two control points, for the UI trail effects.
using UnityEngine;

namespace Game
{
	public class Bezier
	{
		private Vector3 _p0, _p1, _p2, _p3;

		public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			_p0 = p0;
			_p1 = p1;
			_p2 = p2;
			_p3 = p3;
		}

		/// <summary>
		/// t runs from 0 at the start point to 1 at the end point.
		/// </summary>
		public Vector3 GetPointAtTime(float t)
		{
			float u = 1f - t;
			return u * u * u * _p0 + 3f * u * u * t * _p1 + 3f * u * t * t * _p2 + t * t * t * _p3;
		}
	}
}
