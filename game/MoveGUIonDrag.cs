/*
 * Moves this object along with a mouse drag, keeping the offset between the click point and the
 * object from the mouse-down.
 */
using UnityEngine;
using System;

[Serializable]
public partial class MoveGUIonDrag : MonoBehaviour {

    
   public Vector3 GetMouseInScreen()
	{
		Vector3 screenPos = Input.mousePosition;
		
		// Scaling by the screen size maps x and y onto 0 to 1.
		screenPos.x = screenPos.x/Screen.width;
		
		screenPos.y = screenPos.y/Screen.height;
		return screenPos;
	}
 
 public void OnMouseDown () {
	clickPos= GetMouseInScreen();
	// Saving this offset stops the object snapping onto the cursor when the drag starts.
	tPos= clickPos-this.transform.position;
		
	}
 
 public void OnMouseDrag() {
	this.transform.position= GetMouseInScreen()-tPos;
	print(this.transform.position);
	}
 
 
}
