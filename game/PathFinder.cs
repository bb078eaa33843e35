using System.Collections;
using UnityEngine;

/// <summary>
/// The walkable graph of the level, made of its NavigationNodes, and the A* search over it.
/// Nearness to the graph is measured on the ground plane (x and z). The ground is walkable
/// within a node's radius of the node, and along a link within the radius of its two ends
/// (blended along the link).
/// </summary>
[AddComponentMenu("Navigation/Path Finder")]
public class PathFinder : MonoBehaviour
{
	static PathFinder instance;

	public static PathFinder get
	{
		get { return instance; }
	}

	/// <summary>
	/// Read by NavigationNode.GetInnerSpawnNodes and GetOuterSpawnNodes.
	/// </summary>
	public float innerSpawnRadius = 15f;
	public float outerSpawnRadius = 30f;

	// Gathered from the scene on first use: every node, and for each node the nodes it links to.
	private ArrayList allNodes;
	private Hashtable links;

	void Awake()
	{
		instance = this;
	}

	public ArrayList nodes
	{
		get
		{
			if (allNodes == null)
				Gather();
			return allNodes;
		}
	}

	private void Gather()
	{
		allNodes = new ArrayList(FindObjectsOfType(typeof(NavigationNode)));
		links = new Hashtable();
		foreach (NavigationNode node in allNodes)
		{
			links[node] = new ArrayList();
		}
		foreach (NavigationNode node in allNodes)
		{
			foreach (NavigationNode other in node.neighbours)
			{
				// Empty slots and nodes outside the scene are no links.
				if (other == null || other == node || !links.Contains(other))
					continue;
				Link(node, other);
				Link(other, node);
			}
		}
	}

	private void Link(NavigationNode from, NavigationNode to)
	{
		ArrayList list = (ArrayList)links[from];
		if (!list.Contains(to))
			list.Add(to);
	}

	public static float FlatDistance(Vector3 a, Vector3 b)
	{
		Vector3 d = a - b;
		d.y = 0f;
		return d.magnitude;
	}

	/// <summary>
	/// The node nearest to position.
	/// </summary>
	public NavigationNode GetNodeFromPosition(Vector3 position)
	{
		return GetNodeFromPosition(position, false);
	}

	/// <summary>
	/// The node nearest to position; with onWalkableArea, null when position is off the walkable
	/// ground.
	/// </summary>
	public NavigationNode GetNodeFromPosition(Vector3 position, bool onWalkableArea)
	{
		NavigationNode nearest = null;
		float nearestDistance = Mathf.Infinity;
		bool onArea = false;
		foreach (NavigationNode node in nodes)
		{
			float distance = FlatDistance(position, node.position);
			if (distance < nearestDistance)
			{
				nearest = node;
				nearestDistance = distance;
			}
			if (onWalkableArea && !onArea)
			{
				onArea = distance <= node.radius;
				foreach (NavigationNode other in (ArrayList)links[node])
				{
					if (onArea)
						break;
					onArea = IsAlongLink(position, node, other);
				}
			}
		}
		if (onWalkableArea && !onArea)
			return null;
		return nearest;
	}

	/// <summary>
	/// True when position is within reach of the link from a to b: its distance to the link is at
	/// most the radii of a and b blended at the nearest point of the link.
	/// </summary>
	private static bool IsAlongLink(Vector3 position, NavigationNode a, NavigationNode b)
	{
		Vector3 link = b.position - a.position;
		Vector3 offset = position - a.position;
		float lengthSq = link.x * link.x + link.z * link.z;
		if (lengthSq == 0f)
			return false;
		float t = Mathf.Clamp01((offset.x * link.x + offset.z * link.z) / lengthSq);
		float dx = offset.x - link.x * t;
		float dz = offset.z - link.z * t;
		float reach = Mathf.Lerp(a.radius, b.radius, t);
		return dx * dx + dz * dz <= reach * reach;
	}

	/// <summary>
	/// A* from the node nearest from to the node nearest to, over the links: an edge costs its
	/// length times (1 + the factor of the kind of the node it enters). The path holds the nodes'
	/// positions and then to; it holds no points when no link chain joins the two nodes.
	/// </summary>
	public NavigationPath FindPath(Vector3 from, Vector3 to, WalkCostFactors costFactors)
	{
		ArrayList points = new ArrayList();
		NavigationNode start = GetNodeFromPosition(from);
		NavigationNode goal = GetNodeFromPosition(to);
		if (start == null)
			return new NavigationPath(points);

		ArrayList open = new ArrayList();
		Hashtable closed = new Hashtable();
		Hashtable cost = new Hashtable();
		Hashtable estimate = new Hashtable();
		Hashtable cameFrom = new Hashtable();

		open.Add(start);
		cost[start] = 0f;
		estimate[start] = (goal.position - start.position).magnitude;

		while (open.Count > 0)
		{
			NavigationNode current = (NavigationNode)open[0];
			foreach (NavigationNode node in open)
			{
				if ((float)estimate[node] < (float)estimate[current])
					current = node;
			}

			if (current == goal)
			{
				for (NavigationNode node = goal; node != null; node = (NavigationNode)cameFrom[node])
				{
					points.Insert(0, node.position);
				}
				points.Add(to);
				return new NavigationPath(points);
			}

			open.Remove(current);
			closed[current] = true;

			foreach (NavigationNode next in (ArrayList)links[current])
			{
				if (closed.Contains(next))
					continue;
				float nextCost = (float)cost[current] + (next.position - current.position).magnitude * (1f + costFactors[next.kind]);
				if (cost.Contains(next) && nextCost >= (float)cost[next])
					continue;
				cost[next] = nextCost;
				estimate[next] = nextCost + (goal.position - next.position).magnitude;
				cameFrom[next] = current;
				if (!open.Contains(next))
					open.Add(next);
			}
		}

		return new NavigationPath(points);
	}
}
