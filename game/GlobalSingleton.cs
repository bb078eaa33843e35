/*
 * Keeps the first instance of each concrete type: Awake registers it, Start destroys the object of
 * any later instance, and DontDestroyOnLoad is then called.
 */
using UnityEngine;
using System.Collections;

public class GlobalSingleton : MonoBehaviour {

	static System.Collections.Hashtable instancesByType = new System.Collections.Hashtable();
	void Awake () {
		if (instancesByType[GetType()] == null) {
			instancesByType[GetType()] = this;
		}
	}
	void Start () {
		if (instancesByType[GetType()] != null && instancesByType[GetType()] != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(this);
	}
}
