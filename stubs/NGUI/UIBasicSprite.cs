// Replaces NGUI: UIBasicSprite, the base of sprite-like widgets (how the image fills the rectangle).
public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	protected Type mType = Type.Simple;

	public Type type { get { return mType; } set { mType = value; } }
}
