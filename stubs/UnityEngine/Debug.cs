// Plain stand-in for the Unity engine (not the engine): Debug (lines into Host.log and the console).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write("LOG", message); }

		public static void Log(object message, Object context) { Write("LOG", message); }

		public static void LogWarning(object message) { Write("WARNING", message); }

		public static void LogWarning(object message, Object context) { Write("WARNING", message); }

		public static void LogError(object message) { Write("ERROR", message); }

		public static void LogError(object message, Object context) { Write("ERROR", message); }

		// Nothing is drawn here.
		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		internal static void Write(string level, object message)
		{
			string line = level + ": " + (message == null ? "Null" : message.ToString());
			Host.log.Add(line);
			if (!Host.quiet)
				Console.Out.WriteLine(line);
		}
	}
}
