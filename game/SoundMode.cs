/*
 * Three playback modes, numbered implicitly from 0 to 2.
 */
using UnityEngine;

public enum SoundMode {
	PLAY, 
	LOOP, 
	STOP
}
