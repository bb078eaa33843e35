using UnityEngine;

/// <summary>
/// Marks a conversation camera position laid out by CameraController.AddCamera. The camera that
/// AddCamera sets the depth of comes with it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraPosition : MonoBehaviour
{
}
