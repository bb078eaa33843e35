using UnityEngine;

public partial class MainMenu
{
	void Awake()
	{
		// The continue button, bottom right inside the menu background (833x566, y from the bottom
		// as Flipper measures it), right-aligned with the separator line.
		continueRect = new Rect(494, 30, 300, 36);
		// No licence keys are shipped, so every typed key is refused.
		validLicences = new string[0];
	}

	/// <summary>
	/// Lists the saved profiles. Picking one loads its last save and goes on to the mission list.
	/// </summary>
	void DoLoadProfile()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);

		CenterView("");
		BeginBackground(Local.GUI["LoadProfile"]);

		Rect r = new Rect(30, 100, 367, 402);
		GUILayout.BeginArea(Flipper.BeginContainer(r), "", loadGameList);
		loadScrollPos = GUILayout.BeginScrollView(loadScrollPos);
		foreach (string name in GameProfile.GetProfileList())
		{
			if (GUILayout.Button(name, loadButton))
			{
				selectedSave = GameProfile.GetLastSave(name);
				MissionLoader.get.currentProfile = GameProfile.LoadProfile(name, selectedSave);
				MissionLoader.get.currentSave = selectedSave;
				MissionLoader.get.singleMission = false;
				menuPlace = MenuPlace.chooseMission;
			}
			GUILayout.Space(7);
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		Flipper.EndContainer();

		EndBackground();
		BackToMainButton();

		// This closes the group opened by CenterView.
		GUI.EndGroup();
		Flipper.EndContainer();
	}
}
