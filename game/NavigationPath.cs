using System.Collections;
using UnityEngine;

/// <summary>
/// The points a walker goes through, in order; the last one is the target. Points are dropped
/// as they are reached.
/// </summary>
public class NavigationPath
{
	private ArrayList points;

	public NavigationPath(ArrayList points)
	{
		this.points = points;
	}

	/// <summary>
	/// The points still to walk (Vector3).
	/// </summary>
	public ArrayList Points
	{
		get { return points; }
	}

	/// <summary>
	/// Drops the first points that the walker already stands past, and the last nodes that lie
	/// beyond the target, so the walker neither turns back nor overshoots.
	/// </summary>
	public void PostProcess(PersPlayer walker)
	{
		Vector3 from = walker.cachedTransform.position;

		while (points.Count > 1 && IsPast(from, (Vector3)points[0], (Vector3)points[1]))
		{
			points.RemoveAt(0);
		}

		while (points.Count > 1)
		{
			int last = points.Count - 1;
			Vector3 before = last >= 2 ? (Vector3)points[last - 2] : from;
			if (!IsPast((Vector3)points[last], (Vector3)points[last - 1], before))
				break;
			points.RemoveAt(last - 1);
		}
	}

	/// <summary>
	/// True when point lies past corner on the way from corner to toward.
	/// </summary>
	private static bool IsPast(Vector3 point, Vector3 corner, Vector3 toward)
	{
		Vector3 a = point - corner;
		Vector3 b = toward - corner;
		return a.x * b.x + a.y * b.y + a.z * b.z > 0f;
	}

	/// <summary>
	/// Moves the transform speed x deltaTime along the path, facing the way it goes; true once it
	/// stands on the last point.
	/// </summary>
	public bool UpdatePosition(Transform transform, float speed)
	{
		float step = speed * Time.deltaTime;
		while (points.Count > 0)
		{
			Vector3 point = (Vector3)points[0];
			Vector3 way = point - transform.position;

			Vector3 flatWay = way;
			flatWay.y = 0f;
			if (flatWay.sqrMagnitude > 0.0001f)
				transform.rotation = Quaternion.LookRotation(flatWay);

			float distance = way.magnitude;
			if (distance > step)
			{
				transform.position = transform.position + way * (step / distance);
				return false;
			}
			transform.position = point;
			step -= distance;
			points.RemoveAt(0);
		}
		return true;
	}

	public void Draw()
	{
		for (int i = 1; i < points.Count; i++)
		{
			Gizmos.DrawLine((Vector3)points[i - 1], (Vector3)points[i]);
		}
	}
}
