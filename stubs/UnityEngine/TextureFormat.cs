// Stand-in for the Unity engine: TextureFormat, a texture's pixel format.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}
}
