using UnityEngine;

/// <summary>
/// A sample script illustrating how to extend the MissionScoreKeeper component. You can add
/// instances of this component to any object in your scene.
/// Whenever a mission event that contains this object's eventName string is fired, the score
/// of this object will be added to the MissionScoreKeeper's current score.
/// </summary>
[AddComponentMenu("Code Stuff/Event Score")]
public class MissionEventScore : MonoBehaviour {
	/// <value>The name of the event to watch for.</value>
	public string eventName = "";
	/// <value>The score to add to the total when this event is fired.</value>
	public int score = 1;
	
	[ContextMenu ("Add Score")]
	void AddScore () {
		// Adds another component of this same type to the object, for quickly defining several
		// events on one object.
		gameObject.AddComponent( this.GetType().ToString() );
	}
}
