/*
 * Gives each level an explicit integer from 0 to 2, fixing its number.
 */
using UnityEngine;

public enum GameLevel {
	
	kInitialLevel = 0,
	
	kMenuLevel = 1,
	
	kMissionLevel = 2
}
