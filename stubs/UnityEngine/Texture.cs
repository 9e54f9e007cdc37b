// Stand-in for the Unity engine: Texture, the base of image assets (size kept, nothing drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		internal Texture() { }
	}
}
