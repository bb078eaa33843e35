// Plain stand-in for the Unity engine (not the engine): Ray and RaycastHit.
namespace UnityEngine
{
	public struct Ray
	{
		internal Vector3 origin;
		internal Vector3 direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		internal Vector3 hitPoint;
		internal Collider hitCollider;
		internal float distance;

		public Vector3 point { get { return hitPoint; } }

		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
	}
}
