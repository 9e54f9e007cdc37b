/*
 * Renders one popup menu button from an ASObject entry. The entry's type picks the caption, and
 * for Forge its reddot value shows or hides a notification flag created in Start. Clicking plays
 * the button sound and raises ClickPopupBtn with the entry as payload.
 */
using UnityEngine;

public class PopupBtnItemRendererController : UIItemRenderer
{
	private UILabel mLblBtn;
	private UIButton mBtn;
	private GameObject mFlag;
	protected override void Start ()
	{
		mLblBtn = UnityHelper.GetLabel(transform, "Label");
		mBtn = UnityHelper.GetButton(transform, "Button");
		EventDelegate.Add(mBtn.onClick, OnClickBtn);
		
		UISprite sprite = mBtn.GetComponent<UISprite>();
		GameObject itemObj = AssetManager.LoadAtModule("NumberFlag", "City");
		GameObject itemIns = Object.Instantiate(itemObj) as GameObject;
		itemIns.name = "NumberFlag";
		itemIns.transform.parent = transform;
		itemIns.transform.localScale = Vector3.one;
		// Integer division places the flag near the button's top right; a 100 by 40 sprite gives
		// (44, 30).
		itemIns.transform.localPosition = new Vector3(sprite.width / 2 - 6, sprite.height - 10);
		mFlag = itemIns;
		mFlag.gameObject.SetActive(false);
		
		// Kept last so the label, button and flag already exist if the base start leads to
		// CommitData.
		base.Start ();
	}
	
	private void OnClickBtn()
	{
		AudioManager.PlayButtonSound();
		eventHandler.Invoke("ClickPopupBtn", mData);
	}
	
	protected override void CommitData ()
	{
		base.CommitData ();
		ASObject menu = (ASObject)mData;
		string type = (string)menu ["type"];
		
		// Each type check is independent, and a type not listed leaves the caption as it was; only
		// the Forge case touches the flag.
		if (type == "Back")
		{
			// 返回
			mLblBtn.text = "返回";
		}
		if (type == "Confirm")
		{
			// 確定
			mLblBtn.text = "確定";
		}
		if(type == "DropSearch")
		{
			// 關卡查詢掉落
			mLblBtn.text = "檢視掉落";
		}
		if(type == "Forge")
		{
			// The cast needs the reddot entry to hold a boxed int.
			int reddot = (int)menu ["reddot"];
			//密鍛
			mLblBtn.text = "洗練";
			
			if(reddot== 1)
			{
				mFlag.gameObject.SetActive(true);
			}
			else
			{
				mFlag.gameObject.SetActive(false);
			}
		}
		if(type == "Refine")
		{
			//煉精
			mLblBtn.text = "精煉";
		}
		if(type == "Relive")
		{
			//進化
			mLblBtn.text = "進階";
		}
		if(type == "Replace")
		{
			//更換
			mLblBtn.text = "更換";
		}
		if(type == "Strengthen")
		{
			//強化
			mLblBtn.text = "強化";
		}
		if (type == "Setdown")
		{
			mLblBtn.text = "卸下";
		}
	}
}
