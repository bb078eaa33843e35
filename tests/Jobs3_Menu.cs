using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Jobs3_Menu : World
{
	static MainMenu Menu { get { return Get<MainMenu>(Find("MainMenu")); } }

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	// The style of the first control drawn with this text (the mission buttons come before the title).
	static string StyleOf(string text)
	{
		return Host.controls.First(c => c.text == text).style;
	}

	static void OpenMenu()
	{
		Scenes.RegisterAll();
		Host.LoadLevel(3);
		Step(3);
	}

	// A saved profile with both example missions available, reached on the load screen as the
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
		Assert.True((bool)Field(Menu, "showWarning"));
		Assert.Equal("", PlayerPrefs.GetString("GCPLicence"));
	}

	[Fact]
	public void NewProfile_NameGenderBlankRefusedThenCreateGame()
	{
		OpenMenu();
		Click("Single Mission");
		Assert.Equal(MenuPlace.newProfile, Menu.menuPlace);
		Assert.Contains(Host.controls, c => c.text.StartsWith("Sara") && c.style == "editField");

		Rect male = Host.controls.Where(c => c.style == "characterSelectionBox").ElementAt(1).rect;
		Host.ClickMouse(male.x + 10, male.y + 10);
		Step(2);
		Assert.Contains(Host.controls, c => c.text.StartsWith("Adam") && c.style == "editField");

		Host.Type("\b\b\b\b  ");
		Step();
		Host.PressKey(KeyCode.Return);
		Step();
		Click("Type a name");
		Assert.Equal(MenuPlace.newProfile, Menu.menuPlace);
		Assert.Equal("mmButtonDis", StyleOf("Type a name"));

		Host.Type("\b\bMaya");
		Click("Create Game");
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
		Assert.Equal("loadButtonDis", StyleOf("The New School"));
		Assert.Equal("loadButtonSelected", StyleOf("The Closed Road"));

		Host.Type("xbonus1984");
		Step();
		Click("The New School");
		Assert.Equal("loadButtonSelected", StyleOf("The New School"));

		Host.ClickControl("Start Mission");
		Step();
		Assert.True(Shown("Loading..."));
		Step(2);
		Assert.True(Logged("Scene 2 \"mission\" loaded"));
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
		Assert.NotSame(played, ConversationManager.get);
		Hashtable globals = ConversationManager.get.globalVariables;
		Assert.Equal(1.5f, globals["g_player_level"]);
		Assert.Equal(2f, globals["g_leah_attitude"]);
		Assert.Equal("Week 2", GameProfile.GetLastSave("Noa"));
	}
}
