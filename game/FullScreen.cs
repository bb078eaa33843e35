using UnityEngine;

public class FullScreen : MonoBehaviour {

	void OnMouseDown () {
		// Loads the initial level on click.
		Application.LoadLevel ((int)GameLevel.kInitialLevel);

	}
}
