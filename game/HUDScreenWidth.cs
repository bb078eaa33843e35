using UnityEngine;

public class HUDScreenWidth : MonoBehaviour {

	public Camera m_Camera;
	
	// Use this for initialization
	void Awake () {
		
		Vector3 pos = transform.localPosition;
		Camera thisCamera;
		if (m_Camera != null) thisCamera = m_Camera;
		else thisCamera = transform.parent.camera;
		// Both are floats, so the ratio keeps its fraction: 1024/768 gives 1.33.
		float widthRatio = thisCamera.pixelWidth / thisCamera.pixelHeight;
		
		// Positions are laid out for a 1.33 aspect and then scaled by the actual ratio.
		pos.x = pos.x / 1.33f * widthRatio;
		transform.localPosition = pos;
	}
}
