using System;
using UnityEngine;

/// <summary>
/// Base of the game's scripts and the action type of a Timeline.
/// </summary>
public class MonoBehaviourExt : MonoBehaviour {

	/// <summary>
	/// The Timeline state this action belongs to; set by Timeline.AddState.
	/// </summary>
	public string ownedByState;

	/// <summary>
	/// Set whenever a timeline's actions change, so views know to redraw.
	/// </summary>
	public static bool allDirty = false;

	public static void SetAllDirty() {
		allDirty = true;
	}

	/// <summary>
	/// Name shown for this action; adv asks for the detailed form.
	/// </summary>
	public virtual string GetLabel(bool adv) {
		return GetType().Name;
	}

	/// <summary>
	/// Draws the action's gizmo from position; stackNr counts labels drawn at the same spot.
	/// </summary>
	public virtual void DrawGizmo(ref Vector3 position, ref int stackNr) {
	}

	/// <summary>
	/// A link that names this object, a message and its argument, each escaped:
	/// "unity:objectName/message?argument". The receiver is found with GameObject.Find("/" + objectName)
	/// and is sent the message with SendMessage(message, argument).
	/// </summary>
	public string URLForMessage(string message, string argument) {
		return "unity:" + Uri.EscapeDataString(gameObject.name) + "/" + Uri.EscapeDataString(message) + "?" + Uri.EscapeDataString(argument);
	}
}
