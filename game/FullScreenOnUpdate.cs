using UnityEngine;

// for windows: go to fullscreen mode when starting the game
public class FullScreenOnUpdate : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Forces fullscreen again every frame in the Windows player only.
		if(!Screen.fullScreen && Application.platform == RuntimePlatform.WindowsPlayer)
		{
			Screen.fullScreen = true;
		}
	}
}
