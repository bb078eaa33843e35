// Plain stand-in for the Unity engine (not the engine): Application, RuntimePlatform and Screen.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		LinuxPlayer
	}

	public static class Application
	{
		internal static string m_DataPath = Directory.GetCurrentDirectory();

		public static string dataPath { get { return m_DataPath; } }

		// False, as in a player; the host sets it to run the editor's play-mode panels.
		public static bool isEditor { get; internal set; }

		public static bool isPlaying { get { return true; } }

		// The machine this runs on.
		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows())
					return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// The scenes the host registered.
		public static int levelCount { get { return Engine.scenes.Count; } }

		// Loads at the end of the frame.
		public static void LoadLevel(int index)
		{
			if (!Engine.scenes.ContainsKey(index))
			{
				Debug.LogError("Level " + index + " couldn't be loaded: no such scene");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			foreach (var pair in Engine.scenes)
				if (pair.Value.name == name)
				{
					Engine.pendingLevel = pair.Key;
					return;
				}
			Debug.LogError("Level '" + name + "' couldn't be loaded: no such scene");
		}

		public static void Quit() { Host.quitRequested = true; }

		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }
	}

	public static class Screen
	{
		internal static int m_Width = 1024, m_Height = 768;

		public static int width { get { return m_Width; } }

		public static int height { get { return m_Height; } }

		public static bool fullScreen { get; set; }

		public static bool showCursor { get; set; } = true;
	}
}
