/*
 * Draws a string as a row of sprites from an atlas, one child UISprite per character, with each
 * sprite named prefix plus that character. CommitData reuses the existing child sprites and
 * creates more when the string is longer. It hides any extras and sets each sprite's name and
 * size. Layout then places the visible sprites in a row according to pivot. Setting Number,
 * calling Execute or calling Create reruns this; assigning num directly does not.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于代表数字显示的sprite.
/// </summary>
public class NumberSprite : MonoBehaviour
{
	/// <summary>
	/// 显示字符用的图集.
	/// </summary>
	public UIAtlas atlas;
	/// <summary>
	/// 字符在x周的偏移量.
	/// </summary>
	public int offset ;
	/// <summary>
	/// 支持的对齐方式.目前只支持Left Center Right即左对齐、中对齐、右对齐三种方式.
	/// </summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	/// <summary>
	/// 图集里数字的前缀.
	/// </summary>
	public string prefix = string.Empty;
	/// <summary>
	/// 要显示的数字.
	/// </summary>
	public string num = string.Empty;
	public bool autoMakePixelPerfect = true;
	
	private List<UISprite> mSprites;
	private float mActualWidth;
	
	private void CommitData()
	{
		// Inactive children are included, so sprites hidden by an earlier, longer string are
		// reused instead of recreated.
		UISprite[] list = GetComponentsInChildren<UISprite>(true);
		mSprites = new List<UISprite>(list);
		
		// Reset here because SetNumberSprite adds each sprite's width to it.
		mActualWidth = 0;
		
		for(int i = mSprites.Count; i < num.Length; i++)
		{
			mSprites.Add(CreateSprite());
		}
		
		for(int i = 0; i < mSprites.Count; i++)
		{
			// Only the first num.Length sprites stay active, so the visible ones always come
			// first.
			mSprites[i].gameObject.SetActive(i < num.Length);
		}
		
		for(int i = 0; i < num.Length; i++)
		{
			SetNumberSprite(mSprites[i], num[i]);	
		}
		
		Layout();
	}
	
	private void Layout()
	{
		for(int i = 0; i < mSprites.Count; i++)
		{
			// Hidden sprites come after the visible ones, so when i-1 is used it always refers to
			// an active sprite.
			if(!mSprites[i].gameObject.activeSelf)
				continue;
			
			Transform trans = mSprites[i].transform;
			//处理第0个字符.
			if(i == 0)
			{
				if(pivot == UIWidget.Pivot.Center)
				{
					// Example: three sprites 20 wide with offset 2 give a total width of 60, so
					// the first x is (-60 - 6) / 2 = -33.
					trans.localPosition = new Vector3((-mActualWidth - (num.Length) * offset) / 2, 0, 0);
				}
				else if(pivot == UIWidget.Pivot.Left)
				{
					trans.localPosition = new Vector3(0, 0, 0);
				}
				else if(pivot == UIWidget.Pivot.Right)
				{
					// With the same example, -60 - 2 * 2 = -64, so the row ends at x 0.
					trans.localPosition = new Vector3(-mActualWidth - (num.Length-1) * offset, 0, 0);
				}
			}
			//处理后面的定位.
			else if(i != 0)
			{
			    Vector3 fa = mSprites[i-1].transform.localPosition;
				// Each later sprite starts where the previous one ends plus offset; for sprites
				// made by CreateSprite, whose pivot is Left, this x is the left edge.
				float x = fa.x + mSprites[i-1].width + offset;
				trans.localPosition = new Vector3(x, 0);
			}
		}	
	}
	
	private UISprite CreateSprite()
	{
		GameObject newObj = new GameObject();
		newObj.transform.parent = transform;
		newObj.transform.localScale = Vector3.one;
		newObj.transform.localPosition = Vector3.zero;
		newObj.name = "NumberSprite";
		UISprite sp = newObj.AddComponent<UISprite>();
		sp.atlas = atlas;
		sp.pivot = UIWidget.Pivot.Left;
		return sp;
	}
	
	/// <summary>
	/// Sets the number of the sprite display.
	/// </summary>
	/// <value>
	/// The number.
	/// </value>
	public string Number
	{
		set
		{
			num = value;
			CommitData();
		}
	}

	/// <summary>
	/// 用于设置别个sprite的值.
	/// </summary>
	/// <param name='sp'>
	/// Sp.
	/// </param>
	/// <param name='num'>
	/// Number.
	/// </param>
	private void SetNumberSprite(UISprite sp, char num)
	{
		// For example, prefix "num_" and character '7' give the sprite name "num_7".
		sp.spriteName = (prefix + num);
		
		if(autoMakePixelPerfect)
		{
			// MakePixelPerfect sizes the sprite to its atlas image before its width is added; with
			// this off, the sprite keeps whatever width it had.
			sp.MakePixelPerfect();
		}
		
		mActualWidth += sp.width;
	}
	
	[ContextMenu("Execute")]
	public void Execute()
	{
		CommitData();
	}
	
	public static GameObject Create(Transform parent, UIAtlas atlas, string prefix, Vector3 position, int depth, string number)
	{
		GameObject go = new GameObject();
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
		go.name = "NumberSprite";
		// The new panel draws this number at the given depth.
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.depth = depth;
		NumberSprite ns = go.AddComponent<NumberSprite>();
		ns.atlas = atlas;
		ns.prefix = prefix;
		ns.num = number;
		// CommitData runs immediately, so the sprites exist and are laid out when Create returns.
		ns.CommitData();
		return go;
	}
}
