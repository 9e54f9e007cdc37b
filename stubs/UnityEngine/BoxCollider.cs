// Stand-in for the Unity engine: BoxCollider, a box's centre and size (no physics).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
}
