// Replaces NGUI: NGUIDebug, the on-screen log; here the log goes to the engine's Debug.
using UnityEngine;

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		Debug.Log(string.Join(", ", objs ?? new object[0]));
	}
}
