/*
 * Renders one exchangeable box in the attribute game list. It shows the box icon and cost, and
 * opens a reward preview when the item is clicked. It raises ON_CLICK_ATTRIBUTE_BOX with its
 * XmlAttributeGameReward data, either from its own button or when the preview reports
 * confirmation. Children are looked up in Start, so CommitData depends on Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameBoxItemRenderer : UIItemRenderer {
	private UISprite mIcon;
	private UIButton mBtn;
	private UILabel mLbl;
	
	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(this.transform,"Box");
		mBtn = UnityHelper.GetButton(this.transform,"Btn");
		EventDelegate.Add(mBtn.onClick,OnClickBtn);
		UILabel lbl = UnityHelper.GetLabel(mBtn,"Label");
		lbl.text = "[ffff00]兌換";
		lbl.MakePixelPerfect();
		mLbl = UnityHelper.GetLabel(this.transform,"Label");
		mLbl.text = string.Empty;
		mLbl.MakePixelPerfect();
		UIEventListener.Get (this.gameObject).onClick = OnClickItem;
		base.Start ();
	}

	void OnClickItem(GameObject go)
	{
		XmlAttributeGameReward value = (XmlAttributeGameReward)mData;
		// The reward text is a list of "bid,id" pairs split by '|', so "1,101|9,2" gives two
		// entries. Each part must parse as an integer or int.Parse throws, and only bid and id are
		// filled.
		string[] rewardStr = value.reward.Split ( new char[] { '|' } );
		List<ResourceValue> data = new List<ResourceValue> ();
		for (int i=0;i<rewardStr.Length;i++) {
			string[] itemData = rewardStr [i].Split (new char[]{ ',' });
			ResourceValue resValue = new ResourceValue ();
			resValue.bid = int.Parse(itemData [0]);
            resValue.id = int.Parse(itemData[1]);
			data.Add(resValue);
		}

		RewardPopup.Show (data,CloseHand,"\n使用鑑識點兌換[00ff00]"+value.name+"[-]有機率獲得",1,"兌換");
	}

	void CloseHand(object sender){
		string args = (string)sender;
		// Only the "Confirm" result leads on to the exchange event; any other close does nothing.
		if (args == "Confirm") {
			OnClickBtn();
		}
	}

	void OnClickBtn()
	{
		if (eventHandler != null){
			eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX, mData);
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) {
			XmlAttributeGameReward value = (XmlAttributeGameReward)mData;
			// The icon sprite name follows the reward id, so id 3 gives "box_3".
			mIcon.spriteName = "box_"+value.id;
			mIcon.MakePixelPerfect();
			mLbl.text = value.name+"\n[00ff00]鑑識點："+value.exchang_num;
			mLbl.MakePixelPerfect();
		}
	}
}
