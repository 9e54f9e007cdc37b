/*
 * Drives the recharge popup, of which only one instance is kept. It shows a VIP progress bar, a
 * first-charge reward strip and a list of recharge prices. Show creates the popup or reuses the
 * existing one. Start wires the widgets, loads the charge table, builds the VIP privilege rows and
 * asks ShopModel for VIP info through StartModel. The model's callback stores that info and calls
 * InvalidNow. The CommitData override then fills the progress bar, calls SetRewardList (which
 * resizes the price panel and refills it through RefreshRecharge) and finally ShowVip. Tapping a
 * price row sends a Pay request chosen by platform target, and Close unregisters the model
 * observers and clears the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RechargePopup : UIAutoCommitBehaviour
{
		/// <summary>
		/// Show reuses this while it is non-null, and Close sets it back to null so the next Show
		/// instantiates a fresh prefab.
		/// </summary>
		private static RechargePopup mInstance = null;

		private Transform mCanvas;
		private Transform mVipPrivilegeCanvas;
		
		private UIButton mCloseBtn;
		private UILabel mTitleLabel;//标题
		private UISprite mVipNum1;//vip数字级1
		private UISprite mVipNum2;//vip数字级2
		private UISlider mProBar;//进度条
		private UILabel mBarNum;//进度数字
		private UILabel mTopInfoLabel;//进度说明
		private UILabel mBomInfoLabel;//下方说明
		private UIButton mCheckBtn;//看特权按钮
		private UILabel mFristTitleLabel;//首冲标签
		private Transform mFristCanvas;//首冲奖励画面
		private UIListContent mFristList;
		private UISprite mRechargeCanvas;//充值画面
		private UIPanel mRechargePanel;
		private UIListContent mRechargeList;//充值列表
		private UIPanel mVipPriPanel;
		/// <summary>
		/// Holds rows for VIP levels 0 through 14. They are built once in Start and reassigned each
		/// time the privilege view opens.
		/// </summary>
		private ListCollection mVipPriData;
		private UIAdaptiveListContent mVipPrivilegeList;//vip特权列表
		/// <summary>
		/// Every row of the charge table; each Create* method filters it by charge_type.
		/// </summary>
		private List<XmlCharge> mCharges;
		private UIButton mRefreshBtn;//刷新按钮
		private UIScrollView mRewardScrollView;

		private ShopModel mModel;
		
		/// <summary>
		/// Invoked with null when the popup closes from the main view, and cleared by Close.
		/// </summary>
		public EventHandler handler;
		/// <summary>
		/// A value of 1 opens the recharge view and any other value opens the privilege view. Show
		/// assigns it right after instantiation, and Unity runs Start later, so Start sees that
		/// value.
		/// </summary>
		public int type;

		/// <summary>
		/// Latest model payload; CommitData casts it to VipInfoValue.
		/// </summary>
		private object mData;

		protected override void Start ()
		{
				mCloseBtn = UnityHelper.GetButton (transform, "CloseBtn");
				mTitleLabel = UnityHelper.GetLabel (transform, "Tiltle/Label");

				mCanvas = UnityHelper.Get<Transform> (transform, "Canvas");
				// The main recharge view is active first, so OnClose can tell the two views apart
				// by the privilege canvas's active state.
				mCanvas.gameObject.SetActive (true);
				mTitleLabel.text = "儲值";

				mVipPrivilegeCanvas = UnityHelper.Get<Transform> (transform, "VipPrivilegeCanvas");

				mVipNum1 = UnityHelper.GetSprite (transform, "ProgressBar/VipNum1");
				mVipNum2 = UnityHelper.GetSprite (transform, "ProgressBar/VipNum2");
				mProBar = UnityHelper.Get<UISlider> (transform, "ProgressBar");
				mBarNum = UnityHelper.GetLabel (transform, "ProgressBar/NumLabel");
				mTopInfoLabel = UnityHelper.GetLabel (mCanvas, "TopInfoLabel");
				mBomInfoLabel = UnityHelper.GetLabel (mCanvas, "BomInfoLabel");
				mCheckBtn = UnityHelper.GetButton (mCanvas, "CheckBtn");
				mFristTitleLabel = UnityHelper.GetLabel (mCanvas, "FristCanvas/TitleCanvas/Label");
				mFristCanvas = UnityHelper.Get<Transform> (mCanvas, "FristCanvas");
				mFristList = UnityHelper.Get<UIListContent> (mFristCanvas, "ScrollView/ListContent");
				mFristList.ItemRenderer = AssetManager.LoadAtModule ("GoodsItemRenderer", "Controls");
				mFristList.eventHandler = OnShowItem;

				mRechargeCanvas = UnityHelper.GetSprite (mCanvas, "RechargeCanvas");
				mRechargePanel = UnityHelper.Get<UIPanel> (mRechargeCanvas, "ScrollView");
				mRechargeList = UnityHelper.Get<UIListContent> (mRechargePanel, "ListContent");
				mRechargeList.ItemRenderer = AssetManager.LoadAtModule ("RechargeItemRenderer", "Shop");
				mRechargeList.DataProvider = null;
				mRechargeList.eventHandler = OnRecharge;

				mVipPriPanel = UnityHelper.Get<UIPanel> (mVipPrivilegeCanvas, "ScrollView");
				mVipPrivilegeList = UnityHelper.Get<UIAdaptiveListContent> (mVipPriPanel, "ListContent");
				mVipPrivilegeList.ItemRenderer = AssetManager.LoadAtModule ("VipPrivilegeItemRenderer", "Shop");

				mRefreshBtn = UnityHelper.GetButton (mCanvas, "RefreshBtn");

				// The first-charge scroll view, whose content pivot SetRewardList sets from the
				// reward count.
				mRewardScrollView = UnityHelper.Get<UIScrollView> (transform, "Canvas/FristCanvas/ScrollView");

				mModel = ModelManager.GetModel<ShopModel> ();
				
				mModel.AddObserver ("Open_recharge_show", OnRechargeShow);
				mModel.AddObserver ("Refresh_recharge", OnRechargeRefresh);

				// Loaded before any list is built, because RefreshRecharge filters this table.
				mCharges=XmlModel.GetAll<XmlCharge> ();
				EventDelegate.Add (mCloseBtn.onClick, OnClose);
				EventDelegate.Add (mCheckBtn.onClick, OnCheck);
				EventDelegate.Add (mRefreshBtn.onClick, OnRefresh);
				mVipPriData = new ListCollection ();
				// Builds 15 rows, levels 0 to 14 inclusive, and 14 is also the level CommitData
				// shows as max. Literal backslash-n sequences in each description become real line
				// breaks.
				for (int i=0; i<=14; i++) {

						VipPrivilegeValue mValue = new VipPrivilegeValue ();
						mValue.vip_level = i;
						mValue.vip_info = XmlModel.Get<XmlVipDesc> (mValue.vip_level).vip_desc.Replace ("\\n", "\n");
						mVipPriData.Add (mValue);
				}
				mVipPrivilegeList.DataProvider = mVipPriData;
				// The VIP widgets stay hidden until ShowVip reads Config.IsShowVip after the first
				// VIP info arrives.
				mCheckBtn.gameObject.SetActive (false);
				mFristCanvas.gameObject.SetActive (false);
				mTopInfoLabel.gameObject.SetActive (false);
				mBomInfoLabel.gameObject.SetActive (false);
				mProBar.gameObject.SetActive (false);
				mCheckBtn.gameObject.SetActive (false);

				// Default layout with no VIP parts: the price panel is 700 high at y 333. Its clip
				// is 660 high with centre y -330, so the clip spans from the panel origin down to
				// -660.
				mRechargeCanvas.height = 700;
				mRechargeCanvas.transform.localPosition = new Vector3 (mRechargeCanvas.transform.localPosition.x, 333, 0);
				Vector4 clipPanel0 = mRechargePanel.baseClipRegion;
				Vector4 clipPanelValue0 = new Vector4 ();
				clipPanelValue0.x = clipPanel0.x;
				clipPanelValue0.z = clipPanel0.z;
				clipPanelValue0.w = 660;
				clipPanelValue0.y = -clipPanelValue0.w / 2;
				mRechargePanel.baseClipRegion = clipPanelValue0;
				// base.Start runs only after every widget reference exists, and StartModel then
				// requests VIP info from the model.
				base.Start ();	
				StartModel (type);
		}
		
		/// <summary>
		/// Fills the progress area, then the reward and price lists, then VIP visibility. ShowVip
		/// runs last, so the button and label visibility it sets overrides what SetRewardList
		/// chose.
		/// </summary>
		protected override void CommitData ()
		{
				if (this.mData != null) {
						VipInfoValue valueInfo = mData as VipInfoValue;
						//设置进度条
						if (valueInfo.vip_lv < 10) {
								mVipNum1.spriteName = "b_vip_" + valueInfo.vip_lv;
								mVipNum2.spriteName = string.Empty;
						} else {
								// Two-digit levels split into tens and units: level 12 gives 12 /
								// 10 = 1 and 12 % 10 = 2, so the sprites are b_vip_1 and b_vip_2.
								// One-digit levels clear the second sprite instead.
								mVipNum1.spriteName = "b_vip_" + valueInfo.vip_lv / 10;
								mVipNum2.spriteName = "b_vip_" + valueInfo.vip_lv % 10;
						}
						// Level 14 or above is treated as the top: the bar is full, the next-level
						// text is empty and the lower label moves up to y 252.
						if (valueInfo.vip_lv >= 14) {
								mBarNum.text = "max";
								mProBar.value = 1f;
								mTopInfoLabel.text = string.Empty;
								mBomInfoLabel.transform.localPosition = new Vector3 (mBomInfoLabel.transform.localPosition.x, 252, 0);
						} else if (valueInfo.vip_lv >= 11 && valueInfo.vip_lv < 14) {
								// Shows the amount already paid toward the next level. With
								// need_gold_max 1000 and need_gold 250 the text reads 750/1000 and
								// the bar is 0.75. The float cast stops the integer division from
								// truncating to 0.
								mBarNum.text = (valueInfo.need_gold_max - valueInfo.need_gold) + "/" + valueInfo.need_gold_max;
								mProBar.value = (float)(valueInfo.need_gold_max - valueInfo.need_gold) / valueInfo.need_gold_max;
								mTopInfoLabel.text = "再儲值" + valueInfo.need_gold + "金判,你將成為 [FFD700]VIP " + (valueInfo.vip_lv + 1) + "[-]";
								// Levels 11 to 13 put the top label at y 252, using the lower
								// label's x. Lower levels put it at 274 and the lower label at 232
								// beneath it.
								mTopInfoLabel.transform.localPosition = new Vector3 (mBomInfoLabel.transform.localPosition.x, 252, 0);
						} else {
								mBarNum.text = (valueInfo.need_gold_max - valueInfo.need_gold) + "/" + valueInfo.need_gold_max;
								mProBar.value = (float)(valueInfo.need_gold_max - valueInfo.need_gold) / valueInfo.need_gold_max;
								mTopInfoLabel.text = "再儲值" + valueInfo.need_gold + "金判,你將成為 [FFD700]VIP " + (valueInfo.vip_lv + 1) + "[-]";
								mTopInfoLabel.transform.localPosition = new Vector3 (mBomInfoLabel.transform.localPosition.x, 274, 0);
								mBomInfoLabel.transform.localPosition = new Vector3 (mBomInfoLabel.transform.localPosition.x, 232, 0);
						}
						//设置充值列表
						SetRewardList (valueInfo.vip_lv);

						//判断是否有VIP信息
						ShowVip (valueInfo.vip_lv);

				}
		}

		/// <summary>
		/// Only stores the value; the caller must trigger the commit itself, as OnRechargeShow does
		/// with InvalidNow.
		/// </summary>
		public object Data {
				set {
						this.mData = value;
				}
		}

		/// <summary>
		/// Works as a back button. From the privilege view it returns to the recharge view and
		/// restores the title. Otherwise it notifies handler with null and closes.
		/// </summary>
		private void OnClose ()
		{
				AudioManager.PlayButtonSound();
				if (mVipPrivilegeCanvas.gameObject.activeSelf) {
						mVipPrivilegeCanvas.gameObject.SetActive (false);
						mCanvas.gameObject.SetActive (true);
						mTitleLabel.text = "儲值";
		
				} else {
						if (handler != null) {
								handler.Invoke (null);
						}
						Close ();
				}
		}

		/// <summary>
		/// Switches to the privilege view and, after a 0.1 second delay, springs the list to the
		/// user's own level. The delay means GetChildPosInIndex is read after the reassigned list
		/// has had time to lay out.
		/// </summary>
		private void OnCheck ()
		{
				AudioManager.PlayButtonSound();
				mVipPrivilegeCanvas.gameObject.SetActive (true);
				mCanvas.gameObject.SetActive (false);
				mTitleLabel.text = "VIP特權";
				mVipPrivilegeList.DataProvider = mVipPriData;
				UpdateManager.GetInstance ().DelayCall (OnMoveVipPri, 0.1f);
		}

		private void OnRefresh ()
		{
				// Only the two Tencent targets act on the refresh button, passing an empty string;
				// every other target ignores it.
				if (Config.Target == PlatformTarget.Tencent || Config.Target == PlatformTarget.MaiDingTencent) {
                     	PlatformManager.GetInstance ().ExtraFunction(string.Empty);					
        		}
				
		}

		private void OnMoveVipPri ()
		{
				// Springs the privilege panel to its current y plus the row offset at the user's
				// VIP level, with strength 6.
				SpringPanel.Begin (mVipPriPanel.gameObject, new Vector3 (0, mVipPriPanel.transform.localPosition.y + mVipPrivilegeList.GetChildPosInIndex (GlobalModel.GetUser ().vip_lv), 0), 6f);
		}
		//显示vip
		private void ShowVip (int vip)
		{
				// When VIP is shown, the first-charge strip appears only if this level has reward
				// text. Otherwise every VIP widget is hidden and the price panel returns to the
				// 700-high layout set in Start.
				if (Config.IsShowVip) {
						XmlVipLevel xmlVipLevel = XmlModel.Get<XmlVipLevel> (vip);
						mCheckBtn.gameObject.SetActive (true);
						if (xmlVipLevel.rewards_desc != string.Empty) {
								mFristCanvas.gameObject.SetActive (true);
						}
			
						mTopInfoLabel.gameObject.SetActive (true);
						mBomInfoLabel.gameObject.SetActive (true);
						mProBar.gameObject.SetActive (true);
				} else {
						mCheckBtn.gameObject.SetActive (false);
						mFristCanvas.gameObject.SetActive (false);
						mTopInfoLabel.gameObject.SetActive (false);
						mBomInfoLabel.gameObject.SetActive (false);
						mProBar.gameObject.SetActive (false);
						mCheckBtn.gameObject.SetActive (false);

						mRechargeCanvas.height = 700;
						mRechargeCanvas.transform.localPosition = new Vector3 (mRechargeCanvas.transform.localPosition.x, 333, 0);
						Vector4 clipPanel0 = mRechargePanel.baseClipRegion;
						Vector4 clipPanelValue0 = new Vector4 ();
						clipPanelValue0.x = clipPanel0.x;
						clipPanelValue0.z = clipPanel0.z;
						clipPanelValue0.w = 660;
						clipPanelValue0.y = -clipPanelValue0.w / 2;
						mRechargePanel.baseClipRegion = clipPanelValue0;
				}
		}
		
		private void SetRewardList(int vip)
		{
			// Takes one VIP level row per call. Its texts pick the labels, and its reward string
			// picks between the short layout with a reward strip and the medium layout without
			// one. Every path ends by refilling the price list.
			XmlVipLevel xmlVipLevel = XmlModel.Get<XmlVipLevel> (vip);
			// A user still at level 0 who has paid before (haspay 1) gets the _vip variants of the
			// description, title and reward texts.
			if(vip == 0 && GlobalModel.GetUser().haspay == 1)
			{
				mBomInfoLabel.text = xmlVipLevel.charge_desc_vip;
				mFristTitleLabel.text = xmlVipLevel.reward_name_vipdesc;
			}
			else
			{
				mBomInfoLabel.text = xmlVipLevel.charge_desc;
				mFristTitleLabel.text = xmlVipLevel.reward_name_desc;
			}
			if (xmlVipLevel.rewards_desc != string.Empty) {
					mFristCanvas.gameObject.SetActive (true);
					mProBar.gameObject.SetActive (true);
					mTopInfoLabel.gameObject.SetActive (true);
					mBomInfoLabel.gameObject.SetActive (false);
					mCheckBtn.gameObject.SetActive (false);
					// Short layout under the reward strip: the panel is 376 high at y 7, with a
					// 348-high clip centred at -174.
					mRechargeCanvas.height = 376;
					mRechargeCanvas.transform.localPosition = new Vector3 (mRechargeCanvas.transform.localPosition.x, 7, 0);
					Vector4 clipPanel = mRechargePanel.baseClipRegion;
					Vector4 clipPanelValue = new Vector4 ();
					clipPanelValue.x = clipPanel.x;
					clipPanelValue.z = clipPanel.z;
					clipPanelValue.w = 348;
					clipPanelValue.y = -clipPanelValue.w / 2;
					mRechargePanel.baseClipRegion = clipPanelValue;
					string[] npcrewards;
					if(vip == 0 && GlobalModel.GetUser().haspay == 1)
					{
						npcrewards = xmlVipLevel.rewards_vipdesc.Split ('|');
					}
					else
					{
						npcrewards = xmlVipLevel.rewards_desc.Split ('|');
					}
					ListCollection rewardlist = new ListCollection ();
					for (int j = 0; j < npcrewards.Length; j++) {
							// Each '|'-separated entry is kind,id,count, so "1,100,5" becomes id
							// 100, num 5 and ctype item. An entry with fewer than three fields, or
							// with non-numeric text, throws from the indexing or from int.Parse.
							string[] rewards = npcrewards [j].Split (',');
							ResourceValue value = new ResourceValue ();
							value.id = int.Parse (rewards [1]);
							value.num = int.Parse (rewards [2]);
							int key = int.Parse (rewards [0]);
							// Kinds 1 to 12 map to resource type strings; any other kind leaves
							// ctype unset here.
							switch (key) {
							case 1:
									value.ctype = "item";
									break;
							case 2:
									value.ctype = "item_freagment";
									break;
							case 3:
									value.ctype = "treasure";
									break;
							case 4:
									value.ctype = "treasure_freagment";
									break;
							case 5:
									value.ctype = "dress";
									break;
							case 6:
									value.ctype = "item_consume";
									break;
							case 7:
									value.ctype = "hero";
									break;
							case 8:
									value.ctype = "hero_fragment";
									break;
							case 9:
									value.ctype = "resource";
									break;
							case 10:
									value.ctype = "star_gift";
									break;
							case 11:
									value.ctype = "box";
									break;
							case 12:
									value.ctype = "genuine_energy";
									break;
							}
							rewardlist.Add (value.ToValue ());
					}
					// Fewer than four rewards are centred in the strip; four or more align left so
					// the row starts at its first item.
					if (rewardlist.Count < 4) {
							mRewardScrollView.contentPivot = UIWidget.Pivot.Center;
					} else {
							mRewardScrollView.contentPivot = UIWidget.Pivot.Left;
					}
					mFristList.DataProvider = rewardlist;
			} else {
					mFristCanvas.gameObject.SetActive (false);
					// Medium layout without rewards: the panel is 564 high at y 185, with a
					// 538-high clip centred at -269.
					mRechargeCanvas.height = 564;
					mRechargeCanvas.transform.localPosition = new Vector3 (mRechargeCanvas.transform.localPosition.x, 185, 0);
					Vector4 clipPanel1 = mRechargePanel.baseClipRegion;
					Vector4 clipPanelValue1 = new Vector4 ();
					clipPanelValue1.x = clipPanel1.x;
					clipPanelValue1.z = clipPanel1.z;
					clipPanelValue1.w = 538;
					clipPanelValue1.y = -clipPanelValue1.w / 2;
					mRechargePanel.baseClipRegion = clipPanelValue1;
			}
			RefreshRecharge ();
		}

		public void RefreshRecharge ()
		{
				// Picks which charge_type fills the price list by build target. The Apple store
				// targets use 3 and OpenXLive uses 6. FanAndroid uses 4 for MyCard and 5
				// otherwise. F3AppStore and all remaining targets use 8.
				if (Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSSNJXAppStore || Config.Target == PlatformTarget.IDSJKDLDAppStore || Config.Target == PlatformTarget.IDSSNJXOLAppStore) {
						mRechargeList.DataProvider = CreateAppRecharge ();
				} else if (Config.Target == PlatformTarget.OpenXLive) {
						mRechargeList.DataProvider = CreateXLiveRecharge ();
				} else if(Config.Target == PlatformTarget.F3AppStore){
						mRechargeList.DataProvider = CreateTWAppRecharge();
				} else if(Config.Target == PlatformTarget.FanAndroid)
				{
						if(Config.PayType == "MyCard")
						{
							mRechargeList.DataProvider = CreateTWMyCardRecharge();
						}
						else
						{
							mRechargeList.DataProvider = CreateTWRecharge();
						}
				}else {
						mRechargeList.DataProvider = CreateTWAppRecharge ();
				}
		}

		private ListCollection CreateTWMyCardRecharge()
		{
				// Each Create* filter keeps the table order and returns an empty collection when
				// no row matches.
				ListCollection collect = new ListCollection ();
				int type=4;
				for (int i=0; i<mCharges.Count; i++) {
					if(mCharges[i].charge_type==type)
						collect.Add(mCharges[i]);
				}
				return collect;
				
		}

		private ListCollection CreateTWRecharge()
		{
				ListCollection collect = new ListCollection ();
				int type=5;
				for (int i=0; i<mCharges.Count; i++) {
					if(mCharges[i].charge_type==type)
						collect.Add(mCharges[i]);
				}
				return collect;
				
		}
		private ListCollection CreateRecharge ()
		{
				ListCollection collect = new ListCollection ();
				int type=0;
				// Uses charge_type 1 before the user's first payment (haspay 0) and 2 afterwards.
				if(GlobalModel.GetUser().haspay==0)
				{
					type=1;
				}else
				{
					type=2;
				}
				for (int i=0; i<mCharges.Count; i++) {
						if(mCharges[i].charge_type==type)
							collect.Add(mCharges[i]);
				}
				return collect;
		
		}
		private ListCollection CreateAppRecharge ()
		{
				ListCollection collect = new ListCollection ();
				int type=3;
				for (int i=0; i<mCharges.Count; i++) {
						if(mCharges[i].charge_type==type)
							collect.Add(mCharges[i]);
				}
				return collect;
		
		}

		private ListCollection CreateTWAppRecharge ()
		{
				ListCollection collect = new ListCollection ();
				int type=8;
				for (int i=0; i<mCharges.Count; i++) {
						if(mCharges[i].charge_type==type)
							collect.Add(mCharges[i]);
				}
				return collect;
		
		}
	
		private ListCollection CreateXLiveRecharge ()
		{
				ListCollection collect = new ListCollection ();
				int type=6;
				for (int i=0; i<mCharges.Count; i++) {
						if(mCharges[i].charge_type==type)
							collect.Add(mCharges[i]);
				}
				return collect;
		
		}


		private ListCollection CreateF3Recharge ()
		{
				ListCollection collect = new ListCollection ();
				int type=0;
				for (int i=0; i<mCharges.Count; i++) {
						if(mCharges[i].charge_type==type)
							collect.Add(mCharges[i]);
				}
				return collect;
		
		}
		
		/// <summary>
		/// Only Go_recharge acts, and only when a platform target is set. The last Pay argument is
		/// the charge id plus a suffix that depends on target and settings. FanAndroid instead
		/// sends pid joined to the pay type name, and unlisted targets send the bare id.
		/// </summary>
		private void OnRecharge (string type, object data)
		{
				switch (type) {
						case "Go_recharge":
								if (Config.Target != PlatformTarget.None) {
										XmlCharge charge = data as XmlCharge;
										LoginModel model = ModelManager.GetModel<LoginModel>();
										if(Config.Target == PlatformTarget.OpenXLive)
										{
											// OpenXLive appends ",2" when VIP is shown and ",1"
											// when it is not.
											if(Config.IsShowVip)
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",2");
											else
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");
										}
										else if(Config.Target == PlatformTarget.MaiDingTencent)
										{
											// PayWay 0 appends ",2" and 1 appends ",1". PayWay 2
											// hands price and id to SelectRechargeWayPopup instead
											// of paying now. Any other value does nothing.
											if(Config.PayWay == 0)
											{
												PlatformManager.GetInstance ().Pay (charge.price,model.Parameter.server_id, model.Parameter.user_id,charge.id.ToString()+",2");
											}
											else if(Config.PayWay == 1)
											{
												PlatformManager.GetInstance ().Pay (charge.price,model.Parameter.server_id, model.Parameter.user_id,charge.id.ToString()+",1");
											}
											else if(Config.PayWay == 2)
											{
												SelectRechargeWayPopup.Show(charge.price, charge.id);
											}
										}
										else if(Config.Target == PlatformTarget.Tencent)
										{
											if(Config.PayWay == 0)
											{
												PlatformManager.GetInstance ().Pay (charge.price,model.Parameter.server_id, model.Parameter.user_id,charge.id.ToString()+",2");
											}
											else if(Config.PayWay == 1)
											{
												PlatformManager.GetInstance ().Pay (charge.price,model.Parameter.server_id, model.Parameter.user_id,charge.id.ToString()+",1");
											}
											else if(Config.PayWay == 2)
											{
												SelectRechargeWayPopup.Show(charge.price, charge.id);
											}
										}
										else if(Config.Target == PlatformTarget.HappyKnight)
										{
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");
										}
										else if(Config.Target == PlatformTarget.MaiDingHappyKnight)
										{
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");										
										}
										else if(Config.Target == PlatformTarget.LongChengHappyKnight)
										{	
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");
										}
										else if(Config.Target == PlatformTarget.F3HappyKnight)
										{
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");
										}
										else if(Config.Target == PlatformTarget.FenGeiTencent)
										{
												PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.id.ToString()+",1");
										}
										else if(Config.Target == PlatformTarget.FanAndroid)
										{
												if(Config.PayType == "MyCard")
												{
													PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.pid.ToString()+","+Config.PayType);
												}
												else
												{
													PlatformManager.GetInstance().Pay(charge.price,model.Parameter.server_id,model.Parameter.user_id,charge.pid.ToString()+","+Config.PayType);
												}
										}
										else
										{
												PlatformManager.GetInstance ().Pay (charge.price,model.Parameter.server_id, model.Parameter.user_id,charge.id.ToString());									
										}
								}
								break;
		
				}
		}

		/// <summary>
		/// Opens the detail view for a tapped reward in the first-charge strip; null data is
		/// ignored.
		/// </summary>
		private void OnShowItem (string str, object data)
		{
				if (str == "clickGoodsItem") {
						if (data != null) {
								UIGoodsItemRenderer.ShowItem (data);
						}
				}
		}

		public void Open ()
		{
				PopupManager.AddPopup (this.gameObject, true);
		}
		
		public void Close ()
		{
				// Clears the static instance and handler and unregisters both observers before
				// removing the popup, so model notices stop reaching it. Nulling mModel makes a
				// second Close skip the unregister.
				mInstance = null;
				handler = null;
				if (mModel != null) {
						mModel.RemoveObserver ("Open_recharge_show", OnRechargeShow);
						mModel.RemoveObserver ("Refresh_recharge", OnRechargeRefresh);
						mModel=null;
				}
				PopupManager.RemovePopup (this.gameObject, true);
		}
		
		public static void Show (int type = 1, EventHandler handler = null)
		{
				// When paying is disabled it shows an alert and returns without creating anything.
				// Otherwise it instantiates the prefab only if no popup exists, then sets type and
				// handler. type only changes the opening view when Start has not yet run.
				if (!Config.IsCanPay) {
						LabelAlert.Show ("本遊戲暫不開放儲值");
						return;
				}
				if (mInstance == null) {
						GameObject prefab = AssetManager.LoadAtModule ("RechargePopup", "Shop");
						GameObject newItem = GameObject.Instantiate (prefab) as GameObject;
						mInstance = newItem.GetComponent<RechargePopup> ();
						mInstance.Open ();
				}
				mInstance.type = type;
				mInstance.handler = handler;
		}
	
		public static void Hide ()
		{
				// Does nothing when no popup is open.
				if (mInstance != null) {
						mInstance.Close ();
				}
		}
		
		public void StartModel (int type)
		{

				// Both branches request VIP info. A type other than 1 also opens straight on the
				// privilege view and schedules the same delayed scroll as OnCheck.
				if (type == 1) {
						mModel.DoGetVipInfo();
				} else {
						mModel.DoGetVipInfo();
						mVipPrivilegeCanvas.gameObject.SetActive (true);
						mCanvas.gameObject.SetActive (false);
						mTitleLabel.text = "VIP特權";
						mVipPrivilegeList.DataProvider = mVipPriData;
						UpdateManager.GetInstance ().DelayCall (OnMoveVipPri, 0.1f);
				}
		}


		#region OnModelCallBack
		
		private void OnRechargeShow (object data)
		{
				// Stores the model's VIP info, then calls the base class's InvalidNow.
				Data = data;
				InvalidNow ();
		}
		
		private void OnRechargeRefresh (object data)
		{
				// A refresh notice rebuilds only the price list, from the current target and pay
				// state.
				RefreshRecharge ();
		}

		#endregion

}
