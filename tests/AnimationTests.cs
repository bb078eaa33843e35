/*
 * Checks AnimationController on a character model spawned through SpriteManagerMesh: clips playing
 * and cross-fading per layer, mouth shapes from spoken text, timed blinks, and emotion blends.
 * Each test builds a fresh rig whose Animation holds every clip the controller asks for, then
 * advances time with Step. Face animation depends on the game mode. Mode writes that mode
 * directly, and Dispose puts it back to TALKING for the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AnimationTests : World
{
	/// <summary>
	/// Mouth clips in the order the speech test searches them: First(c.IsPlaying) takes the
	/// earliest playing one, so this order decides which shape is recorded.
	/// </summary>
	static readonly string[] Mouth = { "BlankFace", "BlankMouth", "A", "E_I", "O", "F", "M_P" };

	// The game mode without its side effects; EMPTY lets the face move.
	static void Mode(GameMode m)
	{
		// Sets the private static field by reflection, so nothing a setter would do runs; the
		// value outlives the test until Dispose resets it.
		typeof(MissionManager).GetField("m_GameMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, m);
	}

	public override void Dispose()
	{
		Mode(GameMode.TALKING);
		base.Dispose();
	}

	// A character model spawned and readied as SpriteManagerMesh does it.
	static AnimationController Spawn()
	{
		// The clips go onto the template before Spawn copies it, so the spawned copy carries them
		// all.
		GameObject rig = new GameObject("Rig");
		Host.MakePrefab(rig);
		Animation a = (Animation)rig.AddComponent(typeof(Animation));
		foreach (string clip in new[] { "Walk", "Run", "BlankEmotion", "Anger", "Sadness", "Joy", "Worry", "Disgust", "Surprise", "BlankEyes", "Blink" }.Concat(Mouth))
			a.AddClip(new AnimationClip(clip, 1), clip);
		rig.AddComponent(typeof(AnimationController));
		SpriteManagerMesh m = Get<SpriteManagerMesh>(Make("Sprites", typeof(SpriteManagerMesh)));
		m.model = rig;
		// Returns the controller inside the spawned copy, not the one on the template rig.
		return (AnimationController)m.Spawn(new GameObject("npc").transform).transform.GetComponentInChildren(typeof(AnimationController));
	}

	[Fact]
	public void PlayAndBlend_OneClipALayer()
	{
		AnimationController c = Spawn();
		// Right after spawning, the face and emotion layers already play their blank clips.
		Assert.True(c.IsPlaying("BlankFace") && c.IsPlaying("BlankEmotion"));
		c.Play("Walk", true);
		Assert.Equal(WrapMode.Loop, c.GetState("Walk").wrapMode);
		// Play replaces the clip on its own layer, so Walk stops, but BlankFace on the face layer
		// keeps running.
		c.Play("Run");
		Assert.False(c.IsPlaying("Walk"));
		Assert.True(c.IsPlaying("Run") && c.IsPlaying("BlankFace"));
		// Blend fades Walk in over 0.2 s. Run no longer counts as playing, but its state stays
		// enabled until the fade ends within the 11 steps.
		c.Blend("Walk", 0.2f);
		Assert.True(c.IsPlaying("Walk") && !c.IsPlaying("Run"));
		Assert.True(c.GetState("Run").enabled);
		Step(11);
		Assert.False(c.GetState("Run").enabled);
		Assert.Equal(1, c.GetState("Walk").weight);
		Assert.Empty(Errors());
		// An unknown clip is only logged, never played.
		c.Play("Nope");
		Assert.False(c.IsPlaying("Nope"));
		Assert.True(Logged("does not contain a animation named Nope"));
	}

	[Fact]
	public void Speak_LettersToMouthShapes()
	{
		AnimationController c = Spawn();
		Mode(GameMode.EMPTY);
		c.Speak("<p>Bam, Юf</p>");
		Assert.Equal(0.8f, c.GetSpeakLength(), 3);
		List<string> shapes = new List<string>();
		for (int i = 0; i < 40; i++)
		{
			Step();
			string now = Mouth.First(c.IsPlaying);
			// Records a shape only when it changes, so the expected list has one entry per run of
			// frames: B and m give M_P, a gives A, the gap after the comma BlankMouth, Ю gives O
			// and f gives F.
			if (shapes.Count == 0 || shapes.Last() != now) shapes.Add(now);
		}
		Assert.Equal(new[] { "BlankFace", "M_P", "A", "M_P", "BlankMouth", "O", "F", "BlankMouth" }, shapes);
		Assert.Equal(0, c.GetSpeakLength());
	}

	[Fact]
	public void Blinks_OnlyWhenTheFaceMoves()
	{
		AnimationController c = Spawn();
		Mode(GameMode.PLAYING);
		// In PLAYING mode no blink starts within 10 steps.
		Step(10);
		Assert.False(c.IsPlaying("Blink"));
		Mode(GameMode.EMPTY);
		List<float> blinks = new List<float>();
		float closed = 0;
		for (int i = 0; i < 600; i++)
		{
			Step();
			// Notes when each blink starts; closed stays nonzero until BlankEyes shows the eyes
			// open again.
			if (c.IsPlaying("Blink") && closed == 0) blinks.Add(closed = Time.time);
			if (c.IsPlaying("BlankEyes") && closed > 0)
			{
				Assert.InRange(Time.time - closed, 0.12f, 0.15f);
				closed = 0;
			}
		}
		float[] gaps = blinks.Zip(blinks.Skip(1), (a, b) => b - a).ToArray();
		Assert.True(gaps.Length >= 2);
		for (int i = 0; i < gaps.Length; i++)
		{
			// A gap under 1 s is the second half of a quick double blink, 0.2–0.23 s after the
			// first. Other gaps lie in 3–5.03 s, and two double blinks never come back to back.
			bool twice = gaps[i] < 1;
			Assert.InRange(gaps[i], twice ? 0.2f : 3, twice ? 0.23f : 5.03f);
			Assert.False(twice && i > 0 && gaps[i - 1] < 1);
		}
	}

	[Theory]
	[InlineData("Happy", "Joy")]
	[InlineData("mad", "Anger")]
	[InlineData("fear", "Worry")]
	[InlineData("disgusted", "Disgust")]
	public void PlayEmotion_BlendsAndVaries(string emotion, string clip)
	{
		AnimationController c = Spawn();
		Mode(GameMode.EMPTY);
		// Another emotion is set first so the tested one has to replace it; "Happy" shows that the
		// case of the name does not matter.
		c.PlayEmotion("surprised");
		c.PlayEmotion(emotion);
		Assert.True(c.IsPlaying(clip));
		c.PlayEmotion("bored");
		// An unknown emotion is only logged; the tested clip stays, as the weight checks below
		// show.
		Assert.True(Logged("Unknown emotion in dialog: 'bored'"));
		AnimationState s = c.GetState(clip);
		float low = 1;
		Step(25);
		Assert.Equal(1, s.weight);
		for (int i = 0; i < 130; i++)
		{
			Step();
			low = Mathf.Min(low, s.weight);
		}
		// Over 130 further steps the weight dips as low as 0.45 and is back at 1 by the end.
		Assert.Equal(0.45f, low, 4);
		Assert.Equal(1, s.weight);
	}
}
