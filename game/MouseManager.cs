/*
 * Tells whether the mouse is over UI, meaning a GUILayer element on any camera or the screen area
 * of any camera registered as blocking.
 */
using UnityEngine;
using System.Collections;

public class MouseEventArgs {
	private enum Type { ButtonDown, ButtonUp, Click, DblClick }
}

public class MouseManager : MonoBehaviour
{
	public static MouseManager get;

	private delegate void	MouseEventHandler(object source, MouseEventArgs e);

	private ArrayList		m_BlockingCameras = new ArrayList();

	private void Awake() {
		get = this;
	}

	private void Update() {
		if(Input.GetMouseButtonDown(0)) {

		}
	}

	public bool IsBlocked()
	{
		Vector3 mp = Input.mousePosition;
		// handling GUI.Buttons
		
		foreach(Camera c in Camera.allCameras) {
			var guiLayer = c.GetComponent(typeof(GUILayer)) as GUILayer;
			if(guiLayer != null)
				if(guiLayer.HitTest(mp) != null)
					return true;
		}
		
		// and any 3D GUI (every camera registered with AddBlockingCamera)
		foreach(Camera cam in m_BlockingCameras) {
			Vector3 vp = cam.ScreenToViewportPoint(mp);
			
			Debug.Log(vp);
			
			// Viewport coordinates run from 0 to 1 across the camera's rect, so a point such as
			// (0.5, 0.2) blocks, while a coordinate of exactly 1 does not.
			if(vp.x >= 0 && vp.x < 1 && vp.y >= 0 && vp.y < 1) {
				return true;
			}
		}

		return false;
	}
	
	
	/// <summary>
	/// A camera added twice needs two removals, because ArrayList.Remove drops only the first
	/// match.
	/// </summary>
	public void AddBlockingCamera(Camera c)
	{
		m_BlockingCameras.Add(c);
	}
	public void RemoveBlockingCamera(Camera c)
	{
		m_BlockingCameras.Remove(c);
	}
}
