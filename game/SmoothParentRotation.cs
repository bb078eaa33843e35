/*
 * Eases this object's rotation toward its parent's each LateUpdate, tracking its own stored
 * rotation so the parent's turning doesn't snap it.
 */
using UnityEngine;

public class SmoothParentRotation : MonoBehaviour
{
	public float smooth = 5.0f;
	
	private Quaternion lastRotation;

	void Awake()
	{
		lastRotation = transform.rotation;
	}

	void LateUpdate()
	{
		lastRotation = Quaternion.Slerp( lastRotation, transform.parent.rotation, smooth * Time.deltaTime );
		transform.rotation = lastRotation;
	}
}
