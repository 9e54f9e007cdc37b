/*
 * Tells the user their gold is not enough, shows their VIP level and what the next level needs,
 * lists the rewards of the current level, and offers a button that opens RechargePopup. Show
 * creates one static instance, adds it to PopupManager and calls InvalidNow on every call.
 * CommitData rebuilds every label and the reward grid from the current user and the XmlVipLevel
 * table. Each commit destroys the renderers stored in mGame before it instantiates new
 * GoodsItemRenderer objects, so rows never pile up.
 */
using UnityEngine;
using System.Collections;

//账户余额不足时提示
public class MoneyAlert : UIAutoCommitBehaviour
{
	private static MoneyAlert mInstance = null;
	
	private UILabel mLblTittle;
	
	private UILabel mLblPoint;
	
	private UILabel mLblVipPoint;
	
	private UILabel mLblVip;
	
	private UILabel mLblNowVip;
	
	private UILabel mLblVipDesc;
	
	private UILabel mLblNextVip;
	
	private UILabel mLblItem;
	
	private UILabel mLblName;
	
	private UIGrid mGrid;
	
	/// <summary>
	/// Holds the reward renderers created by the last commit, so the next commit can destroy them.
	/// </summary>
	private System.Collections.Generic.List<GameObject> mGame;

	private UIButton mBtnClose;

	private UIButton mBtnRecharge;
	
	private UILabel mLblItemNullDesc;
	
	protected override void Start()
	{
		UISprite boxCollider = UnityHelper.GetSprite(transform, "BoxCollider");
		// Stretches the collider to the full real screen height; dividing by 1f only turns the
		// value into a float before the cast.
		boxCollider.height = (int)(Config.RealHeight / 1f);
		boxCollider.transform.localPosition = new Vector3(0f, 0f);
		
		Transform popup = UnityHelper.Get<Transform>(transform, "Popup");
		popup.localPosition = new Vector3(0f, 0f,0f);
		
		mLblTittle = UnityHelper.GetLabel(transform, "Popup/Background/LabelTittle");
		
		mLblPoint = UnityHelper.GetLabel(transform, "Popup/Background/LabelPoint");
		
		mLblVipPoint = UnityHelper.GetLabel(mLblPoint, "LabelVipPoint");
		
		mLblVip = UnityHelper.GetLabel(transform, "Popup/Background/LabelVIP");
		
		mLblNowVip = UnityHelper.GetLabel(mLblVip, "Label");
		
		mLblVipDesc = UnityHelper.GetLabel(transform, "Popup/Background/LabelVipDesc");
		
		mLblNextVip = UnityHelper.GetLabel(mLblVipDesc, "Label");
		
		mLblItem = UnityHelper.GetLabel(transform, "Popup/Background/Item/ItemTittle/LabelVip");
		
		mLblName = UnityHelper.GetLabel(transform, "Popup/Background/Item/ItemTittle/Label");
		
		mGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Background/Item/ScorllView/Grid");
		
		mGame = new System.Collections.Generic.List<GameObject>();
		
		mBtnClose = UnityHelper.GetButton(transform, "Popup/Background/BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		
		mBtnRecharge = UnityHelper.GetButton(transform, "Popup/Background/BtnRecharge");
		EventDelegate.Add(mBtnRecharge.onClick, OnClickRecharge);
		
		mLblItemNullDesc = UnityHelper.GetLabel(transform, "Popup/Background/Label");
		mLblItemNullDesc.text = "暫未開放";
		mLblItemNullDesc.MakePixelPerfect();
		mLblItemNullDesc.gameObject.SetActive(false);
	
		base.Start();
	}
	
	private void OnClickRecharge()
	{
		// The alert closes before the recharge popup opens with argument 1.
		Close();
		RechargePopup.Show(1);
	}
	
	private void OnClickClose()
	{
		Close();
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		
		UserValue userValue = GlobalModel.GetUser();
		XmlVipLevel xmlVipLevel = XmlModel.Get<XmlVipLevel>(userValue.vip_lv);
		
		System.Collections.Generic.List<XmlVipLevel> list =  XmlModel.GetAll<XmlVipLevel>();
		int maxVipLv = 0;
		// Levels at or above list.Count - 1 count as the top level. With 16 table entries, level
		// 15 or higher shows the top-level message and blanks the next-level labels. maxVipLv
		// stays at the current level here and is the current level plus 1 otherwise.
		if(userValue.vip_lv >= list.Count - 1)
		{
			maxVipLv = userValue.vip_lv;
			mLblPoint.text = "您的VIP等級已經達到最高";
			mLblPoint.MakePixelPerfect();
			mLblVipPoint.text = string.Empty;
			mLblVipDesc.text = string.Empty;
			mLblNextVip.text = string.Empty;
		}
		else
		{
			maxVipLv = userValue.vip_lv + 1;
			mLblPoint.text = "再儲值";
			mLblPoint.MakePixelPerfect();
			// The amount still needed is the next level's need_charge minus the user's vip_point,
			// worked out before the text is joined on. For example, 500 needed with 320 held shows
			// 180 followed by the suffix.
			mLblVipPoint.text = XmlModel.Get<XmlVipLevel>(userValue.vip_lv + 1).need_charge - userValue.vip_point + "金判,";
			mLblVipPoint.MakePixelPerfect();
			// Labels are chained left to right: MakePixelPerfect sizes each label to its text, and
			// the next one is placed after that width plus a small gap.
			mLblVipPoint.transform.localPosition =  new Vector3(mLblPoint.width + 5, mLblVipPoint.transform.localPosition.y);
			mLblVipDesc.text = "您將成為";
			mLblVipDesc.MakePixelPerfect();
			// This label is placed after both earlier labels' widths plus 15, measured from the
			// point label's x.
			mLblVipDesc.transform.localPosition = new Vector3(mLblPoint.transform.localPosition.x + mLblVipPoint.width + mLblPoint.width + 15, mLblVipDesc.transform.localPosition.y);
			mLblNextVip.text = "VIP" + (userValue.vip_lv + 1);
			mLblNextVip.MakePixelPerfect();
			mLblNextVip.transform.localPosition = new Vector3(mLblVipDesc.width + 5, mLblNextVip.transform.localPosition.y);	
		}
		
		mLblVip.text = "您當前的VIP等級：";
		mLblVip.MakePixelPerfect();
		mLblNowVip.text = "VIP" + userValue.vip_lv;
		mLblNowVip.MakePixelPerfect();
		mLblNowVip.transform.localPosition = new Vector3(mLblVip.width + 5,mLblNowVip.transform.localPosition.y );;
		mLblTittle.text = "您的金判不足";
		mLblTittle.MakePixelPerfect();
		
		// True when the user is at level 0, or at level 1 or lower when already at the top. Then
		// the current level's reward_name_desc is centered. Otherwise the row names VIP maxVipLv
		// with a second label beside it.
		if(maxVipLv - 1 <= 0)
		{
			mLblItem.text = xmlVipLevel.reward_name_desc;
			mLblItem.pivot = UIWidget.Pivot.Center;
			mLblItem.transform.localPosition = new Vector3(-10,0);
			mLblName.text = string.Empty;
		}
		else
		{
			mLblItem.text = "VIP" + maxVipLv;
			mLblItem.pivot = UIWidget.Pivot.Left;
			mLblItem.transform.localPosition = new Vector3(-100,0);
			mLblName.text = "尊貴禮包";
		}
		
		
		mLblItem.MakePixelPerfect();
		mLblName.MakePixelPerfect();
		// The name label sits 10 units after the item label's right edge, which depends on its
		// position, pivot and width chosen above.
		mLblName.transform.localPosition = new Vector3(mLblItem.transform.localPosition.x + mLblItem.width + 10,mLblName.transform.localPosition.y );;
		
		System.Collections.ArrayList data = new System.Collections.ArrayList();
		
		// rewards_desc holds entries split by '|', each "bid,id,num". An empty description
		// counts as nothing to show and brings up the "not yet open" label. An entry with fewer
		// than three fields, or a non-numeric field, throws here.
		string[] rewardxz = xmlVipLevel.rewards_desc.Split(new char[] {'|'});
		if(!string.IsNullOrEmpty(xmlVipLevel.rewards_desc))
		{
			mLblItemNullDesc.gameObject.SetActive(false);
			for(int i = 0 ; i < rewardxz.Length ; i++)
			{
				string[] reward = rewardxz[i].Split(new char[] {','});
				ResourceValue resource_value = new ResourceValue();
				resource_value.bid = int.Parse(reward[0]);
				resource_value.id =  int.Parse(reward[1]);
				resource_value.num  = int.Parse(reward[2]);
				// bid selects the ctype text. A bid outside 1 to 12 leaves ctype as ResourceValue
				// created it.
				switch(resource_value.bid)
				{
				case 1:
					resource_value.ctype = "item"; break;
				case 2:
					resource_value.ctype = "item_freagment"; break;
				case 3:
					resource_value.ctype = "treasure"; break;
				case 4:
					resource_value.ctype = "treasure_freagment"; break;
				case 5:
					resource_value.ctype = "dress"; break;
				case 6:
					resource_value.ctype = "item_consume"; break;
				case 7:
					resource_value.ctype = "hero"; break;
				case 8:
					resource_value.ctype = "hero_fragment"; break;
				case 9:
					resource_value.ctype = "resource"; break;
				case 10:
					resource_value.ctype = "star_gift"; break;
				case 11:
					resource_value.ctype = "box"; break;
				case 12:
					resource_value.ctype = "genuine_energy"; break;
				}
				
				// Each renderer gets the result of ToValue as its Data, not the ResourceValue
				// itself.
				data.Add(resource_value.ToValue());
			}
		}
		else
		{
			mLblItemNullDesc.gameObject.SetActive(true);
		}

		// Renderers from the previous commit are destroyed before new ones are made.
		for(int i = 0 ; i < mGame.Count; i++)
		{
			GameObject.Destroy(mGame[i].gameObject);
		}
		
		mGame.Clear();
		
		for(int i = 0 ; i < data.Count; i++)
		{
			GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
			GameObject itemObj = GameObject.Instantiate(obj) as GameObject;
			itemObj.transform.parent = mGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
						
			UIGoodsItemRenderer item = itemObj.GetComponent<UIGoodsItemRenderer>();
			// Rows follow the order of entries in rewards_desc.
			item.Data = data[i];
			mGame.Add(itemObj);
		}
		
		// Asks the UIGrid to lay out the newly added children.
		mGrid.repositionNow = true;
	}
	
	public static void Show()
	{
		if(mInstance == null)
		{
			GameObject tmp = AssetManager.LoadAtControls("MoneyAlert");
			GameObject newPopup = GameObject.Instantiate(tmp) as GameObject;
			mInstance = newPopup.GetComponent<MoneyAlert>();
			mInstance.Open();
		}
		
		mInstance.InvalidNow();
	}
	
	public void Open()
	{
		// This popup is added with both flags false, unlike the other popups, which pass true.
		PopupManager.AddPopup(gameObject, false, false);
	}

	public void Close()
	{
		PopupManager.RemovePopup(gameObject);
	}
}
