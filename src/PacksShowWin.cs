/*
 * Shows a popup listing what a shop item contains. The Data setter only stores the item and marks
 * it dirty. The next Update rebuilds the title label and the list once, so CommitData runs on the
 * main loop after Start has looked up the widgets.
 */
using UnityEngine;

public class PacksShowWin : MonoBehaviour {
	private UILabel mInfoLabel;
	private UIListContent mList;
	private UIButton mCloseBtn;
	
	private bool mInvalidData = false;
	private object mData;
	
	void Start () {
		mInfoLabel = UnityHelper.GetLabel (transform, "InfoLabel");
		mList = UnityHelper.Get<UIListContent> (transform, "Canvas/ScrollView/ListContent");
		mList.ItemRenderer = AssetManager.LoadAtModule ("PacksShowItemRenderer", "Shop");
		
		mCloseBtn = UnityHelper.GetButton (transform, "CloseBtn");
		EventDelegate.Add (mCloseBtn.onClick, OnClose);
	}
	
	void Update () {
		if (mInvalidData)
		{ 
			mInvalidData = false;
			CommitData ();
		}
	}
	
	void CommitData()
	{
		if (mData!=null)
		{
			XmlItemShop hero = mData as XmlItemShop;
			mInfoLabel.text = hero.name+"包含以下物品";

			ListCollection collection = new ListCollection ();
			// vip_show is a '|'-separated list, and each piece becomes one list row; "a|b" gives
			// two rows.
			string[] vipShows = hero.vip_show.Split('|');
			for(int i=0;i<vipShows.Length;i++)
			{
				collection.Add(vipShows[i]);
			}
			mList.DataProvider = collection;
		}
	}
	
	public object Data {
		set {
			mData = value;
			this.mInvalidData = true;
		}
	}
	
	private void OnClose()
	{
		this.gameObject.SetActive (false);
	}
}
