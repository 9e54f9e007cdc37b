// Stand-in for the Unity engine: Texture2D, a blank image asset (pixels are not kept).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixel(int x, int y, Color color) { }

		public void Apply(bool updateMipmaps) { }
	}
}
