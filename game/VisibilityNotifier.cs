using UnityEngine;

/// <summary>
/// Passes its renderer's visibility callbacks on to the delegates, for scripts on another object.
/// </summary>
public class VisibilityNotifier : MonoBehaviour {

	public OnBecameVisibleDelegate becameVisible;
	public OnBecameInvisibleDelegate becameInvisible;

	void OnBecameVisible() {
		if (becameVisible != null) {
			becameVisible();
		}
	}

	void OnBecameInvisible() {
		if (becameInvisible != null) {
			becameInvisible();
		}
	}
}
