using UnityEngine;

/// <summary>
/// Specific class created to get around problems with coreutines and methods with multiple arguments
/// </summary>
public struct ParameterCollection {
	
	/// <summary>
	/// Bundles a sound name and its caller into one value, so both can pass where only a single
	/// argument is accepted.
	/// </summary>
	public string soundName;
	public GameObject caller;
	
	
	public ParameterCollection(string soundName, GameObject caller) {
		this.soundName = soundName;
		this.caller = caller;
	}
}
