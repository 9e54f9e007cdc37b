// Stand-in for the Unity engine: FilterMode, a texture's filtering.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
