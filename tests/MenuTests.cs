/*
 * Drives the main menu as a player would: each test loads the menu scene, types, clicks by text or
 * at a control's centre, and checks the menu place, the styles drawn and the profile that
 * MissionLoader holds. Profiles are written with GameProfile.SaveProfile and read back either
 * through the load screen or directly. A save made mid-mission must return its conversation
 * globals when the mission starts again.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	/// <summary>
	/// Looked up afresh on each use, so it follows the MainMenu of whatever scene is loaded.
	/// </summary>
	static MainMenu Menu { get { return Get<MainMenu>(Find("MainMenu")); } }

	// The style of the first control drawn with this text (the mission buttons come before the title).
	static string StyleOf(string text)
	{
		return Host.controls.First(c => c.text == text).style;
	}

	// A mouse click in the middle of the control drawn with this text, as a player clicks it.
	static void ClickAt(string text)
	{
		Rect r = Host.controls.First(c => c.text == text).rect;
		Host.ClickMouse(r.x + r.width / 2, r.y + r.height / 2);
		// Two steps follow the click before anything is read back.
		Step(2);
	}

	static void OpenMenu()
	{
		Scenes.RegisterAll();
		Host.LoadLevel(3);
		Step(3);
	}

	// Two saved profiles (Noa has both missions); Noa picked on the load screen, reached as the
	// game reaches any menu place: MissionLoader.LoadMenu, read by MainMenu.Start.
	static void LoadSavedProfile()
	{
		foreach (string name in new[] { "Omar", "Noa" })
		{
			GameProfile p = new GameProfile(name, false);
			p.SetMissionAvailability("Embedded", true);
			p.SetMissionAvailability("Checkpoint", name == "Noa");
			GameProfile.AddProfile(name);
			p.SaveProfile("Week 2");
		}
		OpenMenu();
		MissionLoader.get.LoadMenu(MenuPlace.loadProfile);
		// Left on by a single mission played before (Quit to Menu keeps it).
		MissionLoader.get.singleMission = true;
		Step(2);
		Click("Noa");
	}

	[Fact]
	public void MainMenu_LicenceEntryRefusesATypedKey()
	{
		OpenMenu();
		Host.Type("ABCD-1234-EFGH");
		Host.PressKey(KeyCode.Return);
		Step();
		Assert.Equal("ABCD-1234-EFGH", Field(Menu, "licenceKey"));
		// The typed key stays in the field and a warning shows, but nothing is written to the
		// GCPLicence pref.
		Assert.True((bool)Field(Menu, "showWarning"));
		Assert.Equal("", PlayerPrefs.GetString("GCPLicence"));
	}

	[Fact]
	public void NewProfile_NameGenderBlankRefusedThenCreateGame()
	{
		OpenMenu();
		Click("Single Mission");
		Assert.Equal(MenuPlace.newProfile, Menu.menuPlace);
		// The name field starts with a default for the chosen gender: "Sara", then "Adam" after
		// the male button.
		Assert.Contains(Host.controls, c => c.text.StartsWith("Sara") && c.style == "editField");

		ClickAt("Male reporter");
		Assert.Contains(Host.controls, c => c.text.StartsWith("Adam") && c.style == "editField");

		// Four backspaces clear "Adam" and two spaces are typed, leaving a name of only spaces;
		// both Return and the button fail, and the button is drawn disabled.
		Host.Type("\b\b\b\b  ");
		Step();
		Host.PressKey(KeyCode.Return);
		Step();
		Click("Type a name");
		Assert.Equal(MenuPlace.newProfile, Menu.menuPlace);
		Assert.Equal("mmButtonDis", StyleOf("Type a name"));

		// Two backspaces remove the spaces before "Maya" is typed.
		Host.Type("\b\bMaya");
		Step();
		ClickAt("Create Game");
		Assert.Equal(MenuPlace.chooseMission, Menu.menuPlace);
		Assert.Equal("Maya", MissionLoader.get.currentProfile.profileName);
		Assert.True(MissionLoader.get.currentProfile.male);
		Assert.True(Shown("The Closed Road"));
	}

	[Fact]
	public void MissionList_OnlyAvailableStart_BonusWordUnlocksLast_StartLoadsIt()
	{
		OpenMenu();
		Click("Single Mission");
		Click("Create Game");
		Click("The New School");
		// A new profile has only The Closed Road; clicking the locked mission leaves the selection
		// where it was.
		Assert.Equal("loadButtonDis", StyleOf("The New School"));
		Assert.Equal("loadButtonSelected", StyleOf("The Closed Road"));

		Host.Type("xbonus1984");
		Step();
		Click("The New School");
		Assert.Equal("loadButtonSelected", StyleOf("The New School"));

		Click("Start Mission");
		Assert.True(Shown("Loading..."));
		Step(2);
		Assert.True(Logged("Scene 2 \"mission\" loaded"));
		// The New School is the Checkpoint mission: starting it loads scene 2 with that prefab.
		Assert.Equal("Checkpoint", MissionLoader.get.missionPrefab.name);
		Assert.Equal("Checkpoint", MissionLoader.get.currentMissionInfo.id);
		Assert.Empty(Errors());
	}

	[Fact]
	public void LoadScreen_ListsSavedProfilesAndLoadsThePickedOne()
	{
		LoadSavedProfile();
		Assert.Equal(MenuPlace.chooseMission, Menu.menuPlace);
		Assert.Equal("Noa", MissionLoader.get.currentProfile.profileName);
		Assert.Equal("Week 2", MissionLoader.get.currentSave);
		// Loading a profile turns singleMission off, and The New School is enabled, as Noa has
		// Checkpoint.
		Assert.False(MissionLoader.get.singleMission);
		Assert.Equal("loadButton", StyleOf("The New School"));
	}

	[Fact]
	public void SaveGame_ConversationGlobalsComeBackThroughLoadState()
	{
		LoadSavedProfile();
		Click("Start Mission");
		Step(3);
		ConversationManager played = ConversationManager.get;
		played.globalVariables["g_player_level"] = 1.5f;
		played.globalVariables["g_leah_attitude"] = 2f;
		Utilities.SaveGame();

		MissionLoader.get.LoadMenu(MenuPlace.chooseMission);
		Step(2);
		Click("Start Mission");
		Step(3);
		// Going back to the menu and starting again makes a new ConversationManager, so the values
		// can only have come from the save.
		Assert.NotSame(played, ConversationManager.get);
		Hashtable globals = ConversationManager.get.globalVariables;
		Assert.Equal(1.5f, globals["g_player_level"]);
		Assert.Equal(2f, globals["g_leah_attitude"]);
		// The game is saved over Week 2, which stays the latest.
		Assert.Equal("Week 2", GameProfile.GetLastSave("Noa"));
	}

	[Fact]
	public void GameProfile_SaveLoadKeepsMissionsArticleAndPaper()
	{
		ConversationManager cm = Get<ConversationManager>(Make("ConversationManager", typeof(ConversationManager)));
		Make("QuoteManager", typeof(QuoteManager));
		cm.globalVariables["g_m1_newspaper_israeli"] = 1f;
		Article article = new Article();
		// The quotes include embedded quotation marks and an empty string, and both must survive
		// the save.
		article.quotes = new[] { "We were scared.", "It is \"closed\", again.", "" };
		article.selectedHeadline = 2;
		article.newsValue = 7;
		article.palAlign = -1;
		GameProfile p = new GameProfile("Noa", true);
		p.SetMissionAvailability("Embedded", true);
		p.SetMissionAvailability("Checkpoint", false);
		p.SetMissionDone("Embedded");
		p.SetMissionArticle("Embedded", article);
		p.SaveProfile("Week 1");

		GameProfile back = GameProfile.LoadProfile("Noa", "Week 1");
		Assert.Equal("Noa", back.profileName);
		Assert.True(back.male);
		Assert.True(back.IsAvailable("Embedded"));
		Assert.False(back.IsAvailable("Checkpoint"));
		// A mission never set reads as unavailable, and a save name never written loads as null.
		Assert.False(back.IsAvailable("Other"));
		Assert.Equal(article.GetArrayList().ToArray(), back.GetMissionArticle("Embedded").GetArrayList().ToArray());
		Assert.Equal(2, back.GetMissionArticleType("Embedded"));
		Assert.Null(back.GetMissionArticle("Checkpoint"));
		Assert.Null(GameProfile.LoadProfile("Noa", "Week 9"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void ProfileList_KeepsEachNameOnceInOrder_LastSaveIsTheLatest()
	{
		Assert.Empty(GameProfile.GetProfileList());
		GameProfile.AddProfile("Noa");
		GameProfile.AddProfile("Omar");
		GameProfile.AddProfile("Noa");
		// A repeated name is kept once, at its first place.
		Assert.Equal(new object[] { "Noa", "Omar" }, GameProfile.GetProfileList().ToArray());
		GameProfile p = new GameProfile("Noa", false);
		p.SaveProfile("Week 1");
		p.SaveProfile("Week 2");
		Assert.Equal("Week 2", GameProfile.GetLastSave("Noa"));
		Assert.NotNull(GameProfile.LoadProfile("Noa", "Week 1"));
	}
}
