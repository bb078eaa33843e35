// Plain stand-in for the Unity engine (not the engine): the host side (scenes, resources, frames, log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		// Every Debug line as "LEVEL: message" (LOG, WARNING, ERROR).
		public static List<string> log = new List<string>();

		// True: the log is not echoed to the console.
		public static bool quiet;

		// Set by Application.Quit.
		public static bool quitRequested;

		static string m_PrefsPath = Path.Combine(Path.GetTempPath(), "unity-standin-prefs-" + Environment.ProcessId + ".txt");

		// The file PlayerPrefs are kept in.
		public static string prefsPath
		{
			get { return m_PrefsPath; }
			set
			{
				m_PrefsPath = value;
				PlayerPrefs.Forget();
			}
		}

		public static string dataPath
		{
			get { return Application.m_DataPath; }
			set { Application.m_DataPath = value; }
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.m_Width = width;
			Screen.m_Height = height;
		}

		// Forgets every object, scene, resource, log line, time and input, and starts Random over;
		// PlayerPrefs are read again from their file.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Systems.Reset();
			Random.Seed(0);
			PlayerPrefs.Forget();
			log.Clear();
			quitRequested = false;
			Application.isEditor = false;
			Screen.m_Width = 1024;
			Screen.m_Height = 768;
			Screen.fullScreen = false;
			Screen.showCursor = true;
		}

		// build makes the scene's objects; their scripts wake once it returns.
		public static void RegisterScene(int index, string name, Action build)
		{
			Engine.scenes[index] = new Engine.Scene { name = name, build = build };
		}

		// What Resources.Load(path) gives; a GameObject becomes a prefab.
		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject)
				MakePrefab((GameObject)asset);
			Engine.resources[path] = asset;
		}

		// Takes the object and its children out of the scene: no script calls, not found by Find*.
		// Objects parented under it later are prefab parts too. Scripts added to it do not wake.
		public static void MakePrefab(GameObject go)
		{
			Engine.MarkPrefab(go);
		}

		public static TextAsset NewTextAsset(string name, string text)
		{
			TextAsset asset = new TextAsset();
			asset.m_Name = name;
			asset.m_Text = text;
			return asset;
		}

		// Loads the scene now, as when the player starts on it.
		public static void LoadLevel(int index)
		{
			Engine.LoadLevelNow(index);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
				Engine.Frame();
		}

		// Calls the method marked [ContextMenu(item)].
		public static void CallContextMenu(Component c, string item)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					foreach (ContextMenu menu in m.GetCustomAttributes(typeof(ContextMenu), false))
						if (menu.item == item)
						{
							Engine.Run(c, m, null, out _);
							return;
						}
			throw new ArgumentException("No [ContextMenu(\"" + item + "\")] on " + c.GetType().Name);
		}
	}
}
