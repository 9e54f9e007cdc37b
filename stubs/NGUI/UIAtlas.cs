// Replaces NGUI: UIAtlas, the list of sprites that UISprites name (no texture behind it).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	protected List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
}
