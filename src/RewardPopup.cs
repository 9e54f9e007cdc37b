/*
 * Shows one shared reward popup with reward items in a grid. The static Show overloads create and
 * open the instance on first use, convert ResourceValue entries, then store the title, button
 * text, animation flag, handler and data before requesting a commit. CommitData rebuilds the grid,
 * sizes the background by row count and places the title and buttons. Confirm and close both run
 * Close, which clears the instance so the next Show builds a new one.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RewardPopup : UIAutoCommitBehaviour
{
	private static RewardPopup mInstance = null;
	
	Transform mClose;
	Transform mConfirm;
	UILabel mTitle;
	UISprite mBackground;
	UIGrid mItemGrid;
	UILabel mAttribute;
	Animation mAnimation;
	UILabel mLblBtn;
	
	protected EventHandler CloseHandler;
	protected string TitleString;
	/// <summary>
	/// 0 enables the popup animation; any other value disables it.
	/// </summary>
	protected int AnimaFlag;
	protected string BtnNameString;
	
	protected ArrayList Data;
	
	protected override void Start()
	{
		mClose = transform.Find("Popup/Close");
		mConfirm = transform.Find("Popup/Confirm");
		mTitle = UnityHelper.GetLabel(transform, "Popup/Title");
		mBackground = UnityHelper.GetSprite(transform, "Popup/Background");
		mItemGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Reward");
		mAttribute = UnityHelper.GetLabel(transform, "Popup/Attribute");
		mAnimation = UnityHelper.Get<Animation>(transform, "Popup");
		mLblBtn = UnityHelper.GetLabel(mConfirm,"Label");
		
		UIButton confirm = mConfirm.GetComponent<UIButton>();
		EventDelegate.Add(confirm.onClick, OnConfirm);
		UIButton close = mClose.GetComponent<UIButton>();
		EventDelegate.Add(close.onClick, OnConfirm);
		
		base.Start();
	}
	
	/// <summary>
	/// Each commit removes the existing item renderers under the grid and adds new ones.
	/// </summary>
	protected override void CommitData()
	{
		
		if (Data != null)
		{
			mAnimation.enabled = (AnimaFlag == 0);
			GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");

			// Children are detached before Destroy because Unity destroys objects at the end of
			// the frame, and the grid would otherwise still lay out the old items.
			for (int i = mItemGrid.transform.childCount - 1; i >= 0; i--)
			{
				Transform child = mItemGrid.transform.GetChild(i);
				child.parent = null;
				Destroy(child.gameObject);
			}

			for (int i = 0; i < Data.Count; i++)
			{
				GameObject go = Instantiate(itemPrefab) as GameObject;
				go.transform.parent = mItemGrid.transform;
				go.transform.localScale = Vector3.one;
				UIGoodsItemRenderer item = go.GetComponent<UIGoodsItemRenderer>();
				
				item.Data = Data[i];
			}

			// Only an empty title gets the default, while the button text falls back on both null
			// and empty.
			if (TitleString == string.Empty)
			{
				TitleString ="[ffd800]恭喜您獲得如下獎勵：";
			}
			
			if(BtnNameString == null || BtnNameString == string.Empty)
			{
				BtnNameString = "確定";
			}
			
			mTitle.text = TitleString;
			mItemGrid.repositionNow = true;
			mLblBtn.text = BtnNameString;

			// Rows hold four items: 1 to 4 items give 1 row and height 340, and 5 give 2 rows and
			// height 470. At 340 the title sits at y 90, close at 125 and confirm at -115.
			int line = (Data.Count - 1) / 4 + 1;
			float height = 210 + line * 130;
			mBackground.height = (int)height;
			Vector3 title = mTitle.transform.localPosition;
			title.y = height / 2 - 80;
			mTitle.transform.localPosition = title;
			
			title = mClose.localPosition;
			title.y = (height /2) - 45;
			mClose.localPosition = title;

			title = mConfirm.localPosition;
			title.y = (-height/2) + 55;
			mConfirm.localPosition = title;

			// A single gem reward moves the grid left to x -149 and shows the stat named by the
			// first add_attribute field with the second as its value, adding % when num_type is 2;
			// several items clear the label and centre the grid.
			if (Data.Count == 1)
			{
				if (Data[0] is TreasureStoneValue)
				{
					TreasureStoneValue value = Data[0] as TreasureStoneValue;
					XmlItemTreasureGem stone = XmlModel.Get<XmlItemTreasureGem>(value.item_id);

					string addition = string.Empty;
					string[] attributes = stone.add_attribute.Split(',');

					XmlNumericBaseCell numericBase = XmlModel.Get<XmlNumericBaseCell>(attributes[0]);

					if (numericBase == null)
					{
						return;
					}

					if (addition != string.Empty)
					{
						addition += " ";
					}

					addition += ColorConfig.GetTresureStoneColorStr(stone.type) + numericBase.display + "： +" + attributes[1];

					if (numericBase.num_type == 2)
					{
						addition += "%";
					}

					mAttribute.text = addition;
					mItemGrid.transform.localPosition = new Vector3(-149, 15, 0);
				}
			}
			else
			{
				mAttribute.text = string.Empty;
				mItemGrid.transform.localPosition = new Vector3(0, 15, 0);
			}
		}
	}
	
	#region on callback
	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		Close();
	}
	#endregion
	
	#region public technic
	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, true, null);
	}
	
	/// <summary>
	/// The handler receives UIButton.current's name, so Close expects to be reached from a button
	/// click whenever a handler is set.
	/// </summary>
	public void Close()
	{
		if (CloseHandler != null)
		{
			CloseHandler(UIButton.current.name);
		}
		
		CloseHandler = null;
		Data = null;
		mInstance = null;

		PopupManager.RemovePopup(gameObject, true);
	}
	#endregion
	
	#region public static technic
	/// <summary>
	/// Each resource is converted by ToValueByBID, or by ToValue when its bid is 0; null results
	/// are dropped, so fewer items than given may be shown.
	/// </summary>
	public static void Show(List<ResourceValue> data, EventHandler closeHandler = null, string tittle = "", int anima = 0, string btnName = "")
	{
		if (data == null)
		{
			return;
		}

		ArrayList list = new ArrayList();

		for (int i = 0; i < data.Count; i++)
		{
			object value = data[i].ToValueByBID();

			if (data[i].bid == 0)
			{
				value = data[i].ToValue();
			}

			if (value != null)
			{
				list.Add(value);
			}
		}
		
		Show(list, closeHandler, tittle, anima, btnName);
	}

	/// <summary>
	/// Reusing an open instance replaces its handler, title and data, so the previous close handler
	/// is not called.
	/// </summary>
	public static void Show(ArrayList data, EventHandler closeHandler = null, string tittle = "", int anima = 0, string btnName = "")
	{
		if (mInstance == null)
		{
			GameObject asset = AssetManager.LoadAtControls("RewardPopup");
			GameObject go = Instantiate(asset) as GameObject;
			mInstance = go.GetComponent<RewardPopup>();
			mInstance.Open();
		}
		
		mInstance.TitleString = tittle;
		mInstance.AnimaFlag = anima;
		mInstance.BtnNameString = btnName;
		mInstance.CloseHandler = closeHandler;
		mInstance.Data = data;
		mInstance.InvalidNow();
	}
	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
	#endregion
}
