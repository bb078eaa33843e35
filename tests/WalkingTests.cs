/*
 * Tests that drive the game through the shared World helpers. Each test either starts a mission
 * through the menu or builds bare objects, then feeds mouse clicks and keys into Host and steps
 * frames. It then checks the player's private state field, the clip being played, positions, and
 * ConversationManager. The NPCAction subclass records the order in which an NPC's queue runs its
 * actions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WalkingTests : World
{
	static PlayerState State()
	{
		// Reads the private "state" field of the PersPlayer.get instance by reflection, so
		// renaming that field breaks every test here.
		return (PlayerState)typeof(PersPlayer).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PersPlayer.get);
	}

	static bool Playing(string clip)
	{
		return PersPlayer.get.AnimationController.IsPlaying(clip);
	}

	// A mouse click on the ground point, through the main camera (screen y from the bottom).
	static void ClickGround(Vector3 ground)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(ground);
		// The projected y counts up from the bottom, so it is flipped before the click: with
		// Screen.height 600 and s.y 100 the click lands at y 500.
		Host.ClickMouse(s.x, Screen.height - s.y);
		Step(2);
	}

	// The ConversationAgent of the NPC with that name.
	static ConversationAgent Agent(string name)
	{
		return Get<ConversationAgent>(Find(name));
	}

	/// <summary>
	/// Runs twice: without Shift a click makes the player run with Run_Fast, and with Shift held
	/// the player walks.
	/// </summary>
	[Theory]
	[InlineData(false, PlayerState.RUN, "Run_Fast")]
	[InlineData(true, PlayerState.WALK, "Walk")]
	public void ClickOnGround_MovesThere_IdleOnArrival(bool shift, PlayerState moving, string loop)
	{
		StartMission(0);
		Host.HoldKey(KeyCode.LeftShift, shift);
		Vector3 target = new Vector3(4, 0, -8);
		ClickGround(target);
		Step(20);
		Assert.Equal(moving, State());
		Assert.True(Playing(loop));
		Vector3 mid = PersPlayer.get.transform.position;
		// The player starts at the origin, as ClickOffWalkableArea_PlayerStays checks. The target
		// is about 8.94 units away, so after 20 frames the player should be part of the way there,
		// not still at the start and not yet arrived.
		Assert.InRange(mid.magnitude, 0.3f, 5);
		Step(500);
		Assert.Equal(PlayerState.IDLE, State());
		Assert.True(Playing("Idle2"));
		Assert.True((PersPlayer.get.transform.position - target).magnitude < 0.05f);
	}

	[Fact]
	public void ClickOffWalkableArea_PlayerStays()
	{
		StartMission(0);
		// This point lies off the walkable area, so the click must leave the player idle at the
		// origin.
		ClickGround(new Vector3(45, 0, 10));
		Step(50);
		Assert.Equal(PlayerState.IDLE, State());
		Assert.Equal(Vector3.zero, PersPlayer.get.transform.position);
	}

	[Fact]
	public void ClickOnNameTag_WalksToChatSpotAndTalks()
	{
		StartMission(0);
		ConversationAgent leah = Agent("Leah");
		ClickTag("Leah");
		Step(20);
		Assert.Equal(PlayerState.RUN, State());
		// The talk starts only on arrival, not when the tag is clicked.
		Assert.False(ConversationManager.get.isRunning);
		Step(400);
		Assert.Equal(PlayerState.TALK, State());
		Assert.True(ConversationManager.get.isRunning);
		Assert.Same(leah, ConversationManager.get.npc);
		Assert.True((PersPlayer.get.transform.position - leah.chatSpot).magnitude < 0.01f);
	}

	[Fact]
	public void EnteringAreaTrigger_NpcStartsItsTalkThroughTheQueue()
	{
		StartMission(1);
		ClickGround(new Vector3(13, 0, -13));
		float longest = 0;
		// Stops on the first frame the talk runs, or after 400 frames, and records the largest
		// distance the player moved in a single frame.
		for (int i = 0; i < 400 && !ConversationManager.get.isRunning; i++)
		{
			Vector3 was = PersPlayer.get.transform.position;
			Step();
			longest = Mathf.Max(longest, (PersPlayer.get.transform.position - was).magnitude);
		}
		// The player walks over to the chat spot.
		Assert.True(longest < 0.2f);
		Assert.Equal(PlayerState.TALK, State());
		Assert.Same(Agent("Shopkeeper"), ConversationManager.get.npc);
		Assert.True((PersPlayer.get.transform.position - Agent("Shopkeeper").chatSpot).magnitude < 0.01f);
	}

	[Fact]
	public void Models_SpawnedFromSpriteNames_IdleLooping()
	{
		StartMission(0);
		ConversationAgent leah = Agent("Leah");
		AnimationController player = PersPlayer.get.AnimationController, npc = leah.AnimationController;
		// Each model hangs one level below its owner: leah.transform, then the spawned model, then
		// its animation controller.
		Assert.StartsWith(PersPlayer.get.male ? "malePlayer" : "femalePlayer", player.transform.parent.name);
		Assert.StartsWith("leah", npc.transform.parent.name);
		Assert.Same(leah.transform, npc.transform.parent.parent);
		foreach (AnimationController c in new[] { player, npc })
		{
			Assert.True(c.IsPlaying("Idle2"));
			Assert.True(c.hasFacialAnimations);
			Assert.True(c.HasAnimation("Walk") && c.HasAnimation("Blink"));
		}
		Assert.True(leah.IsVisible());
	}

	// Runs for its frames, once queueing another action in front of itself.
	class Act : NPCAction
	{
		public string name;
		public int frames = 1;
		public NPCAction front;
		public List<string> log;

		/// <summary>
		/// Logs its name and pushes front to the head of the queue once. It reports done when
		/// frames counts down to zero, so frames 2 runs on two calls.
		/// </summary>
		public override bool Run(NPC npc)
		{
			log.Add(name);
			if (front != null)
				npc.AddToQueue(front, true);
			front = null;
			return --frames <= 0;
		}
	}

	[Fact]
	public void AddToQueue_RunsInOrder_FrontFirst_OneAtATime()
	{
		Make("managers", typeof(NPCManager), typeof(SpriteManager));
		NPC npc = Get<NPC>(Make("walker", typeof(NPC)));
		List<string> log = new List<string>();
		Act d = new Act { name = "d", log = log };
		npc.AddToQueue(new Act { name = "a", log = log, front = d }, false);
		npc.AddToQueue(new Act { name = "b", log = log }, false);
		npc.AddToQueue(new Act { name = "c", log = log, frames = 2 }, true);
		Step(8);
		// c was queued in front with 2 frames, so it runs twice. Then a runs and pushes d ahead of
		// b, giving "c c a d b".
		Assert.Equal("c c a d b", string.Join(" ", log));
	}

	[Fact]
	public void NPCManager_AgentsApartFromNpcs_BothLeftOnDestroy()
	{
		StartMission(0);
		NPC walker = Get<NPC>(Make("walker", typeof(NPC)));
		walker.spriteName = SpriteName.oldMan;
		Step();
		// The new NPC is registered after one frame. Leah and Muhammed are listed only as
		// conversation agents.
		Assert.Equal(new object[] { walker }, NPCManager.get.GetNPCs().ToArray());
		Assert.Equal(new[] { "Leah", "Muhammed" }, NPCManager.get.GetConversationAgents().Cast<NPC>().Select(n => n.Name).OrderBy(n => n));
		Object.Destroy(walker.gameObject);
		Object.Destroy(Find("Leah"));
		// Object.Destroy takes effect at the end of the frame, so a step is needed before both
		// lists shrink.
		Step();
		Assert.Empty(NPCManager.get.GetNPCs());
		Assert.Equal(new object[] { Agent("Muhammed") }, NPCManager.get.GetConversationAgents().ToArray());
	}

	[Fact]
	public void HeldBackNpc_NoTagNoTalk_UntilLeahEvent()
	{
		StartMission(0);
		ConversationAgent muhammed = Agent("Muhammed");
		// Muhammed's tag is not drawn, and clicking beside him leaves the player idle without a
		// talk.
		Assert.False(Shown("Muhammed"));
		ClickGround(muhammed.transform.position + Vector3.up);
		Step(400);
		Assert.Equal(PlayerState.IDLE, State());
		Assert.False(ConversationManager.get.isRunning);
		// After this event and two frames, his tag can be clicked and the talk starts.
		MissionManager.get.FireMissionEvent("s_I_Leah");
		Step(2);
		ClickTag("Muhammed");
		Step(400);
		Assert.Equal(PlayerState.TALK, State());
		Assert.Same(muhammed, ConversationManager.get.npc);
	}
}
