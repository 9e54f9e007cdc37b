// Stand-in for the Unity engine: the [HideInInspector] attribute (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
