/*
 * Declares the ActionSequence enum and four delegate types: two take no arguments, one carries
 * ConversationEventArgs and one carries a mission name string.
 */
using UnityEngine;

public enum ActionSequence {
	
		TALK,
		SMOKE,
		IDLE,
		GIVE,
		NONE
}

public delegate void OnBecameInvisibleDelegate();

public delegate void OnBecameVisibleDelegate();

public delegate void ConversationEventHandler(object sender, ConversationEventArgs e);

public delegate void MissionEventHandler(object sender, string name);
