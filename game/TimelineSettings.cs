using UnityEngine;
using System;

public class TimelineSettings : ScriptableObject{

	public string[] actionScripts = new string[0];
	public string[] actionNames = new string[0];
	public GUIStyle tlBack;
	public GUIStyle tlMarginBack;
	public GUIStyle tlMarginBar;
	public GUIStyle tlBarBack;
	public GUIStyle tlBox;
	public GUIStyle centerlabel;
	public GUIStyle rightToggleText;
	public GUIStyle timelineBar;
	public Texture eyeTexture;
	public Texture zoomTexture;
	public Texture lockTexture;
	public Texture unlockTexture;
	public Texture tick;
	public Texture cross;
	
	/// <summary>
	/// Kept without gaps or duplicates: LockState skips existing names and UnlockState rebuilds the
	/// array one shorter.
	/// </summary>
	public string[] lockedStates = new string[0];//All timelines which should be locked in the visible state.
	
	public void LockState(string state){//Called when adding a new lock.
		if(!IsStateLocked(state)){
			string[] temp = lockedStates;
			lockedStates = new string[lockedStates.Length+1];
			temp.CopyTo(lockedStates, 0);
			lockedStates[lockedStates.Length-1] = state;
		}
	}
	public void UnlockState(string state){//Not called when the toggle is untoggled but when it's removed completly (by shift+click). 
		if(IsStateLocked(state)){
			string[] temp = lockedStates;
			// Safe to shrink by one only because LockState never stores the same name twice.
			lockedStates = new string[lockedStates.Length-1];
			int pos = 0;
			foreach(string s in temp){//Moves all locks down one so there aren't any nulls and such mess.
				if(s != state){
					lockedStates[pos++] = s;
				}
			}
		}
	}
	public bool IsStateLocked(string state){//Agreed; a pretty silly function
		foreach(string s in lockedStates){
			if(s == state){
				return true;
			}
		}
		return false;
	}
}
