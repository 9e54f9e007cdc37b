// Stand-in for the Unity engine: the [ExecuteInEditMode] attribute (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
