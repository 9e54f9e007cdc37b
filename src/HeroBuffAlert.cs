/*
 * Confirmation panel for activating a hero or a collection entry. CommitData fills its labels from
 * a DaoHengHeroValue or a CollectInfoVO held in mData, and the Yes button sends the matching
 * activation request through a model before hiding the panel. It can sit as a child inside another
 * screen, or be created once as a popup through the static Show, which keeps that single instance
 * in mInstance and registers it with PopupManager. Both buttons hide the panel, and only the popup
 * instance is also removed from PopupManager.
 */
using UnityEngine;

public class HeroBuffAlert : UIScriptBehaviour {
	private UILabel mLblDesc;
	private UILabel mLblName;
	private UILabel mLblItem;
	private UILabel mLblNum;
	private UILabel mLblSliver;
	private UILabel mLblSliverNum;
	
	private UIButton mBtnYes;
	private UIButton mBtnNo;
	private UISprite mIcon;
	
	/// <summary>
	/// Set only by Show, so it stays null when the panel is placed inside another screen, and the
	/// button handlers then only hide it.
	/// </summary>
	private static HeroBuffAlert mInstance = null;
	
	protected override void Start()
	{
		UISprite background 	= UnityHelper.GetSprite(transform, "Background");
		// Stretches the background to the usable screen height given by Config.RealHeight.
		background.height 		= (int)Config.RealHeight;
		
		mLblDesc				= UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
		mLblName				= UnityHelper.GetLabel(transform, "Canvas/LabelName");
		mLblItem				= UnityHelper.GetLabel(transform, "Canvas/LabelItem");
		mLblNum					= UnityHelper.GetLabel(transform, "Canvas/LabelItem/Icon/Label");
		
		mBtnYes					= UnityHelper.GetButton(transform, "Canvas/BtnYes");
		EventDelegate.Add(mBtnYes.onClick, OnClickYes);
		mBtnNo					= UnityHelper.GetButton(transform, "Canvas/BtnNo");
		EventDelegate.Add(mBtnNo.onClick, OnClickNo);
		
		mLblSliver				= UnityHelper.GetLabel(transform, "Canvas/LabelSliver");
		mLblSliverNum			= UnityHelper.GetLabel(transform, "Canvas/LabelSliver/Sprite/Label");
		
		mIcon					= UnityHelper.GetSprite(mLblItem, "Icon");
		// MakePixelPerfect resets the icon to its sprite's native size, so the fixed 40 by 40 size
		// has to be assigned after it.
		mIcon.MakePixelPerfect();
		mIcon.width				= 40;
		mIcon.height			= 40;
		
		base.Start();
	}
	
	private void OnClickNo()
	{
		gameObject.SetActive(false);
		// Close is skipped for a panel placed inside another screen, since it was never added to
		// PopupManager.
		if (mInstance)
		{
			Close();
		}
	}
	
	private void OnClickYes()
	{
		if (mData is DaoHengHeroValue)
		{
			DaoHengHeroValue data	= (DaoHengHeroValue)mData;
			
			ASObject obj 			= new ASObject();
			obj["hero_id"] 			= data.hero_id;
			
			DaoHengModel model = ModelManager.GetModel<DaoHengModel>();
			model.DoActivateHeroRequest(obj);
		}
		// This is not an else branch: a value of neither type sends no request, but the panel
		// still hides below.
		if (mData is CollectInfoVO)
		{
			CollectInfoVO data 		= (CollectInfoVO)mData;
			
			ASObject obj			= new ASObject();
			// Types other than item and treasure send nothing.
			if (data.type == "item") 
			{
				obj["itemid"]		= data.id;
				EquipBuffModel model 		= ModelManager.GetModel<EquipBuffModel>();
				model.DoGetActivationItemRequest(obj);
			}
			if (data.type == "treasure") 
			{
				obj["treasureid"]	= data.id;
				TreasureBuffModel model 	= ModelManager.GetModel<TreasureBuffModel>();
				model.DoGetActivationTreasureRequest(obj);
			}
		}
		gameObject.SetActive(false);
		if (mInstance)
		{
			Close();
		}
	}
	
	protected override void CommitData()
	{
		if (mData is DaoHengHeroValue) 
		{
			DaoHengHeroValue data 		= (DaoHengHeroValue)mData;
			
			// The star count sits inside the colour tag for its quality, and [-] ends that colour,
			// so the rest of the sentence keeps the label's own colour.
			mLblDesc.text				= "你要點亮的是" + ColorConfig.GetColorStr(data.quality) + data.quality + "星[-]夥伴";
			mLblDesc.MakePixelPerfect();
			mLblName.text				= ColorConfig.GetColorStr(data.quality) + XmlModel.Get<XmlHero>(data.hero_id).name;
			mLblName.MakePixelPerfect();
			mLblItem.text				= XmlModel.Get<XmlItemDirect>(12093).name;
			mLblItem.MakePixelPerfect();
			mLblNum.text 				= "[00ff00]" + data.need_num + "個";
			mLblNum.MakePixelPerfect();
			mLblSliver.text				= XmlModel.Get<XmlResourceBaseCell>(99901).name;
			mLblSliver.MakePixelPerfect();
			mLblSliverNum.text			= "[ffff00]" + data.sliver;
			mLblSliverNum.MakePixelPerfect();
		}
		
		if (mData is CollectInfoVO) 
		{
			CollectInfoVO data 			= (CollectInfoVO)mData;
			
			// These defaults remain for a type that is neither item nor treasure: quality 0, with
			// an empty type word and an empty name.
			int quality					= 0;
			string type					= string.Empty;
			string name					= string.Empty;
			if (data.type == "item") 
			{
				XmlItemArm xmlItem		= XmlModel.Get<XmlItemArm>(data.id);
				quality					= xmlItem.quality;
				type					= "裝備";
				name					= xmlItem.name;
			}
			if (data.type == "treasure") 
			{
				XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(data.id);
				quality					= xmlItem.quality;
				type					= "寶物";
				name					= xmlItem.name;
			}
			
			mLblDesc.text				= "你要點亮的是" + ColorConfig.GetColorStr(quality) + quality + "星[-]" + type;
			mLblDesc.MakePixelPerfect();
			mLblName.text				= ColorConfig.GetColorStr(quality) + name;
			mLblName.MakePixelPerfect();
			mLblItem.text				= XmlModel.Get<XmlItemDirect>(12093).name;
			mLblItem.MakePixelPerfect();
			mLblNum.text 				= "[00ff00]" + data.need_num + "個";
			mLblNum.MakePixelPerfect();
			mLblSliver.text				= XmlModel.Get<XmlResourceBaseCell>(99901).name;
			mLblSliver.MakePixelPerfect();
			mLblSliverNum.text			= "[ffff00]" + data.sliver;
			mLblSliverNum.MakePixelPerfect();
		}
		
	}
	
	public static HeroBuffAlert Show(object data)
    {
    	// The prefab is loaded and opened only on the first call; later calls reuse the instance
    	// and only replace its data.
    	if (mInstance == null)
        {
        	GameObject prefab 					= AssetManager.LoadAtModule("HeroBuffAlert", "HeroBuff");
        	GameObject go 						= Instantiate(prefab) as GameObject;
			mInstance 							= go.GetComponent<HeroBuffAlert>();
			
			go.AddComponent<UIFullWidthAdjustor>();
			// The popup copy gets a UIFullWidthAdjustor and has the prefab's UIModuleAnchor turned
			// off.
			go.GetComponent<UIModuleAnchor>().enabled = false;
			
			mInstance.Open();
        }
        
        // Assigned on every call, including the first, after Open has registered the popup.
        mInstance.Data 							= data;

        return mInstance;
    }
    
    public void Open()
    {
        PopupManager.AddPopup(gameObject, false);
    }
    
    public void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }
}
