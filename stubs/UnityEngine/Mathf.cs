// Plain stand-in for the Unity engine (not the engine): Mathf, float maths.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float and int helpers, mostly thin wrappers over System.Math; Repeat here returns t minus
	/// Floor(t / length) * length with no final clamp, unlike Unity, which clamps the result to
	/// 0..length.
	/// </summary>
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 360f / (PI * 2f);
		internal const float Deg2Rad = PI * 2f / 360f;

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int Abs(int i)
		{
			return Math.Abs(i);
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		// Wraps t into 0..length.
		public static float Repeat(float t, float length)
		{
			return t - Floor(t / length) * length;
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		// Halves go to the even neighbour.
		public static float Round(float f)
		{
			return (float)Math.Round(f);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}
	}
}
