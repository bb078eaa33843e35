using UnityEngine;
using System.Collections;

public class GlobalSingleton : MonoBehaviour {

	static System.Collections.Hashtable gets = new System.Collections.Hashtable();
	void Awake () {
		if (gets[GetType()] == null) {
			gets[GetType()] = this;
		}
	}
	void Start () {
		// Checked in Start, after every Awake, so a later duplicate of the same type is destroyed.
		if (gets[GetType()] != null && gets[GetType()] != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(this);
	}
}
