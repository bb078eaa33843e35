/*
 * Declares the player manipulation and visibility action enums; NOTHING ends the first enum at
 * value 7.
 */
using UnityEngine;

public enum PlayerManipulationType {
	TELEPORT,
	WALK_TO,
	DEACTIVATE,
	ACTIVATE,
	SHOW,
	HIDE,
	CHANGE_TEXTURE,
	NOTHING
}

public enum VisibilityActionType {
	FADE_IN,
	FADE_OUT,
	SHOW_PROP,
	HIDE_PROP,
	CHANGE_LOCATOR,
	ENABLE_TALK,
	DISABLE_TALK
}
