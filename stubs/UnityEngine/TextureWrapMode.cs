// Stand-in for the Unity engine: TextureWrapMode, how a texture repeats.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
