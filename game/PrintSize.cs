/*
 * Editor helper with two context menu entries: "Spawn" instantiates the go prefab and logs the
 * size of every Renderer in it and its children; "PrintSize" repeats the log for the last spawned
 * copy.
 */
using UnityEngine;

public class PrintSize : MonoBehaviour
{
	public GameObject go;
	private GameObject lastSpawn;
	
	[ContextMenu("PrintSize")]
	void PrintSizeNow() {
		// A destroyed Unity object tests false, so nothing is printed once the spawned copy is
		// gone.
		if(lastSpawn)
		PrintRendereSize(lastSpawn);
	}
	
	[ContextMenu("Spawn")]
	void SpawnNow() {
		lastSpawn = Instantiate(go) as GameObject;
		PrintRendereSize(lastSpawn);
	}

	void PrintRendereSize(GameObject go) {
		Component[] renderers = go.GetComponentsInChildren(typeof(Renderer));
		
		foreach(Renderer r in renderers) {
		// Renderer.bounds is a world-space box, so the logged size includes scale.
		Debug.Log(r.gameObject.name +": "+r.bounds.size);
			
		}
		
	}
}
