using System.Collections;
using UnityEngine;

/// <summary>
/// A point of the walkable graph. A link listed on either of its two nodes is walkable both ways.
/// The ground is walkable within radius of the node and along its links (see PathFinder).
/// </summary>
[AddComponentMenu("Navigation/Navigation Node")]
public class NavigationNode : MonoBehaviour
{
	/// <summary>
	/// The kind of ground (0 to 3), weighed by the walker's WalkCostFactors.
	/// </summary>
	public int kind;

	public float radius = 2f;

	public NavigationNode[] neighbours = new NavigationNode[0];

	public Vector3 position
	{
		get { return transform.position; }
	}

	public void Draw(float size, Color colour)
	{
		Gizmos.color = colour;
		Gizmos.DrawSphere(position, size * 0.5f);
	}

	/// <summary>
	/// The other nodes nearer than PathFinder.innerSpawnRadius.
	/// </summary>
	public ArrayList GetInnerSpawnNodes()
	{
		return GetNodesAround(0f, PathFinder.get.innerSpawnRadius);
	}

	/// <summary>
	/// The nodes from PathFinder.innerSpawnRadius up to PathFinder.outerSpawnRadius away.
	/// </summary>
	public ArrayList GetOuterSpawnNodes()
	{
		return GetNodesAround(PathFinder.get.innerSpawnRadius, PathFinder.get.outerSpawnRadius);
	}

	private ArrayList GetNodesAround(float minDistance, float maxDistance)
	{
		ArrayList found = new ArrayList();
		foreach (NavigationNode node in PathFinder.get.nodes)
		{
			if (node == this)
				continue;
			float distance = PathFinder.FlatDistance(position, node.position);
			if (distance >= minDistance && distance < maxDistance)
				found.Add(node);
		}
		return found;
	}
}
