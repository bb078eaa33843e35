/*
 * Enumerates seven object actions, numbered implicitly from 0 through 6.
 */
using UnityEngine;

public enum ObjectActionType {
	CREATE,
	DESTROY,
	MOVE,
	ACTIVATE,
	DEACTIVATE,
	SHOW,
	HIDE
}
