/*
 * Keeps a prop transform pinned to a named locator under a character: Attach finds the locator by
 * exact name, then LateUpdate copies its position and rotation each frame while both transforms
 * are set.
 */
using UnityEngine;


class GrabLocator: MonoBehaviour
{
	public string npcLocName = "R_Hand_Loc";
	public Transform attachmentPointProp;
	private Transform attachmentPointCharacter;

	void LateUpdate () {
		if (attachmentPointProp != null && attachmentPointCharacter != null) {
			attachmentPointProp.position = attachmentPointCharacter.position;
			attachmentPointProp.rotation = attachmentPointCharacter.rotation;
		}
	}

	/// <summary>
	/// Depth-first search that checks the node before its children and returns the first match, or
	/// null.
	/// </summary>
	Transform Find(Transform t, string n) {
		if (t.gameObject.name == n)
			return t;
		foreach(Transform c in t) {
			Transform found = Find(c,n);
			if (found)
				return found;
		}
		return null;
	}

	public void Attach(Transform masterMover) {
		attachmentPointCharacter = Find(masterMover,npcLocName);
		if (!attachmentPointCharacter) {
			// Logs the parent's name for context; masterMover must have a parent.
			Debug.LogError(masterMover.parent.gameObject.name + ": Unable to find locator"+npcLocName,this);
			enabled = false;
		}
	}

}
