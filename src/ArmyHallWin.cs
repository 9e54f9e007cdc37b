/*
 * Shows the family hall. It fills the level, score and donation labels and the build canvases from
 * the FamilyHallValue held in mData, and passes build-canvas events on to ArmyGroupModel. Start
 * wires the close button and the canvas handlers and looks up three labels before calling
 * base.Start. CommitData uses the labels and the model that Start assigns.
 */
using System;
using UnityEngine;

/**
 * @description 公会大厅
 */
public class ArmyHallWin : UIScriptBehaviour
{
	public UILabel armyInfoLabel;
	public UILabel donateInfoLabel;
	public UIButton closeBtn;
	
	public UIArmyBuildCanvasRenderer[] buildCanvas;
	
	private UILabel mLblLevel;
	private UILabel mLblNow;
	private UILabel mLblNeed;
	
	private EventHandler mCloseHandler;
	private ArmyGroupModel mModel;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<ArmyGroupModel> ();
		EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(OnClose));
		for(int i = 0; i < buildCanvas.Length; i ++)
		{
			buildCanvas[i].eventHandler = new TypeEventHandler(BuildCanvasEventHandler);
		}
		
		SubUserInfoController.Show (gameObject.transform,53,-68);
		mLblLevel = UnityHelper.GetLabel(transform, "CenterCanvas/LabelDesc/LabelLevel");
		mLblNow = UnityHelper.GetLabel(transform, "CenterCanvas/LabelDesc/LabelNow");
		mLblNeed = UnityHelper.GetLabel(transform, "CenterCanvas/LabelDesc/LabelNeed");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			FamilyHallValue value = mData as FamilyHallValue;
			
			// Points still needed to level up, shown as MAX when cur equals max; e.g. max 500 and
			// cur 320 give "180".
			string levelStr = value.teachInfo.max - value.teachInfo.cur != 0 ? 
				(value.teachInfo.max - value.teachInfo.cur).ToString() : "MAX";
			armyInfoLabel.text = "家族級別  [ffff00]" + mModel.MyFamilyData.familyInfo.level +
				"[-]\n總建設度  [ffff00]" + mModel.MyFamilyData.familyInfo.allscore + 
					"[-]\n升級所需  [ffff00]" + levelStr + "[-]";
			mLblLevel.text = "[ffc300]Lv." + mModel.MyFamilyData.familyInfo.level;
			mLblLevel.MakePixelPerfect();
			
			mLblNow.text = "[ffc300]總建設度：[-]" + mModel.MyFamilyData.familyInfo.allscore;
			mLblNow.MakePixelPerfect();
			mLblNeed.text = "[ffc300]升級所需：[-]" + levelStr;
			mLblNeed.MakePixelPerfect();
			
			donateInfoLabel.text = string.Empty;
			// Joins each history entry's desc field with newlines, with no newline after the last
			// entry; an empty history leaves the label blank.
			for(int i = 0; i < value.historyInfo.Length; i ++)
			{
				donateInfoLabel.text += (value.historyInfo[i] as ASObject)["desc"];
				if(i != value.historyInfo.Length - 1)
				{
					donateInfoLabel.text += "\n";
				}
			}
			
			// value.buildInfo needs at least as many entries as buildCanvas. Status 1 disables
			// every build button and any other status enables them.
			for(int i = 0; i < buildCanvas.Length; i ++)
			{
				buildCanvas[i].Data = value.buildInfo[i];
				if(value.status == 1)
				{
					buildCanvas[i].buildBtn.isEnabled = false;
				}
				else
				{
					buildCanvas[i].buildBtn.isEnabled = true;
				}
			}
		}
	}
	
	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		if(mCloseHandler != null)
		{
			// The handler gets the current mData before the window is hidden.
			mCloseHandler(mData);
		}
		gameObject.SetActive(false);
	}
	
	public EventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
	
	private void BuildCanvasEventHandler(string type, object data)
	{
		// Only Family_day_devote is handled, and its data must be a boxed int; other event types
		// are ignored.
		switch(type)
		{
			case "Family_day_devote":
				mModel.OnFamilyDayDevote((int)data);
				break;
		}
	}
}
