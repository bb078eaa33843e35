// Plain stand-in for the Unity engine (not the engine): Resources (host-registered assets, else text files).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A registered asset (a prefab gives its component of that type), else a TextAsset read from
		// dataPath/Resources/<path>.<any extension>; the same object each time. Paths ignore case.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!Engine.resources.TryGetValue(path, out asset) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
					Engine.resources[path] = asset = Host.NewTextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
			}
			if (asset == null || systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return null;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(Application.dataPath, "Resources");
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
				if (dir == null)
					return null;
			}
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			return Match(files, parts[parts.Length - 1], true);
		}

		static string Match(string[] entries, string name, bool dropExtension)
		{
			foreach (string e in entries)
			{
				string n = dropExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase) && (!dropExtension || Path.HasExtension(e)))
					return e;
			}
			return null;
		}
	}
}
