using UnityEngine;

public class FullScreen : MonoBehaviour {

	void OnMouseDown () {
		// Loads level 0 on click.
		Application.LoadLevel (0); //menu

	}
}
