/*
 * Chat variant of the label sprite placer: loads the chat sprite asset, sizes sprites at 1.5 times
 * the label font size, then refreshes.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class UIChatAddSpriteAtLabel : UIAddSpriteAtLabel
	{
		protected override void Start()
		{
			mLabel = GetComponentInChildren<UILabel>();
			if(mLabel == null)
			{
				return;
			}
			mPrefab = AssetManager.LoadAtCommon("ChatLabelSprite");

			img = mPrefab.GetComponent<UISprite>();
			int size = Mathf.FloorToInt(mLabel.fontSize * 1.5f);
			img.height = size;
			img.width = size;
			img.depth = mLabel.depth;
			
			Refresh();
		}
	}
}
