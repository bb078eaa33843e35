/*
 * Declares a callback that receives a NavigationPath, plus two enums; Alignment uses signed values
 * -1, 0 and 1.
 */
using UnityEngine;

public delegate void PathResultDelegate(NavigationPath p);

public enum Alignment {
	PALESTINIAN = -1,
	NEUTRAL = 0,
	ISRAELI = 1
}
public enum TurnDirection {
	LEFT,
	RIGHT
}
