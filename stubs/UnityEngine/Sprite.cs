// Stand-in for the Unity engine: Sprite, a part of a texture (blank when loaded).
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public Rect textureRect { get { return rect; } }
		public Vector4 border { get; internal set; }
		public Vector2 pivot { get; internal set; }
		public bool packed { get { return false; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = pivot;
			return s;
		}
	}
}
