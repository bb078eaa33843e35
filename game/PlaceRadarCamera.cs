/*
 * Places this camera's viewport as a fixed-pixel rectangle near the screen's top-right corner,
 * recomputed before each render.
 */
using UnityEngine;

public class PlaceRadarCamera : MonoBehaviour
{
	void PlaceCamera()
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// Normalized rect: the left edge is 187 px from the right and the bottom is 238 px from
		// the bottom.
		camera.rect = new Rect((screenWidth - 187)/screenWidth, (screenHeight - 238)/screenHeight, 
			158/screenWidth, 155/screenHeight);
	}
	
	/// <summary>
	/// Recomputing every frame keeps the pixel size after a window resize.
	/// </summary>
	void OnPreRender()
	{
		PlaceCamera();
	}
}
