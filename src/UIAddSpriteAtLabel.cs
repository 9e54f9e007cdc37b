/*
 * Finds {name} tokens in a child label's text, overlays a sprite named by each token and blanks
 * the token in the label with spaces. Start loads the sprite asset, sizes it from the font and
 * calls Refresh. Refresh destroys earlier sprites, measures character positions with NGUIText and
 * places one copy per token, offset for the label's pivot.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
public class UIAddSpriteAtLabel : MonoBehaviour
{
	protected string mText;
	protected UILabel mLabel;
	protected GameObject mPrefab;
	protected List<GameObject> mSprites;
	protected GameObject atlas;
	/// <summary>
	/// img is the UISprite on the loaded asset itself, so the size and depth set on it carry into
	/// every copy CreateFace instantiates.
	/// </summary>
	protected UISprite img;
	protected UIAtlas mLoadAtlas;
	
	protected string regex = @"\{\S+?\}";
	/// <summary>
	/// imgStr and blank are both three characters long, so placeholder positions found in mText
	/// still match the text after the placeholders become spaces.
	/// </summary>
	protected string imgStr = "{#}";
	protected string blank = "   ";
	protected string clearRegex = @"\[[0-9a-fA-F]{6}\]|\[url=|\|\S+\]|\[-\]";
	
	protected virtual void Start()
	{
		mLabel = GetComponentInChildren<UILabel>();
		if(mLabel == null)
		{
			return;
		}
		mPrefab = AssetManager.LoadAtCommon("LabelSprite");
	
		img = mPrefab.GetComponent<UISprite>();
		int size = Mathf.FloorToInt(mLabel.fontSize * 1.4f);
		img.height = size;
		img.width = size;
		img.depth = mLabel.depth;
		
		Refresh();
	}

	public void SetDepth(int depth)
	{
		if(img)
		{
			img.depth = depth;
		}
	}
	
	public void Refresh()
	{
		if(mLabel == null)
		{
			return;
		}
		if(mSprites == null)
		{
			mSprites = new List<GameObject>();
		}
		else
		{
			//- 銷毀掉已有图标
			for(int i =0;i < mSprites.Count;i ++)
			{
				Destroy(mSprites[i]);
			}
			mSprites.Clear();
		}
		mText = mLabel.text;
		//-过率掉label无效标签
		mText = Regex.Replace(mText, clearRegex, string.Empty);
		
		//- Regex
		MatchCollection matchers = Regex.Matches(mText, regex);
		// Earlier sprites are already destroyed here; text with no token leaves the label
		// untouched.
		if(matchers.Count <= 0)
		{
			return;
		}
		mText = Regex.Replace(mText, regex, imgStr);
		
		//- Prevert origin position reset
		MatchCollection matchers2 = Regex.Matches(mText, regex);
			
		//- 替换标签为空格
		mLabel.text = Regex.Replace(mLabel.text, regex, blank);
		mLabel.UpdateNGUIText();
		
		mText = Regex.Replace(mText, regex, blank);
		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<int> indices = new BetterList<int>();
		NGUIText.PrintExactCharacterPositions(mText, verts, indices);
		
		// side is half the sprite size and centres the sprite on the placeholder. With font size
		// 20 the sprite is 28 wide, side is 14 and height is 7.
		float side = Mathf.Floor(mLabel.fontSize * 1.4f) / 2;
		float height = mLabel.fontSize/2f - 3;
		for( int i = 0; i < matchers2.Count; i++)
		{
			// The code reads vertices 2i and 2i+1 as the left and right corners of character i,
			// the placeholder's first character.
			Vector3 left = (Vector3)verts[(int)matchers2[i].Index * 2];
			Vector3 right = (Vector3)verts[(int)matchers2[i].Index * 2 + 1];

			float x = left.x;
			float y = right.y;
			switch(mLabel.pivot)
			{
			case UILabel.Pivot.Center:
				x = left.x - mLabel.width/2f + side;
				y = right.y;
				break;
			case UILabel.Pivot.Left:
				x = left.x + side;
				y = right.y;
				break;
			case UILabel.Pivot.Right:
				x = left.x - mLabel.width + side;
				y = right.y;
				break;
			case UILabel.Pivot.Top:
				x = left.x - mLabel.width/2f + side;
				y = right.y - height;
				break;
			case UILabel.Pivot.Bottom:
				x = left.x - mLabel.width/2f + side;
				y = right.y + height;
				break;
			case UILabel.Pivot.TopLeft:
				x = left.x + side;
				y = right.y - height;
				break;
			case UILabel.Pivot.BottomLeft:
				x = left.x + side;
				y = right.y + height;
				break;
			case UILabel.Pivot.TopRight:
				x = left.x - mLabel.width + side;
				y = right.y - height;
				break;
			case UILabel.Pivot.BottomRight:
				x = left.x - mLabel.width + side;
				y = right.y + height;
				break;
			}
			
			// The i-th placeholder is paired with the i-th original token, whose text names the
			// sprite.
			CreateFace(x, y, matchers[i].Value);
		}
	}

	private void CreateFace(float x, float y, string id)
	{
		GameObject res = (GameObject)Object.Instantiate (mPrefab);
		res.transform.parent = mLabel.transform;
		res.transform.localScale = Vector3.one;
		res.transform.localPosition = new Vector3(x,y, 0);
		mSprites.Add(res);
		
		//- Set The Face Sprite
		UISprite faceSprite = res.GetComponent<UISprite>();
		// Strips the braces: {abc} gives abc.
		faceSprite.spriteName = id.Substring(1, id.Length - 2);
	}
}
