/*
 * Enumerates three named coordinate frames, numbered implicitly from zero.
 */
using UnityEngine;

public enum CoordinateSystem {
	GLOBAL,
	LOCAL,
	OBJECT
}
