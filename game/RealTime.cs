/*
 * Tracks the real seconds between LateUpdate calls, unaffected by Time.timeScale, and exposes the
 * value statically.
 */
using UnityEngine;

public class RealTime : MonoBehaviour
{

	static float lastFrameEnd = 0f;
	
	
	static float _deltaTime = 0f;
	
	public static float deltaTime {
		get {
			return _deltaTime;
		}
	}
	
	
	
	void LateUpdate ()
	{		
		// On the first call lastFrameEnd is 0, so the first delta equals the whole time since
		// startup.
		_deltaTime = Time.realtimeSinceStartup-lastFrameEnd;
		
		lastFrameEnd = Time.realtimeSinceStartup;
		
	}
}
