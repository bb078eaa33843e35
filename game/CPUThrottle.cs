using UnityEngine;
using System;
using System.Threading;

[Serializable]
public partial class CPUThrottle : MonoBehaviour {
	
	public CPUThrottle()
	{
		InitializeDefaults();
		
	}
	
	public void LateUpdate () {
		// A paused game (time scale 0) has no frame delta: the last rate stays.
		if (Time.deltaTime > 0) timeLeft=checked((int)(1/Time.deltaTime));
		
		// Sleeping 1000/capFps ms each frame, 83 ms at 12, caps the frame rate.
		Thread.Sleep(checked((int)(1000/capFps)));  // milliseconds
	}
	
	internal void InitializeDefaults()
	{
		capFps=12f; //cap to 12 fps or lower
		timeLeft=1;
	}
	
}
