/*
 * Layers numbered from DEFAULT at 0 up to MOUTH at 5, declared in descending order.
 */
using UnityEngine;

public enum LAYER {
	MOUTH = 5, //lipsync
	EYE_REGION = 4,
	EYES = 3,
	HEAD = 2,
	BODY = 1,
	DEFAULT = 0
}
