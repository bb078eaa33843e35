// Mission events: MissionManager's events, the score, props, area triggers and the HUD's
// flash signals, on the example's mission level.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class HudWorld : World
{
	// The flash flags are static and outlive a test.
	protected HudWorld()
	{
		// xUnit builds a new test class instance for each test, so the constructor is where these
		// flags are cleared before each one.
		OverlayGUI.flashMap = OverlayGUI.flashNotebook = OverlayGUI.flashQuote = false;
	}

	// The names MissionManager fires from now on, in order.
	protected static List<string> Listen()
	{
		List<string> heard = new List<string>();
		// The handler stays on the event for the rest of the test; the list fills as names are
		// fired.
		MissionManager.get.MissionEvent += (s, name) => heard.Add(name);
		return heard;
	}

	protected static GUIControlInfo Control(string text)
	{
		// Last picks the most recently drawn match, by text or by texture name; when nothing
		// matches it throws.
		return Host.controls.Last(c => c.text == text || c.textureName == text);
	}

	// Presses a key for one frame, then runs one more.
	protected static void Press(KeyCode key)
	{
		Host.PressKey(key);
		Step(2);
	}
}

public class MissionEventTests : HudWorld
{
	[Fact]
	public void Events_NowAndTimed_EarliestFirst()
	{
		StartMission(0);
		List<string> heard = Listen();
		MissionManager mm = MissionManager.get;
		mm.FireMissionEvent("now");
		mm.FireTimedMissionEvent("late", 1);
		mm.FireTimedMissionEvent("soon", 0.5f);
		mm.FireTimedMissionEvent("zero", 0);
		// A delay of 0 fires at once, like a plain event; the other timed events are not yet
		// heard.
		Assert.Equal(new[] { "now", "zero" }, heard);
		Assert.True(mm.EventFired("now") && !mm.EventFired("soon"));
		Step(24);
		Assert.Equal(2, heard.Count);
		// "soon" is not heard after 24 steps but is by 26, and "late" by 51; the step counts
		// bracket half a second and one second.
		Step(2);
		Assert.Equal("soon", heard.Last());
		Step(25);
		Assert.Equal(new[] { "now", "zero", "soon", "late" }, heard);
		Assert.True(mm.EventFired("late"));
	}

	[Fact]
	public void Delayed_FiresAtTheTalksNextStepOrBackInPlay_NotInACutscene()
	{
		StartMission(0);
		List<string> heard = Listen();
		TalkTo("Leah");
		Click("Can I buy you a coffee?");
		Click("Thank you.");
		Click("Who else should I talk to?");
		Assert.Equal(new[] { "s_I_Leah" }, heard);
		Assert.True(Get<ConversationAgent>(Find("Muhammed")).isAvailableForConversation);
		MissionManager.get.FireMissionEventDelayed("d");
		Step(5);
		// A delayed event waits out the talk, these five steps included.
		Assert.False(MissionManager.get.EventFired("d"));
		Click("Thank you. Goodbye.");
		Assert.Equal(GameMode.PLAYING, MissionManager.gameMode);
		Assert.True(MissionManager.get.EventFired("d"));
		Assert.True(Shown("Muhammed") && Shown("Score 01/03"));
		MissionManager.get.FireMissionEventDelayed("c");
		MissionManager.gameMode = GameMode.CUTSCENE;
		Assert.False(MissionManager.get.EventFired("c"));
		MissionManager.gameMode = GameMode.PLAYING;
		// Setting gameMode back to PLAYING fires it straight away, without a Step.
		Assert.Equal(new[] { "s_I_Leah", "d", "c" }, heard);
	}

	[Fact]
	public void Score_OnePayoutAnEvent_MissionStart_BonusAndTrustFloatsOnly()
	{
		StartMission(0);
		MissionScoreKeeper keeper = MissionScoreKeeper.get;
		foreach (string e in new[] { "s_I_Leah", "s_I_Leah", "other" })
			MissionManager.get.FireMissionEvent(e);
		Step(2);
		// Firing s_I_Leah twice pays once, and "other" pays nothing: 1 out of a total of 3.
		Assert.Equal(1, keeper.currentScore);
		Assert.True(Shown("Score 01/03"));
		MissionEventScore start = Get<MissionEventScore>(Make("Start", typeof(MissionEventScore)));
		start.eventName = "_MissionStart";
		start.score = 4;
		Get<MissionEventScore>(Make("Again", typeof(MissionEventScore))).eventName = "s_I_Leah";
		keeper.Initialize();
		// Initialize recounts. The total goes from 3 to 7 with the start entry's 4, and the score
		// restarts at the _MissionStart payout of 4. The second s_I_Leah entry is logged as a
		// duplicate.
		Assert.Equal(7, keeper.totalScore);
		Assert.Equal(4, keeper.currentScore);
		Assert.True(Logged("Event s_I_Leah is defined more than once"));
		Hashtable g = ConversationManager.get.globalVariables;
		g["g_bonus"] = 2.5f;
		g["g_leah_trust"] = 1.5f;
		g["g_muhammed_trust"] = 2;
		Assert.Equal(2.5f, keeper.bonusScore);
		// Only float globals count: Muhammed's trust is the int 2 and is left out, so the sum is
		// Leah's 1.5.
		Assert.Equal(1.5f, keeper.trustSummed);
		g["g_bonus"] = 3;
		Assert.Equal(0f, keeper.bonusScore);
	}

	[Fact]
	public void Prop_TintsUnderTheMouse_ClickSetsItsVariableAndFiresItsSignal()
	{
		StartMission(0);
		List<string> heard = Listen();
		GameObject board = Find("Noticeboard");
		InteractiveProp prop = Get<InteractiveProp>(board);
		Material m = Get<MeshRenderer>(board).material;
		Color before = m.GetColor("_Color");
		Rect label = Control("Notice board").rect;
		Assert.Equal(prop.labelPosition.x, label.x + label.width / 2, 2);
		Vector3 s = Camera.main.WorldToScreenPoint(board.transform.position);
		// Screen points count y from the bottom and GUI points from the top, so y is flipped.
		Host.MoveMouse(s.x, Screen.height - s.y);
		Step(3);
		Color c = m.GetColor("_Color");
		// Under the mouse the material turns red, with green and blue at 0.51 after three steps.
		Assert.Equal(new[] { 1f, 0.51f, 0.51f }, new[] { c.r, c.g, c.b }.Select(v => Mathf.Round(v * 100) / 100));
		Step(60);
		// Sixty steps later, still hovered, the tint has nearly faded back.
		Assert.True(m.GetColor("_Color").g > 0.9f);
		for (int i = 0; i < 2; i++)
		{
			Host.ClickMouse(s.x, Screen.height - s.y);
			Step(2);
		}
		Assert.Equal(1f, ConversationManager.get.globalVariables["g_read_noticeboard"]);
		Assert.Equal("g_read_noticeboard", prop.setVariable);
		// Two clicks set the variable to 1 and fire flashnotebook each time.
		Assert.Equal(new[] { "flashnotebook", "flashnotebook" }, heard);
		Host.MoveMouse(5, 400);
		Step(2);
		// Moving the mouse away restores the exact starting colour.
		Assert.Equal(before, m.GetColor("_Color"));
		board.active = false;
		Step(2);
		Assert.False(Shown("Notice board"));
	}

	[Theory]
	[InlineData(AREA_TRIGGER_CONDITION.ALWAYS, null, true, 1)]
	[InlineData(AREA_TRIGGER_CONDITION.ALWAYS, null, false, 2)]
	[InlineData(AREA_TRIGGER_CONDITION.IF, 1f, false, 2)]
	[InlineData(AREA_TRIGGER_CONDITION.IF, 0f, false, 0)]
	[InlineData(AREA_TRIGGER_CONDITION.IF, null, false, 0)]
	[InlineData(AREA_TRIGGER_CONDITION.IF_NOT, null, true, 1)]
	[InlineData(AREA_TRIGGER_CONDITION.IF_NOT, 2f, false, 0)]
	public void AreaTrigger_FiresOnItsCondition_OneShotOnce(AREA_TRIGGER_CONDITION condition, object value, bool oneShot, int fires)
	{
		StartMission(0);
		AreaTrigger trigger = Get<AreaTrigger>(Find("MarketTrigger"));
		trigger.condition = condition;
		trigger.oneShot = oneShot;
		trigger.variable = "g_market_open";
		if (value != null)
			ConversationManager.get.globalVariables["g_market_open"] = value;
		List<string> heard = Listen();
		// Each pass walks the player into the market area at (-15, 0, -15) and back to the origin,
		// two entries in all.
		for (int i = 0; i < 2; i++)
		{
			PersPlayer.get.transform.position = new Vector3(-15, 0, -15);
			Step(2);
			PersPlayer.get.transform.position = Vector3.zero;
			Step(2);
		}
		// IF fires for 1 but not for 0 or unset, IF_NOT fires for unset but not for 2, and oneShot
		// caps any of them at one.
		Assert.Equal(fires, heard.Count(n => n == "flashmap"));
	}

	[Fact]
	public void FlashSignals_AnyCase_LightTheButtonUntilUsed()
	{
		StartMission(0);
		foreach (string s in new[] { "FlashMap", "flashNOTEBOOK", "flashquote" })
			MissionManager.get.FireMissionEvent(s);
		Step(2);
		// MENU has no flash signal and keeps its caption style.
		Assert.Equal(new[] { "menuCaption", "flashMenu", "flashMenu" }, new[] { "MENU", "NOTEBOOK", "MAP" }.Select(b => Control(b).style));
		Click("MAP");
		Assert.False(OverlayGUI.flashMap);
		Press(KeyCode.Escape);
		Press(KeyCode.N);
		Assert.False(OverlayGUI.flashNotebook);
		Press(KeyCode.Escape);
		Assert.Equal("menuCaption", Control("MAP").style);
		TalkTo("Leah");
		Click("What happened here this morning?");
		Assert.True(OverlayGUI.flashQuote);
		Click("Quote (0/15)");
		Assert.False(OverlayGUI.flashQuote);
		// Clicking the quote button takes the quote, and the count goes to 1.
		Assert.Equal(1, QuoteManager.get.currentQuoteNumber);
	}
}
