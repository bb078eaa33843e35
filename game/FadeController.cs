/*
 * Declares the fade state and fade type enums; only FadeState has a NONE member.
 */
using UnityEngine;

public enum FadeState {
	NONE,
	FADEOUT,
	FADEIN
}

public enum FadeType {
	FADE_OUT,
	FADE_IN
}
