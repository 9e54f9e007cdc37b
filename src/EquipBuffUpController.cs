/*
 * Runs a popup that raises the collection level of one equipment or treasure entry, passed in as a
 * CollectInfoVO. Show creates a single shared instance on first use and assigns Data on every
 * call. CommitData reads the cost list and maximum level from XML config, then fills the material
 * slots and the before/after cards. Yes sends an upgrade request through EquipBuffModel and keeps
 * the button disabled until a result observer fires. On success an effect plays, and a timer
 * callback raises the cached level in GlobalModel and notifies "GetUpItem" observers; on failure
 * the button is only re-enabled.
 */
using UnityEngine;
using System;

public class EquipBuffUpController : UIScriptBehaviour
{
	UIButton mBtnYes;
	UIButton mBtnNo;
	UIButton mBtnClose;
	UILabel mLblSilver;
	UISprite mArrow;
	UISprite mEffects;
	UISpriteAnimation mEffect;
	UIGrid mMaterialGrid;
	/// <summary>
	/// Slots found under the material grid. CommitData writes slot 0 for cost kinds 1 and 3 and
	/// slot 1 for kind 6, so the grid needs at least two slots.
	/// </summary>
	PartHeroPopup.HeroReliveMaterial[] mMaterials;
	/// <summary>
	/// Shown from the moment Yes is clicked until either result observer fires.
	/// </summary>
	GameObject mBox;

	/// <summary>
	/// Created in Start. The left card shows the current level and the right card shows the next
	/// level.
	/// </summary>
	EquipBuffUpItemRenderer mEquipBuffUpItemLeft;
	EquipBuffUpItemRenderer mEquipBuffUpItemRight;

	protected override void Start ()
	{
		mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
		// Both observers and the effect timer are removed in OnDestroy, so the model keeps no
		// callbacks into a destroyed popup.
		mEquipBuffModel.AddObserver("GetUpItemResule",OnGetUpItemResule);
		mEquipBuffModel.AddObserver("GetUpItemResuleFalse",OnGetUpItemResuleFalse);
		//控件初始化
		mBtnYes = UnityHelper.GetButton(transform,"Content/BtnYes");
		EventDelegate.Add(mBtnYes.onClick,OnClickYes);
		mBtnNo = UnityHelper.GetButton(transform,"Content/BtnNo");
		EventDelegate.Add(mBtnNo.onClick,OnClickNo);
		mBtnClose = UnityHelper.GetButton(transform,"Content/BtnClose");
		EventDelegate.Add(mBtnClose.onClick,OnClickNo);
		mLblSilver = UnityHelper.GetLabel(transform,"Content/Silver/Label/Sprite/Label");
		mMaterialGrid = UnityHelper.Get<UIGrid>(transform,"Content/Attribute/Materials/Grid");
		// Every slot starts hidden; CommitData shows only the slots that the cost list names.
		mMaterials = mMaterialGrid.GetComponentsInChildren<PartHeroPopup.HeroReliveMaterial>();
		foreach(PartHeroPopup.HeroReliveMaterial item in mMaterials)
			item.gameObject.SetActive(false);

		Transform cardParent = UnityHelper.Get<Transform>(transform, "Content/Card");
		GameObject cardPrefab = AssetManager.LoadAtModule("EquipBuffUpItemRenderer", "EquipBuff"); 
		// Two copies of the card prefab are made: index 0 sits at x = -120 as the left card, and
		// index 1 sits at x = 120 as the right card.
		for(int i=0;i<2;i++){
			GameObject obj = GameObject.Instantiate(cardPrefab) as GameObject;
			obj.transform.parent = cardParent;
			obj.transform.localScale = Vector3.one;
			if(i == 0){
				obj.transform.localPosition = new Vector3(-120,0);
				mEquipBuffUpItemLeft = obj.GetComponent<EquipBuffUpItemRenderer>();
			}
			else if(i == 1){
				obj.transform.localPosition = new Vector3(120,0);
				mEquipBuffUpItemRight = obj.GetComponent<EquipBuffUpItemRenderer>();
			}
		}
		mArrow = UnityHelper.GetSprite (cardParent, "Arrow");
		mEffects = UnityHelper.GetSprite(cardParent,"Effect");
		mEffects.gameObject.SetActive(false);
		mEffect = mEffects.GetComponent<UISpriteAnimation>();
		mBox = UnityHelper.GetObject(transform,"Box");
		mBox.gameObject.SetActive(false);
		base.Start();
	}
	/// <summary>
	/// After cleanup, mEquipBuffModel is set to null, so a second call does nothing. If Start never
	/// ran, nothing is removed.
	/// </summary>
	void OnDestroy()
	{
		if(mEquipBuffModel!=null)
		{
			mEquipBuffModel.RemoveObserver("GetUpItemResule",OnGetUpItemResule);
			mEquipBuffModel.RemoveObserver("GetUpItemResuleFalse",OnGetUpItemResuleFalse);
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
			mEquipBuffModel = null;
		}
	}
	/// <summary>
	/// On failure, mBox is hidden and Yes is re-enabled so the player can try again; the level is
	/// left unchanged.
	/// </summary>
	private void OnGetUpItemResuleFalse(object data){
		mBtnYes.isEnabled = true;
		mBox.gameObject.SetActive(false);
	}
	private void OnGetUpItemResule(object data){
		mEffects.gameObject.SetActive(true);
		mEffect.Play();
		// The timer interval is framesPerSecond × 0.05, so 20 frames per second gives 1.0.
		float times = mEffect.framesPerSecond*0.05f;
		UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish,times);
		LabelAlert.Show("升級成功");
	}
	/// <summary>
	/// 升级成功动画完成时的回调，要刷新数据
	/// </summary>
	private void OnEffectFinish()
	{
		// The work runs only while the animation still reports playing. The handler then removes
		// its own timer, so the level is raised once per success.
		if(mEffect.isPlaying)
		{
			mEffects.gameObject.SetActive(false);
			mEffect.ResetToBeginning();
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
			GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
			CollectInfoVO vo = (CollectInfoVO)this.mData;
			// The increment is applied to GlobalModel's cached entry for the id. For example, with
			// level_attribute 10, level 9 becomes 10, which reaches the cap and clears redDot.
			if(vo.type == "item")
			{
				CollectInfoVO eqVo = globalModel.GetEquipCollectByID(vo.id);
				eqVo.level++;
				if(eqVo.level >= XmlModel.Get<XmlItemArm>(vo.id).level_attribute)
				{
					eqVo.redDot = 0;
				}
			}
			if(vo.type == "treasure")
			{
				CollectInfoVO treVo = globalModel.GetTreasuresCollectByID(vo.id);
				treVo.level++;
				if(treVo.level >= XmlModel.Get<XmlItemTreasure>(vo.id).level_attribute)
				{
					treVo.redDot = 0;
				}
			}
			

			HeroHelper.InvalidateLineupHeroAttrbuteCache();
			// Other listeners are told about the upgrade before Yes is re-enabled and the view is
			// refreshed.
			mEquipBuffModel.NotifyAnObserver("GetUpItem",null);
			mBtnYes.isEnabled = true;
			this.mData = vo;
			InvalidNow();
			mBox.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the popup and removes it from PopupManager. mInstance is kept, so the next Show reuses
	/// the same object.
	/// </summary>
	private void OnClickNo()
	{
		this.gameObject.SetActive(false);
		if(mInstance!= null){
			Close();
		}
	}
	/// <summary>
	/// Yes is disabled and mBox is shown before the request goes out, so repeated taps cannot send
	/// more requests while one is pending. The request is chosen by vo.type and posts vo.id as
	/// "itemid".
	/// </summary>
	private void OnClickYes()
	{
		mBtnYes.isEnabled = false;
		mBox.gameObject.SetActive(true);
		CollectInfoVO vo = (CollectInfoVO)this.mData;
		var postData = new ASObject();
		postData["itemid"] = vo.id;
		if(vo.type == "item"){
			mEquipBuffModel.DoGetUpItemRequest(postData);
		}
		if(vo.type == "treasure")
		{
			mEquipBuffModel.DoGetUpItemTreasrueRequest(postData);
		}
	}
	/// <summary>
	/// At or above level_attribute, the popup closes and an alert shows, and the method returns
	/// before any slot or card is touched. cost_attribute is a '|'-separated list of
	/// "kind,id,count" entries; for example, "6,300,2" with one item owned shows "1/2" in red.
	/// </summary>
	protected override void CommitData(){
		base.CommitData ();
		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
		CollectInfoVO vo = (CollectInfoVO)this.mData;
		string[] stuffList = new string[0];
		int levelAttributre = 0;
		if(vo.type == "item")
		{
			XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(vo.id);
			if(vo.level >= xmlItemArm.level_attribute)
			{
				Close();
				LabelAlert.Show("升級成功，該裝備已升至滿級");
				return;
			}
			stuffList = xmlItemArm.cost_attribute.Split('|');
			levelAttributre = xmlItemArm.level_attribute;
		}
		if(vo.type == "treasure")
		{
			XmlItemTreasure xmlItemTre = XmlModel.Get<XmlItemTreasure>(vo.id);
			if(vo.level >= xmlItemTre.level_attribute)
			{
				Close();
				LabelAlert.Show("升級成功，該裝備已升至滿級");
				return;
			}
			stuffList = xmlItemTre.cost_attribute.Split('|');
			levelAttributre = xmlItemTre.level_attribute;
		}

		for(int i=0;i<stuffList.Length;i++)
		{
			string[] strInfo = stuffList[i].Split(',');
			// Every field goes through int.Parse, so a non-numeric or missing field throws. The
			// silver label takes the third field of the entry whose first two fields are 9 and
			// 99901.
			if(int.Parse(strInfo[0]) == 9 && int.Parse(strInfo[1])==99901)
			{
				mLblSilver.text = "[ffff00]" + strInfo[2];
				mLblSilver.MakePixelPerfect();
			}
			if(int.Parse(strInfo[0]) == 6)
			{
				int itemId = int.Parse(strInfo[1]);
				
				int needCount = int.Parse(strInfo[2]);
				int myCount = 0;
				XmlItemDirect myXML = XmlModel.Get<XmlItemDirect>(itemId);
				DirectValue myDirect = globalModel.GetDirectByID(itemId);
				// With no DirectValue for the id, the owned count stays 0 and the count is drawn
				// in red.
				if(myDirect != null)
				{
					myCount = myDirect.num;
				}
				Color countColor = (myCount>=needCount)?ColorConfig.Green:ColorConfig.Red;
				mMaterials[1].SetIcon(myXML.head_icon,myXML.quality,myXML.major_type);
				mMaterials[1].SetNumber(myCount+"/"+needCount,countColor);
				mMaterials[1].SetActive(true);
				mMaterials[1].SetItem(itemId,myXML.major_type);
			}
			if(int.Parse(strInfo[0]) == 1)
			{
				int ArmId = int.Parse(strInfo[1]);
				int needCount = int.Parse(strInfo[2]);
				XmlItemArm myXML = XmlModel.Get<XmlItemArm>(ArmId);
				int myCount = globalModel.GetEquipsCountCanCollectById(ArmId);
				
				Color countColor = (myCount>=needCount)?ColorConfig.Green:ColorConfig.Red;
				
				mMaterials[0].SetIcon(myXML.head_icon,myXML.quality,myXML.major_type);
				mMaterials[0].SetNumber(myCount+"/"+needCount,countColor);
				mMaterials[0].SetActive(true);
				mMaterials[0].SetItem(ArmId,myXML.major_type);
			}
			if(int.Parse(strInfo[0]) == 3)
			{
				int TreId = int.Parse(strInfo[1]);
				int needCount = int.Parse(strInfo[2]);
				XmlItemTreasure myXML = XmlModel.Get<XmlItemTreasure>(TreId);
				int myCount = globalModel.GetTreasuresCountCanCollectById(TreId);
				
				Color countColor = (myCount>=needCount)?ColorConfig.Green:ColorConfig.Red;
				
				mMaterials[0].SetIcon(myXML.head_icon,myXML.quality,myXML.major_type);
				mMaterials[0].SetNumber(myCount+"/"+needCount,countColor);
				mMaterials[0].SetActive(true);
				mMaterials[0].SetItem(TreId,myXML.major_type);
			}

		}
		// This branch is always taken for "item" and "treasure", because the early return already
		// handles the maximum level. The else branch runs only when the type is neither, which
		// leaves levelAttributre at 0, and it shows a single centred card.
		if(vo.level < levelAttributre)
		{
			mEquipBuffUpItemLeft.gameObject.SetActive(true);
			mEquipBuffUpItemRight.gameObject.SetActive(true);
			mArrow.gameObject.SetActive(true);
			for(int i=0;i<2;i++)
			{
				// Each card gets a new VO, so the right card's level + 1 never changes the popup's
				// own data. For example, level 4 shows 4 on the left and 5 on the right.
				CollectInfoVO v0 = new CollectInfoVO();
				v0.id = vo.id;
				v0.type = vo.type;
				if(i == 0)
				{
					v0.level = vo.level;
					mEquipBuffUpItemLeft.Data = v0;
					mEquipBuffUpItemLeft.transform.localPosition = new Vector3(-120, 0);
				}
				if(i == 1)
				{
					v0.level = vo.level+1;
					mEquipBuffUpItemRight.Data = v0;
					mEquipBuffUpItemRight.transform.localPosition = new Vector3(120, 0);
				}
			}
		}
		else
		{
			mEquipBuffUpItemLeft.gameObject.SetActive(true);
			mEquipBuffUpItemRight.gameObject.SetActive(false);
			mArrow.gameObject.SetActive(false);
			CollectInfoVO v1 = new CollectInfoVO();
			v1.id = vo.id;
			v1.level = vo.level;
			v1.type = vo.type;
			mEquipBuffUpItemLeft.Data = v1;
			mEquipBuffUpItemLeft.transform.localPosition = Vector3.zero;
		}
	}


	#region static
	/// <summary>
	/// Shared by Show and by the check in OnClickNo; it is never set back to null.
	/// </summary>
	private static EquipBuffUpController mInstance = null;
	private EquipBuffModel mEquipBuffModel;
	/// <summary>
	/// On the first call only, the prefab is loaded and instantiated, UIFullWidthAdjustor is added,
	/// UIModuleAnchor is disabled, and the popup is registered with PopupManager. Every call
	/// reactivates the popup and assigns data.
	/// </summary>
	public static EquipBuffUpController Show(object data)
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("EquipBuffUp","EquipBuff");
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			mInstance = obj.GetComponent<EquipBuffUpController>();
			obj.AddComponent<UIFullWidthAdjustor>();
			obj.GetComponent<UIModuleAnchor>().enabled = false;
			mInstance.Open();
		}
		mInstance.gameObject.SetActive(true);
		mInstance.Data = data;
		return mInstance;
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject);
	}
	
	public void Close()
	{
		PopupManager.RemovePopup(gameObject);
	}
	#endregion
}

/// <summary>
/// Card that shows an item icon, its collection level and its attribute bonus at that level.
/// </summary>
public class EquipBuffUpItemRenderer : UIItemRenderer{
	UIGoodsItemRenderer mItemRender;
	UILabel mLblBuff;
	UILabel mLblLevel;
	
	protected override void Start ()
	{
		GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer"); 
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent = this.gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		BoxCollider box = obj.GetComponent<BoxCollider>();
		// The embedded goods renderer loses its BoxCollider, so NGUI gives it no touch events, and
		// its name label is hidden.
		GameObject.Destroy(box);
		mItemRender = obj.GetComponent<UIGoodsItemRenderer>();
		UILabel lblName = UnityHelper.GetLabel(mItemRender,"Name");
		lblName.gameObject.SetActive(false);
		mLblBuff = UnityHelper.GetLabel(transform,"LabelBuff");
		mLblLevel = UnityHelper.GetLabel(transform,"LabelLevel");
		base.Start();
	}
	/// <summary>
	/// The attribute list is "attributeId,value". For an item the bonus is value × level, so 5 at
	/// level 3 gives +15. For a treasure the bonus is value + max(level−1, 0) × add_attribute[1],
	/// so 10 with a step of 4 at level 3 gives 18, while levels 0 and 1 both give 10.
	/// </summary>
	protected override void CommitData(){
		base.CommitData ();

		CollectInfoVO vo = (CollectInfoVO)this.mData;

		mLblLevel.text = "收集等級: [00ff00]"+vo.level+"級";
		mLblLevel.MakePixelPerfect();
		string[] strs = new string[0];
		if(vo.type == "item")
		{
			strs = XmlModel.Get<XmlItemArm>(vo.id).list_attribute3.Split(',');
		}

		if(vo.type == "treasure")
		{
			strs = XmlModel.Get<XmlItemTreasure>(vo.id).list_attribute1.Split(',');
		}
		XmlNumericBaseCell info = XmlModel.Get<XmlNumericBaseCell> (int.Parse(strs[0]));

		int addValue = 0;
		addValue = int.Parse(strs[1]);
		if(vo.type == "item")
		{
			mLblBuff.text = "當前屬性: [00ff00]"+info.display_st+"+"+(addValue*vo.level);
		}
		if(vo.type == "treasure")
		{
			string[] addAttrs = XmlModel.Get<XmlItemTreasure>(vo.id).add_attribute.Split(',');
			int v2 = Math.Max(vo.level-1,0);
			int finalValue = addValue + v2*int.Parse(addAttrs[1]);
			mLblBuff.text = "當前屬性: [00ff00]"+info.display_st+"+"+finalValue;
		}
		
		mLblBuff.MakePixelPerfect();
		ResourceValue value0 = new ResourceValue();
		value0.id = vo.id;
		value0.num = 1;
		value0.ctype = vo.type;
		// The icon is given a ResourceValue with count 1 and the VO's type as ctype.
		mItemRender.Data = value0.ToValue();
	}
}
