// Replaces NGUI: UI2DSprite, a widget showing one engine Sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	protected Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }

	/// <summary>Takes the sprite's own size.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite != null && mSprite.rect.width > 0f && mSprite.rect.height > 0f)
		{
			width = Mathf.RoundToInt(mSprite.rect.width);
			height = Mathf.RoundToInt(mSprite.rect.height);
		}
	}
}
