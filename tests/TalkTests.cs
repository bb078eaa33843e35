// Talks with Leah in the example's mission (her script English/Dialogue/Leah.xml),
// through ConversationManager and ConversationGUI as the game joins them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TalkTests : World
{
	const string Road = "The road by the market was closed all morning. Nobody told us why.";

	/// <summary>
	/// Leah is looked up on each use, so the value follows the current mission's NPC.
	/// </summary>
	static ConversationAgent Leah { get { return Get<ConversationAgent>(Find("Leah")); } }

	static Hashtable Globals { get { return ConversationManager.get.globalVariables; } }

	static void Reply(string text)
	{
		// Asserting first gives a failure that names the missing reply, instead of a click on
		// nothing.
		Assert.True(Shown(text), text);
		Click(text);
	}

	// A mouse click on a world point as Camera.main shows it.
	static void ClickAt(Vector3 p)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		// Screen y counts up from the bottom while GUI clicks count from the top, so y is flipped;
		// the two steps let the click be handled.
		Host.ClickMouse(s.x, Screen.height - s.y);
		Step(2);
	}

	static float Knob()
	{
		// The last control drawn with the "TrustKnob" style is used, and its x follows trust along
		// the bar.
		return Host.controls.Last(c => c.style == "TrustKnob").rect.x;
	}

	[Fact]
	public void Talk_RepliesLeadThroughCards()
	{
		StartMission(0);
		float fov = Camera.main.fieldOfView;
		TalkTo("Leah");
		Assert.Equal(GameMode.TALKING, MissionManager.gameMode);
		Assert.True(Shown("Hello. I run the cafe on this street. Are you the new reporter?"));
		Reply("What happened here this morning?");
		Assert.True(Shown(Road));
		// The card that tells of the road does not offer "Goodbye.".
		Assert.False(Shown("Goodbye."));
		Reply("That must have been hard for the cafe.");
		// GetCard is the current card, so this reply led to the card named "cafe".
		Assert.Equal("cafe", ConversationManager.get.GetCard.name);
		Reply("Let me ask something else.");
		Reply("Goodbye.");
		Assert.False(ConversationManager.get.isRunning);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.False(Shown("Goodbye."));
		// The shots are framed at the play camera's angle, so the view stays the same after the talk.
		Assert.Equal(fov, Camera.main.fieldOfView);
		Assert.Empty(Errors());
	}

	[Fact]
	public void Condition_HidesReply()
	{
		StartMission(0);
		ClickAt(Find("Noticeboard").transform.position);
		TalkTo("Leah");
		// This reply is hidden before a paper is chosen; after the neutral paper is chosen, the
		// paper question hides instead.
		Assert.False(Shown("Who else should I talk to?"));
		Reply("Yes. Which paper should I write for?");
		Reply("The neutral paper.");
		Assert.False(Shown("Yes. Which paper should I write for?"));
		// The notice board was read.
		Assert.True(Shown("I read the notice on the board."));
	}

	[Fact]
	public void VariablesAndTrust_ReachGlobals_TrustBarShowsThem()
	{
		StartMission(0);
		TalkTo("Leah");
		// The knob starts 94 past 15 and moves to 113 after the cafe reply; the next talk starts
		// from there.
		Assert.Equal(15 + 94, Knob());
		Reply("What happened here this morning?");
		Reply("That must have been hard for the cafe.");
		Assert.Equal(15 + 113, Knob());
		Reply("Let me ask something else.");
		Reply("Yes. Which paper should I write for?");
		Reply("The Israeli paper.");
		Reply("Goodbye.");
		// Trust is stored as the global g_leah_trust, never as a plain "trust", and is added to
		// the score keeper's sum.
		Assert.Equal(1f, Globals["g_leah_trust"]);
		Assert.Equal(1f, Globals["g_m1_newspaper_israeli"]);
		Assert.Equal(1f, Globals["g_m1_paper_chosen"]);
		Assert.False(Globals.Contains("trust"));
		Assert.Equal(1f, MissionScoreKeeper.get.trustSummed);
		TalkTo("Leah");
		Assert.Equal(15 + 113, Knob());
		Assert.True(Shown("Who else should I talk to?"));
	}

	[Fact]
	public void Quote_TakenOnce_ListedAndDeletedInNotebook()
	{
		StartMission(0);
		TalkTo("Leah");
		Reply("What happened here this morning?");
		// The second click on the same card adds nothing, so the list holds one quote.
		Click("Quote (0/15)");
		Click("Quote (1/15)");
		Quote q = QuoteManager.get.quotes.Cast<Quote>().Single();
		// The fields are joined in order: news value 3, Israeli alignment 1, Palestinian alignment
		// 0, then flag, author and text.
		Assert.Equal("3 1 0 g_m1_leah_quoted Leah " + Road, string.Join(" ", q.newsValue, q.israeliAlignment, q.palestinianAlignment, q.flag, q.author, q.quote));
		// Fourteen fillers bring the notebook to its limit of 15.
		for (int i = 0; i < 14; i++) QuoteManager.get.AddQuote(new Quote("Filler " + i, 1, 0, 0, "Test"));
		Reply("That must have been hard for the cafe.");
		Click("Quote (15/15)");
		Assert.Equal(15, QuoteManager.get.currentQuoteNumber);
		// At 15 of 15 the click does not take the cafe card's quote.
		Assert.False(QuoteManager.get.HasQuote(ConversationManager.get.GetCard.quote));
		Reply("Let me ask something else.");
		Reply("Goodbye.");
		Host.PressKey(KeyCode.N);
		Step(2);
		Assert.True(Shown("Quote 15 of 15"));
		Assert.True(Shown(Road));
		Click("Delete");
		Assert.False(Shown(Road));
		// Deleting the road quote leaves the 14 fillers, each with news value 1.
		Assert.Equal(14, QuoteManager.get.currentQuoteNumber);
		// The next talk reads the notebook's best three from the globals: 1 + 1 + 1.
		Assert.Equal(3f, Globals["g_quote_max_newsvalue"]);
	}

	[Fact]
	public void OnceOnlyReply_StaysHiddenForTheMission()
	{
		StartMission(0);
		TalkTo("Leah");
		Reply("Can I buy you a coffee?");
		Reply("Thank you.");
		Assert.False(Shown("Can I buy you a coffee?"));
		Reply("Goodbye.");
		TalkTo("Leah");
		Assert.True(Shown("Goodbye."));
		Assert.False(Shown("Can I buy you a coffee?"));
		// The once-only mark is a global whose key starts with g_leah and contains "%once", so it
		// outlasts the talk.
		Assert.Contains(Globals.Keys.Cast<string>(), k => k.StartsWith("g_leah") && k.Contains("%once"));
	}

	[Fact]
	public void MissionEvent_FromTalk_ScoredAndFreesMuhammed()
	{
		StartMission(0);
		TalkTo("Leah");
		Reply("Can I buy you a coffee?");
		Reply("Thank you.");
		// The score stays 0 until the mission event fires at the end of the talk.
		Assert.Equal(0, MissionScoreKeeper.get.currentScore);
		Reply("Who else should I talk to?");
		Reply("Thank you. Goodbye.");
		Assert.True(MissionManager.get.EventFired("s_I_Leah"));
		Assert.Equal(1, MissionScoreKeeper.get.currentScore);
		Assert.True(Shown("Muhammed"));
	}

	[Fact]
	public void ClickToTalk_AndEndButton_EndTalkEarly()
	{
		StartMission(0);
		GameObject sign = Make("Sign", typeof(BoxCollider), typeof(ClickToTalk));
		sign.transform.position = Leah.transform.position + new Vector3(0, 3, 0);
		Get<ClickToTalk>(sign).npc = Leah;
		GameObject end = Make("End", typeof(GUIText), typeof(BoxCollider), typeof(EndConversationButton));
		end.transform.position = sign.transform.position + new Vector3(0, 3, 0);
		ClickAt(sign.transform.position);
		Assert.True(ConversationManager.get.isRunning);
		Reply("What happened here this morning?");
		// A second click on the sign during the talk ends it.
		ClickAt(sign.transform.position);
		Assert.False(ConversationManager.get.isRunning);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		// Leaving does not take the first reply (trust +1).
		Assert.NotEqual(1f, Globals["g_leah_trust"] ?? 0f);
		ClickAt(sign.transform.position);
		Assert.True(ConversationManager.get.isRunning);
		// The EndConversationButton ends the talk in the same way.
		ClickAt(end.transform.position);
		Assert.False(ConversationManager.get.isRunning);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.Empty(Errors());
	}

	[Fact]
	public void MalformedScript_LoggedByLine_TalkEndsAtOnce()
	{
		StartMission(0);
		TextAsset broken = Host.NewTextAsset("Broken", "<script>\n<card name=\"a\">\n<reply text=\"x\"><goto card=\"b\"/></reply></card></script>");
		Leah.AddConversation(new ConversationPart(broken, "g_broken"));
		Globals["g_broken"] = 1f;
		TalkTo("Leah");
		// The error names the NPC and the script line; the talk ends at once, and the bad card is
		// never shown.
		Assert.Contains(Errors(), e => e.Contains("Leah: There is no card named 'b'. Line 3"));
		Assert.False(ConversationManager.get.isRunning);
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.False(Shown("x"));
	}

	[Fact]
	public void NpcFace_FollowsTheLine()
	{
		StartMission(0);
		TalkTo("Leah");
		AnimationController face = Leah.AnimationController;
		Assert.True(face.IsPlaying("BlankEmotion"));
		Reply("What happened here this morning?");
		Assert.True(face.IsPlaying("Worry"));
		// The speak length is 0.1 s for each letter of the line, plus one more.
		Assert.Equal(0.1f * (Road.Length + 1), face.GetSpeakLength(), 3);
		Reply("Hurry up, I have a deadline.");
		Assert.True(face.IsPlaying("Anger"));
		// The mouth shapes "Then I will keep it short. ..." letter by letter during the talk.
		string[] mouth = { "BlankFace", "BlankMouth", "A", "E_I", "O", "F", "M_P" };
		List<string> shapes = new List<string>();
		for (int i = 0; i < 60; i++)
		{
			// Each step records the first mouth shape playing, but only when it differs from the
			// last one, so the list holds the changes in order.
			string now = mouth.First(face.IsPlaying);
			if (shapes.Count == 0 || shapes.Last() != now) shapes.Add(now);
			Step();
		}
		Assert.Equal(new[] { "E_I", "BlankMouth", "E_I", "BlankMouth", "E_I", "BlankMouth", "E_I", "M_P" }, shapes.Take(8));
	}
}
