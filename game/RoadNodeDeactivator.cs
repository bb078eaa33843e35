/*
 * Marks every road node inside this object's box collider unavailable and not a spawn point;
 * RoadNode._Awake then drops edges into those nodes.
 */
using UnityEngine;

public class RoadNodeDeactivator : MonoBehaviour {
		
	/// <summary>
	/// Needs a BoxCollider. The box is axis-aligned in world space, centred on the transformed
	/// collider centre and sized by the collider's own size; points on a face count as outside.
	/// </summary>
	public void _Awake(Component[] roadNodes) {
		BoxCollider myCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		
		foreach (RoadNode roadNode in roadNodes) {
			Vector3 max = myCollider.transform.TransformPoint(myCollider.center) + (myCollider.size / 2);
			Vector3 min = myCollider.transform.TransformPoint(myCollider.center) - (myCollider.size / 2);
			Vector3 pos = roadNode.transform.position;
			
			if (pos.x < max.x && pos.x > min.x && pos.y < max.y && pos.y > min.y && pos.z < max.z && pos.z > min.z) {
				roadNode.unavailable = true;
				roadNode.spawnPoint = false;
			}
		}
	}
	
	void OnDrawGizmos()
	{
		BoxCollider myCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		if (myCollider) {
			Color prevColor = Gizmos.color;
			Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
			Gizmos.DrawCube(transform.TransformPoint(myCollider.center), myCollider.size);
			Gizmos.color = prevColor;
		}
		// Keeps the object on the ground by zeroing its height whenever gizmos are drawn.
		transform.position = new Vector3 (transform.position.x, 0, transform.position.z);
	}
}
