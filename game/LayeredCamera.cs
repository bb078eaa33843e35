using UnityEngine;

/// <summary>
/// The layered camera effect's distances; LayeredCameraController sets them for talks and cutscenes.
/// </summary>
public class LayeredCamera : MonoBehaviour {

	public float focusDistance;
	public float midDistance;
	public float farDistance;
}
