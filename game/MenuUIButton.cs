/*
 * Declares button states and menu places, each with explicit integers starting at zero.
 */
using UnityEngine;

public enum ButtonState {
	normal = 0,
	hover = 1,
	armed = 2
}


public enum MenuPlace {
	mainMenu = 0,
	chooseMission = 1,
	newProfile = 2,
	loadProfile = 3,
	pressRoom = 4,
	loading = 5
}
