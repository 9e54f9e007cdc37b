/*
 * Renders one treasure row in the bag: icon, quality art, level, attributes, refine level, equip
 * type, owner and inlaid stones, with strengthen and refine buttons. Start builds four small stone
 * renderers under a grid once and hides them. Each CommitData hides them again and then shows one
 * per stone on the item, so a reused row keeps no stones from its last item. The buttons and the
 * icon raise "TreasureStrengthen", "TreasureRefine" and "ClickTreasure" with the row's data, and a
 * red dot marks items that can take another stone.
 */
using UnityEngine;

public class UIBagTreasureRenderer : UIItemRenderer {

	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private GameObject mNew;
	private UILabel mName;
	private UISprite mType;
	private UILabel mLevel;
	private UILabel mBaseAttribute;
	private UILabel mRefineAttribute;
	private UILabel mQuality;
	private UISprite mQualification;
	private UILabel mSetupTips;
	private UIButton mButtonStrengthen;
	private UIButton mButtonRefine;
	private UISprite mRedDot;
	private UIGrid mStoneGrid;
	private UITreasureStoneSmallRenderer[] mStones;
	
    protected override void Start ()
	{
		mColor				= UnityHelper.GetSprite(transform, "Item/Color");
		mBorder				= UnityHelper.GetSprite(transform, "Item/Border");
		mIcon				= UnityHelper.GetSprite(transform, "Item/Icon");
		mNew				= UnityHelper.GetObject(transform, "Item/New");
		mName				= UnityHelper.GetLabel(transform, "Name");
		mType				= UnityHelper.GetSprite(transform, "Type");
		mLevel				= UnityHelper.GetLabel(transform, "Level/Label");
		mBaseAttribute		= UnityHelper.GetLabel(transform, "Attribute/Base");
		mRefineAttribute	= UnityHelper.GetLabel(transform, "Attribute/Refine");
		mQuality			= UnityHelper.GetLabel(transform, "Quality/Label");
		mQualification		= UnityHelper.GetSprite(transform, "Qualification/Sprite");
		mSetupTips			= UnityHelper.GetLabel(transform, "SetupTips");
		mButtonStrengthen	= UnityHelper.GetButton(transform, "ButtonStrengthen");
		mButtonRefine		= UnityHelper.GetButton(transform, "ButtonRefine");
		mRedDot				= UnityHelper.GetSprite(transform, "Item/RedDot");

		mStoneGrid			= UnityHelper.Get<UIGrid>(transform, "Item/StoneGrid");
		// Four slots are created whatever the data; mStones is then read back from the grid's
		// children.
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
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
		EventDelegate.Add(mButtonStrengthen.onClick, OnStrengthen);
		EventDelegate.Add(mButtonRefine.onClick, OnRefine);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickTreasure;
		base.Start ();
	}

	private void OnStrengthen(){
		if(eventHandler != null){
			eventHandler("TreasureStrengthen", mData);
		}
	}
	
	private void OnRefine(){
		if(eventHandler != null){
			eventHandler("TreasureRefine", mData);
		}
	}
    private void OnClickTreasure(GameObject go)
    {
        if(eventHandler != null)
        {
            eventHandler("ClickTreasure", mData);
        }
    }

	protected override void CommitData ()
	{
		TreasureValue v		= (TreasureValue)mData;
		// 隐藏四个宝石
		for(int i = 0; i < mStones.Length; ++i){
			mStones[i].gameObject.SetActive(false);
		}
		if(v != null){
			XmlItemTreasure xml	= XmlModel.Get<XmlItemTreasure>(v.item_id);
			mIcon.spriteName	= xml.head_icon;
			mColor.spriteName	= "frame_color_"+xml.quality;
			mBorder.spriteName	= "item_frame_"+xml.quality;
			mNew.SetActive(v.isNew);
			// 名字
			mName.color			= ColorConfig.GetColor(xml.quality);
			mName.text			= xml.name;
			mQuality.text		= xml.quality.ToString();
			mLevel.text			= v.level.ToString();
			mBaseAttribute.text	= TreasureHelper.GetBaseAttributeString(v);
			mQualification.spriteName = "qualification_"+xml.qualifications;
			mQualification.MakePixelPerfect();
			// Refine 0 shows nothing; refine 2 shows the refine label with +2.
			if(v.refine == 0) {
				mRefineAttribute.text = string.Empty;
			}else{
				mRefineAttribute.text = "精煉等級 +"+v.refine;
			}
			// 显示镶嵌宝石的红点图标
			XmlOpenConditions xmlOp	= XmlModel.Get<XmlOpenConditions>("TreasureStone");
			if(xmlOp != null){
				if(mGlobalModel.User.level >= xmlOp.open_point){
					if(xml.quality < 4 || (xml.minor_type != 5 && xml.minor_type != 6)){
						mRedDot.gameObject.SetActive(false);
					}else{
						if(mGlobalModel.isHasLeisureTreasureStone() && v.listStone.Count < TreasureStoneHelper.openCount(v)){
						    mRedDot.gameObject.SetActive(true);
						}else{
							mRedDot.gameObject.SetActive(false);
						}
					}
				}
			}
			
			// 类型
			int type = xml.minor_type;
			// Types above 7 are shifted down by three to share equip-type art, so minor_type 8
			// becomes 5; a result of 7, from type 7 or 10, hides the type icon.
			if(type > 7) { type -= 3; }
			mType.gameObject.SetActive(type == 7 ? false : true);
			mType.spriteName = "equiptype_"+type;
			// 是否在精英队伍中
			if(v.hpos > 0){
				GlobalModel global = ModelManager.GetModel<GlobalModel>();
				HeroValue hero = global.GetHeroByHPos(v.hpos);
				if(hero != null){
					mSetupTips.text = "@"+hero.hero_name;
				}				
				mSetupTips.gameObject.SetActive(true);	
				mButtonStrengthen.transform.localPosition 	= new Vector3(220, -62, 0);
				mButtonRefine.transform.localPosition		= new Vector3(220, -117, 0);
			}else{
				mSetupTips.gameObject.SetActive(false);
				mButtonStrengthen.transform.localPosition 	= new Vector3(220, -50, 0);
				mButtonRefine.transform.localPosition		= new Vector3(220, -110, 0);
			}
			// 宝石
			if (v.listStone.Count > 0) {
				// Stone i fills slot i, in inlay order.
				for(int i = 0; i < v.listStone.Count; ++i){
					mStones[i].Data = v.listStone[i];
					mStones[i].gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Cached in Start for the red-dot checks; the owner lookup fetches the model again.
	/// </summary>
	private GlobalModel mGlobalModel;

}
