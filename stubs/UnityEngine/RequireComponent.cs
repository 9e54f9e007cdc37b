// Stand-in for the Unity engine: the [RequireComponent] attribute; AddComponent adds the named component first.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type mType;

		public RequireComponent(Type requiredComponent) { mType = requiredComponent; }
	}
}
