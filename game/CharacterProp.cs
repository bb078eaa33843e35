/*
 * Attaches a prop to a named locator under an npc's animated skeleton and copies that locator's
 * world position and rotation onto the prop each frame. Setup or ChangeLocator must run first.
 * Until then, or after a failed lookup disables the component, the prop stays where it is.
 */
using UnityEngine;

[AddComponentMenu("Character/Character Prop")]
public class CharacterProp : MonoBehaviour {

	public string 				npcLocName = "R_Hand_Loc";
	public bool 				startActive = true;
	private Transform			attachmentPointCharacter;

	private Transform _cachedTransform;
	public 	Transform cachedTransform {
		get {
			if (_cachedTransform)
				return _cachedTransform;
			_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	/// <summary>
	/// LateUpdate runs after animation has posed the skeleton for the frame, so the prop follows
	/// the final pose.
	/// </summary>
	void LateUpdate () {
		if (attachmentPointCharacter != null) {
			cachedTransform.position = attachmentPointCharacter.position;
			cachedTransform.rotation = attachmentPointCharacter.rotation;
		}
	}

	/// <summary>
	/// Searches depth-first, parent before children, so the first match in that order wins, root
	/// included.
	/// </summary>
	Transform Find(Transform root, string objectName) {
		if (root.gameObject.name == objectName)
			return root;
		foreach(Transform child in root) {
			Transform found = Find(child,objectName);
			if (found)
				return found;
		}
		return null;
	}

	public void Setup(Component npc) {
		Transform skeleton = npc.GetComponentInChildren(typeof(AnimationController)).transform;
		attachmentPointCharacter = Find(skeleton,npcLocName);
		if (!attachmentPointCharacter) {
			Debug.LogError(skeleton.parent.gameObject.name + ": Unable to find locator"+npcLocName,this);
			enabled = false;
		}
		// Hides every renderer under the prop while leaving the locator tracking running.
		if (!startActive) {
			foreach(Renderer r in GetComponentsInChildren(typeof(Renderer))) 
				r.enabled = false;
		}
	}

	public void ChangeLocator(string newLocator, Component npc) {
		npcLocName = newLocator;
		Transform skeleton = npc.GetComponentInChildren(typeof(AnimationController)).transform;
		attachmentPointCharacter = Find(skeleton,npcLocName);
		if (!attachmentPointCharacter) {
			Debug.LogError(skeleton.parent.gameObject.name + ": Unable to find locator"+npcLocName,this);
			enabled = false;
		}
	}
}
