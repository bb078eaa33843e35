/*
 * Forms one node of a directed road graph with up to three outgoing edges, each carrying a
 * soft-turn flag that cars use to choose a steering style. _Awake drops edges into nodes marked
 * unavailable and counts the rest; GetNrOfEdges and GetRandomEdge then serve cars choosing their
 * next node. Editor gizmos draw the edges when enabled from the context menu.
 */
using UnityEngine;

public class RoadNode : MonoBehaviour
{
	public RoadNode nodeI;
	public bool softTurnI;
	public RoadNode nodeII;
	public bool softTurnII;
	public RoadNode nodeIII;
	public bool softTurnIII;
	/// <summary>
	/// Usable edges as counted by _Awake; zero until it runs.
	/// </summary>
	int nrOfEdges = 0;
	
	/// <summary>
	/// Set by RoadNodeDeactivator and not saved with the scene.
	/// </summary>
	[System.NonSerialized]
	public bool unavailable;
	
	Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (!_cachedTransform)
				_cachedTransform = transform;
			return transform;	
		}
	}
	
	public bool spawnPoint;
		
	float pLastSpawn;
	public float lastSpawn {
		get
		{
			return pLastSpawn;
		}
		set
		{
			pLastSpawn = value;
		}
	}
	
	/// <summary>
	/// Shared by all nodes, so one context menu command toggles the gizmos of every node.
	/// </summary>
	static bool draw = false;

	
	public void _Awake()
	{
		// i advances only on a usable edge; after a shift the same slot is checked again with its
		// new occupant.
		for (int i = 1; i < 4;) {
			switch (i) {
				case 1:
					if (nodeI != null) {
						if (nodeI.unavailable) {
							nodeI = nodeII;
							softTurnI = softTurnII;
							nodeII = nodeIII;
							softTurnII = softTurnIII;
							nodeIII = null;
							softTurnIII = false;
						} else {
							nrOfEdges += 1;
							i++;
						}
					} else {
						return;
					}
					break;
				case 2:
					if (nodeII != null) {
						if (nodeII.unavailable) {
							nodeII = nodeIII;
							softTurnII = softTurnIII;
							nodeIII = null;
							softTurnIII = false;
						} else {
							nrOfEdges += 1;
							i++;
						}
					} else {
						return;
					}
					break;
				case 3:
					if (nodeIII != null) {
						if (nodeIII.unavailable) {
							nodeIII = null;
							softTurnIII = false;
						} else {
							nrOfEdges += 1;
							i++;
						}
					} else {
						return;
					}
					break;
				default:
					Debug.LogWarning("Program error, this should not happen");
					break;
			}	
		}
	}
	
	public int GetNrOfEdges() {
		if (unavailable) {
			return 0;
		} else {
			return nrOfEdges;
		}
	}
	
	public RoadNode GetRandomEdge() {
		bool softTurn; return GetRandomEdge(out softTurn);
	}
	
	public RoadNode GetRandomEdge(out bool softTurn) {
		softTurn = false;
		if (nrOfEdges > 0) {
			// The upper bound is exclusive, so r runs from 1 to nrOfEdges. Because _Awake packed
			// the usable edges first, every pick is a usable node.
			int r = Random.Range(1, nrOfEdges + 1);
			switch (r)
			{
				case 1:
					softTurn = softTurnI;
					return nodeI;
				case 2:
					softTurn = softTurnII;
					return nodeII;
				case 3:
					softTurn = softTurnIII;
					return nodeIII;
				default:
					return null;
			}
		} else {
			return null;	
		}
	}
	
	public void OnDrawGizmos()
	{
		if (draw) {
			if (nodeI) {
				Vector3 dir = nodeI.cachedTransform.position - cachedTransform.position;
				Gizmos.color = softTurnI == false ? Color.blue : Color.cyan;
				// Lines stop 2 units short of the target so each edge's direction can be read.
				Gizmos.DrawLine(cachedTransform.position, cachedTransform.position + (dir - dir.normalized * 2));
			}
			if (nodeII) {
				Vector3 dir = nodeII.cachedTransform.position - cachedTransform.position;
				Gizmos.color = softTurnII == false ? Color.blue : Color.cyan;
				Gizmos.DrawLine(cachedTransform.position, cachedTransform.position + (dir - dir.normalized * 2));
			}
			if (nodeIII) {
				Vector3 dir = nodeIII.cachedTransform.position - cachedTransform.position;
				Gizmos.color = softTurnIII == false ? Color.blue : Color.cyan;
				Gizmos.DrawLine(cachedTransform.position, cachedTransform.position + (dir - dir.normalized * 2));
			}
			// A black sphere marks a node with no edges at all, a yellow one a spawn point.
			if (!(nodeI || nodeII || nodeIII)) {
				Gizmos.color = Color.black;
				Gizmos.DrawSphere(cachedTransform.position, 1);	
			} else if (spawnPoint) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(cachedTransform.position, 1);	
			}
			
			Gizmos.DrawIcon(cachedTransform.position, "RedDot.png");
			
			Gizmos.color = Color.white;
		}
	}
	
	[ContextMenu("Don't draw nodes")]
	public void DontDraw() {
		draw = false;
	}

	[ContextMenu("Draw nodes")]
	public void Draw() {
		draw = true;
	}
}
