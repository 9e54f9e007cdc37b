/*
 * Runs the wash window for one equipment item. Setting Data stores the item and raises a flag, and
 * the next Update calls CommitData to fill the name, level, count label and attribute rows. The
 * three toggles pick a wash type, and the 1/5/10 buttons ask EquipModel to wash with that type and
 * count. The model answers through the "Wash" observer, which plays an effect and switches to the
 * replace group with preview rows. From there the player can cancel (the rows revert locally),
 * wash again with the same count, or replace, whose "Replace_wash" answer becomes the new data.
 */
using System.Collections;
using System;
using UnityEngine;

public class EquipSuccinctWin : Controller
{
	private UIButton mCloseBtn;
	private UIEquipBodyRender mItemCard;
	private UILabel mItemName;
	private UILabel mLvNum;
	private UIBonusesItemRenderer[] mBonuses;
	private UIToggle mGeneraCheck;
	private UIToggle mGoldCheck;
	private UIToggle mSilverCheck;
	private UILabel mSurplusNum;
	private UIButton mSuccinctOneBtn;
	private UIButton mSuccinctTenBtn;
	private UIButton mSuccinctFiveBtn;
	private UIButton mCancelBtn;
	private UIButton mSuccinctNBtn;
	private UIButton mReplaceBtn;
	private GameObject mSuccinctGroup;
	private GameObject mReplaceGroup;
	private UISprite mSuccinctEffects;
	private UISpriteAnimation mSuccinctEffect;
	private GlobalModel mGlobalModel;
	/// <summary>
	/// Set by the Data setter and cleared by Update, so CommitData runs once per assignment on the
	/// next frame, after Start has found the components and models.
	/// </summary>
	private bool mInvalidData = false;
	/// <summary>
	/// Read as an EquipValue. OnClose hands it to the close handler, and OnReplaceWash replaces it
	/// with the model's answer.
	/// </summary>
	private object mData = null;
	// 基礎裝備道具
	private XmlItemArm mItemArm = null;
	// toggle類型
	private int mType = 0;
	// 洗滌的次數
	private int mProc = 0;
	// Model
	private EquipModel mModel;
	// CloseHandler
	private EventHandler mCloseHandler;
	
	protected override void Start ()
	{	
		InitComponent();
		// The observers added here are removed in OnDestroy with the same method groups, so the
		// removal matches them.
		mModel = ModelManager.GetModel<EquipModel>();
		// 註冊監聽洗煉成功
		mModel.AddObserver("Wash", OnWash);
		// 註冊監聽替換洗煉成功
		mModel.AddObserver("Replace_wash", OnReplaceWash);
		// 良品特效
		mSuccinctEffects = UnityHelper.GetSprite(transform, "SuccinctEffects");
		mSuccinctEffects.gameObject.SetActive(false);
		// The sprite animation is added at runtime. It plays once at 12 frames per second, and
		// OnEffectFinish hides it again.
		mSuccinctEffects.gameObject.AddComponent<UISpriteAnimation>();
		mSuccinctEffect = mSuccinctEffects.GetComponent<UISpriteAnimation>();
		mSuccinctEffect.framesPerSecond = 12;
		mSuccinctEffect.loop = false;
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
		// 向關閉按鈕注入監聽
		EventDelegate.Add(mCloseBtn.onClick , OnClose);
		// 向其他toggle按鈕注入監聽
		EventDelegate.Add(mGeneraCheck.onChange , OnToggleChange);
		EventDelegate.Add(mGoldCheck.onChange , OnToggleChange);
		EventDelegate.Add(mSilverCheck.onChange , OnToggleChange);
		// 洗練按鈕
		EventDelegate.Add(mSuccinctOneBtn.onClick , OnSuccinctOne);
		EventDelegate.Add(mSuccinctFiveBtn.onClick , OnSuccinctFive);
		EventDelegate.Add(mSuccinctTenBtn.onClick , OnSuccinctTen);
		// 洗滌後按X按鈕的反應
		EventDelegate.Add(mCancelBtn.onClick , OnCancel);
		// 洗滌後按X洗練按鈕的反應
		EventDelegate.Add(mSuccinctNBtn.onClick , OnSuccinctN);
		// 洗滌後按維持當前結果按鈕的反應
		EventDelegate.Add(mReplaceBtn.onClick , OnReplace);
		
		// The window starts in wash mode, with the 1/5/10 buttons visible and the replace choices
		// hidden.
		mSuccinctGroup.SetActive(true);
		mReplaceGroup.SetActive(false);
		
		base.Start();
	}
	
	// 初始化ui組件
	private void InitComponent()
	{
		mCloseBtn = UnityHelper.GetButton(transform, "TitleBg/CloseButton");
		mItemCard = UnityHelper.Get<UIEquipBodyRender>(transform, "TopPanel/EquipBodyRender");
		mItemName = UnityHelper.GetLabel(transform, "TopPanel/WhitePanel/ItemName");
		mLvNum = UnityHelper.GetLabel(transform, "TopPanel/WhitePanel/LvNum");
		// Four row slots in display order; changeBonuses fills at most this many.
		mBonuses = new UIBonusesItemRenderer[4];
		mBonuses[0] = UnityHelper.Get<UIBonusesItemRenderer>(transform, "TopPanel/WhitePanel/LifeBonuses");
		mBonuses[1] = UnityHelper.Get<UIBonusesItemRenderer>(transform, "TopPanel/WhitePanel/AtkBonuses");
		mBonuses[2] = UnityHelper.Get<UIBonusesItemRenderer>(transform, "TopPanel/WhitePanel/HurtBonuses");
		mBonuses[3] = UnityHelper.Get<UIBonusesItemRenderer>(transform, "TopPanel/WhitePanel/InjuryFreeBonuses");
		mGeneraCheck = UnityHelper.Get<UIToggle>(transform, "BottomPanel/GeneralPanel/Toggle");
		mGoldCheck = UnityHelper.Get<UIToggle>(transform, "BottomPanel/GoldPanel/Toggle");
		mSilverCheck = UnityHelper.Get<UIToggle>(transform, "BottomPanel/SilverPanel/Toggle");
		mSurplusNum = UnityHelper.GetLabel(transform, "SuccinctIcon/SurplusNum");
		
		// 洗練完成前
		mSuccinctGroup = UnityHelper.Get<Transform>(transform, "SuccinctGroup").gameObject;
		mSuccinctOneBtn = UnityHelper.GetButton(mSuccinctGroup, "SuccinctOneBtn");
		mSuccinctTenBtn = UnityHelper.GetButton(mSuccinctGroup, "SuccinctTenBtn");
		mSuccinctFiveBtn = UnityHelper.GetButton(mSuccinctGroup, "SuccinctFiveBtn");
		// 洗練完後
		mReplaceGroup = UnityHelper.Get<Transform>(transform, "ReplaceGroup").gameObject;
		mCancelBtn = UnityHelper.GetButton(mReplaceGroup, "CancelBtn");
		mSuccinctNBtn = UnityHelper.GetButton(mReplaceGroup, "SuccinctNBtn");
		mReplaceBtn = UnityHelper.GetButton(mReplaceGroup, "ReplaceBtn");
	}
	
	private void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}
	
	protected override void OnDestroy ()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("Wash", OnWash);
			mModel.RemoveObserver("Replace_wash", OnReplaceWash);
		}

		base.OnDestroy ();
	}
	
	/// <summary>
	/// Null when mData is not an EquipValue. The wash and replace handlers read etid from it, so
	/// Data must hold an EquipValue before those buttons are pressed.
	/// </summary>
	private EquipValue Val
	{
		get{ return mData as EquipValue; }
	}
	
	/// Events
	private void OnClose()
	{
		// 播放音效
		AudioManager.PlayButtonSound();
		OnCloseProcess();
	}
	
	/// <summary>
	/// Only flag 1 closes the window. The handler receives the current data, which after a replace
	/// is the model's returned value. The window is then hidden, not destroyed.
	/// </summary>
	private void OnCloseProcess(uint flag = 1)
    {
        if (flag == 1)
        {
            if (mCloseHandler != null)
            {
                // 執行回調
                mCloseHandler(mData);
            }
            gameObject.SetActive(false);
        }
    }
	
	// 關閉回調函數
	public EventHandler CloseHandler
	{
		set{mCloseHandler = value;}
	}
	
	/// <summary>
	/// The toggles are checked in the order general, silver, gold, so if more than one reads true
	/// the later one wins: general gives 1, silver 2, gold 3. mType stays 0 until a toggle is on.
	/// </summary>
	private void OnToggleChange()
	{
		if(mGeneraCheck.value)
		{
			mType = 1;
		}
		if(mSilverCheck.value)
		{
			mType = 2;
		}
		if(mGoldCheck.value)
		{
			mType = 3;
		}
	}
	
	/// 一次洗練
	private void OnSuccinctOne()
	{
		AudioManager.PlayButtonSound();
		// mProc is kept so OnSuccinctN can repeat the same count and OnWash can put it on that
		// button's label.
		mProc = 1;
		mModel.DoWash(Val.etid,mType,mProc);
	}
	
	/// 五次洗練
	private void OnSuccinctFive()
	{
		AudioManager.PlayButtonSound();
		mProc = 5;
		mModel.DoWash(Val.etid,mType,mProc);
	}
	
	// 十次洗練
	private void OnSuccinctTen()
	{
		AudioManager.PlayButtonSound();
		mProc = 10;
		mModel.DoWash(Val.etid,mType,mProc);
	}
	
	// 取消按鈕
	private void OnCancel()
	{
		AudioManager.PlayButtonSound();
		mSuccinctGroup.SetActive(true);
		mReplaceGroup.SetActive(false);
		// Only the display is reverted: the rows are rebuilt from the saved property_add with no
		// preview, and no model call is made.
		EquipValue val = (EquipValue)mData;
		changeBonuses(val.property_add);
	}
	
	// 洗練按鈕
	private void OnSuccinctN()
	{
		AudioManager.PlayButtonSound();
		// Repeats the last wash, using the type selected now and the count from the last 1/5/10
		// press.
		mModel.DoWash(Val.etid,mType,mProc);
	}
	
	// 替換按鈕
	private void OnReplace()
	{
		AudioManager.PlayButtonSound();
		mModel.DoReplaceWash(Val.etid);
	}
	
	// 監聽洗煉成功
	private void OnWash(object data)
	{
		mSuccinctEffects.gameObject.SetActive(true);
		// The effect atlas is loaded on the first wash and then kept on the sprite.
		if (null == mSuccinctEffects.atlas) 
		{
			// 創建UIAtlas
			string uri = AssetURI.GetUIEffectsPath ("SuccincteEffects");
			UIAtlas atlas = AssetManager.Load<UIAtlas>(uri);
			mSuccinctEffects.atlas = atlas;
		}
		AudioManager.GetInstance().PlaySound("xilian");
		mSuccinctEffect.Play();
		// Registers OnEffectFinish with the update timer at a 0.1 interval. That handler removes
		// itself once the animation stops.
		UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, 0.1f, -1);
		
		mSuccinctGroup.SetActive(false);
		mReplaceGroup.SetActive(true);
		// The result's wash_data is shown as the preview change beside the current values.
		// isReplace switches the rows into comparison layout.
		changeBonuses((data as EquipValue).wash_data, true);
		
		// 按钮名字相应变化
		UILabel mLabel = mSuccinctNBtn.GetComponentInChildren<UILabel>();
		mLabel.text = "洗練X"+mProc;
		// Refreshes the count beside the wash icon from the global direct value under this fixed
		// id, or 0 when the model returns none.
		DirectValue directValue = mGlobalModel.GetDirectByID(12061);
		int num = directValue == null ? 0 : directValue.num;
		mSurplusNum.text = "x" + num;
	}
	
	#region 动画播放完毕
	private void OnEffectFinish()
	{
		// Called by the timer repeatedly. It does nothing until the one-shot animation ends, then
		// hides and rewinds it for the next wash.
		if(!mSuccinctEffect.isPlaying)
		{
			mSuccinctEffects.gameObject.SetActive(false);
			mSuccinctEffect.ResetToBeginning();
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
		}
	}
	#endregion
	
	// 监听洗炼替换
	private void OnReplaceWash(object data)
	{
		// The model's answer becomes the window's data, so later rows, washes and the close
		// handler use the replaced values.
		mData = data;
		changeBonuses(Val.property_add);
		mSuccinctGroup.SetActive(true);
		mReplaceGroup.SetActive(false);
	}
	
	// 设置数据
	private void CommitData ()
	{
		// Returning to wash mode drops any pending preview when new data arrives.
		mSuccinctGroup.SetActive(true);
		mReplaceGroup.SetActive(false);
		
		if(mData != null)
		{	
			XmlModel model = ModelManager.GetModel<XmlModel>();
			// mItemArm must be set before changeBonuses, which reads its base stats and ceiling
			// strings.
			mItemArm = model.GetXmlItem<XmlItemArm>(Val.item_id);
			mItemCard.Data = Val;
			mItemName.text = mItemArm.name;
			mItemName.color = ColorConfig.GetColor(mItemArm.quality);
			mLvNum.text = Val.level.ToString();
			changeBonuses(Val.property_add);
			
			// 道具数量
			DirectValue directValue = mGlobalModel.GetDirectByID(12061);
			int num = directValue == null ? 0 : directValue.num;
			mSurplusNum.text = "x" + num;
			// Silver is made the selected wash type whenever data is committed.
			mSilverCheck.value = true;
		}
	}
	
	// 计算洗炼上限
	private int ComputingSuccinctCeiling(string ceiling ,int level)
	{
		// The ceiling string is "step,base,gain": the cap is base plus gain for each full step of
		// level. For example, "10,5,2" at level 25 gives 5 + 2*(25/10) = 5 + 2*2 = 9, because
		// integer division drops the remainder. An empty string gives 0.
		if(ceiling == string.Empty)
		{
			return 0;
		}
		string[] succinctCeiling = ceiling.Split(new char[]{','});
		return int.Parse(succinctCeiling[1])+int.Parse(succinctCeiling[2])*(level/int.Parse(succinctCeiling[0]));
	}
	
	// 调整词条
	private void changeBonuses(AttributeAddValue add , bool isReplace = false)
	{
		// Rows are built in the order hp, attack, magic defence, physical defence. Each row
		// appears when the item has that base stat or the saved or previewed change is nonzero,
		// and the hp row also appears whenever isReplace is true. num comes from the full
		// equipment attribute, add from the saved change and washAdd from the add argument.
		ArrayList data = new ArrayList();
		EquipValue val = (EquipValue)mData;
		AttributeValue attr = EquipHelper.CalculateEquipAttribute(val);
		if(mItemArm.base_hp >0 || add.hp_area !=0 || isReplace || val.property_add.hp_area != 0)
		{
			WashBonusesValue itemData  = new WashBonusesValue();
			itemData.name = "生命:";
			itemData.num = (int)attr.hp;
			itemData.add = val.property_add.hp_area;
			itemData.washAdd = add.hp_area;
			itemData.max = ComputingSuccinctCeiling(mItemArm.forge_hp_limit ,val.level);
			if(mItemArm.base_hp > 0)
			{
				itemData.isBase = true;
			}
			else
			{
				itemData.isBase = false;
			}
			itemData.isReplace = isReplace;
			data.Add(itemData);
		}
		if(mItemArm.base_attack >0 || add.attack_area != 0 || val.property_add.attack_area != 0)
		{
			WashBonusesValue itemData  = new WashBonusesValue();
			itemData.name = "攻擊:";
			itemData.num = (int)attr.damage;
			itemData.add = val.property_add.attack_area;
			itemData.washAdd = add.attack_area;
			itemData.max = ComputingSuccinctCeiling(mItemArm.forge_atk_limit ,val.level);
			if(mItemArm.base_attack > 0)
			{
				itemData.isBase = true;
			}
			else
			{
				itemData.isBase = false;
			}
			itemData.isReplace = isReplace;
			data.Add(itemData);
		}
		if(mItemArm.base_magic_defend > 0 || add.mag_def != 0 || val.property_add.mag_def != 0)
		{
			WashBonusesValue itemData = new WashBonusesValue();
			itemData.name = "法防:";
			itemData.num = (int)attr.magDefend;
			itemData.add = val.property_add.mag_def;
			itemData.washAdd = add.mag_def;
			itemData.max = ComputingSuccinctCeiling(mItemArm.forge_magic_defend_limit ,val.level);
			if(mItemArm.base_magic_defend > 0)
			{
				itemData.isBase = true;
			}
			else
			{
				itemData.isBase = false;
			}
			itemData.isReplace = isReplace;
			data.Add(itemData);
		}
		if(mItemArm.base_physical_defend > 0 || add.phy_def != 0 || val.property_add.phy_def!=0)
		{
			WashBonusesValue itemData = new WashBonusesValue();
			itemData.name = "物防:";
			itemData.num = (int)attr.phyDefend;
			itemData.add = val.property_add.phy_def;
			itemData.washAdd = add.phy_def;
			itemData.max = ComputingSuccinctCeiling(mItemArm.forge_physical_defend_limit,val.level);
			if(mItemArm.base_physical_defend > 0)
			{
				itemData.isBase = true;
			}
			else
			{
				itemData.isBase = false;
			}
			itemData.isReplace = isReplace;
			data.Add(itemData);
		}
		// The two final rows have no base stat and no num set. Each is added only when its saved
		// or previewed change is nonzero.
		WashBonusesValue itemData2 = new WashBonusesValue();
		itemData2.name = "最終傷害:";
		itemData2.add = val.property_add.attack_add;
		itemData2.washAdd = add.attack_add;
		itemData2.max = ComputingSuccinctCeiling(mItemArm.forge_atklast_limit ,val.level);
		itemData2.isReplace = isReplace;
		if(val.property_add.attack_add != 0 || add.attack_add != 0)
		{
			data.Add(itemData2);
		}
		WashBonusesValue itemData3 = new WashBonusesValue();
		itemData3.name = "最終免傷:";
		itemData3.add = val.property_add.def_reduce;
		itemData3.washAdd = add.def_reduce;
		itemData3.max = ComputingSuccinctCeiling(mItemArm.forge_deflast_limit ,val.level);
		itemData3.isReplace = isReplace;
		if(val.property_add.def_reduce != 0 || add.def_reduce != 0)
		{
			data.Add(itemData3);
		}
		// Rows beyond the fourth are not shown; with five rows, slots 0-3 are filled and the fifth
		// is dropped. Empty slots get a fresh WashBonusesValue instead of keeping old rows.
		for(int i = 0 ; i < mBonuses.Length ; i ++)
		{
			if(i>=data.Count)
			{
				mBonuses[i].Data = new WashBonusesValue();
				continue;
			}
			mBonuses[i].Data = data[i];
		}
	}
	
	public object Data
	{
		// Only marks the data; the screen refreshes on the next Update.
		set{mData = value;mInvalidData = true;}
	}
	
	
}
