/*
 * Lays out a grid of ItemValue entries. Assigning Data stores an ItemValue[] and calls CommitData
 * at once. CommitData sets the title, sizes the scroll clip region and background for displayRow
 * rows, and splits the array into rows of displayNum that become the list's DataProvider.
 */
using UnityEngine;

public class ItemListSprite : MonoBehaviour {
	public UISprite background;
	public UIPanel scrollView;
	public UISprite titleBackground;
	public UILabel titleLabel;
	public int displayRow = 3;
	public int displayNum = 4;
	public string title = string.Empty;
	public bool isTitle = true;
	private object mData;
	public UIListContent mListContent;

	public virtual object Data {
		get { return mData; }
		set { 
			mData = value;
			CommitData();
		}
	}

	void Awake ()
	{
	
	}

	void Start ()
	{
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemListItemRenderers", "Dungeon");
		mListContent.eventHandler = OnTriggerEvent;
	}

	public void CommitData ()
	{
		if(mData != null)
		{
			if(isTitle)
			{
				titleBackground.gameObject.SetActive(true);
				titleLabel.text = title;
			}
			else
			{
				titleBackground.gameObject.SetActive(false);
			}
			Vector4 vec;
			vec = new Vector4();
			Vector4 rect = scrollView.baseClipRegion;
			vec.x = rect.x;
			// Clip offset and height scale with the row count: displayRow 2 gives y 67 and height
			// 280, and displayRow 3 gives y 0 and height 420.
			vec.y =  67 * (3 - displayRow);
			vec.z = rect.z;
			vec.w =  140 * displayRow;
			scrollView.baseClipRegion = vec;
			ListCollection tempCollect = new ListCollection();
			ItemValue[] array = (ItemValue[])mData;
			int ArrayLen = array.Length;
			// Float division keeps a partial last row: 10 items with displayNum 4 give 3 rows, the
			// last holding two items and two null slots.
			for(int i = 0; i < (float)ArrayLen / (float)displayNum; i++)
			{
				ItemValue[] newArr = new ItemValue[displayNum];
				for(int j = 0; j < displayNum; j++)
				{
					if(i * displayNum + j < ArrayLen)
					{
						newArr[j] = array[i * displayNum + j];
					}
				}
				tempCollect.Add(newArr);
			}
			mListContent.DataProvider = tempCollect;
			// displayNum 3 gives width 435; 4 or more is fixed at 540.
			background.width = displayNum >= 4 ? 540 : displayNum * 145; 
			// Height follows how many rows are filled, up to displayRow; a displayRow outside 1 to
			// 3 leaves the height unchanged.
			if(displayRow == 1)
			{
				background.height = 160;
			}
			else if(displayRow == 2)
			{
				if(ArrayLen <= displayNum )
				{
					background.height = 160;
				}
				else
				{
					background.height = 310;
				}
			}
			else if(displayRow == 3)
			{
				if(ArrayLen <= displayNum)
				{
					background.height = 160;
				}
				else if(ArrayLen <= displayNum * 2)
				{
					background.height = 310;
				}
				else
				{
					background.height = 450;
				}
			}
		}
	}

	void OnTriggerEvent (string type, object data)
	{

	}
}
