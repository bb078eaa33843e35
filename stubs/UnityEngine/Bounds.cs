// Plain stand-in for the Unity engine (not the engine): Bounds, an axis-aligned box.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 c;
		Vector3 e;

		internal Bounds(Vector3 center, Vector3 size)
		{
			c = center;
			e = size * 0.5f;
		}

		public Vector3 center
		{
			get { return c; }
			set { c = value; }
		}

		public Vector3 extents
		{
			get { return e; }
		}

		public Vector3 size
		{
			get { return e * 2f; }
		}

		internal Vector3 min { get { return c - e; } }

		internal Vector3 max { get { return c + e; } }

		internal void SetMinMax(Vector3 min, Vector3 max)
		{
			e = (max - min) * 0.5f;
			c = min + e;
		}

		// Grows to take in the other box too.
		public void Encapsulate(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			SetMinMax(new Vector3(Math.Min(lo.x, blo.x), Math.Min(lo.y, blo.y), Math.Min(lo.z, blo.z)),
				new Vector3(Math.Max(hi.x, bhi.x), Math.Max(hi.y, bhi.y), Math.Max(hi.z, bhi.z)));
		}

		internal void Encapsulate(Vector3 p)
		{
			Encapsulate(new Bounds(p, Vector3.zero));
		}

		// The size grows by amount on each axis (amount / 2 on each face).
		public void Expand(float amount)
		{
			e = e + new Vector3(amount, amount, amount) * 0.5f;
		}

		public bool IntersectRay(Ray ray)
		{
			float d;
			return IntersectRay(ray, out d);
		}

		// Slab test; distance from the ray's origin to where it enters (0 when it starts inside).
		internal bool IntersectRay(Ray ray, out float distance)
		{
			float near = 0, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
				float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
				float a = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
				float b = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (d == 0)
				{
					if (o < a || o > b)
					{
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (a - o) / d, t2 = (b - o) / d;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				near = Math.Max(near, t1);
				far = Math.Min(far, t2);
				if (near > far)
				{
					distance = 0;
					return false;
				}
			}
			distance = near;
			return true;
		}

		// Touching faces count as overlapping.
		internal bool Intersects(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		internal bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		// Squared distance from p to the nearest point of the box (0 inside).
		internal float SqrDistance(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			float dx = Math.Max(0, Math.Max(lo.x - p.x, p.x - hi.x));
			float dy = Math.Max(0, Math.Max(lo.y - p.y, p.y - hi.y));
			float dz = Math.Max(0, Math.Max(lo.z - p.z, p.z - hi.z));
			return dx * dx + dy * dy + dz * dz;
		}
	}
}
