/*
 * Drives the tactics upgrade screen. A wrapping carousel of combined tactics picks the current
 * TacticsValue, and each pick refreshes the name, the level-gated attribute list, the activation
 * state and the experience bar. The bottom area switches between a fragment-feeding panel, a
 * gold-only panel shown when no fragments are held, and an absorption panel for taking another
 * tactic's experience. Button handlers send TacticsModel requests. Results come back through model
 * observers, which are registered in Start, removed in OnDestroy, and show gain popups before
 * re-rendering.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsStrengthenController : UIScriptBehaviour
{
	/// <summary>
	/// Parent of the lazily created attribute and fragment popups, and the anchor for gain popups
	/// and the success effect.
	/// </summary>
	GameObject mCenter;
	UILabel mName;
	UILabel mType;
	UILabel mLevel1;
	UIButton mActive;
	UISprite mActiveIcon;
	UIScrollView mAttScrollView;
	UILabel mTacticsAttribute;
	UIScrollView mWrapScrollView;
	UIWrapContent mWrapContent;
	/// <summary>
	/// Three alternative bottom panels: mNothing when no fragments are held, mFragment for feeding
	/// fragments and mAbsorption for absorbing another tactic; the switch handlers show one and
	/// hide the others.
	/// </summary>
	GameObject mNothing;
	GameObject mFragment;
	GameObject mAbsorption;
	UIButton mStrengthen;
	UIButton mGoldStrengthen1;
	UILabel mGoldStrengthenPrice1;
	UIToggle mGoldToggle;
	UIButton mGoldStrengthen2;
	UILabel mGoldStrengthenPrice2;
	UILabel mTitle;
	UILabel mLevel2;
	UILabel mExp;
	UIProgressBar mExpProgress;
	/// <summary>
	/// Second bar shown only while an absorption preview is pending; it holds the predicted
	/// experience fraction.
	/// </summary>
	UIProgressBar mExpProgressLight;
	UIListLayout mLayout;
	UITacticsIconRender mIconRender;
	UILabel mCost;
	/// <summary>
	/// Alpha tween on the bottom level label, enabled only when the previewed absorption would
	/// raise the level.
	/// </summary>
	TweenAlpha mLevelTween;
	UITacticsAttributePopup mAttributePopup;
	UITacticsUseFragmentPopup mUsePopup;
	UITacticsListPopup mListPopup;
	GlobalModel mGlobalModel;
	TacticsModel mModel;
	/// <summary>
	/// Carousel source, read once in Start; OnInitBody maps wrap indices onto it and MoveToActive
	/// searches it by reference.
	/// </summary>
	List<TacticsValue> mTactics;
	/// <summary>
	/// Read once in Start and handed to the layout as its data provider; OnUpdateFragment keeps it
	/// in step with fragment changes, and its Count decides between the Nothing and Fragment
	/// panels.
	/// </summary>
	ListCollection mTacFragments;
	/// <summary>
	/// True until the carousel's first centering, which is turned into a jump to the active tactic
	/// instead of a selection.
	/// </summary>
	bool mIsFirst = true;
	
	protected override void Start()
	{
		GameObject top        = UnityHelper.GetObject(transform, "Top");
		GameObject bottom     = UnityHelper.GetObject(transform, "Bottom");
		GameObject experience = UnityHelper.GetObject(bottom, "Experience");
		mCenter               = UnityHelper.GetObject(transform, "Center");
		mNothing              = UnityHelper.GetObject(bottom, "Nothing");
		mFragment             = UnityHelper.GetObject(bottom, "Fragment");
		mAbsorption           = UnityHelper.GetObject(bottom, "Absorption");
		// Screens taller than 910 move the top block down by half the excess, e.g. a height of
		// 1010 gives 100 and a 50 unit move; otherwise the bottom area is compacted: shorter
		// background, fragment label hidden, and panels moved to fixed positions.
		int difference 		  = (int)Config.RealHeight - 910;
		if(difference > 0)
		{
			top.transform.localPosition -= new Vector3(0, difference/2f, 0);
		}
		else
		{
			UISprite background = UnityHelper.GetSprite(transform, "Bottom/Background");
			UISprite sprite = UnityHelper.GetSprite(background, "Sprite");
			UILabel fragmentLabel = UnityHelper.GetLabel(mFragment, "Label");			
			UILabel nothingLabel = UnityHelper.GetLabel(mNothing, "Label");
			GameObject frame = UnityHelper.GetObject(mAbsorption, "ItemFrame");						
			GameObject cost = UnityHelper.GetObject(mAbsorption, "Cost");				
			
			background.height = 250;			
			sprite.transform.localPosition = new Vector3(0, 248, 0);			
			experience.transform.localPosition = new Vector3(0, 210, 0);
			mFragment.transform.localPosition = new Vector3(0, 125, 0);
			fragmentLabel.gameObject.SetActive(false);			
			nothingLabel.transform.localPosition = new Vector3(0, -20, 0);			
			frame.transform.localPosition = Vector3.zero;			
			cost.transform.localPosition = new Vector3(12, -70, 0);			
		}
		
		/*-------------------------------
		|左上部|
		*-------------------------------*/
		mName = UnityHelper.GetLabel(top, "Attribute/Name");
		mType = UnityHelper.GetLabel(top, "Attribute/Type");
		mLevel1 = UnityHelper.GetLabel(top, "Attribute/Level");		
		mAttScrollView = UnityHelper.Get<UIScrollView>		(top, "Attribute/ScrollView");
		mTacticsAttribute = UnityHelper.GetLabel(mAttScrollView, "Label");
		mActive = UnityHelper.GetButton(top, "Body/Active");
		mActiveIcon = UnityHelper.GetSprite(top, "Body/ActiveIcon");
		
		/*-------------------------------
		|左下部|
		*-------------------------------*/
		//物件鑲嵌
		mStrengthen = UnityHelper.GetButton(mFragment, "Confirm");
		mGoldStrengthen1 = UnityHelper.GetButton(mFragment, "GoldStrengthen");
		mGoldStrengthenPrice1 = UnityHelper.GetLabel(mGoldStrengthen1, "Price");
		mGoldToggle = UnityHelper.Get<UIToggle>(mFragment, "GoldToggle");
		
		//經驗灌注
		mGoldStrengthen2 = UnityHelper.GetButton(mNothing, "GoldStrengthen");
		mGoldStrengthenPrice2 = UnityHelper.GetLabel(mGoldStrengthen2, "Price");
		
		mTitle = UnityHelper.GetLabel(bottom, "Background/Sprite/Label");		
		mLevel2 = UnityHelper.GetLabel(experience, "Level/Label");
		mExp = UnityHelper.GetLabel(experience, "ProgressBar/Label");
		mExpProgress = UnityHelper.Get<UIProgressBar>(experience, "ProgressBar");
		mExpProgressLight = UnityHelper.Get<UIProgressBar>(experience, "ProgressBarLight");		
		mCost = UnityHelper.GetLabel(mAbsorption, "Cost");
		mLevelTween = mLevel2.GetComponent<TweenAlpha>();		
		/*-------圖鑑-------*/
		mLayout = 	UnityHelper.Get<UIListLayout>(mFragment, "ScrollView/Layout");
		// Each fragment item uses the TacticsMaterialRender prefab and reports clicks to
		// OnClickMaterial, which moves the selected flag.
		mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsMaterialRender", "Tactics");
		mLayout.EventHandler = OnClickMaterial;
		
		/*-------特訓提升-------*/
		GameObject itemFrame = UnityHelper.GetObject(mAbsorption, "ItemFrame");
		mIconRender =  UnityHelper.Get<UITacticsIconRender>(itemFrame, "IconRender");
		// Clicking the frame, empty or filled, opens the list of tactics that can be absorbed.
		UIEventListener.Get(itemFrame).onClick = OnClickFrame;
		
		/*-------右上部-------*/
		mWrapScrollView = UnityHelper.Get<UIScrollView>(top, "Body/ScrollView");
		mWrapContent = UnityHelper.Get<UIWrapContent>(top, "Body/ScrollView/Content");
		// The wrap content asks OnInitBody to fill items as they scroll into view, and
		// OnCenterBody picks the shown tactic when centering settles.
		mWrapContent.onInitializeItem = OnInitBody;
		UICenterOnChild center = mWrapContent.GetComponent<UICenterOnChild>();
		center.onCenter = OnCenterBody;
		/*-------按鈕-------*/
		UIButton attButton = UnityHelper.GetButton(top, "Attribute/Open");
		EventDelegate.Add(attButton.onClick, OnOpenAttribute);				
		
		UIButton btn1 = UnityHelper.GetButton(mNothing, "Absorption");
		UIButton btn2 = UnityHelper.GetButton(mFragment, "Absorption");
		// btn3 is the same Confirm button already held in mStrengthen.
		UIButton btn3 = UnityHelper.GetButton(mFragment, "Confirm");
		UIButton btn4 = UnityHelper.GetButton(mAbsorption, "Strengthen");
		UIButton btn5 = UnityHelper.GetButton(mAbsorption, "Confirm");
		
		EventDelegate.Add(mActive.onClick, OnClickActive);
		EventDelegate.Add(btn1.onClick, OnClickAbsorption);
		EventDelegate.Add(btn2.onClick, OnClickAbsorption);
		EventDelegate.Add(btn3.onClick, OnClickConfirmStrengthen);
		EventDelegate.Add(btn4.onClick, OnClickStrengthen);
		EventDelegate.Add(btn5.onClick, OnClickConfirmAbsorption);
		EventDelegate.Add(mGoldToggle.onChange, OnClickGoldToggle);
		EventDelegate.Add(mGoldStrengthen1.onClick, OnClickGoldStrengthen);
		EventDelegate.Add(mGoldStrengthen2.onClick, OnClickGoldStrengthen);				
		
		/*-------資料-------*/
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Observers are registered after all the lookups above because the handlers write to those
		// UI fields; OnDestroy removes every one of them.
		mGlobalModel.AddObserver("UpdateTacticsFragment", OnUpdateFragment);
		
		mModel = ModelManager.GetModel<TacticsModel>();
		mModel.AddObserver("ActiveSucceed"    , OnActiveSucceed);
		mModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
		mModel.AddObserver("AbsorbSucceed"    , OnAbsorbSucceed);
		// Both lists are read only here; later changes are applied only to the fragment list,
		// through OnUpdateFragment.
		mTactics = mModel.GetAllCombineTactics();
		mTacFragments = mModel.GetAllFragments();
		mLayout.DataProvider = mTacFragments;
		
		base.Start();
	}
	
	/// <summary>
	/// Acts only when mData is a TacticsValue. Switching tactics also drops any pending absorption
	/// preview, since that preview was computed for the previous tactic.
	/// </summary>
	protected override void CommitData()
	{
		TacticsValue data = mData as TacticsValue;
		if (data != null)
		{
			UpdateAttribute();
			Updatelevel();
			ClearAbsorption();
		}
	}
	
	void OnDestroy()
	{
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateTacticsFragment", OnUpdateFragment);			
			mGlobalModel = null;
		}
		
		if (mModel != null)
		{			
			mModel.RemoveObserver("ActiveSucceed"    , OnActiveSucceed);
			mModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
			mModel.RemoveObserver("AbsorbSucceed"    , OnAbsorbSucceed);
			mModel = null;
		}
	}
	
	/// <summary>
	/// Fills the top-left block from the XmlFormation row for data.fid and returns early, leaving
	/// the old text in place, when that row is missing.
	/// </summary>
	void UpdateAttribute()
	{
		TacticsValue data = mData as TacticsValue;
		XmlFormation xml = XmlModel.Get<XmlFormation>(data.fid);
		if (xml == null)
			return;
		
		mName.text = xml.name;
		mName.color = ColorConfig.GetColor(xml.quality);
		mType.text = xml.formation_type;
		mLevel1.text = "+" + data.level;
		string arr = string.Empty;
		// formation_att is a comma list of level:id pairs. Each pair whose XmlFormationAdd row
		// exists becomes one line, yellow once the tactic's level reaches the pair's level and
		// gray before that; e.g. "3:101" at level 5 gives a yellow "(3級) " followed by that row's
		// info. Pairs without a colon or with an unknown id are skipped.
		string[] attrs = xml.formation_att.Split(',');
		for (int i = 0; i < attrs.Length; i++)
		{
			string[] temp = attrs[i].Split(':');
			if (temp.Length < 2) 
				continue;
			
			XmlFormationAdd add = XmlModel.Get<XmlFormationAdd>(temp[1]);
			if (add == null)
				continue;
			
			// The newline is added only between lines, so no blank first line appears when earlier
			// pairs were skipped.
			if (arr != string.Empty)
				arr += "\n";
			
			string color = "[aaaaaa]";
			if (data.level >= int.Parse(temp[0]))
				color = "[ffff00]";
			arr += ColorConfig.FormatText("(" + temp[0] + "級) " + add.info, color);
		}
		mTacticsAttribute.text = arr;
		mAttScrollView.ResetPosition();
		// The activate button shows for is_on 0 and the active marker for 1; any other value hides
		// both.
		mActive.gameObject.SetActive(data.is_on == 0);
		mActiveIcon.gameObject.SetActive(data.is_on == 1);
		
		Vector3 levelPos = mLevel1.transform.localPosition;
		// Puts the +level label at half the name's width plus 3, so it follows the name text
		// whatever its length.
		levelPos.x = mName.width / 2f + 3;		
		mLevel1.transform.localPosition = levelPos;		
	}
	
	/// <summary>
	/// Writes the bottom level, the experience text and bar, and both gold prices; like
	/// UpdateAttribute, it returns early when the config row is missing.
	/// </summary>
	void Updatelevel()
	{
		TacticsValue data = mData as TacticsValue;
		XmlFormation xml = XmlModel.Get<XmlFormation>(data.fid);
		if (xml == null)
			return;

		mLevel2.text = data.level.ToString();
		// At or above max_level the bar is full and both gold prices show 0.
		if (data.level >= xml.max_level)
		{
			mExp.text = "Max";
			mExpProgress.value = 1;
			mGoldStrengthenPrice1.text = "0";
			mGoldStrengthenPrice2.text = "0";
		}
		else
		{
			XmlHeroLevelUp exp = XmlModel.Get<XmlHeroLevelUp>(xml.levelup_exp);
			// The requirement for the current level is lv[level - 1], so the level must be at
			// least 1 and within the table's length.
			int max = exp.lv[data.level - 1];
			// The gold price is one per 30 missing exp, rounded up: max 100 and exp 41 give 59/30
			// = 1.97, so 2.
			int price = Mathf.CeilToInt((max - data.exp) / 30f);
			mExp.text = data.exp  + "/" + max;
			mExpProgress.value = (float)data.exp / (float)max;
			mGoldStrengthenPrice1.text = price.ToString();
			mGoldStrengthenPrice2.text = price.ToString();
		}
		
		// An open absorption panel stays in place; otherwise the fragment count picks between the
		// no-fragment and fragment panels.
		if (!mAbsorption.gameObject.activeSelf)
		{
			mNothing.SetActive(mTacFragments.Count == 0);
			mFragment.SetActive(mTacFragments.Count > 0);
		}
	}
	
	/// <summary>
	/// Removes the absorption preview: hides the placed tactic and the predicted bar, stops the
	/// level tween, restores full alpha and resets the cost. Returns at once when no tactic was
	/// placed.
	/// </summary>
	void ClearAbsorption()
	{
		if (!mIconRender.gameObject.activeSelf)
			return;
		
		mIconRender.gameObject.SetActive(false);
		mExpProgressLight.gameObject.SetActive(false);
		mLevelTween.enabled = false;
		mLevel2.alpha = 1f;
		mCost.text = "0";
	}
	
	void MoveToActive()
	{
		TacticsValue data = mModel.GetActiveTactics();
		// IndexOf compares by reference, so the active tactic must be the same object held in
		// mTactics.
		int index = mTactics.IndexOf(data);
		if (index != -1)
		{
			Vector3 pos = mWrapScrollView.transform.localPosition;
			// Scroll target that centers the item at index: with itemSize 200 and index 2, x is
			// -560. Data is set before the spring starts, so the panels update immediately.
			pos.x = -mWrapContent.itemSize * index - 160;
			Data = data;
			SpringPanel.Begin(mWrapScrollView.gameObject, pos, 20f);
		}
	}
	
	void OnInitBody(GameObject go, int wrapIndex, int realIndex)
	{		
		// Guards the modulo below against division by zero.
		if (mTactics.Count == 0)
			return;
		
		// Real indices are unbounded, and C# % keeps the sign, so negative results are shifted up:
		// 5 tactics and realIndex -2 give -2, then 3. This makes the carousel cycle.
		int index = realIndex % mTactics.Count;			
		if (index < 0)
			index = index + mTactics.Count;				
		

		UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
		render.Data = mTactics[index];
	}
	
	void OnCenterBody(GameObject go)
	{
		// The first centering is replaced by a scroll to the active tactic.
		if (mIsFirst)
		{
			mIsFirst = false;
			MoveToActive();
			return;
		}
		
		UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
		TacticsValue data = render.Data as TacticsValue;
		// An item without data re-arms the first-time jump, so the next centering tries again.
		if (data == null)
		{
			mIsFirst = true;
			return;
		}
		
		// The same tactic object is reassigned anyway when its is_on no longer matches the active
		// marker, so the top block refreshes after activation changes.
		bool change1 = mActiveIcon.gameObject.activeSelf && data.is_on == 0;
		bool change2 = !mActiveIcon.gameObject.activeSelf && data.is_on == 1;
		if (mData != render.Data || change1 || change2)
			Data = render.Data;
	}
	//------------------------------------------------------------------------------
	//							左上部部分
	//------------------------------------------------------------------------------	
	void OnOpenAttribute()
	{
		// Created once under mCenter and reused; each open passes the current tactic.
		if (mAttributePopup == null)
		{
			GameObject asset = AssetManager.LoadAtModule("TacticsAttributePopup", "Tactics");
			GameObject popup = NGUITools.AddChild(mCenter, asset);
			mAttributePopup = popup.GetComponent<UITacticsAttributePopup>();
		}
		
		mAttributePopup.Data = mData;
		mAttributePopup.gameObject.SetActive(true);
	}
	
	void OnClickActive()
	{
		TacticsValue data = mData as TacticsValue;
		if (data != null)
		{
			// The outcome arrives through the ActiveSucceed observer.
			mModel.DoActive(data.tid);
		}
	}
	
	//------------------------------------------------------------------------------
	//								下部部分
	//------------------------------------------------------------------------------		
	void OnClickAbsorption()
	{		
		// The Absorption button exists on both the no-fragment and the fragment panels, and both
		// lead here.
		mTitle.text = "經驗轉移";
		mAbsorption.SetActive(true);
		mNothing.SetActive(false);
		mFragment.SetActive(false);
	}
	
	/// <summary>
	/// Returns from the absorption panel to the fragment or no-fragment panel, rewrites the real
	/// level values and discards any preview.
	/// </summary>
	void OnClickStrengthen()
	{		
		mTitle.text = "吸收經驗";
		mAbsorption.SetActive(false);
		mNothing.SetActive(mTacFragments.Count == 0);
		mFragment.SetActive(mTacFragments.Count > 0);
		Updatelevel(); 
		ClearAbsorption();
	}	
	
	//------------------------------------------------------------------------------
	//								陣法合成部分
	//------------------------------------------------------------------------------
	void OnClickConfirmStrengthen()
	{
		TacticsFragmentValue data = mModel.GetSelectFragment();
		// A fragment must be selected; otherwise a hint is shown.
		if (data == null)
		{
			LabelAlert.Show("請選擇一個陣法碎片!", null);
			return;
		}
		
		
		if (mUsePopup == null)
		{
			GameObject asset = AssetManager.LoadAtModule("TacticsUseFragmentPopup", "Tactics");
			GameObject popup = NGUITools.AddChild(mCenter, asset);
			mUsePopup = popup.GetComponent<UITacticsUseFragmentPopup>();
			// The popup reports the chosen count to OnUseFragment; the callback is assigned once,
			// at creation.
			mUsePopup.onTrigger = OnUseFragment;
		}
		
		mUsePopup.Data = data;
		mUsePopup.gameObject.SetActive(true);
	}
	//------------------------------------------------------------------------------
	//								陣法經驗吸收部分
	//------------------------------------------------------------------------------
	void OnClickConfirmAbsorption()
	{
		// A tactic must be placed in the frame first. The request is sent only after YES, and
		// mData and the placed tactic are read at that moment.
		if (!mIconRender.gameObject.activeSelf)
		{
			LabelAlert.Show("請先放入一個陣法！", null);
			return;
		}
		Alert.Show("是否確定吸收該陣法的所有經驗？\n被吸收的陣法不會消失！", string.Empty, AlertType.YES_NO, null, (detail)=> {
			if (detail == CloseEvent.YES)
			{
				TacticsValue data = mData as TacticsValue;
				TacticsValue absorbs = mIconRender.Data as TacticsValue;
				if (data != null && absorbs != null)
				{
					mModel.DoAbsorb(data.tid, absorbs.tid);
				}
			}
		});
	}
	
	void OnClickGoldToggle()
	{
		// The toggle swaps which button the fragment panel shows: gold upgrade when on, fragment
		// confirm when off.
		if (mGoldToggle.value)
		{
			mGoldStrengthen1.gameObject.SetActive(true);
			mStrengthen.gameObject.SetActive(false);
		}
		else
		{
			mGoldStrengthen1.gameObject.SetActive(false);
			mStrengthen.gameObject.SetActive(true);
		}
	}
	
	void OnClickGoldStrengthen()
	{
		TacticsValue data = mData as TacticsValue;
		// The gold path sends no fragment id, a zero count and a final argument of 1;
		// OnUseFragment sends the fragment etid, the count and 0.
		mModel.DoStrengthenOnce(data.tid, 0, 0, 1);
	}
	
	void OnUseFragment(string type, object data)
	{
		// data must be a boxed int, the count picked in the use-fragment popup.
		int useNum = (int)data;
		TacticsValue tac = mData as TacticsValue;
		TacticsFragmentValue material = mUsePopup.Data as TacticsFragmentValue;
		if (tac == null || material == null)
			return;
		
		
		mModel.DoStrengthenOnce(tac.tid, material.etid, useNum, 0);
	}
	
	/// <summary>
	/// Keeps mTacFragments in step with a fragment changed in GlobalModel, looked up in the model
	/// by etid.
	/// </summary>
	void OnUpdateFragment(object data)
	{
		if (mTacFragments == null)
			return;
		
		TacticsFragmentValue fragment = data as TacticsFragmentValue;
		TacticsFragmentValue temp = mModel.GetFragmentByTID(fragment.etid);
		// Used up: if it held the selection, the first list item is marked selected before the
		// removal.
		if (temp != null && temp.num == 0)
		{
			if (temp.selected && mTacFragments.Count > 0)
			{
				TacticsFragmentValue select = mTacFragments[0] as TacticsFragmentValue;
				select.selected = true;
				mTacFragments.UpdateItem(select);
			}
			mTacFragments.Remove(temp);
		}
		else if (temp == null)
		{
			// New fragment: it becomes selected when the list was empty, so the first fragment is
			// always preselected.
			if (mTacFragments.Count == 0)
			{
				fragment.selected = true;
			}
			mTacFragments.Add(fragment);
		}
		else
		{
			// An existing fragment that still has a count is redrawn in place.
			mTacFragments.UpdateItem(temp);
		}
	}
	
	void OnActiveSucceed(object data)
	{
		// Refreshes only while this object is active.
		if (gameObject.activeSelf)
			InvalidNow();
	}
	
	void OnStrengthenSucceed(object data)
	{
		ASObject info = data as ASObject;
		// info may carry exp and level gains, and each positive gain shows its own popup at
		// mCenter.
		if (info.ContainsKey("exp") && (int)info["exp"] > 0)
		{
			LabelPopup.Show("獲得經驗+" + info["exp"], mCenter.transform);
		}
		
		if (info.ContainsKey("level") && (int)info["level"] > 0)
		{
			LabelPopup.Show("陣法等級+" + info["level"], mCenter.transform);
		}
		
		// The effect plays once, sits 74 units below center and is destroyed when done.
		UIAnimation anim = EffectManager.Show("DaoHengFood", string.Empty, mCenter.transform);
		anim.transform.localPosition = new Vector3(0, -74, 0);
		anim.destroyOnFinish = true;
		anim.loop = false;
		anim.depth = 10;
		anim.width = 320;
		anim.height = 250;
		anim.framerate = 8;
		anim.Play();
		
		InvalidNow();
	}
	
	void OnAbsorbSucceed(object data)
	{
		// Clears the preview unconditionally, whereas ClearAbsorption returns when the frame is
		// empty, then reuses the strengthen feedback.
		mIconRender.gameObject.SetActive(false);
		mExpProgressLight.gameObject.SetActive(false);
		mLevelTween.enabled = false;
		mLevel2.alpha = 1f;					
		mCost.text = "0";
		OnStrengthenSucceed(data);
	}
	//------------------------------
	//		圖鑑部分
	//------------------------------	
	void OnClickMaterial(string type, object data)
	{
		// Moves the single selected flag: clears it on the previous selection, sets it on the
		// clicked fragment and redraws both. Clicking the already selected fragment does nothing.
		TacticsFragmentValue select = mModel.GetSelectFragment();
		TacticsFragmentValue now = data as TacticsFragmentValue;
		if (select == now)
			return;
		
		if (select != null)
		{
			select.selected = false;
			mTacFragments.UpdateItem(select);
		}
		now.selected = true;
		mTacFragments.UpdateItem(now);
	}	
	//-------------------------
	//		修煉得部分
	//-------------------------		
	void OnClickFrame(GameObject go)
	{
		if (mListPopup == null)
		{
			GameObject asset = AssetManager.LoadAtModule("TacticsListPopup", "Tactics");		
			// Created under this screen's parent rather than mCenter, and destroyed by
			// OnCloseListPopup when it reports back.
			GameObject popup = NGUITools.AddChild(transform.parent.gameObject, asset);
			mListPopup = popup.GetComponent<UITacticsListPopup>();
		}
		
		TacticsValue data = mData as TacticsValue;
		// The candidate list is fetched anew on each open, based on the current tactic's tid.
		ListCollection list = mModel.GetAbsorbTactics(data.tid);
		mListPopup.handler = OnTypeEvent;
		mListPopup.Data = list;
	}
	
	void OnCloseListPopup()
	{
		if (mListPopup != null)
		{
			Destroy(mListPopup.gameObject);
			mListPopup = null;
		}
	}
	
	/// <summary>
	/// AddAbsorption places the chosen tactic and previews the result; ClosePopup only closes the
	/// list.
	/// </summary>
	void OnTypeEvent(string type, object data)
	{
		if (type == "AddAbsorption")
		{
			OnCloseListPopup();
			gameObject.SetActive(true);
			mIconRender.Data = data;
			mIconRender.gameObject.SetActive(true);
			
			TacticsValue main = mData as TacticsValue;
			TacticsValue abs = data as TacticsValue;
			XmlFormation xml = XmlModel.Get<XmlFormation>(main.fid);
			XmlHeroLevelUp exp = XmlModel.Get<XmlHeroLevelUp>(xml.levelup_exp);
			// This is a preview only: the gain and the level rise come from TacticsHelper, and
			// nothing is sent until confirm.
			int add = TacticsHelper.CalculateExperience(abs);
			int leveladd = TacticsHelper.CalculateLevelIncrease(main, add);
			
			int level = main.level + leveladd;
			int curexp = main.exp + add;							
			// Example: level 3, exp 40, a gain of 30 and no level rise show 70/lv[2] on the light
			// bar. If the new level reaches max_level, the bar shows Max and is full.
			int maxexp = exp.lv[main.level - 1];
			
			
			string expText = level >= xml.max_level ? "Max" : curexp + "/" + maxexp;
			float expValue = level >= xml.max_level ? 1 : (float)curexp / (float)maxexp;
			
			mLevel2.text = level.ToString();
			mExp.text = expText;
			mExpProgressLight.value = expValue;
			mExpProgressLight.gameObject.SetActive(true);			
			// The level tween runs only when the level would rise; otherwise full alpha is
			// restored in case the tween stopped mid-fade.
			mLevelTween.enabled = leveladd > 0;
			if (leveladd <= 0)
				mLevel2.alpha = 1f;
			// The cost label shows the exp that would be gained.
			mCost.text = add.ToString();
		}
		else if (type == "ClosePopup")
		{
			OnCloseListPopup();
			gameObject.SetActive(true);
		}
	}
}
