/*
 * Adds two public Vector3 fields, clickPos and tPos, to MoveGUIonDrag.
 */
using UnityEngine;

public partial class MoveGUIonDrag {
	public Vector3 clickPos;
	public Vector3 tPos;
}
