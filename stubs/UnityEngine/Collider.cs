// Stand-in for the Unity engine: Collider, the base of colliders (values kept, no physics).
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
