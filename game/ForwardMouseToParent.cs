/*
 * Relays mouse down and up on this object to the parent's scripts. A parent must exist, but no
 * script there has to handle the message.
 */
using UnityEngine;

[AddComponentMenu("Utils/Forward Mouse To Parent")]
public class ForwardMouseToParent : MonoBehaviour {

	public void OnMouseUp() {
		transform.parent.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnMouseDown() {
		transform.parent.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
	}
}
