// Languages (LocalizationManager, the menu's flags) and the article (WriteArticle, QuoteManager, Article).
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ArticleTests : World
{
	/// <summary>
	/// Text of the first quote collected from Leah; the article panels show it once it is placed.
	/// </summary>
	const string Q1 = "The road by the market was closed all morning. Nobody told us why.";
	/// <summary>
	/// Text of the second quote collected from Leah.
	/// </summary>
	const string Q2 = "I think everyone on this street just wants the road open again.";

	// The chosen language is static: the next test starts in English again.
	public override void Dispose()
	{
		typeof(LocalizationManager).GetField("currentLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "English");
		Local.LoadLanguage((TextAsset)Resources.Load("English/Strings", typeof(TextAsset)));
		base.Dispose();
	}

	/// <summary>
	/// The conversation's global variables, where submitting an article writes the player level,
	/// the alignments, the quote flags and the attitudes.
	/// </summary>
	static Hashtable Globals { get { return ConversationManager.get.globalVariables; } }

	/// <summary>
	/// True when any control drawn this frame has this GUI style and exactly this text.
	/// </summary>
	static bool Drawn(string style, string text)
	{
		return Host.controls.Any(c => c.style == style && c.text == text);
	}

	// Waits for a control and clicks it; "QUOTE 2" finds the article's quote button by its start.
	static void Say(string text)
	{
		// If the control has not appeared after 300 steps, First throws and the test fails.
		for (int n = 0; !Host.controls.Any(c => c.text.StartsWith(text)) && n < 300; n++) Step();
		Click(Host.controls.First(c => c.text.StartsWith(text)).text);
	}

	[Fact]
	public void Languages_FlagButtonsSwitchTheMenuAndFallBack()
	{
		Scenes.RegisterAll();
		Host.LoadLevel(3);
		Step(3);
		LocalizationManager lm = LocalizationManager.get;
		// Clicking a flag saves the choice under GCP:Language and redraws the menu in that
		// language.
		Click("FlagDanish");
		Assert.Equal("Danish", PlayerPrefs.GetString("GCP:Language"));
		Assert.True(Shown("Enkelt mission") && Shown("FlagDanishSelected") && Shown("FlagEnglish"));
		// Danish has only its string table: the rest stays English.
		Assert.Same(lm.defaultMissionList, lm.missionList);
		Assert.Equal("The Closed Road", ((MissionInfo)MissionInfo.missions[0]).title);
		Assert.Same(lm.defaultHelpText, lm.helpText);
		Assert.True(Logged("WARNING: Couldn't find credits (Danish/Credits), using default"));
		// German has no resources, so it is refused; both the current language and the saved
		// preference go back to English.
		Click("FlagGerman");
		Assert.True(Logged("WARNING: The language: German isn't valid - using \"English\""));
		Assert.Equal("English", LocalizationManager.language);
		Assert.Equal("English", PlayerPrefs.GetString("GCP:Language"));
		Assert.True(Shown("Single Mission") && Shown("FlagEnglishSelected"));
	}

	[Fact]
	public void Languages_LoadWhatTheLanguageHasAndSwapScripts()
	{
		// Danish gets a script only for Leah, plus help, credits, missions and headlines; Muhammed
		// has no Danish script and keeps the English one with a warning.
		TextAsset leah = Host.NewTextAsset("Leah", "<script/>");
		Host.RegisterResource("Danish/Dialogue/Leah", leah);
		Host.RegisterResource("Danish/Help", Host.NewTextAsset("Help", "HJÆLP TEKST"));
		Host.RegisterResource("Danish/Credits", Host.NewTextAsset("Credits", "TAK"));
		Host.RegisterResource("Danish/Missions", Host.NewTextAsset("Missions", "<missionlist>\n<mission id=\"a\">\n<title>Den lukkede vej</title>\n</mission>\n</missionlist>"));
		Host.RegisterResource("Danish/Headlines", Host.NewTextAsset("Headlines", "<headlinelist>\n<mission id=\"a\">\n<headline>Vejen lukket</headline>\n</mission>\n</headlinelist>"));
		StartMission(0);
		ConversationAgent agent = Get<ConversationAgent>(Find("Leah")), other = Get<ConversationAgent>(Find("Muhammed"));
		Host.CallContextMenu(LocalizationManager.get, "Switch to Danish");
		Assert.Same(leah, agent.dialogue);
		Assert.Equal("Muhammed", other.dialogue.name);
		Assert.True(Logged("WARNING: Muhammed in Danish not found for Muhammed, using default instead"));
		Assert.Equal("TAK", LocalizationManager.get.GetCredits());
		Assert.Equal("Vejen lukket", ArticleHeadline.Get(0, 0));
		Assert.Equal("Den lukkede vej", ((MissionInfo)MissionInfo.missions[0]).title);
		Step(2);
		Click("HJÆLP");
		Assert.True(Shown("HJÆLP TEKST") && Shown("Fortsæt"));

		// Switching back reloads the English assets, so Leah's dialogue is again the asset loaded
		// from English/Dialogue/Leah.
		Host.CallContextMenu(LocalizationManager.get, "Switch to English");
		Assert.Equal("Road by the Market Closed for a Morning", ArticleHeadline.Get(0, 0));
		Assert.Same(Resources.Load("English/Dialogue/Leah", typeof(TextAsset)), agent.dialogue);
	}

	[Fact]
	public void Article_WrittenSubmittedAndShownAgainInTheMissionList()
	{
		StartMission(0);
		GUIControlInfo tag = Host.controls.Last(c => c.text == "Leah");
		// Clicks a point below and to the right of Leah's name tag to start talking to her.
		Host.ClickMouse(tag.rect.x + 200, tag.rect.y + 70);
		// The replies are chosen in this order; Say matches each by its start, so "Quote (0/15)"
		// takes the first quote offered.
		foreach (string r in new[] { "Yes. Which paper", "The neutral paper.", "What happened here", "Quote (0/15)", "That must have been hard", "Quote (1/15)", "Let me ask something else." })
			Say(r);
		// The best three news values: 3 + 2 + none.
		QuoteManager qm = QuoteManager.get;
		Hashtable vars = ConversationManager.get.parser.variables;
		Assert.Equal(5f, vars["g_quote_max_newsvalue"]);
		Quote a = new Quote("a", 1, 0, 0, ""), b = new Quote("b", 3, 0, 0, "");
		qm.AddQuote(a);
		// The new quote's news value 1 joins the best three: 3 + 2 + 1 = 6. Adding b (3) then
		// gives 3 + 3 + 2 = 8.
		Assert.Equal(6f, vars["g_quote_max_newsvalue"]);
		qm.AddQuote(b);
		Assert.Equal(8f, vars["g_quote_max_newsvalue"]);
		qm.RemoveQuote(a);
		// Removing both quotes leaves only the two quotes from the interview.
		qm.RemoveQuote(b);
		Say("I have enough for my article.");
		// Waits up to 300 steps for the article screen, then two more steps so its controls are
		// drawn.
		for (int n = 0; MissionManager.gameMode != GameMode.ARTICLE && n < 300; n++) Step();
		Step(2);

		Click("QUOTES");
		Say("QUOTE 1");
		Assert.True(Drawn("qBodyText", Q1));
		Click("Body");
		Say("QUOTE 2");
		// Quote 2 placed in the lead (text1) while quote 1 stays in the body (text2).
		Click("Lead");
		Assert.True(Drawn("text1", Q2) && Drawn("text2", Q1));
		Say("QUOTE 2");
		Click("Caption");
		// Moving quote 2 to the caption empties the lead: a quote holds only one slot at a time.
		Assert.True(Drawn("text1", "") && Drawn("text3", Q2));
		Click("Back");
		Click("HEADLINE");
		Say("Headline 2");
		Assert.True(Drawn("headline", "Shops Wait for Deliveries as Road Stays Shut") && Shown("QUOTES"));
		Click("PHOTOS");
		Click("Mission1Photo2");
		// The toggle, the large view and the paper's photo.
		Assert.Equal(3, Host.controls.Count(c => c.textureName == "Mission1Photo2"));

		// Played as a campaign mission, so the article is kept in the profile.
		MissionLoader.get.singleMission = false;
		Click("Submit");
		Assert.True(Shown("Editor: A fair start, but it leans to one side. Give both sides room."));
		// The values are compared as boxed floats. Leah's trust has been turned into attitude 1
		// and set back to 0.
		Assert.Equal(new object[] { 5f / 9, 2f / 6, 1f / 6, 1f, 1f, 0f },
			new[] { "g_player_level", "g_israeli_alignment", "g_palestinian_alignment", "g_m1_leah_quoted", "g_leah_attitude", "g_leah_trust" }.Select(k => Globals[k]));
		Click("Continue");
		Assert.Equal(GameMode.EXTRO, MissionManager.gameMode);
		// Escape leaves the ending and returns to the mission list, where clicking the mission
		// shows the kept article.
		Host.PressKey(KeyCode.Escape);
		for (int n = 0; !Shown("The Closed Road") && n < 300; n++) Step();
		Click("The Closed Road");
		Assert.True(Drawn("text2", Q1) && Drawn("text3", Q2) && Drawn("headline", "Shops Wait for Deliveries as Road Stays Shut"));
		Assert.True(Shown("Mission1Photo2") && Shown("NeutralPaperTop"));

		// Reloads the profile from storage, so this checks what was saved rather than what is held
		// in memory.
		GameProfile saved = GameProfile.LoadProfile(MissionLoader.get.currentProfile.profileName, MissionLoader.get.currentSave);
		// The list starts with the lead, body and caption texts, in that order.
		Assert.Equal(new ArrayList { "", Q1, Q2, 0, 1, 1, 0, 2, 1 }, saved.GetMissionArticle("Embedded").GetArrayList());
		Assert.Equal(1, saved.GetMissionArticleType("Embedded"));
	}

	// Mission 1 played alone with these quotes placed (or not, at -1), debriefs named by paper and index.
	static QuoteManager Written(params Quote[] quotes)
	{
		StartMission(0);
		MissionInfo m = MissionLoader.get.currentMissionInfo;
		m.palestinianDebrief = new[] { "P0", "P1", "P2", "P3" };
		m.neutralDebrief = new[] { "N0", "N1", "N2", "N3" };
		m.israeliDebrief = new[] { "I0", "I1", "I2", "I3" };
		// Replaces the quote list, so only the given quotes count.
		QuoteManager.get.quotes = new ArrayList(quotes);
		return QuoteManager.get;
	}

	static Quote At(int pos, int news, int isr, int pal, string flag = "")
	{
		// The text joins news, the two alignments and the flag, so At(0, 6, 0, 4, "g_a") is "quote
		// 604g_a".
		Quote q = new Quote("quote " + news + isr + pal + flag, news, isr, pal, flag, "x");
		q.selectedPos = pos;
		return q;
	}

	[Theory]
	[InlineData("g_m1_newspaper_pal", 9, 0, 2, 1.25f, "P3")]
	[InlineData("g_m1_newspaper_israeli", 9, 0, 2, 0.25f, "I0")]
	[InlineData("g_m1_newspaper_neutral", 9, 0, 2, 0.75f, "N2")]
	[InlineData("g_m1_newspaper_neutral", 4, 1, 1, 0.5556f, "N1")]
	[InlineData("g_m1_newspaper_neutral", 9, 0, 4, 0.75f, "N2")]
	[InlineData("g_m1_newspaper_israeli g_m1_newspaper_pal", 9, 0, 2, 1.25f, "P3")]
	[InlineData("g_m2_newspaper_pal", 9, 0, 2, 0.75f, "N2")]
	public void SubmitArticle_DebriefByPaperAndGain(string papers, int news, int isr, int pal, float level, string debrief)
	{
		QuoteManager qm = Written(At(1, news, isr, pal));
		foreach (string p in papers.Split(' ')) Globals[p] = 1f;
		qm.SubmitArticle();
		Step(2);
		Assert.Equal(level, (float)Globals["g_player_level"], 3);
		Assert.True(Shown(debrief));
		Assert.Equal(papers.StartsWith("g_m2"), Logged("ERROR: Unable to determine selected paper for mission 1 - returning 1"));
	}

	[Fact]
	public void SubmitArticle_WithNoMissionLoaderStillDebriefs()
	{
		QuoteManager qm = Written(At(0, 6, 0, 2));
		Globals["g_m1_newspaper_neutral"] = 1f;
		// Clears MissionLoader's private static instance; submitting must still debrief without
		// errors and show the Continue button.
		typeof(MissionLoader).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		qm.SubmitArticle();
		Step(2);
		Assert.Empty(Errors());
		Assert.True(Shown(Local.STR["CONTINUE"]));
	}

	[Fact]
	public void SubmitArticle_SetsFlagsTurnsTrustIntoAttitudeAndClamps()
	{
		// The third quote is not placed (-1), so its flag g_c stays unset and its values do not
		// count.
		QuoteManager qm = Written(At(0, 6, 0, 4, "g_a"), At(2, 6, 0, 4, "g_b"), At(-1, 3, 3, 0, "g_c"));
		Globals["g_m1_newspaper_pal"] = 1f;
		// 5.8 plus the gain stops at 6. The Palestinian alignment 9.9 stops at 10.
		Globals["g_player_level"] = 5.8f;
		Globals["g_israeli_alignment"] = 9.9f;
		Globals["g_palestinian_alignment"] = 9.9f;
		Globals["g_leah_trust"] = -2f;
		Globals["g_omri_trust"] = 0f;
		Globals["g_roi_trust"] = 3f;
		// An int, not a float: Baz gets no attitude and his trust stays 5.
		Globals["g_baz_trust"] = 5;
		qm.SubmitArticle();
		Step(2);
		// News 12 counts as 9 and each alignment 4 as 2; the level stops at 6, so the gain is small.
		Assert.Equal(new object[] { 6f, 9.9f, 10f, 1f, 1f, null }, new[] { "g_player_level", "g_israeli_alignment", "g_palestinian_alignment", "g_a", "g_b", "g_c" }.Select(k => Globals[k]));
		Assert.True(Shown("P0"));
		// Float trusts -2, 0 and 3 become attitudes -1, 0 and 1, and each is set back to 0.
		Assert.Equal(new object[] { -1f, 0f, 1f, null, 0f, 0f, 0f, 5 }, new[] { "leah", "omri", "roi", "baz" }.Select(n => Globals["g_" + n + "_attitude"])
			.Concat(new[] { "leah", "omri", "roi", "baz" }.Select(n => Globals["g_" + n + "_trust"])));
		// Slots follow selectedPos: 0 holds g_a, 1 is empty and 2 holds g_b.
		Assert.Equal(new[] { "quote 604g_a", "", "quote 604g_b" }, qm.article.quotes);
		Assert.Equal(new[] { 0, 4 }, new[] { qm.article.isrAlign, qm.article.palAlign });
		// Played alone, nothing is kept in the profile.
		Assert.Null(MissionLoader.get.currentProfile.GetMissionArticle("Embedded"));
		Click("Continue");
		Assert.Equal(GameMode.EXTRO, MissionManager.gameMode);
	}
}
