using System.Linq;
using UnityEngine;
using Xunit;

// The game played from its start through the example's own scenes and commands (Program.Run).
public class PlaythroughTests : World
{
	// Runs command lines as the example reads them; every "click" must land on a drawn control.
	static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
			if (line.StartsWith("click "))
				Assert.True(Host.lastClickHit, line);
		}
	}

	static int Loaded(int scene)
	{
		return Host.log.Count(l => l.StartsWith("LOG: Scene " + scene + " "));
	}

	// Clicks the NPC's name tag (drawn 50 px above the top of the body) on the body, and walks there.
	static void Talk(string npc)
	{
		Rect tag = Host.controls.Last(c => c.text == npc).rect;
		Run("clickat " + (int)(tag.x + 200) + " " + (int)(tag.y + 70), "step 400");
		Assert.Equal(GameMode.TALKING, MissionManager.gameMode);
		Assert.True(Shown(npc));
	}

	static string Drawn(string style)
	{
		return Host.controls.Last(c => c.style == style).text;
	}

	[Fact]
	public void Play_FromIntroToEndScreen()
	{
		Scenes.RegisterAll();
		Host.LoadLevel(0);
		Assert.Equal(1, Loaded(0));

		// Intro: logo, movie and title, each skipped; " loader" then opens the menu.
		Run("key Space", "step 60", "key Space", "step 60");
		Assert.Equal(0, Loaded(3));
		Run("key Space", "step 100");
		Assert.True(Loaded(3) == 1 && Loaded(1) == 1);
		Assert.Single(SoundTrackManager.get.GetComponents(typeof(AudioSource)));

		// Menu: the flags switch the language and back.
		Run("click FlagDanish");
		Assert.True(Shown("Enkelt mission") && Shown("FlagDanishSelected"));
		Run("click FlagEnglish");
		Assert.True(Shown("FlagEnglishSelected"));
		Run("click Single Mission", "type \\b\\b\\b\\bMaya", "click Create Game", "click The Closed Road", "click Start Mission", "step 3");
		Assert.Equal(1, Loaded(2));
		Assert.Equal("Maya", MissionLoader.get.currentProfile.profileName);
		Assert.True(Shown("MENU") && Shown("NOTEBOOK") && Shown("MAP") && Shown("HELP"));

		// Walk: a click on the ground.
		Transform player = Find("Player").transform;
		Run("clickat 300 600", "step 50");
		Assert.NotEqual(Vector3.zero, player.position);

		// Talk to Leah: the paper, two quotes, and who else to see.
		Talk("Leah");
		Run("click Yes. Which paper should I write for?", "click The neutral paper.", "click What happened here this morning?", "step 50");
		Run("click Quote (0/15)", "step 50", "click That must have been hard for the cafe.", "step 50", "click Quote (1/15)", "step 50");
		Run("click Let me ask something else.", "click Who else should I talk to?", "click Thank you. Goodbye.", "step 50");
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);

		// Notebook (N) with the two quotes, the map (M), the settings (MENU) and the help (HELP).
		Run("key N", "step 5");
		Assert.True(MissionManager.gameMode == GameMode.NOTEBOOK && Shown("Quote 2 of 15"));
		Run("key Escape", "step 5", "key M", "step 5");
		Assert.True(MissionManager.gameMode == GameMode.MINIMAP && Shown("Muhammed"));
		Run("key M", "step 5", "click MENU", "click Good", "click Return to Game");
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		Run("click HELP");
		Assert.Equal(GameMode.BACKGROUND, MissionManager.gameMode);
		Run("click Continue");
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);

		// Muhammed, held back until Leah's s_I_Leah: a third quote, then the article.
		Talk("Muhammed");
		Run("click How did the closed road affect your shop?", "step 50", "click Quote (2/15)", "step 50");
		Run("click I am sorry to hear that.", "click I have enough for my article.", "step 200");
		Assert.Equal(GameMode.ARTICLE, MissionManager.gameMode);
		// The move to the article faded out and removed every sound.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Sound"));

		// The article: headline, photo, the three quotes in the three places, Submit.
		Run("click HEADLINE", "click Headline 1", "click PHOTOS", "click Mission1Photo2", "click Back", "click QUOTES");
		string[] places = { "Lead", "Body", "Caption" };
		for (int i = 0; i < 3; i++)
			Run("click " + Host.controls.First(c => c.text.StartsWith("QUOTE " + (i + 1))).text, "click " + places[i]);
		QuoteManager qm = QuoteManager.get;
		Assert.Equal(new[] { 0, 1, 2 }, qm.quotes.Cast<Quote>().Select(q => q.selectedPos));
		Assert.True(qm.article.selectedHeadline == 0 && qm.article.selectedPhoto == 1);
		Assert.Equal(qm.GetHeadline(0), Drawn("headline"));
		Assert.StartsWith("The road by the market", Drawn("text1"));
		Assert.StartsWith("My shop stayed shut", Drawn("text3"));
		Run("click Back", "click Submit");

		// Debrief for the neutral paper, extro (Escape skips it), back to the menu.
		MissionInfo info = MissionLoader.get.currentMissionInfo;
		Assert.Equal(GameMode.BACKGROUND, MissionManager.gameMode);
		Assert.Contains(Drawn("label"), info.neutralDebrief);
		Run("click Continue", "step 50");
		Assert.Equal(GameMode.EXTRO, MissionManager.gameMode);
		Assert.Contains(Drawn("textStyle"), new[] { info.extro1, info.extro2 });
		Run("key Escape", "step 50");
		Assert.Equal(2, Loaded(1));

		// Quit to the end screen.
		Run("click Quit", "step 5");
		Assert.Equal(1, Loaded(4));
		Assert.Empty(Errors());
	}
}
