/*
 * Builds NavigationNodes on the ground plane and checks PathFinder against them. The tests cover
 * route choice under per-kind costs, dead ends, nearest-node lookup with and without the walkable
 * area, and path tidying and walking. They also check the inner and outer spawn rings. Finder adds
 * the PathFinder object to the scene and returns it through the static get. Nodes are linked
 * through their neighbours arrays.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class PathTests : World
{
	static NavigationNode Node(float x, float z, int kind = 0)
	{
		GameObject go = new GameObject("node");
		go.transform.position = new Vector3(x, 0, z);
		NavigationNode n = (NavigationNode)go.AddComponent(typeof(NavigationNode));
		// kind picks which component of FindPath's Vector4 weights the node.
		n.kind = kind;
		return n;
	}

	static void Near(Vector3 expected, object actual)
	{
		Assert.True((expected - (Vector3)actual).magnitude < 1e-3f, expected + " != " + actual);
	}

	static PathFinder Finder()
	{
		Make("paths", typeof(PathFinder));
		return PathFinder.get;
	}

	[Fact]
	public void FindPath_TakesCheaperDetourOverCostlyKind_LinksWorkBothWays()
	{
		PathFinder finder = Finder();
		NavigationNode a = Node(0, 0), costly = Node(10, 0, 3), c = Node(20, 0), d1 = Node(5, 8), d2 = Node(15, 8);
		// Each link is listed on one end only.
		a.neighbours = new NavigationNode[] { costly };
		c.neighbours = new NavigationNode[] { costly, d2 };
		d1.neighbours = new NavigationNode[] { a, d2 };
		Vector3 to = new Vector3(21, 0, 0);

		// With no weights the route runs a, costly, c, then the target: 4 points over 21 units.
		// With weight 2 on kind 3, the costly node outweighs the detour a, d1, d2, c, target. That
		// detour is 9.43 + 10 + 9.43 + 1 ≈ 29.9 units over 5 points.
		ArrayList plain = finder.FindPath(Vector3.zero, to, Vector4.zero).Points;
		Assert.Equal(4, plain.Count);
		Near(costly.position, plain[1]);
		Near(to, plain[3]);

		ArrayList detour = finder.FindPath(Vector3.zero, to, new Vector4(0, 0, 0, 2)).Points;
		Assert.Equal(5, detour.Count);
		Near(d1.position, detour[1]);
		Near(d2.position, detour[2]);
		Near(to, detour[4]);
	}

	[Fact]
	public void FindPath_NoPathThroughUnconnectedNodes()
	{
		PathFinder finder = Finder();
		NavigationNode a = Node(0, 0), b = Node(10, 0);
		Node(20, 0);
		a.neighbours = new NavigationNode[] { b };
		// Node (20, 0) has no links, so the result is an empty point list rather than null.
		Assert.Empty(finder.FindPath(Vector3.zero, new Vector3(20, 0, 0), Vector4.zero).Points);
	}

	[Fact]
	public void GetNodeFromPosition_NearestAndWalkableArea()
	{
		PathFinder finder = Finder();
		NavigationNode a = Node(0, 0), b = Node(10, 0), c = Node(0, 30);
		a.neighbours = new NavigationNode[] { b };

		// (5, 0, 5) is about 7.07 from both a and b, and a is returned. With the walkable flag,
		// points 1.5 from the a–b link or from the lone node c resolve to a node. Points 5 or 15
		// away give null.
		Assert.Same(b, finder.GetNodeFromPosition(new Vector3(7, 50, 0)));
		Assert.Same(a, finder.GetNodeFromPosition(new Vector3(5, 0, 5)));
		Assert.Null(finder.GetNodeFromPosition(new Vector3(5, 0, 5), true));
		Assert.Same(a, finder.GetNodeFromPosition(new Vector3(4, 0, 1.5f), true));
		Assert.Same(c, finder.GetNodeFromPosition(new Vector3(0, 0, 31.5f), true));
		Assert.Null(finder.GetNodeFromPosition(new Vector3(0, 0, 15), true));
	}

	[Fact]
	public void PostProcess_ThenUpdatePosition_WalksTheTidiedPathFacingTheWay()
	{
		Step();
		PathFinder finder = Finder();
		NavigationNode a = Node(0, 0), b = Node(10, 0), c = Node(10, 10);
		a.neighbours = new NavigationNode[] { b };
		b.neighbours = new NavigationNode[] { c };
		PersPlayer walker = Get<PersPlayer>(Make("player", typeof(PersPlayer)));
		Transform t = walker.cachedTransform;
		t.position = new Vector3(1, 0, 0);
		Vector3 target = new Vector3(10, 0, 8);

		NavigationPath path = finder.FindPath(t.position, target, Vector4.zero);
		// PostProcess drops a and c from the raw route, which leaves b and the target.
		path.PostProcess(walker);
		Assert.Equal(2, path.Points.Count);
		Near(b.position, path.Points[0]);
		Near(target, path.Points[1]);

		// speed 250 x deltaTime 0.02 = 5 a call
		Assert.False(path.UpdatePosition(t, 250));
		// The first call moves 5 from (1, 0, 0) to (6, 0, 0), facing +x. The second covers 4 to b
		// and 1 toward the target, ending at (10, 0, 1) facing +z. The third reaches (10, 0, 6).
		// The fourth covers the last 2, lands on the target and returns true.
		Near(new Vector3(6, 0, 0), t.position);
		Near(new Vector3(1, 0, 0), t.rotation * Vector3.forward);
		Assert.False(path.UpdatePosition(t, 250));
		Near(new Vector3(10, 0, 1), t.position);
		Near(Vector3.forward, t.rotation * Vector3.forward);
		Assert.False(path.UpdatePosition(t, 250));
		Assert.True(path.UpdatePosition(t, 250));
		Near(target, t.position);
	}

	[Fact]
	public void SpawnNodes_InnerAndOuterRings()
	{
		PathFinder finder = Finder();
		NavigationNode centre = Node(0, 0), near = Node(5, 0), high = Node(0, 14.9f), edge = Node(15, 0), far = Node(-20, 0);
		// high is 14.9 away across the ground but 40 up, and it still falls in the inner ring.
		// Nodes 15 and 20 away form the outer ring; those 30 and 40 away belong to neither.
		high.transform.position += new Vector3(0, 40, 0);
		Node(30, 0);
		Node(0, -40);
		Assert.Equal(new object[] { near, high }, centre.GetInnerSpawnNodes().ToArray());
		Assert.Equal(new object[] { edge, far }, centre.GetOuterSpawnNodes().ToArray());
	}
}
