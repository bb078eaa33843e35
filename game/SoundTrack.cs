/*
 * Names the music tracks; NONE is first, so it is the default value 0.
 */
using UnityEngine;

public enum SoundTrack {
	NONE,
	INTRO,
	MAINMENU,
	DEBRIEF,
	EXTRO,
	CREDITS
};
