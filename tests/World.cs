// Shared test helpers: a fresh stand-in world for each test, built with the stand-in's host side.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
	protected World()
	{
		Host.Reset();
		Host.quiet = true;
		Host.prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Guid.NewGuid() + ".txt");
		Host.dataPath = DataPath;
		// The open text boxes are static and would outlive a test.
		TextBox.textBoxes.Clear();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		if (File.Exists(Host.prefsPath)) File.Delete(Host.prefsPath);
	}

	// The game's data folder (game), found upwards from the test binaries.
	public static string DataPath
	{
		get
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "game", "Resources")))
					return Path.Combine(d.FullName, "game");
			throw new DirectoryNotFoundException("game/Resources");
		}
	}

	// The example's scenes from the loader (which opens the menu) to mission idx (0 Embedded,
	// 1 Checkpoint) played alone, through the menu as a player starts it.
	protected static void StartMission(int idx)
	{
		Scenes.RegisterAll();
		Host.LoadLevel(3);
		Step(3);
		Click("Single Mission");
		Host.Type("\b\b\b\bMaya");
		Click("Create Game");
		if (idx == 1)
		{
			// The last mission opens only for the bonus word.
			Host.Type("bonus1984");
			Step();
		}
		Click(idx == 0 ? "The Closed Road" : "The New School");
		Click("Start Mission");
		Step(3);
	}

	// Clicks a control by its text or texture name and runs the frames the click takes.
	protected static void Click(string text, int nth = 0)
	{
		Host.ClickControl(text, nth);
		Step(2);
	}

	// Clicks an NPC's name tag at its lower edge, which lies on the NPC's head, as a player does.
	protected static void ClickTag(string npc)
	{
		Rect r = Host.controls.Last(c => c.kind == "Label" && c.text == npc).rect;
		Host.ClickMouse(r.x + r.width / 2, r.yMax - 2);
		Step(2);
	}

	// Clicks the NPC's name tag and steps until the player has walked over and the talk runs.
	protected static void TalkTo(string npc)
	{
		ClickTag(npc);
		for (int i = 0; i < 1000 && !ConversationManager.get.isRunning; i++) Step();
		Step(3);
	}

	// A field of a script, public or private.
	protected static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	protected static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	// A scene object with the given components, scripts woken as the engine wakes them.
	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	protected static T Get<T>(GameObject go) where T : Component
	{
		return (T)go.GetComponent(typeof(T));
	}

	protected static void Step(int frames = 1) { Host.Step(frames); }

	protected static string[] Errors()
	{
		return Host.log.Where(l => l.StartsWith("ERROR")).ToArray();
	}

	protected static bool Logged(string part)
	{
		return Host.log.Any(l => l.Contains(part));
	}

	// True when a control with this text or texture name was drawn in the last frame.
	protected static bool Shown(string text)
	{
		return Host.controls.Any(c => c.text == text || c.textureName == text);
	}
}
