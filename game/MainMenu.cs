/*
 * Runs the front-end menu as a state machine keyed on menuPlace, whose starting value comes from
 * MissionLoader.menuStartPlace in Start. Update reads keyboard input for the current state:
 * licence entry, a bonus-mission code and typing a profile name. OnGUI calls one Do* drawing
 * method for that state. The drawing methods lay out inside a centred 1024x768 group opened by
 * CenterView, and each closes that group with GUI.EndGroup followed by Flipper.EndContainer.
 * Choices made here go to the MissionLoader singleton (profile, save, single-mission flag, chosen
 * mission), which then loads the mission level.
 */
using UnityEngine;
using System;

public partial class MainMenu : MonoBehaviourExt
{
	public Texture background;
	
	public GUISkin skin;
	
	/// <summary>
	/// Index into MissionInfo.missions; DoLoading uses the same index to show the mission and to
	/// load it.
	/// </summary>
	int selectedMission = 0;
	string selectedSave = "";
	
	public GUIStyle mainmenuBackground, missionBackground, seperatorLine, darkBox, mmButton, mmButtonDis, mmButtonDis2, loadButton, loadButtonDis, loadButtonSelected, loadGameList;
	public GUIStyle missionDesc, smallText, medText, largeText, editField;
	public GUIStyle characterSelectionBox;
	public GUIStyle languageButton;
	public GUIStyle backButton;
	
	public GUIStyle playerStatsBox;
	public Texture malePhoto, femalePhoto;
	
	public MenuPlace menuPlace;
	
	public Rect mainMenuRect;
	
	public Rect rightWindow;
	public Rect midNarrowWindow;
	public Rect rightNarrowWindow;
	public Vector2 articlePos;
	
	
	static Vector2 loadScrollPos;
	/// <summary>
	/// Scratch value rewritten for each row inside DoMissionSelector's loop.
	/// </summary>
	static bool selected = false;
	/// <summary>
	/// Static, so the article scroll position survives the menu scene being reloaded; it is reset
	/// to zero whenever another mission is picked.
	/// </summary>
	static Vector2 s_ArticleScrollPos = Vector2.zero;
	/// <summary>
	/// Each flag array must hold exactly three textures, as SetLanguageButtonTextures requires:
	/// selected/hover, pressed, and idle.
	/// </summary>
	public Texture2D[] danishFlag;
	public Texture2D[] englishFlag;
	public Texture2D[] germanFlag;
	public Texture2D[] swedishFlag;
	
	
	string characterName;
	string unlockBonusMission;
	
	string licenceKey;
	bool showWarning = false;
	
	Rect continueRect;
	string[] validLicences;
	
	/// <summary>
	/// male picks the default name and which player box is highlighted; false selects the female
	/// box.
	/// </summary>
	bool male, female;
	
	void Start() {
		// Opens the screen that MissionLoader.LoadMenu asked for, so returning from a mission can
		// land somewhere other than the main menu.
		menuPlace = MissionLoader.get.menuStartPlace;
	}
	
	void Update() { 
		switch (menuPlace) {
		case MenuPlace.mainMenu:
			// The licence prompt reads input only while the PlayerPrefs licence fails validation;
			// once a valid key is stored, this branch stops reading keys.
			if (!LicenceIsValid(PlayerPrefs.GetString("GCPLicence"))) {
				if (Utilities.GetKeyboardInput(ref licenceKey, 20)) {
					showWarning = false;
				}
				// Enter commits the typed key: a valid one is stored under the same PlayerPrefs
				// key checked above, and an invalid one shows the warning until GetKeyboardInput
				// next returns true.
				if (Input.GetKeyDown("enter") || Input.GetKeyDown("return")) {
					if (LicenceIsValid(licenceKey)) {
						PlayerPrefs.SetString("GCPLicence", licenceKey);
					} else {
						showWarning = true;
					}
				}
			}
			break;
		case MenuPlace.chooseMission:
			// Reads up to 9 characters; when they match the literal code, the last entry of
			// missionPrefabs is unlocked for the current profile, which is the one entry
			// CreateNewProfile leaves locked in single-mission mode.
			Utilities.GetKeyboardInput(ref unlockBonusMission, 9, true);
			if (unlockBonusMission == "bonus1984") {
				MissionLoader.get.currentProfile.SetMissionAvailability(MissionLoader.get.missionPrefabs[MissionLoader.get.missionPrefabs.Length - 1].name, true);
			}
			break;
		case MenuPlace.newProfile:
			Utilities.GetKeyboardInput(ref characterName, 36);
			
			if (Input.GetKeyDown("enter") || Input.GetKeyDown("return"))
			{
				// Enter acts like the Create button; CreateNewProfile repeats the name checks
				// itself.
				CreateNewProfile();
			}
			break;
		case MenuPlace.loadProfile:
			break;
		case MenuPlace.loading:
			break;
			
		default:
			Debug.LogWarning("Unknown menuPlace: " + menuPlace);
			break;
		}
	}

	public void OnGUI() {
		Event e = Event.current;
		GUI.skin = skin;
		
		ActuallyDoTheGUI(e);
	}
	
	/// <summary>
	/// Calls one drawing method for each menuPlace; the result is always true and OnGUI ignores it.
	/// </summary>
	bool ActuallyDoTheGUI(Event e) {
		switch (menuPlace) {
		case MenuPlace.mainMenu:
			DoMainMenu();
			break;
			
		case MenuPlace.chooseMission:
			DoChooseMission();
			break;
			
		case MenuPlace.newProfile:
			DoNewProfile(e);
			break;
			
		case MenuPlace.loadProfile:
			DoLoadProfile();
			break;
			
		case MenuPlace.loading:
			DoLoading();
			break;
			
		default:
			Debug.LogWarning("Unknown menuPlace: " + menuPlace);
			break;
		}
		return true;
	}
	
	void CenterView(string title) {
		// A 1024x768 rectangle centred on the camera; on a 1920x1080 view it starts at (448, 156).
		// The caller must close the opened group with GUI.EndGroup followed by
		// Flipper.EndContainer.
		Rect r = new Rect(Camera.current.pixelWidth * 0.5f - 512, Camera.current.pixelHeight * 0.5f - 384, 1024, 768);
		
		GUI.BeginGroup(Flipper.BeginContainer(r));
	}
	
	void DoMainMenu()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
		CenterView("");

		Rect r = new Rect(350, 286, 322, 354);
		
		GUILayout.BeginArea(Flipper.BeginContainer(r), "", mainmenuBackground);
		
		bool canLoad = false;
		
		if (GUILayout.Button(Local.GUI["NewProfile"], canLoad ? mmButton : mmButtonDis)) {
			if (canLoad) {
				menuPlace = MenuPlace.newProfile;
				if(male) {
					characterName = Local.STR["DefaultMaleName"];
				}
				else {
					characterName = Local.STR["DefaultFemaleName"];
				}
			}
		}
		GUILayout.Space(6);
		
		if (GUILayout.Button(Local.GUI["LoadProfile"], canLoad ? mmButton : mmButtonDis)) {
			if (canLoad) {
				menuPlace = MenuPlace.loadProfile;
			}
		}
		GUILayout.Space(6);
		
		// Single mission reuses the new-profile screen with singleMission set, which lets
		// CreateNewProfile accept an existing name and unlock missions instead of saving.
		if (GUILayout.Button(Local.GUI["SingleMission"], mmButton))
		{
			MissionLoader.get.singleMission = true;
			menuPlace = MenuPlace.newProfile;
			if(male) {
					characterName = Local.STR["DefaultMaleName"];
				}
				else {
					characterName = Local.STR["DefaultFemaleName"];
				}
		}
		GUILayout.Space(6);
		
		if (GUILayout.Button(Local.GUI["Quit"], mmButton)) {
			// Quit loads the last level in the build list.
			Application.LoadLevel(Application.levelCount - 1);
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
		GUI.EndGroup();
		
		Flipper.EndContainer();
		
		// Counts the four flag buttons drawn below; with 64-pixel textures the row is 4*64+3*6 =
		// 274 pixels wide and starts at (Screen.width-274)/2. The width comes from whatever
		// texture is in languageButton.normal, which each DrawLanguageButton call replaces.
		var nButtons = 0;
		nButtons++;
		nButtons++;
		nButtons++;
		nButtons++;
		var totLength = nButtons * languageButton.normal.background.width + (nButtons - 1) * 6f;
		var xPos = (Screen.width - totLength) / 2f;
		// Drawn after the centred group is closed, so xPos and the fixed row height are screen
		// coordinates; the last button gets no trailing spacing.
		DrawLanguageButton(ref xPos, 6, "Danish", danishFlag);
		DrawLanguageButton(ref xPos, 6, "Swedish", swedishFlag);
		DrawLanguageButton(ref xPos, 6, "English", englishFlag);
		DrawLanguageButton(ref xPos, 0, "German", germanFlag);
	}
	
	bool LicenceIsValid(string licence) {
		
		// On a Windows player an empty candidate falls back to a value read from the registry; the
		// comparison against validLicences ignores case.
		if (licence == "" && Application.platform == RuntimePlatform.WindowsPlayer) {
			licence = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Serious Games Interactive\\Global Conflicts - Palestine", "GCPLicence", "");
		}
		foreach (string valid in validLicences) {
			if (licence.ToLower() == valid.ToLower()) {
				return true;
			}
		}
		return false;
	}
	
	void DrawLanguageButton(ref float xPos, float buttonSpacing, string language, Texture2D[] flag) {
		
		// One shared GUIStyle serves every flag, so its textures are swapped in before each toggle
		// is drawn.
		SetLanguageButtonTextures(flag);
		
		
		var langSelected = LocalizationManager.language == language;
		
		
		Rect r = new Rect(xPos, 420, flag[0].width, flag[0].height);

		// The toggle returns true while on, so the selected flag keeps its language and clicking
		// an unselected flag switches to it; clicking the selected flag cannot clear it.
		if (GUI.Toggle(r, langSelected, "", languageButton)) {
			LocalizationManager.language = language;
		}
		
		xPos += flag[0].width + buttonSpacing;
	}
	
	void SetLanguageButtonTextures(Texture2D[] textures) {
		
		// Index 0 shows when selected or hovered, 1 while pressed and 2 when idle; any other
		// length only logs an error and leaves the previous flag's textures in place.
		if (textures.Length == 3) {
			languageButton.onNormal.background = textures[0];
			languageButton.hover.background    = textures[0];
			
			languageButton.active.background   = textures[1];
				
			languageButton.onActive.background = textures[1];
			
			languageButton.normal.background   = textures[2];
		}
		else {
			Debug.LogError("texture array must be of length 3, was: " + textures.Length);
		}
	}
	
	bool BackToMainButton()
	{
		Rect r = new Rect(861, 135, 71, 22);
		// The rect is in centred-group coordinates, so callers draw this button before their
		// closing GUI.EndGroup.
		var clicked =  GUI.Button(Flipper.Rect(r), Local.GUI["BackToMainMenu"], backButton);
		// Leaving clears the typed name, profile, save and single-mission flag so the next visit
		// starts fresh; the MissionLoader fields are touched only if the singleton exists.
		if (clicked) {
			menuPlace = MenuPlace.mainMenu;
			characterName = "";
			if (MissionLoader.get) {
				MissionLoader.get.currentProfile = null;
				MissionLoader.get.currentSave = "";
				MissionLoader.get.singleMission = false;
			}
		}
		
		return clicked;
	}
	
	/// <summary>
	/// Opens a layout area with the caption and draws a separator near its bottom; every call must
	/// be paired with EndBackground.
	/// </summary>
	void BeginBackground(GUIContent caption)
	{
		Rect r = new Rect(101, 166, 833, 566);
		GUILayout.BeginArea(Flipper.BeginContainer(r), caption, missionBackground);
		
		Rect r2 = new Rect(30, 524, 764, 2);
		GUI.Box(Flipper.Rect(r2), "", seperatorLine);
	}
	
	void EndBackground()
	{
		GUILayout.EndArea();
		Flipper.EndContainer();
	}
	
	/// <summary>
	/// When selected, the full-box button is drawn before the content so the labels and photo sit
	/// on top; when not selected it is drawn after them and covers them. Either way the return
	/// value reports a click on the box.
	/// </summary>
	bool DrawPlayerBox(Rect r, GUIContent info1, GUIContent info2, Texture photo, bool selected)
	{
		bool clicked = false;
		
		if (selected)
		{
			clicked = GUI.Button(Flipper.Rect(r), "", characterSelectionBox);
		}
		
		GUI.BeginGroup(Flipper.BeginContainer(r));
		{
			Rect r2 = new Rect(18, 28, r.width - 36, 197);
			GUI.Label(Flipper.Rect(r2), info1, smallText);
			
			Rect r3 = new Rect(18, 18, r.width - 36, 124);
			GUI.Label(Flipper.Rect(r3), info2, smallText);
			
			Rect r4 = new Rect(17, 145, 326, 2);
			GUI.Box(Flipper.Rect(r4), "", seperatorLine);
			
			Rect r5 = new Rect(240, 155, photo.width, photo.height);
			GUI.DrawTexture(Flipper.Rect(r5), photo);
		}
		GUI.EndGroup();
		Flipper.EndContainer();
		
		if (!selected)
		{
			clicked =  GUI.Button(Flipper.Rect(r), "", characterSelectionBox);
		}
		
		return clicked;
	}
	
	bool DoNewProfile(Event e)
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);

		CenterView("");
		BeginBackground(Local.GUI["NewProfile"]);
		
		Rect r = new Rect(30, 463, 762, 48);
		GUI.Label(Flipper.Rect(r), Local.GUI["CreateGameText"], medText);
		
		Rect r2 = new Rect(30, 421, 263, 23);
		GUI.Label(Flipper.Rect(r2), Local.GUI["Game"], largeText);
		
		Rect r3 = new Rect(300, 421, 222, 23);
		// Blinking caret: floor(Time.time*2 % 2) alternates between 0 and 1 every half second,
		// e.g. t=0.3 gives 0 (no bar) and t=0.7 gives 1 (bar).
		GUI.Label(Flipper.Rect(r3), characterName + (Mathf.Floor(Time.time * 2 % 2) != 0 ? "|" : ""), editField);
		
		bool profileFound = GameProfile.GetProfileList().Contains(characterName);
		// A name is usable when it has a non-space character and either no profile has it or
		// single-mission mode is on, where the name is not registered.
		bool validProfileName = (characterName.Replace(" ", "") != "") && (!profileFound || MissionLoader.get.singleMission);
		// The caption explains why creation is blocked, but a click still reaches
		// CreateNewProfile, which repeats the same checks.
		if (GUI.Button(Flipper.Rect(continueRect), validProfileName ? Local.GUI["CreateGame"] : profileFound ? Local.GUI["ProfileNameExists"] : Local.GUI["ProfileNameInvalid"], validProfileName ? mmButton : mmButtonDis))
		{
			CreateNewProfile();
		}
		
		Rect r4 = new Rect(30, 110, 367, 296);
		// Clicking the other box switches gender and resets the name to that gender's default,
		// discarding typed text; clicking the highlighted box changes nothing.
		if (DrawPlayerBox(r4, Local.GUI["FemaleInfo1"], Local.GUI["FemaleInfo2"], femalePhoto, !male))
		{
			if (male)
			{
				male = false;
				characterName = Local.STR["DefaultFemaleName"];
			}
		}
		
		Rect r5 = new Rect(428, 110, 367, 296);
		if (DrawPlayerBox(r5, Local.GUI["MaleInfo1"], Local.GUI["MaleInfo2"], malePhoto, male))
		{
			if (!male)
			{
				male = true;
				characterName = Local.STR["DefaultMaleName"];
			}
		}
	
		EndBackground();	
		BackToMainButton();
		
		// Closes the centred group opened by CenterView.
		GUI.EndGroup();
		Flipper.EndContainer();
		
		return true;
	}
	
	/// <summary>
	/// Creates a profile only for a non-blank name that is new, or for any non-blank name in
	/// single-mission mode, then moves to mission choice. A full game registers the name and writes
	/// a first save; single mission keeps the profile in memory and unlocks every mission prefab
	/// except the last, skipping null entries.
	/// </summary>
	void CreateNewProfile()
	{
		if ((characterName.Replace(" ", "") != ""))
		{
			if (!GameProfile.GetProfileList().Contains(characterName) || MissionLoader.get.singleMission)
			{
				GameProfile profile = new GameProfile(characterName, male);
				MissionLoader.get.currentProfile = profile;
				if (!MissionLoader.get.singleMission)
				{
					GameProfile.AddProfile(characterName);
					profile.SaveProfile(Local.STR["FirstSave"]);
					MissionLoader.get.currentSave = Local.STR["FirstSave"];
				}
				else
				{
					for (var i = 0; i < MissionLoader.get.missionPrefabs.Length-1; ++i)
					{
						if (MissionLoader.get.missionPrefabs[i] != null)
						{
							profile.SetMissionAvailability(MissionLoader.get.missionPrefabs[i].name, true);
						}
					}
				} //single mission
				menuPlace = MenuPlace.chooseMission;
			}
		} //game pre requisites
	}
	/// <summary>
	/// Displays the mission selector.
	/// </summary>
	public bool DoMissionSelector(GameProfile profile)
	{
		// DoMissionSelector closes this CenterView group itself at the end.
		CenterView("");
		BeginBackground(Local.GUI["ChooseMission"]);
		
		Rect r = new Rect(30, 251, 254, 251);
		GUILayout.BeginArea(Flipper.BeginContainer(r), "", GUIStyle.none);

		// Show all missions, their status. Also update MissionLoader.get.currentMissionInfo
		for (int i = 0; i < MissionInfo.missions.Count; ++i)
		{
				var avail = profile.IsAvailable(((MissionInfo) MissionInfo.missions[i]).id);
				selected = (selectedMission == i);
				var clicked = GUILayout.Button(((MissionInfo) MissionInfo.missions[i]).title,
					!avail ? loadButtonDis : (selected ? loadButtonSelected : loadButton));
				// A click counts only for an available mission, so disabled rows cannot be
				// selected; a pick also sets MissionLoader.currentMissionInfo and rewinds the
				// article scroll.
				selected = clicked && avail;
				
			if (selected)
			{
				selectedMission = i;
				MissionLoader.get.currentMissionInfo = (MissionInfo) MissionInfo.missions[i];
				s_ArticleScrollPos = Vector2.zero;
			}
			GUILayout.Space(7);
		}
		
		GUILayout.EndArea();
		Flipper.EndContainer();

		// Title
			Article article = null;
		// selectedMission starts at 0, so the first mission's details show before any click; the
		// -1 check keeps that index from reaching the mission list.
		string missionId = selectedMission == -1 ? "" : ((MissionInfo) MissionInfo.missions[selectedMission]).id;
		if (selectedMission != -1 )
		{
			// When the profile holds an article for the mission, a scrollable 478x704 article
			// replaces the title, description and Start button.
			article = profile.GetMissionArticle(missionId);
			if (article == null) {
				Rect r1 = new Rect(314, 479, 486, 30);
				GUI.Label(Flipper.Rect(r1), ((MissionInfo) MissionInfo.missions[selectedMission]).title, medText);

			 // description
				Rect r2 = new Rect(314, 100, 476, 389);
				GUI.Label(Flipper.Rect(r2), ((MissionInfo) MissionInfo.missions[selectedMission]).description, missionDesc);
				// start mission
				if (GUI.Button(Flipper.Rect(continueRect), Local.GUI["StartMission"], mmButton)) {
					// The next OnGUI then draws the loading screen, which starts the level load.
					menuPlace = MenuPlace.loading;
				}
			}
			else {
				var rectContainer=new Rect(310, 63, 510, 440);
				var contentSize = new Rect(0,0,478,704);
				s_ArticleScrollPos=GUI.BeginScrollView(Flipper.BeginContainer(rectContainer), s_ArticleScrollPos, Flipper.Rect(contentSize));
				{
					article.Draw( Vector2.zero, profile.GetMissionArticleType(missionId));
				}
				GUI.EndScrollView();
				Flipper.EndContainer();
			}
		}

		
		EndBackground();
		
		// back to main menu
		BackToMainButton();
		
		GUI.EndGroup();
		Flipper.EndContainer();
		
		return false;
	}
	
	public bool DoChooseMission()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
		DoMissionSelector(MissionLoader.get.currentProfile);
		
		return true;
	}
	
	public bool DoLoading()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
		CenterView("");
		
		Rect r = new Rect(147, 102, 732, 620);
		// Uses styles from the TextScroller singleton rather than this menu's own.
		GUI.Box(Flipper.Rect(r), ((MissionInfo) MissionInfo.missions[selectedMission]).title, TextScroller.get.backgroundBox);
		
		Rect r2 = new Rect(179, 690, 674, 2);
		GUI.Box(Flipper.Rect(r2), "", TextScroller.get.seperatorLine);
		
		Rect r3 = new Rect(180, 196, 674, 487);
		GUI.Box(Flipper.Rect(r3), "", TextScroller.get.innerBox);
	     
		Rect r4 = new Rect(280, 219, 478, 420);
		GUI.Label(Flipper.Rect(r4), ((MissionInfo) MissionInfo.missions[selectedMission]).description, missionDesc);
		
		// title
		Rect r5 = new Rect(362, 140, 300, 36);
		GUI.Label(Flipper.Rect(r5), Local.GUI["Loading"], mmButton);
		
		GUI.EndGroup();
		Flipper.EndContainer();
		
		// Called after drawing, so the loading screen is shown during the frame in which
		// MissionLoader starts the level change; the prefab is found by the mission's id.
		MissionLoader.get.LoadMissionQuick( selectedMission );

		return false;
	}
	
	/// <summary>
	/// Lets other code switch the menu screen directly.
	/// </summary>
	public void SetPlace(MenuPlace place) {
		menuPlace = place;
	}
}
