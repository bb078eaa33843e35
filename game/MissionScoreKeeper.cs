using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A component that tracks how much score the player makes in each mission instance.
/// It comes in most handy when you define a set of MissionEventScore components that
/// contain this mission's eventable events.
/// Use of this component is not mandatory, and you can completely disregard it.
/// </summary>
public class MissionScoreKeeper : MonoBehaviour {
	/// <value>
	/// The total score the user can make. This is tallied in during Start, and all
	/// MissionEvenScore components have to be in place. 
	/// </value>
	[System.NonSerialized]
	public int totalScore = 0;
	/// <value>The score so far.</value>
	[System.NonSerialized]
	public int currentScore = 0;

	/// <summary>
	/// The ref to this component. 
	/// </summary>
	public static MissionScoreKeeper get;
	/// <summary>
	/// Events not yet scored, keyed by eventName; an entry is removed once scored so each event
	/// pays out only once.
	/// </summary>
	private Hashtable eventsToGo;

	void Awake() {
		get = this;
	}

	void Start() {
		// Subscribes before Initialize so the scene is registered once; Initialize itself may be
		// called again to reset.
		MissionManager.get.MissionEvent += new MissionEventHandler( OnMissionEvent );
		Initialize ();
	}

	/// <summary>
	/// Initializes the total score by looking for instances of MissionEventScore all over
	/// the current scene. Also checks for event collisions, i.e. events added more than once.
	/// </summary>
	public void Initialize() {
		totalScore = 0;
		currentScore = 0;
		eventsToGo = new Hashtable();

		// Only the first component found for a given name counts toward the total; which one is
		// first depends on scene search order.
		foreach( MissionEventScore evt in FindObjectsOfType( typeof( MissionEventScore ) ) ) {
			if(!eventsToGo.Contains(evt.eventName)) {
				eventsToGo[ evt.eventName ] = evt;
				totalScore += evt.score;
			} else {
				Debug.LogWarning(
					string.Format("Event {0} is defined more than once. Event names must be unique.", evt.eventName ), evt);
			}
		}
		// Fires the start event directly so a MissionEventScore named "_MissionStart" is scored on
		// every initialization.
		OnMissionEvent( this, "_MissionStart" );
	}

	/// <summary>
	/// Called when a MissionEvent is fired. If the event matches a MissionEventScore instance, 
	/// its score is added to the total, and the event is removed so that it can't be spammed to
	/// fish out free points. 
	/// </summary>
	public void OnMissionEvent( object sender, string name ) {
		// Unknown or already-scored names are ignored.
		if( eventsToGo.Contains( name ) ) {
			currentScore += ( (MissionEventScore) eventsToGo[ name ] ).score;
			eventsToGo.Remove( name );
		}
	}

	/// <summary>
	/// Gets the trust variable of all NPCs based on the _trust suffix. 
	/// </summary>
	public float trustSummed {
		get {
			float summedTrust = 0;
			foreach(ConversationAgent agent in FindObjectsOfType( typeof( ConversationAgent ) ) ) {
				// Key is "g_" plus the lowercased agent name plus "_trust"; values stored as
				// anything but a float are skipped, so ints do not count.
				if( ConversationManager.get.globalVariables.Contains( "g_" + agent.Name.ToLower() + kTrustVariable ) 
				 && ConversationManager.get.globalVariables["g_" + agent.Name.ToLower() + kTrustVariable] 
				  is float ) {
					summedTrust += (float) ConversationManager.get.globalVariables[ "g_" 
														+ agent.Name.ToLower() + kTrustVariable ];
				}
			}
			return summedTrust;
		}
	}
	/// <summary>
	/// Returns the bonus variable from the global variable list, 0 if the variable does not exist
	/// </summary>
	/// <returns>
	/// The bonus.
	/// </returns>
	public float bonusScore {
		get {
			// Only a float value counts; a missing or differently typed value yields 0.
			if( ConversationManager.get.globalVariables.Contains( kBonusVariable ) 
			 && ConversationManager.get.globalVariables[ kBonusVariable ] is float ) {
				return (float) ConversationManager.get.globalVariables[ kBonusVariable ];
			}
			return 0;
		}
	}
	private string kBonusVariable = "g_bonus";
	private string kTrustVariable = "_trust";
}
