using UnityEngine;

/// <summary>
/// Clicked once the mission scene is paused; resumes time and removes the start overlays.
/// </summary>
public class ClickToStart : MonoBehaviour {
	void OnMouseDown() {
		// The menu sets timeScale to zero after creating the mission, so play only starts here.
		Time.timeScale = 1.0f;
		// Destroy the mission description and fade-out plane
		Destroy(GameObject.Find("/MissionDescription"));
		// These objects were kept alive across the level load, so they must be destroyed
		// explicitly.
		Destroy(GameObject.Find("/FadeoutPlane"));
		Destroy(gameObject);
	}
	// Highlight the rollover
	void OnMouseEnter() {
		guiText.material.color = Color.red;
	}
	// Unhighlight the rollover
	void OnMouseExit() {
		guiText.material.color = Color.white;
	}
}
