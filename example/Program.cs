// The example start, doing the engine's part: loads the first scene, runs frames and reads host commands from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	static int printed;

	public static void Main()
	{
		Host.quiet = true;
		Host.dataPath = FindData();
		Scenes.RegisterAll();
		Host.LoadLevel(0);
		PrintLog();
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
				break;
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + line + ": " + e.Message);
			}
			PrintLog();
		}
	}

	// The game's data folder: game beside or above the current directory or the program.
	static string FindData()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "game", "Resources")))
					return Path.Combine(d.FullName, "game");
		throw new DirectoryNotFoundException("game/Resources not found");
	}

	public static void Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (command)
		{
			case "":
				Host.Step();
				break;
			case "step":
				Host.Step(arg == "" ? 1 : int.Parse(arg));
				break;
			case "click":
				Host.ClickControl(arg);
				Host.Step(2);
				if (!Host.lastClickHit)
					Console.WriteLine("? no control \"" + arg + "\"");
				break;
			case "key":
				Host.PressKey(Enum.Parse<KeyCode>(arg, true));
				Host.Step();
				break;
			case "type":
				// \b is a backspace, \n a return.
				Host.Type(arg.Replace("\\b", "\b").Replace("\\n", "\n"));
				Host.Step();
				break;
			case "mouse":
				Host.MoveMouse(Number(args[0]), Number(args[1]));
				Host.Step();
				break;
			case "clickat":
				Host.ClickMouse(Number(args[0]), Number(args[1]));
				Host.Step(2);
				break;
			case "screen":
				Console.Write(Host.ScreenText());
				break;
			case "log":
				foreach (string l in Host.log)
					Console.WriteLine(l);
				break;
			case "menu":
				Menu(args[0], arg.Substring(args[0].Length).Trim());
				break;
			default:
				Console.WriteLine("? unknown command: " + line);
				break;
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The item on the first script of the named object that has it.
	static void Menu(string objectName, string item)
	{
		GameObject go = GameObject.Find(objectName);
		if (go == null)
			throw new ArgumentException("no object " + objectName);
		foreach (Component c in go.transform.GetComponents(typeof(MonoBehaviour)))
		{
			try
			{
				Host.CallContextMenu(c, item);
				return;
			}
			catch (ArgumentException)
			{
			}
		}
		throw new ArgumentException("no menu item \"" + item + "\" on " + objectName);
	}

	// The log lines written since the last print.
	static void PrintLog()
	{
		for (; printed < Host.log.Count; printed++)
			Console.WriteLine("  " + Host.log[printed]);
	}
}
