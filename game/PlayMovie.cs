using UnityEngine;

public class PlayMovie : MonoBehaviour {

	public MovieTexture tex;
	
	// Use this for initialization
	void Start () {
		tex.Play();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
}
