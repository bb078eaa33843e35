using UnityEngine;

/// <summary>
/// Default value is WALK.
/// </summary>
public enum PlayerState {
	WALK,
	RUN,
	TALK,
	IDLE
}
