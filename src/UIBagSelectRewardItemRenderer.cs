/*
 * Renders one entry of the reward choice list by nesting a goods item renderer and adding a tick
 * box. Ticking writes isSelected onto the entry and raises "SelectReward", which the reward window
 * uses to untick the other entries. Clicks on the nested goods item open its detail popup.
 */
using UnityEngine;

public class UIBagSelectRewardItemRenderer : UIItemRenderer {

	protected override void Start ()
	{
	    GameObject rPrefab  = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject instance = GameObject.Instantiate(rPrefab) as GameObject;
		instance.transform.parent 		= transform;
		instance.transform.localScale 	= Vector3.one;
		instance.transform.localPosition = Vector3.zero;
		mGoodsItemRenderer			= instance.GetComponent<UIGoodsItemRenderer>();
		mName 						= UnityHelper.GetLabel(instance,"Name");
		mName.gameObject.SetActive(false);
		mCheckBox					= UnityHelper.Get<UIToggle>(transform, "CheckBox");
		
		EventDelegate.Add(mCheckBox.onChange, OnChange);
		base.Start ();
	}
	
	public bool isSelected;
	private UIGoodsItemRenderer mGoodsItemRenderer;
	private UIToggle mCheckBox;
	private UILabel mName;
	
	private void OnChange(){
		BagSelectRewardItemValue v = (BagSelectRewardItemValue)mData;
		if(v != null){
			v.isSelected	= mCheckBox.value;
		}
		if(eventHandler != null){
			eventHandler("SelectReward", mData);
		}
	}
	
	private void OnClickItem(string type, object data){
		if (type == "clickGoodsItem") {
			if (data != null) {
				UIGoodsItemRenderer.ShowItem(data);
			}
		}
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			BagSelectRewardItemValue data = (BagSelectRewardItemValue)mData;
			ResourceValue temp 			  = new ResourceValue();
			// The reward text must be three comma-separated integers, read in order as bid, id and
			// num: "1,2001,5" gives bid 1, id 2001 and num 5.
			string[] arr				  = data.reward.Split(',');
			temp.bid					  = int.Parse(arr[0]);
			temp.id						  = int.Parse(arr[1]);
			temp.num					  = int.Parse(arr[2]);
			mGoodsItemRenderer.Data = temp.ToValueByBID();
			// Rebound on every commit so that clicks on the nested item reach OnClickItem.
			mGoodsItemRenderer.eventHandler = OnClickItem;
			mCheckBox.value = data.isSelected;						 
		}
	}
}
