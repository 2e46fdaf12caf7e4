/*
 * Integer grid coordinates with component arithmetic and value equality, used as cell offsets and
 * positions.
 */
using UnityEngine;
using System;

namespace Game.Battle.Utility
{
	[System.Serializable]
	public struct IntVector2
	{
		private static IntVector2 _zero = new IntVector2(0, 0);

		public int x;
		public int y;
		public IntVector2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static IntVector2 operator + (IntVector2 a, IntVector2 b)
		{
			return new IntVector2(a.x + b.x, a.y + b.y);
		}
		/// <summary>
		/// The Vector2 components are truncated toward zero by the cast, so (1,1) + (0.9,-1.5)
		/// gives (1,0).
		/// </summary>
		public static IntVector2 operator + (IntVector2 a, Vector2 b)
		{
			return new IntVector2(a.x + (int)b.x, a.y + (int)b.y);
		}
		public static IntVector2 operator - (IntVector2 a, IntVector2 b)
		{
			return new IntVector2(a.x - b.x, a.y - b.y);
		}
		public static IntVector2 operator - (IntVector2 a, Vector2 b)
		{
			return new IntVector2(a.x - (int)b.x, a.y - (int)b.y);
		}
		public static IntVector2 operator * (IntVector2 a, int b)
		{
			return new IntVector2(a.x * b, a.y * b);
		}
		public static bool operator == (IntVector2 a, IntVector2 b)
		{
			return a.x == b.x && a.y == b.y;
		}
		public static bool operator != (IntVector2 a, IntVector2 b)
		{
			return !(a == b);
		}
		public override bool Equals(object obj)
		{
			IntVector2 a = (IntVector2)obj;
			return (x == a.x) && (y == a.y);
		}
		public bool Equals(IntVector2 p)
		{
			return (x == p.x) && (y == p.y);
		}
		public override int GetHashCode()
		{
			// Equal vectors always hash alike; mirrored pairs such as (1,2) and (2,1) also both
			// give 3.
			return x ^ y;
		}
		public float magnitude
		{
			// Euclidean length, so (3,4) gives 5.
			get { return Mathf.Sqrt( x * x + y * y ); }
		}
		public static IntVector2 zero
		{
			get { return _zero; }
		}
		public override string ToString()
		{
			return "{" + x + ", " + y + "}";
		}
	}
}
