/*
 * Makes a GUITexture act as a button that dims on hover, greys on exit and sends messageName to
 * target every frame it is dragged.
 */
using UnityEngine;

public class SendMessageOnMouseDown : MonoBehaviour {
	public GameObject target;
	public string messageName;
	 
 	public void OnMouseDrag() {
		if (target) {
			target.SendMessage(messageName);
		}
	}
	
	public void OnMouseEnter() {
		GUITexture tex = this.GetComponent(typeof(GUITexture)) as GUITexture;
		tex.color = new Color(0.6f, 0.6f, 0.6f, 0.5f);
	}
	
	public void OnMouseExit() {
		GUITexture tex = this.GetComponent(typeof(GUITexture)) as GUITexture;
		tex.color = Color.grey;
	}
}
