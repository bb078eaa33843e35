/*
 * Two-member enum for car actions, with SHOW as 0 and HIDE as 1.
 */
using UnityEngine;

public enum ManipulateCarsActionType {
	SHOW, HIDE
}
