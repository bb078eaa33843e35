using UnityEngine;

/// <summary>
/// One cost factor per kind of navigation node (0 to 3). Walking an edge costs its length times
/// (1 + the factor of the kind of the node it enters), so Vector4.zero gives plain distance.
/// </summary>
[System.Serializable]
public struct WalkCostFactors
{
	public float kind0;
	public float kind1;
	public float kind2;
	public float kind3;

	public float this[int kind]
	{
		get
		{
			switch (kind)
			{
				case 0: return kind0;
				case 1: return kind1;
				case 2: return kind2;
				case 3: return kind3;
			}
			throw new System.ArgumentOutOfRangeException("kind", kind, "Node kinds are 0 to 3.");
		}
	}

	/// <summary>
	/// x, y, z and w are the factors of kinds 0, 1, 2 and 3.
	/// </summary>
	public static implicit operator WalkCostFactors(Vector4 factors)
	{
		WalkCostFactors result;
		result.kind0 = factors.x;
		result.kind1 = factors.y;
		result.kind2 = factors.z;
		result.kind3 = factors.w;
		return result;
	}
}
