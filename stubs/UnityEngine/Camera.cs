// Stand-in for the Unity engine: Camera, its settings kept (nothing is rendered).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
	}
}
