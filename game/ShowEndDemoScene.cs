/*
 * Shows a closing image scaled to fit the screen with the cursor hidden. After wait seconds it
 * lets one of several keys or a left click open the purchase web page and quit the application.
 * Start schedules Done by name, Update reacts to input only once done is set, and OnGUI draws the
 * image centred on every GUI pass.
 */
using UnityEngine;
using System.Diagnostics;

public class ShowEndDemoScene : MonoBehaviourExt
{
	public Texture screenTexture;
	public float wait = 10;
	
	private bool done;
	
	private void Start()
	{
		Screen.showCursor = false;
		Invoke("Done", wait);
	}
	
	private void Update()
	{
		if(done)
		{
			if((Input.GetKeyDown("escape") || 
				Input.GetKeyDown("enter") || 
				Input.GetKeyDown("space") || 
				Input.GetKeyDown("return") || 
				Input.GetMouseButtonDown(0)))
			{
				switch(Application.platform)
				{
					// On Windows the address alone is passed to Process.Start; every other
					// platform passes an open command string instead.
					case RuntimePlatform.WindowsPlayer:
						Process.Start("http://learning.vendor.example/buy-game.aspx");
						break;						
					default:
						Process.Start("open \"http://learning.vendor.example/buy-game.aspx\"");
						break;
				}

				Application.Quit();
			}
		}
	}
	
	private void Done()
	{
		done = true;
	}
	
	public void OnGUI()
	{
		if (screenTexture) 
		{
			float width, height;
			CalculateWidthHeight(screenTexture, out width, out height);
			
			Rect r = new Rect((Camera.current.pixelWidth - width) * 0.5f,
							   (Camera.current.pixelHeight - height) * 0.5f,
							   width, height);
	
			GUI.BeginGroup(r);
			Rect r2 = new Rect(0, 0, width, height);
			GUI.DrawTexture(r2, screenTexture);
			GUI.EndGroup();
		}
	}
	
	private void CalculateWidthHeight(Texture texture, out float width, out float height)
	{
		float widthRatio = (float)Screen.width / (float)texture.width;
        float heightRatio = (float)Screen.height / (float)texture.height;
		
		bool fitToWidth = false;
		
		// Example: a 1280x720 screen and a 1024x768 texture give ratios 1.25 and 0.9375, so the
		// image is fitted to height and drawn at 960x720.
		if (widthRatio >= 0 && heightRatio >= 0) {
			// use whichever multiplier is smaller
			if (widthRatio < heightRatio) {
				fitToWidth = true;
			} else {
				fitToWidth = false;
			}
		} else {
			// use whichever multiplier is larger
			if (widthRatio < heightRatio) {
				fitToWidth = false;
			} else {
				fitToWidth = true;
			}
		}
		
		if(fitToWidth)	{
			width = Screen.width;
			height = width * (texture.height / (float)texture.width);
		} else {
			height = Screen.height;
			width = height * (texture.width / (float)texture.height);
		}
	}
}
