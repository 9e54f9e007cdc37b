/*
 * Renders one treasure in the sell list with its sell price and a tick box, using the same quality
 * art, type icon, refine text and stone slots as the bag treasure row. The tick state lives on the
 * TreasureCheckValue wrapper: CommitData copies it to the toggle, and OnChange writes it back
 * before raising "Change". Tapping the icon opens the treasure popup here instead of raising an
 * event.
 */
using UnityEngine;

public class UIBagTreasureSellRenderer : UIItemRenderer {

	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private UILabel mName;
	private UISprite mType;
	private UILabel mLevel;
	private UILabel mBaseAttribute;
	private UILabel mRefineAttribute;
	private UILabel mQuality;
	private UISprite mQualification;
	private UILabel mPrice;
	private UIToggle mToggle;
	private UIGrid mStoneGrid;
	private UITreasureStoneSmallRenderer[] mStones;

	protected override void Start ()
	{
		mColor				= UnityHelper.GetSprite(transform, "Item/Color");
		mBorder				= UnityHelper.GetSprite(transform, "Item/Border");
		mIcon				= UnityHelper.GetSprite(transform, "Item/Icon");
		mName				= UnityHelper.Get<UILabel>(transform, "Name");
		mType				= UnityHelper.GetSprite(transform, "Type");
		mLevel				= UnityHelper.Get<UILabel>(transform, "Level/Label");
		mBaseAttribute		= UnityHelper.GetLabel(transform, "Attribute/Base");
		mRefineAttribute	= UnityHelper.GetLabel(transform, "Attribute/Refine");
		mQuality			= UnityHelper.Get<UILabel>(transform, "Quality/Label");
		mQualification		= UnityHelper.Get<UISprite>(transform, "Qualification/Sprite");
		mPrice				= UnityHelper.Get<UILabel>(transform, "SilverCoin/Label");
		mToggle				= UnityHelper.Get<UIToggle>(transform, "CheckBox");
		
		mStoneGrid			= UnityHelper.Get<UIGrid>(transform, "Item/StoneGrid");
		// Four stone slots are built once; CommitData hides all of them before showing the current
		// item's stones, so a reused row drops the previous ones.
		for(int i = 0; i < 4; ++i){
			GameObject rPrefab	= AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
			GameObject instance	= GameObject.Instantiate(rPrefab) as GameObject;
			instance.transform.parent		= mStoneGrid.transform;
			instance.transform.localScale	= Vector3.one;
			instance.transform.localPosition= Vector3.zero;
		}
		mStoneGrid.repositionNow= true;
		mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();
		for(int i = 0; i < mStones.Length; ++i){
			mStones[i].gameObject.SetActive(false);
		}
		
		EventDelegate.Add(mToggle.onChange, OnChange);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickTreasure;
		base.Start ();
	}
    private void OnClickTreasure(GameObject go)
    {
        TreasureCheckValue v = (TreasureCheckValue)mData;
        TreasurePopup.Show(v.treasure,"Confirm",null);
    }

	private void OnChange(){
		// The flag is written before the event, so the owner sees the new value on the data it
		// receives.
		TreasureCheckValue v = (TreasureCheckValue)mData;
		if(v != null){
			v.isSelected = mToggle.value;
		}
		if(eventHandler != null){
			eventHandler("Change", mData);
		}
	}

	protected override void CommitData ()
	{
		TreasureCheckValue v = (TreasureCheckValue)mData;
		// 隐藏四个宝石
		for(int i = 0; i < mStones.Length; ++i){
			mStones[i].gameObject.SetActive(false);
		}
		if(v != null){
			XmlItemTreasure xml	= XmlModel.Get<XmlItemTreasure>(v.treasure.item_id);
			mIcon.spriteName	= xml.head_icon;
			mColor.spriteName	= "frame_color_"+xml.quality;
			mBorder.spriteName	= "item_frame_"+xml.quality;
			mName.color			= ColorConfig.GetColor(xml.quality);
			mName.text			= xml.name;
			mQuality.text		= xml.quality.ToString();
			// Level is shown with a plus sign, so level 5 shows +5, while the bag row shows the
			// bare number.
			mLevel.text			= "+"+v.treasure.level;
			// Uses GetAttributeString, where the bag row uses GetBaseAttributeString.
			mBaseAttribute.text	= TreasureHelper.GetAttributeString(v.treasure);
			mPrice.text			= xml.sell_num.ToString();
			// Restoring the toggle from the wrapper keeps ticks attached to items, not to reused
			// rows.
			mToggle.value		= v.isSelected;
			mQualification.spriteName = "qualification_"+xml.qualifications;
			mQualification.MakePixelPerfect();
			if(v.treasure.refine == 0) {
				mRefineAttribute.text = string.Empty;
			}else{
				mRefineAttribute.text = "精煉等級 +"+v.treasure.refine;
			}
			// 类型
			int type = xml.minor_type;
			// Same mapping as the bag row: minor_type 9 becomes 6, and a result of 7 hides the
			// type icon.
			if(type > 7) { type -= 3; }
			mType.gameObject.SetActive(type == 7 ? false : true);
			mType.spriteName = "equiptype_"+type;
			// 宝石
			if (v.treasure.listStone.Count > 0) {
				// One slot per stone, built in Start; stones beyond the four slots are not shown.
				for(int i = 0; i < v.treasure.listStone.Count && i < mStones.Length; ++i){
					mStones[i].Data = v.treasure.listStone[i];
					mStones[i].gameObject.SetActive(true);
				}
			}
			
		}
	}
}
