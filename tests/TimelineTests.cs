/*
 * Checks how Timeline keeps states in slots with per-state action lists, how GetTimelines sorts,
 * how TimelineSettings locks states, and how MissionTimeline reacts to mission events. A state
 * takes a slot of _states and uses the _actionListN array of the same number. Each new state gets
 * a TimelineSetup as its first action, holding the start pose. Insert, shift and delete results
 * are read from the array GetActions returned earlier, so those calls edit that array in place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimelineTests : World
{
	static MonoBehaviourExt Action(Timeline tl)
	{
		return (MonoBehaviourExt)tl.gameObject.AddComponent(typeof(MonoBehaviourExt));
	}

	[Fact]
	public void States_AddAndRemove_ReuseTheirSlot()
	{
		Timeline tl = Get<Timeline>(Make("Door", typeof(MissionTimeline)));
		tl.transform.position = new Vector3(1, 2, 3);
		tl.stateName = "open";
		// AddState from the context menu uses stateName, so "open" takes slot 0; adding it again
		// is logged as a duplicate, and the empty name is rejected.
		Host.CallContextMenu(tl, "AddState");
		tl.AddState("shut");
		tl.AddState("open");
		tl.AddState("");
		Assert.Equal(new[] { "open", "shut", "" }, tl._states.Take(3));
		TimelineSetup setup = (TimelineSetup)tl.GetActions("open")[0];
		// The setup for "open" is the first entry of _actionList0, owned by "open", holding the
		// position the object had when the state was made.
		Assert.Same(tl._actionList0[0], setup);
		Assert.Equal("open", setup.ownedByState);
		Assert.Equal(new Vector3(1, 2, 3), setup.startPosition);
		Assert.True(Logged("already has state open") && Logged("isn't an acceptable state name"));
		TimelineSetup shut = (TimelineSetup)tl._actionList1[0];
		// Removing a state destroys its setup and frees its slot.
		tl.RemoveState("shut");
		Assert.False(shut);
		Assert.False(tl.HasState("shut") || tl.HasState(""));
		tl.AddState("ajar");
		// The next new state reuses slot 1 and gets a fresh setup there.
		Assert.Equal("ajar", tl._states[1]);
		Assert.Same(tl._actionList1, tl.GetActions("ajar"));
		Assert.True(tl._actionList1[0]);
		// A state array not saved yet holds nulls, and its first slot is still free.
		Timeline fresh = Get<Timeline>(Make("Gate", typeof(MissionTimeline)));
		fresh._states = new string[30];
		fresh.AddState("open");
		Assert.Equal("open", fresh._states[0]);
	}

	[Fact]
	public void Actions_AddShiftDelete_StayPacked()
	{
		Timeline tl = Get<Timeline>(Make("Door", typeof(MissionTimeline)));
		tl.AddState("open");
		MonoBehaviourExt setup = tl.GetActions("open")[0], a = Action(tl), b = Action(tl), c = Action(tl);
		// Each action goes right after the one named: a after setup gives [setup, a], b after
		// setup gives [setup, b, a], c after a gives [setup, b, a, c].
		tl.AddActionToState(a, "open", setup);
		tl.AddActionToState(b, "open", setup);
		tl.AddActionToState(c, "open", a);
		MonoBehaviourExt[] list = tl.GetActions("open");
		Assert.Equal(new[] { setup, b, a, c, null }, list.Take(5));
		// ShiftLeft moves c before a; b cannot pass the setup, and a, now last, cannot move right,
		// so the array stays [setup, b, c, a].
		tl.ShiftLeft("open", c);
		tl.ShiftLeft("open", b);
		tl.ShiftRight("open", a);
		Assert.Equal(new[] { setup, b, c, a, null }, list.Take(5));
		tl.ShiftRight("open", b);
		Assert.Equal(new[] { setup, c, b, a }, list.Take(4));
		// DeleteAction returns the action now at the deleted place: deleting b from [setup, c, b,
		// a] returns a; deleting a, the last, returns c before it.
		Assert.Same(a, tl.DeleteAction("open", b));
		Assert.Same(c, tl.DeleteAction("open", a));
		Assert.Equal(new[] { setup, c, null }, list.Take(3));
		Assert.False(a || b);
		// A new state is made for an action added to it.
		MonoBehaviourExt d = Action(tl);
		// Naming an unknown state creates it: "closed" takes slot 1, with d right after its new
		// setup.
		tl.AddActionToState(d, "closed", null);
		Assert.Equal(new[] { "open", "closed" }, tl._states.Take(2));
		Assert.Same(d, tl._actionList1[1]);
		// The setup, d and 98 more make 100 actions in "closed", so the next add is refused with a
		// log.
		for (int i = 2; i < 100; i++)
			tl.AddActionToState(Action(tl), "closed", null);
		tl.AddActionToState(Action(tl), "closed", d);
		Assert.True(Logged("already has 100 (max) actions"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void GetTimelines_SortedByName()
	{
		foreach (string name in new[] { "b", "C", "a" })
			Make(name, typeof(MissionTimeline));
		// The sort ignores case: a, b, C.
		Assert.Equal(new[] { "a", "b", "C" }, Timeline.GetTimelines().Select(t => t.Name));
	}

	[Fact]
	public void Settings_LockedStatesHaveNoDuplicates()
	{
		TimelineSettings s = new TimelineSettings();
		s.LockState("a");
		s.LockState("b");
		// Locking a state again adds no duplicate, and unlocking a state that is not locked does
		// nothing.
		s.LockState("a");
		s.UnlockState("x");
		Assert.Equal(new[] { "a", "b" }, s.lockedStates);
		s.UnlockState("a");
		Assert.Equal(new[] { "b" }, s.lockedStates);
		Assert.True(s.IsStateLocked("b") && !s.IsStateLocked("a"));
	}

	[Fact]
	public void MissionTimeline_MovesToTheNamedStatesStartPose()
	{
		Get<MissionManager>(Make("Missions", typeof(MissionManager))).enabled = false;
		Timeline tl = Get<Timeline>(Make("Door", typeof(MissionTimeline)));
		tl.AddState("shut");
		tl.AddState("open");
		tl.SetStartPosition(new Vector3(5, 0, 0), "open");
		tl.SetStartDirection(new Vector3(1, 0, 0), true, "open");
		Step();
		// An event named like a state moves the timeline into it and to its start pose, facing +x;
		// an event with no matching state leaves it there.
		MissionManager.get.FireMissionEvent("open");
		Assert.Equal("open", tl.currentState);
		Assert.Equal(new Vector3(5, 0, 0), tl.transform.position);
		Assert.Equal(1, tl.transform.TransformDirection(new Vector3(0, 0, 1)).x, 3);
		// A setup moves the actor it is applied to.
		Transform actor = Make("Actor").transform;
		((TimelineSetup)tl.GetActions("open")[0]).Apply(actor);
		Assert.Equal(new Vector3(5, 0, 0), actor.position);
		MissionManager.get.FireMissionEvent("s_other");
		Assert.Equal("open", tl.currentState);
		MissionManager.get.FireMissionEvent("shut");
		// The start position of "shut" was taken at the origin when the state was added.
		Assert.Equal(Vector3.zero, tl.transform.position);
		Assert.Equal(tl.GetStartPosition(), Vector3.zero);
		Assert.Empty(Errors());
	}
}
