// The HUD and game modes on the example's mission level: keys and buttons, the settings
// menu, the minimap, the letterbox during talks and the article button.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : HudWorld
{
	// "key X" presses key X, anything else clicks that control.
	static void Use(string what)
	{
		// Substring(4) drops the "key " prefix, so "key Escape" parses to KeyCode.Escape; an
		// unknown name makes Enum.Parse throw.
		if (what.StartsWith("key "))
			Press((KeyCode)Enum.Parse(typeof(KeyCode), what.Substring(4)));
		else
			Click(what);
	}

	[Theory]
	[InlineData("key N", GameMode.NOTEBOOK, "key Escape")]
	[InlineData("NOTEBOOK", GameMode.NOTEBOOK, "key Escape")]
	[InlineData("key M", GameMode.MINIMAP, "key M")]
	[InlineData("MAP", GameMode.MINIMAP, "Close")]
	[InlineData("MENU", GameMode.MENU, "key Escape")]
	public void Modes_OpenAndCloseByKeyOrButton(string open, GameMode mode, string close)
	{
		StartMission(0);
		// Escape pressed straight after the mission starts leaves the game in play.
		Press(KeyCode.Escape);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Use(open);
		Assert.Equal(mode, MissionManager.gameMode);
		// Every mode in the table disables the player and hides HELP, and closing it undoes both.
		Assert.True(PersPlayer.get.Disabled);
		Assert.False(Shown("HELP"));
		Use(close);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.False(PersPlayer.get.Disabled);
		Assert.True(Shown("HELP"));
	}

	[Fact]
	public void SettingsMenu_VolumeQualityReturnAndAbort()
	{
		StartMission(0);
		PlayerPrefs.SetFloat("AudioVolume", 0.4f);
		Click("MENU");
		// The saved volume is applied when the menu opens.
		Assert.Equal(0.4f, AudioListener.volume);
		Host.SetSlider("Audio volume", 0.25f);
		Click("Fast");
		// The slider's new value has reached the listener and PlayerPrefs by the time Fast has
		// been clicked.
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("AudioVolume", 1));
		Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
		// Quality also sets the walker cap: 10 for Fast, 25 for Beautiful.
		Assert.Equal(10, NPCManager.get.maxRandomWalkers);
		Click("Beautiful");
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.Equal(25, NPCManager.get.maxRandomWalkers);
		Click("Return to Game");
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.False(PersPlayer.get.Disabled);
		Click("MENU");
		Click("Quit to Menu");
		// Only the last "loaded" log line counts, so a scene loaded earlier in the test cannot
		// pass the check.
		Assert.Contains("Scene 1", Host.log.Last(l => l.Contains("\" loaded")));
	}

	[Theory]
	[InlineData(0, 3, 1)]
	[InlineData(1, 2, 2)]
	public void MiniMap_IconsShownOrHidden_LabelsPushedApart(int mission, int places, int npcs)
	{
		StartMission(mission);
		Assert.Equal(mission == 0 ? "Embedded" : "Checkpoint", MissionManager.missionId);
		PersPlayer.get.transform.position = new Vector3(-15, 0, -15);
		Press(KeyCode.M);
		Assert.Equal(places, Host.controls.Count(c => c.textureName == "PlaceIcon"));
		Assert.Equal(npcs, Host.controls.Count(c => c.textureName == "NpcIcon"));
		Assert.Equal(mission == 0, Shown("Bus stop"));
		Rect player = Control("PlayerIcon").rect, you = Control("You").rect, market = Control("Market").rect;
		// The player stands on the first place icon; both are at (384, 496), 16 px square.
		Assert.Equal(new Rect(384, 496, 16, 16), player);
		Assert.Equal(player, Host.controls.First(c => c.textureName == "PlaceIcon").rect);
		Assert.Equal(you.x, market.x);
		Assert.Equal(21, Mathf.Abs(market.y - you.y));
	}

	[Theory]
	[InlineData(1024, 768, "0 1024 96|0 1024 96")]
	[InlineData(2560, 1080, "0 320 1080|2240 320 1080")]
	[InlineData(1280, 720, "")]
	public void Letterbox_BarsDuringATalkOnly(int width, int height, string bars)
	{
		StartMission(0);
		Func<string> drawn = () => string.Join("|", Host.controls.Where(c => c.style == "Black" && c.rect.height >= 1)
			.Select(c => Mathf.Round(c.rect.x) + " " + Mathf.Round(c.rect.width) + " " + Mathf.Round(c.rect.height)).OrderBy(s => s));
		Assert.Equal("", drawn());
		TalkTo("Leah");
		Host.SetScreenSize(width, height);
		Step(2);
		// At 1024 by 768 a 16:9 band is 576 high, leaving bars of (768 - 576)/2 = 96 above and
		// below. At 2560 by 1080 the band is 1920 wide, leaving 320 at each side, at x 0 and 2240.
		Assert.Equal(bars, drawn());
		Click("Goodbye.");
		Assert.Equal("", drawn());
	}

	[Fact]
	public void ArticleButton_NotInThePlayer_UntilTheWordIsTyped()
	{
		StartMission(0);
		Assert.False(Application.isEditor);
		Assert.False(Shown("Submit Article"));
		Host.Type("article1985");
		Step(2);
		Assert.False(Shown("Submit Article"));
		// A near miss shows nothing; the second typing, with its leading x, does.
		Host.Type("xarticle1984");
		Step(2);
		Click("Submit Article");
		Step(200);
		Assert.Equal(GameMode.ARTICLE, MissionManager.gameMode);
		Press(KeyCode.Escape);
		// Once in article mode, Escape does not leave it.
		Assert.Equal(GameMode.ARTICLE, MissionManager.gameMode);
	}
}
