/*
 * Drives the expedition screen: twelve floor nodes across three scroll sections, reset buttons, a
 * description panel and a lazily created hero info popup. Start registers observers on the model,
 * found by name, and then calls DoInitialize. Each InitSucceed pushes floorinfo into the nodes and
 * sets up the reset controls from VIP config. Node clicks either open the info popup or claim a
 * chest. Info clicks either fight directly or offer a paid revive; the floor is stored in
 * mBackupFloor until BuyTimesSucceed arrives, and then that floor is fought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionController : Controller
{
	private List<UIScriptBehaviour> mNodes;
	private UIScrollView mScrollView;
	private UILabel mResetLabel;
	private UIButton mResetButton;
	private UILabel mCostLabel;
	private UIButton mCostResetButton;
	private GameObject mHeart;
	private GameObject mDescription;
	
	private UIScriptBehaviour mUserinfo;
	/// <summary>
	/// Set to false only when no free resets remain and the paid reset limit for the VIP level is
	/// also used up.
	/// </summary>
	private bool mCanBuy;

	/// <summary>
	/// Holds the floor chosen for a revive between DoBuyTimes and its success callback.
	/// </summary>
	private int mBackupFloor;
	private IExpeditionMoel mModel;
	
	protected override void Start()
	{
		CreateSubInfo();
		
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		// NGUI stores the clip region as centre x, centre y, width, height. With RealHeight 960,
		// the height becomes 764 and the centre y becomes 382, so the bottom edge sits at the
		// panel origin.
		Vector4 triggerRange = panel.baseClipRegion;
		triggerRange.w = Config.RealHeight - 196.0f;
		triggerRange.y = triggerRange.w / 2.0f;
		panel.baseClipRegion = triggerRange;
		
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mResetLabel = UnityHelper.GetLabel(transform, "Bottom/ResetTimes");
		mResetButton = UnityHelper.GetButton(transform, "Bottom/Reset");
		mCostLabel = UnityHelper.GetLabel(transform, "Bottom/CostReset/Cost");
		mCostResetButton = UnityHelper.GetButton(transform, "Bottom/CostReset");
		mHeart = UnityHelper.GetObject(transform, "Top/Heart");
		mDescription = UnityHelper.GetObject(transform, "Description");
		UIButton buttonDescription = UnityHelper.GetButton(transform, "Top/Desc");
		UIButton buttonCloseDesc = UnityHelper.GetButton(mDescription, "Close");
		
		EventDelegate.Add(mResetButton.onClick, OnClickReset);
		EventDelegate.Add(mCostResetButton.onClick, OnClickReset);
		EventDelegate.Add(buttonDescription.onClick, OnClickDesc);
		EventDelegate.Add(buttonCloseDesc.onClick, OnClickCloseDesc);

		mModel = ModelManager.GetModel("ExpeditionModel") as IExpeditionMoel;
		mModel.AddObserver("InitSucceed", OnInitSucceed);
		mModel.AddObserver("FightSucceed", OnFightSucceed);
		mModel.AddObserver("GetRewardSucceed", OnGetRewardSucceed);
		mModel.AddObserver("BuyTimesSucceed", OnBuyTimesSucceed);
		mModel.AddObserver("ResetFightSucceed", OnResetSucceed);
		
		mModel.DoInitialize();
		
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("InitSucceed", OnInitSucceed);
			mModel.RemoveObserver("FightSucceed", OnFightSucceed);
			mModel.RemoveObserver("GetRewardSucceed", OnGetRewardSucceed);
			mModel.RemoveObserver("BuyTimesSucceed", OnBuyTimesSucceed);
			mModel.RemoveObserver("ResetFightSucceed", OnResetSucceed);
			mModel = null;
		}
	}
	
	private void CreateSubInfo()
	{
		GameObject prefab = LoadAtModule("SubUserInfoBattle", "Controls");
		GameObject instance = NGUITools.AddChild(gameObject, prefab);
		instance.transform.localPosition = new Vector3(0, -65.0f, 0);
	}
	
	/// <summary>
	/// Three sections with four positions each give twelve nodes. Node i × 4 + j lines up with
	/// floorinfo index i × 4 + j.
	/// </summary>
	private void CreateNode()
	{
		Vector3[] positions = new Vector3[]{
			new Vector3(0, 208, 0),
			new Vector3(0, 442, 0),
			new Vector3(0, 642, 0),
			new Vector3(0, 892, 0)
		};
		
		GameObject prefab = Load("ExpeditionNode");
		
		mNodes = new List<UIScriptBehaviour>();
		for(int i=0; i<3; i++)
		{
			string path = "ScrollView/ExpeditionPart" + i;
			GameObject container = UnityHelper.GetObject(transform, path);
			
			for(int j=0; j<4; j++)
			{
				GameObject instance = NGUITools.AddChild(container, prefab);
				instance.transform.localPosition = positions[j];
				UIScriptBehaviour node = ScriptManager.AddScript(instance, "UIExpeditionNode");
				node.onTrigger = OnNodeTrigger;
				mNodes.Add(node);
			}
		}
	}
	
	private void CreateUserinfo()
	{
		GameObject prefab = Load("ExpeditionUserinfo");
		GameObject instance = NGUITools.AddChild(gameObject, prefab);
		
		mUserinfo = ScriptManager.AddScript(instance, "UIExpeditionUserinfo");
		mUserinfo.onTrigger = OnUserTrigger;
	}
	
	private void OnInitSucceed(object data)
	{
		// Nodes are built on the first InitSucceed only; later refreshes reuse them.
		if(mNodes == null)
		{
			CreateNode();
		}
		
		ExpeditionValue info = (mModel as IExpeditionMoel).Data;
		
		// Floors beyond the node count are ignored.
		for(int i=0; i<info.floorinfo.Length; i++)
		{
			if(i<mNodes.Count)
			{
				mNodes[i].Data = info.floorinfo[i];
			}
		}
		
		mCanBuy = true;
		
		// The buttons are changed only when dreset is 0. Paid resets take their price from entry
		// rnum of the '|'-separated cost list (second comma field), so rnum 1 reads the second
		// entry.
		if(info.dreset == 0)
		{
			UserValue user = GlobalModel.GetUser();
			XmlVip xmlVip = XmlModel.Get<XmlVip>(user.vip_lv);
			
			if(info.rnum < xmlVip.conquer_reload_limit)
			{
				mResetButton.gameObject.SetActive(false);
				mCostResetButton.gameObject.SetActive(true);
				string[] cost = xmlVip.conquer_reload_cost.Split('|');
				mCostLabel.text = cost[info.rnum].Split(',')[1];
			}
			else
			{
				mCanBuy = false;
				mCostResetButton.gameObject.SetActive(false);
				mResetButton.gameObject.SetActive(true);
				// Once paid resets are used up, the plain reset button stays enabled only for
				// vip_lv below 14.
				if(user.vip_lv < 14){
					mResetButton.isEnabled = true;
				}else{
					mResetButton.isEnabled = false;
				}
			}
		}
		
		mResetLabel.text = "剩餘重置次數：" + info.dreset;
		mHeart.SetActive(info.is_break == 1);
	}
	
	private void OnFightSucceed(object data)
	{
		mUserinfo.Call("Close");
	}
	
	private void OnGetRewardSucceed(object data)
	{
		// Redraws from the model's current Data, where the claimed floor's box is already set to
		// 2, and then shows the rewards.
		OnInitSucceed(null);
		RewardPopup.Show(data as List<ResourceValue>, null, string.Empty, 0, string.Empty);
	}
	
	private void OnBuyTimesSucceed(object data)
	{
		mModel.DoFight(mBackupFloor);
	}

	private void OnResetSucceed(object data)
	{
		mScrollView.ResetPosition();
	}
	
	/// <summary>
	/// There are three cases. With no purchases left, a VIP hint is shown. If the plain button is
	/// showing, the player confirms a reset. Otherwise the player confirms paying the shown cost.
	/// Both confirmations end in DoResetFight.
	/// </summary>
	private void OnClickReset()
	{
		if(!mCanBuy)
		{
			Alert.Show("提升VIP等級可獲得更多重置次數", string.Empty, Alert.YES);
		}
		else if(mResetButton.gameObject.activeSelf)
		{
			Alert.Show("要重置本次挑戰嗎?", string.Empty, Alert.YES | Alert.NO, null, 
				(uint detail)=>{
				if(detail == Alert.YES)
				{
					mModel.DoResetFight();
				}
			});
		}
		else
		{
			Alert.Show("是否花費" + mCostLabel.text + "金判重置？", string.Empty, 
				Alert.YES | Alert.NO, null, 
				(uint detail)=>{
				if(detail == Alert.YES)
				{
					mModel.DoResetFight();
				}
			});
		}
	}
	
	private void OnClickDesc()
	{
		mDescription.SetActive(true);
	}
	
	private void OnClickCloseDesc()
	{
		mDescription.SetActive(false);
	}
	
	private void OnNodeTrigger(string type, object data)
	{
		if(type == "ClickBody")
		{
			if(mUserinfo == null)
			{
				CreateUserinfo();
			}
			mUserinfo.Data = data;
		}
		else if(type == "ClickChest")
		{
			ExpeditionNodeValue nodeData = data as ExpeditionNodeValue;
			// box 0 means the chest is locked and 1 means it can be claimed; any other value is
			// ignored.
			if(nodeData.box == 0)
			{
				LabelAlert.Show("請先征服本片大陸的守關夥伴。");
			}
			else if(nodeData.box == 1)
			{
				(mModel as IExpeditionMoel).DoGetReward(nodeData.floor_id);
			}
		}
	}
	
	private void OnUserTrigger(string type, object node)
	{
		ExpeditionValue info = (mModel as IExpeditionMoel).Data;
		ExpeditionNodeValue data = node as ExpeditionNodeValue;
		
		// When is_break is 1, the floor is fought at once. Otherwise a revive is offered, priced
		// from entry bnum of conquer_fight_cost, until bnum reaches conquer_fight_limit. If xmlVip
		// is null, nothing happens.
		if(info.is_break == 1)
		{
			mModel.DoFight(data.floor_id);
		}
		else
		{
			UserValue user = GlobalModel.GetUser();
			XmlVip xmlVip = XmlModel.Get<XmlVip>(user.vip_lv);
			
			if(xmlVip != null)
			{
				if(info.bnum < xmlVip.conquer_fight_limit)
				{
					string[] cost = xmlVip.conquer_fight_cost.Split('|');
					int num = int.Parse(cost[info.bnum].Split(',')[1]);
					
					Alert.Show("是否花費" + num + "金判復活，繼續挑戰？", string.Empty, 
						Alert.YES | Alert.NO, null, 
						(uint detail)=>{
						if(detail == Alert.YES)
						{
							mBackupFloor = data.floor_id;
							(mModel as IExpeditionMoel).DoBuyTimes();
						}
					});
				}
				else
				{
					LabelAlert.Show("今天的挑戰次數已用完。");
				}
			}
		}
	}
}
