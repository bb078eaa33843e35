using UnityEngine;

/// <summary>
/// This is a small cutscene displayed when you fail to finish a mission.
/// This cutscene contains: failed banner, return to main menu button, restart mission button
/// </summary>
public class FailedScreen : MonoBehaviour {

	/// <summary>
	/// Awake overwrites this, so the last FailedScreen to wake up wins.
	/// </summary>
	private static FailedScreen instance;

	/// <summary>
	/// The background texture.
	/// </summary>
	public Texture background;

	/// <summary>
	/// Gets the current instance of this singleton.
	/// </summary>
	public static FailedScreen get
	{
		get
		{
			if (!instance)
				Debug.LogError("Could not locate a FailedScreen object. You have to have exactly one FailedScreen in the scene.");
			return instance;
		}
	}
	
	/// <summary>
	/// Stores the singleton instance
	/// </summary>
	void Awake () 
	{
		instance = this;
	}
	
	/// <summary>
	/// Draws the failed screen.
	/// </summary>
	public void DrawFailedScreen()
	{
		//draw background
		Rect r = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(r, background, ScaleMode.StretchToFill);
		

		//draw failed
		r = new Rect(Screen.width/2, Screen.height/2, 200, 40);
		GUI.Label(r, Local.STR["Failed"]);
		
		//draw Menu button
		r = new Rect(Screen.width/2 - 100, Screen.height/2 - 80, 120, 40);
		if (GUI.Button(r, Local.STR["Menu"], "button"))
		{
			// Clears the session before loading the menu so no profile or mission carries over.
			MissionLoader.get.currentProfile = null;
			MissionLoader.get.currentSave = "";
			MissionLoader.get.currentMissionInfo = null;
							
			MissionLoader.get.LoadMenu(MenuPlace.mainMenu);
		}
		
		//draw Restart button
		r = new Rect(Screen.width/2 + 100, Screen.height/2 - 80, 120, 40);
		if (GUI.Button(r, Local.STR["Restart"], "button"))
		{
			// Resets time scale before reloading the mission level; the screen may be shown while the
			// game is paused.
			Time.timeScale = 1f;
			Application.LoadLevel((int)GameLevel.kMissionLevel);
		}		
	}
}
