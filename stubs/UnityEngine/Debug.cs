// Stand-in for the Unity engine: Debug, the log, written to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message == null ? "Null" : message.ToString()); }

		internal static void LogError(string message) { Console.Error.WriteLine("Error: " + message); }

		// An exception thrown by a script's callback is logged and the frame goes on, as in Unity.
		internal static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}
}
