// Missions and headlines read from their XML, and Local's string table.
using UnityEngine;
using Xunit;

public class TextAssetTests : PathAndCameraWorld
{
	[Fact]
	public void MissionInfo_ReadsTheMissionList()
	{
		MissionInfo.SetSourceScript(Host.NewTextAsset("Missions", @"<?xml version=""1.0""?>
<!-- two missions -->
<missionlist>
	<mission id=""m1"">
		<title>Road <b>closed</b></title>
		<p>One.</p>
		<p>Two.</p>
		<extro1>E1</extro1>
		<extro2>E2</extro2>
		<israeliDebrief>I1</israeliDebrief>
		<israeliDebrief>I2</israeliDebrief>
		<palestinianDebrief>P1</palestinianDebrief>
	</mission>
	<mission id=""m2""><title>T2</title><p>A</p><p>B</p></mission>
</missionlist>"));
		Assert.Empty(Errors());
		Assert.Equal(2, MissionInfo.missions.Count);
		MissionInfo m = (MissionInfo)MissionInfo.missions[0];
		// The title keeps its inner markup as text, and the description joins the <p> texts
		// without their tags and with nothing between them: "One.Two.".
		Assert.Equal(new[] { "m1", "Road <b>closed</b>", "One.Two.", "E1", "E2" }, new[] { m.id, m.title, m.description, m.extro1, m.extro2 });
		// Repeated debrief elements are gathered in order, and a kind that never appears gives an
		// empty list.
		Assert.Equal(new[] { "I1", "I2" }, m.israeliDebrief);
		Assert.Equal(new[] { "P1" }, m.palestinianDebrief);
		Assert.Empty(m.neutralDebrief);
		// Elements written back to back are each read.
		MissionInfo m2 = (MissionInfo)MissionInfo.missions[1];
		Assert.Equal(new[] { "T2", "AB" }, new[] { m2.title, m2.description });
	}

	// Each error names the source and the reader's line and column: after the element for one read whole.
	[Fact]
	public void MissionInfo_LogsMisplacedTagsWithTheirPlace()
	{
		MissionInfo.SetSourceScript(Host.NewTextAsset("Bad", "<missionlist>\n<title>T</title>\n<mission>\n<foo/>\nloose\n</mission>\n</missionlist>"));
		Assert.Equal(new[]
		{
			"ERROR: Title is only allowed inside a <Mission> structure. Bad:(2,17)",
			"ERROR: Mission does not have an ID tag. Bad:(3,2)",
			"ERROR: Unexpected tag type foo. Bad:(4,2)",
			"ERROR: Bare text is only valid inside <p> tags. Bad:(4,7)",
		}, Errors());
		// The errors are logged, yet the mission without an id is still read, so the list has one
		// mission.
		Assert.Single(MissionInfo.missions);
	}

	[Fact]
	public void ArticleHeadline_ReadsHeadlinesByMissionOrder()
	{
		ArticleHeadline.SetSourceScript(Host.NewTextAsset("Headlines", @"<headlinelist>
	<mission id=""b"">
		<headline>First <i>one</i></headline>
		<headline>Second</headline>
	</mission>
	<mission id=""a""><headline>Other</headline><headline>Last</headline></mission>
</headlinelist>"));
		Assert.Empty(Errors());
		// Get takes the mission's place in the file and the headline's place within it, not the
		// id: "b" comes first, so it is mission 0.
		Assert.Equal("First <i>one</i>", ArticleHeadline.Get(0, 0));
		Assert.Equal("Second", ArticleHeadline.Get(0, 1));
		Assert.Equal("Other", ArticleHeadline.Get(1, 0));
		Assert.Equal("Last", ArticleHeadline.Get(1, 1));

		ArticleHeadline.SetSourceScript(Host.NewTextAsset("Bad", "<headlinelist>\n<headline>H</headline>\n<mission>\n<what/>\n</mission>\n</headlinelist>"));
		Assert.Equal(new[]
		{
			"ERROR: <headline> is only allowed inside a <Mission> structure. Bad:(2,23)",
			"ERROR: Mission does not have an ID tag. Bad:(3,2)",
		}, Errors());
		// An unknown element inside a mission is only logged, not reported as an error.
		Assert.True(Logged("LOG: Unknown element: what:(4,2)"));
	}

	[Fact]
	public void GameMenu_ReadsElementsWrittenBackToBack()
	{
		Host.RegisterScene(0, "menu", () =>
		{
			GameMenu menu = (GameMenu)new GameObject("GameMenu").AddComponent(typeof(GameMenu));
			menu.missionSource = Host.NewTextAsset("Menu", "<missionlist><mission id=\"a\"><title>T</title><p>One</p><p>Two</p></mission></missionlist>");
		});
		Host.LoadLevel(0);
		object m = ((System.Collections.ArrayList)Field(GameMenu.get, "missions"))[0];
		// Unlike MissionInfo, GameMenu keeps the <p> tags in the description.
		Assert.Equal(new[] { "T", "<p>One</p><p>Two</p>" }, new[] { Field(m, "title"), Field(m, "description") });
	}

	class HelloLabel : MonoBehaviour
	{
		/// <summary>
		/// The label reads Local.GUI in every OnGUI, so loading another language changes the text
		/// shown.
		/// </summary>
		void OnGUI() { GUI.Label(new Rect(0, 0, 100, 20), Local.GUI["Hello"]); }
	}

	[Fact]
	public void Local_ReadsTheTableWithCommentsDuplicatesAndMissingKeys()
	{
		// In the table, "//" starts a comment, also after a value; \n and \t become control
		// characters; only the first colon splits key from value; an empty line is skipped; a
		// repeated key warns and keeps its first value; a line without a colon warns.
		Local.LoadLanguage(Host.NewTextAsset("Strings", "// a comment\nHello: Hi there // trailing\nMulti: a\\nb\\tc\nUrl: see: this\n\n Hello: Again\nNoColon\n"));
		Assert.Equal("Hi there", Local.STR["Hello"]);
		Assert.Equal("a\nb\tc", Local.STR["Multi"]);
		Assert.Equal("see: this", Local.STR["Url"]);
		// A missing key gives its name after "__" instead of failing.
		Assert.Equal("__Missing", Local.STR["Missing"]);
		Make("Label", typeof(HelloLabel));
		Step();
		Assert.True(Shown("Hi there"));
		Assert.True(Logged("WARNING: Duplicate key in Strings on line 6, keys must be unique:\nHello"));
		Assert.True(Logged("WARNING: No ':' found in Strings on line 7:\nNoColon"));

		Local.LoadLanguage(Host.NewTextAsset("Other", "Hello: Hej"));
		Step();
		Assert.True(Shown("Hej"));
		// Loading another file replaces the whole table, so Multi, absent from it, now reads
		// "__Multi".
		Assert.Equal("__Multi", Local.STR["Multi"]);
	}
}
