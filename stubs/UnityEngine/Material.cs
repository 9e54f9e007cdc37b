// Stand-in for the Unity engine: Material, made from a shader for nothing to draw.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader) { }

		internal Material() { }

		// Nothing samples it, so the texture is not kept.
		public void SetTexture(string propertyName, Texture texture) { }
	}
}
