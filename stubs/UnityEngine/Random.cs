// Plain stand-in for the Unity engine (not the engine): Random, on one System.Random the host can seed.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		internal static void Seed(int seed)
		{
			rng = new System.Random(seed);
		}

		// 0 up to 1.
		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min up to max - 1; max itself never comes (min when max <= min).
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return rng.Next(min, max);
		}

		// A random point on the sphere of radius 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float a = Range(0f, Mathf.PI * 2f);
				float r = (float)System.Math.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
	}
}
