/*
 * Shows the player's family main panel, filled by CommitData from a FamilySelfValue: the notice,
 * name and level, member count, pcon, allscore, five building buttons, a pattern and an optional
 * siege-battle emblem. Start must run before any data is committed, because it looks up the
 * widgets, renames the building buttons and subscribes to the model. Editing the notice goes
 * through ModifyManifestoPopup, which stores the new text and raises "Update_inner_desc"; the
 * label only changes when the model later notifies "Update_inner_desc_succ". Building clicks are
 * forwarded using the building id as the event name, and upgrades go through UpgradeBuildWin to
 * the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyGroupMainWin : UIItemRenderer
{
	private UILabel mPostLabel;
	private UIButton mModifyBtn;
	private List<UIArmyBuildItemRenderer> mBuildBtns;
	private UILabel mArmyInfo;
	private UILabel mMemberNum;
	private UILabel mDedicationNum;
	private UILabel mBuildNum;
	private UpgradeBuildWin mUpgradeWin;
	private UIButton mOtherFamily;
	private GameObject mFamilyBattleLogo;
	private GameObject mInfoCanvas;
	private UILabel mLogoLabel;
	private UISprite mLogoSprite;
	private EventHandler mCloseHandler;
	private ArmyGroupModel mModel;
	private UIPatternItemRenderer mPatternItemRenderer;
	private string mRecordDesc;

	protected override void Start ()
	{
		var panel = UnityHelper.Get<UIPanel>(transform, "Panel");

		// The panel's y offset depends on screen height: above 1080 it is -90, above 960 up to
		// 1080 it is 0, and 960 or less it is 125.
		if (Config.RealHeight > 960)
		{
			panel.transform.localPosition = new Vector3(0, 0);

			if (Config.RealHeight > 1080)
			{
				panel.transform.localPosition = new Vector3(0, -90);
			}
		}
		else
		{
			panel.transform.localPosition = new Vector3(0, 125);
		}
		
		mPostLabel = UnityHelper.GetLabel(transform, "Other/Post/PostInfo");
		mModifyBtn = UnityHelper.GetButton(transform, "Other/Post/ModifyBtn");
		mBuildBtns = new List<UIArmyBuildItemRenderer>() { 
			UnityHelper.Get<UIArmyBuildItemRenderer>(panel, "ArmyGroupHall"),
			UnityHelper.Get<UIArmyBuildItemRenderer>(panel, "Welfare"),
			UnityHelper.Get<UIArmyBuildItemRenderer>(panel, "MilitaryHall"),
			UnityHelper.Get<UIArmyBuildItemRenderer>(panel, "ArmyShop"),
			UnityHelper.Get<UIArmyBuildItemRenderer>(panel, "ArmyActivity"),
		};
		mArmyInfo = UnityHelper.GetLabel(transform, "Other/InfoCanvas/ArmyInfo");
		mInfoCanvas = UnityHelper.GetObject(transform, "Other/InfoCanvas");
		mMemberNum = UnityHelper.GetLabel(transform, "Other/InfoCanvas/MemberNum");
		mDedicationNum = UnityHelper.GetLabel(transform, "Other/InfoCanvas/DedicationNum");
		mBuildNum = UnityHelper.GetLabel(transform, "Other/InfoCanvas/BuildNum");
		mUpgradeWin = UnityHelper.Get<UpgradeBuildWin>(transform, "UpgradeBuildWin");
		mOtherFamily = UnityHelper.GetButton(transform, "Other/InfoCanvas/OtherFamily");
		mFamilyBattleLogo = UnityHelper.GetObject(transform, "Other/InfoCanvas/FamilyBattleLogo");
		UIEventListener.Get(mFamilyBattleLogo.gameObject).onClick = OnClickLogo;
		mLogoLabel=UnityHelper.GetLabel(mFamilyBattleLogo,"LogoLabel");
		mLogoSprite=UnityHelper.GetSprite(mFamilyBattleLogo,"LogoSprite");
		// Each button is named 200000 plus its 1-based position, so the third, "MilitaryHall",
		// becomes "200003". OpenBuildID and UpDataBtn find buttons by these names.
		for (var i = 1; i <= mBuildBtns.Count; i++)
		{
			mBuildBtns[i - 1].name = (200000 + i).ToString();
			mBuildBtns[i - 1].eventHandler = OnBuildEventHandler;
		}
		mModel = ModelManager.GetModel<ArmyGroupModel>();
		// This subscription is paired with RemoveObserver in OnDestroy, so a destroyed window is
		// not called back.
		mModel.AddObserver("Update_inner_desc_succ",onChangeInnerDesc);
		EventDelegate.Add(mModifyBtn.onClick, OnModify);
		EventDelegate.Add(mOtherFamily.onClick, OnOtherFamily);
		mUpgradeWin.CloseHandler = onUpgradeBuild;

		
		// The pattern renderer is created at runtime under the info canvas, scaled to 0.6 and
		// placed left of the info text.
		var go = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
		GameObject clone = Instantiate(go) as GameObject;
		clone.transform.parent = mInfoCanvas.transform;
		clone.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
		clone.transform.localPosition = new Vector3(-265,-6,0);
		mPatternItemRenderer  = clone.GetComponent<UIPatternItemRenderer>();
		mLogoLabel.transform.localPosition=new Vector3(-23,0,0);
		base.Start();
	}

	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("Update_inner_desc_succ",onChangeInnerDesc);
		}
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			// A family_place of 0 or 3 hides the modify button; every other value shows it.
			if (GlobalModel.GetUser().family_place != 3 && GlobalModel.GetUser().family_place != 0)
			{
				mModifyBtn.gameObject.SetActive(true);
			}
			else
			{
				mModifyBtn.gameObject.SetActive(false);
			}
			
			var data = mData as FamilySelfValue;
			mPostLabel.text = data.familyInfo.inner_desc;
			mArmyInfo.text = data.familyInfo.family_name + " Lv." + data.familyInfo.level;
			mMemberNum.text = (data.familyInfo.cur_player) + "/" + data.familyInfo.max_player;
			mDedicationNum.text = data.pcon.ToString();
			mBuildNum.text = data.familyInfo.allscore.ToString();
			// The i-th teachInfo entry goes to the i-th button, in the order the buttons were
			// listed in Start.
			for (int i = 0; i < data.teachInfo.Count; i++)
			{
				if(mBuildBtns[i] != null)
				{
					// For building 200005, status is set to 1 when dragon or dball equals 1. This
					// changes the shared data object itself, not a copy, before the button
					// receives it.
					if(data.teachInfo[i].tid == 200005)
					{
						if(data.dragon == 1 || data.dball == 1)
						{
							data.teachInfo[i].status = 1;
						}
					}
					
					mBuildBtns[i].Data = data.teachInfo[i];
				}
			}

			mPatternItemRenderer.Data=data.familyInfo.pattern;
			// The emblem is shown only when huid is non-empty and has an entry in the XmlGVGZuHui
			// table; in every other case it is hidden.
			if(data.familyInfo.huid!=string.Empty)
			{
				var xmlItem=XmlModel.Get<XmlGVGZuHui>(data.familyInfo.huid);
				if(xmlItem!=null)
				{
					mFamilyBattleLogo.gameObject.SetActive(true);
					mLogoSprite.spriteName=xmlItem.logo_pic;
					mLogoLabel.text="攻城戰"+ "[FF7F00]" + xmlItem.name + "[-]"+" :";
				}
				else
				{
					mFamilyBattleLogo.gameObject.SetActive(false);
				}
			}
			else
			{
				mFamilyBattleLogo.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The close handler receives the current data before the window is deactivated.
	/// </summary>
	void OnClose()
	{
		if (mCloseHandler != null)
		{
			mCloseHandler(mData);
		}

		gameObject.SetActive(false);
	}

	public EventHandler CloseHandler
	{
		set { mCloseHandler = value; }
	}

	void OnModify()
	{
        AudioManager.PlayButtonSound();
		ModifyManifestoPopup.Show(new ModifyMainifestoValue() { 
		                                                       	text = mPostLabel.text,
		                                                       	title = "家族公告",
		                                                       	type = 1 }, onModInnerDesc);
	}

	void onModInnerDesc(object data)
	{
		ModifyMainifestoValue val = data as ModifyMainifestoValue;
		
		// Only type 1, the family notice this window opens, has any effect; type 2 is ignored.
		switch (val.type)
		{
		case 1:
			// The text is held here until the model confirms the change; onChangeInnerDesc then
			// copies it to the label.
			mRecordDesc = val.text;
			eventHandler("Update_inner_desc", val);
			break;
		case 2:
			break;
		}
	}

	void onUpgradeBuild(object data)
	{
		// The upgrade window passes the building id as its close data, so data must be a boxed int
		// for this cast.
		mModel.OnFamilyBuildUplevel((int)data);
	}

	void onChangeInnerDesc(object data)
	{
		mPostLabel.text = mRecordDesc;
	}

	private void OnBuildEventHandler(string type, object data)
	{
		var info = data as FamilyTeachInfoValue;
		switch (type)
		{
		case "Open_building_win":
			// When the data is not a FamilyTeachInfoValue, the event falls back to "200005", the
			// fifth button's id.
			if (info != null)
			{
				eventHandler(info.tid.ToString(), data);
			}
			else
			{
				eventHandler("200005",data);
			}
			break;
		case "Upgrade_building":
			mUpgradeWin.Data = data;
			mUpgradeWin.gameObject.SetActive(true);
			break;
		}
	}

	void OnOtherFamily()
	{
        AudioManager.PlayButtonSound();
		eventHandler("Open_family_list",null);
	}

	public void OpenBuildID(int buildId)
	{

		// Every button whose name matches buildId raises an event named after its tid, carrying
		// its current data.
		for (var i = 1; i <= mBuildBtns.Count; i++)
		{
			if (mBuildBtns[i - 1].name == buildId.ToString())
			{
				var value = mBuildBtns[i - 1].Data as FamilyTeachInfoValue;
				eventHandler(value.tid.ToString(), value);
			}
		}
	}

	/// <summary>
	/// This clears the flag on the button with the given name, which uses the "2000xx" naming from
	/// Start.
	/// </summary>
	public void UpDataBtn(string name)
	{
		for (int i = 0; i < mBuildBtns.Count; i++)
		{
			if (mBuildBtns[i].name == name)
			{
				mBuildBtns[i].SetFlag(false, 0);
			}
		}
	}

	void OnClickLogo(GameObject go)
	{
		// Clicking the emblem shows an alert explaining how families earn it.
		Alert.Show("家族攻城戰中成功佔領皇城、城鎮或據點的家族，可獲頒發對應族徽","",1,null,null);
	}
}
