/*
 * Shrinks the camera viewport to a centred 16:9 area. It adds bars top and bottom on narrower
 * screens and at the sides on wider ones. The rect is computed on enable and again before every
 * cull, so it follows resolution changes. The rect found on enable is restored on disable.
 */
using UnityEngine;

public class Letterboxer : MonoBehaviour
{
	const float aspect = 16/9.0f;

	private Color color = Color.black;
	private static float screenAspect;
	
	private Rect cameraRect;

	public void OnEnable()
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		screenAspect = screenWidth/screenHeight;

		cameraRect = camera.rect;
		
		// For example, a 1280x1024 screen has aspect 1.25: the height becomes 720 and the scale
		// 0.703, so the viewport starts at y 0.148.
		if (aspect > screenAspect)
		{
			float cameraHeight = Screen.width / aspect;
			float scale = cameraHeight / Screen.height;
			camera.rect = new Rect(0, (1.0f - scale) / 2.0f, 1, scale);
		}
		else if (aspect < screenAspect)
		{
			float cameraWidth = Screen.height * aspect;
			float scale = cameraWidth / Screen.width;
			camera.rect = new Rect((1.0f - scale) / 2.0f, 0, scale, 1);
		}
	}

	public void OnDisable()
	{
		camera.rect = cameraRect;
	}

	public void Start()
	{
	}
	
	public void OnPreCull()
	{
		if(!enabled) return;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		screenAspect = screenWidth/screenHeight;
		
		if (aspect > screenAspect)
		{
			float cameraHeight = Screen.width / aspect;
			float scale = cameraHeight / Screen.height;
			camera.rect = new Rect(0, (1.0f - scale) / 2.0f, 1, scale);
		}
		else
		{
			float cameraWidth = Screen.height * aspect;
			float scale = cameraWidth / Screen.width;
			camera.rect = new Rect((1.0f - scale) / 2.0f, 0, scale, 1);
		}
	}
}
