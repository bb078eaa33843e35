/*
 * Editor helper that builds camera positions under this object. Each Add Camera call makes a child
 * with a CameraPosition at the controller's current pose and appends its transform to cameras, and
 * Reset moves the controller to the world origin.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Camera/Camera Controller")]
public class CameraController : NPC {

	public Transform[] cameras;

	void Reset() {
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}

	[ContextMenu("Add Camera")]
	void AddCamera() {
		// cameras must already be assigned, since its length numbers the new child; with two
		// entries the child is named Pos 3.
		GameObject go = new GameObject("Pos "+(cameras.Length+1));
		go.AddComponent(typeof(CameraPosition));
		go.transform.parent = transform;
		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
		go.camera.depth = 1;

		ArrayList cameraList = new ArrayList(cameras);
		cameraList.Add(go.transform);
		cameras = cameraList.ToArray(typeof(Transform)) as Transform[];
	}
}
