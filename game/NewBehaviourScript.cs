/*
 * Runs in edit mode too and draws one repeat button at the top left; while the button is held,
 * each OnGUI call bumps the shared static counter and logs it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NewBehaviourScript : MonoBehaviour
{
	
	static int x = 0;
	
	void OnGUI() {
		DrawButton(0);
	}
	
	public static void DrawButton (int y) {
		Rect r = new Rect(0,y*30,100,50);
		
		if (GUI.RepeatButton( r , y+":"+x )) {
			x++;
			Debug.LogWarning(y+":"+x);
		}
		
	}
}
