// Stand-in for the Unity engine: Texture2D, a blank image asset (pixels are not kept).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
			this.format = format;
		}

		public void SetPixel(int x, int y, Color color) { }

		public void Apply(bool updateMipmaps) { }
	}
}
