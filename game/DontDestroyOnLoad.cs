/*
 * Keeps one persistent object per hierarchy path. The first Awake at a path registers itself, a
 * later copy there destroys its own object, and the registered one is kept across scene loads.
 */
using UnityEngine;
using System.Collections;

public class DontDestroyOnLoad : MonoBehaviour {
	static System.Collections.Hashtable objects = new System.Collections.Hashtable();

	void Awake () {
		if ((DontDestroyOnLoad)objects[GetHierachyPath(transform)] == null) {
			objects[GetHierachyPath(transform)] = this;
		} 
		else if ((DontDestroyOnLoad)objects[GetHierachyPath(transform)] != this) { 
			Destroy(gameObject); 
		}
		DontDestroyOnLoad(((DontDestroyOnLoad)objects[GetHierachyPath(transform)]));
	}

	/// <summary>
	/// The path is built from the leaf upward, so the root comes first and the path ends in a
	/// slash.
	/// </summary>
	string GetHierachyPath(Transform t) {
	    string path = "";
	    do {
	    	path = t + "/" + path;
			t = t.parent;
		} while (t != null);
		return path;
	}
}
