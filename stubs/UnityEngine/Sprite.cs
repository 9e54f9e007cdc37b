// Stand-in for the Unity engine: Sprite, a part of a texture (blank when loaded).
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
	}
}
