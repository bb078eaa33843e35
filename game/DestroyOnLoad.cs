/*
 * Destroys its object whenever a scene other than index 0 loads.
 */
using UnityEngine;

public class DestroyOnLoad : MonoBehaviour {

	void OnLevelWasLoaded(int level) {
		if (level > 0)
			Destroy(gameObject);
	}
}
