/*
 * Lists snatch targets for the fragment set through FragId and starts a snatch battle when an
 * entry is clicked. Before a snatch it checks endurance, then checks the local truce countdown.
 * Start must run before SetEnemyListData, because it resolves the list, the model and the refresh
 * button. The countdown in mNoWarTime is started by SetNoWarTime and ticked by UpdataNoWarTime
 * through UpdateManager. RemoveNoWarTimerHandler is the way to stop those ticks from outside.
 */
using UnityEngine;

public class SnatchTreasureEnemyListController : MonoBehaviour {

	public UIPanel       listPanel;
	public UIButton      back;
	public UILabel		 noWarTime;
	private GameObject   mBottomInfo;
	
	private UIListContent mListContent;
	private SnatchTreasureModel mSnatchTreasureModel;
	private int mFragId;
	/// <summary>
	/// Seconds left on the truce countdown. UpdataNoWarTime lowers it by one per tick, and
	/// OnClickSnatch reads it to decide whether to ask before snatching.
	/// </summary>
	private int mNoWarTime;
	private SnatchTreasureUserList mSelectUserList;
	private UIButton mChangeEnemy;
	
	void Start () {
		mBottomInfo = UnityHelper.GetObject(transform, "BottomInfo");
		mChangeEnemy = UnityHelper.GetButton(mBottomInfo, "Reflesh");
		mListContent = listPanel.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureEnemyItemRenderer", "SnatchTreasure");
		// Row clicks from the item renderer reach OnClickSnatch with the clicked row's
		// SnatchTreasureUserList as the data argument.
		mListContent.eventHandler = new TypeEventHandler(OnClickSnatch);
		
		mSnatchTreasureModel = ModelManager.GetModel<SnatchTreasureModel>();
		
		mSelectUserList = new SnatchTreasureUserList();
		
		Vector4 region = listPanel.baseClipRegion;
		// The clip height is the screen height minus 384, and the center moves down by half of it.
		// With RealHeight 1136, w is 752 and y is -376.
		region.w = Config.RealHeight - 384;
		region.y = -region.w/2;
		listPanel.baseClipRegion = region;
		
		mBottomInfo.transform.localPosition = new Vector3(0,-Config.RealHeight + 110 + 50,0);
		AddEventHandler();
	}
	
	void Update () {
	
	}
	
	private void AddEventHandler()
	{
		EventDelegate.Add(back.onClick, OnClickBack);
		EventDelegate.Add(mChangeEnemy.onClick, OnClickChangeEnemy);
	}
	
	public void SetEnemyListData()
	{
		// Each call replaces the list with a collection the model rebuilds from its latest
		// opponent response. The result is null if no response has arrived yet.
		mListContent.DataProvider = mSnatchTreasureModel.GetEnemyList();
	}
	
	private void OnClickSnatch(string type, object data)
	{
		mSelectUserList = data as SnatchTreasureUserList;
		// With endurance under 2 no snatch is sent, and the endurance item alert is shown instead.
		if(GlobalModel.GetUser().endurace < 2)
		{
			ItemAlert.Show(ItemAlert.ENDURACE);
		}
		else if(mNoWarTime > 0 && mSelectUserList.steal_type == 1)
		{
			// Only steal_type 1 during an active truce asks for confirmation. The alert's result
			// then goes to StartSnatchTreaure.
			Alert.Show("免戰期間內奪取其他玩家將會解除免戰時間，是否繼續搶奪？", "提示", 1u, null, StartSnatchTreaure);
		}
		else
		{
			mSnatchTreasureModel.DoSnatchTreasure(mFragId, mSelectUserList.steal_type, mSelectUserList.id);
		}
	}
	
	private void OnClickChangeEnemy()
	{
		// Asks the server again for the model's current fragment. The new list only appears after
		// SetEnemyListData runs again.
		mSnatchTreasureModel.DoGetIndianaList(mSnatchTreasureModel.selectFragId);
	}
	
	private void StartSnatchTreaure(uint e)
	{
		// Only the result 1u continues. Zeroing the counter means the next tick shows 0, drops
		// below zero, and hides the label.
		if(e == 1u)
		{
			mNoWarTime = 0;
			mSnatchTreasureModel.DoSnatchTreasure(mFragId, mSelectUserList.steal_type, mSelectUserList.id);
		}
	}
	
	public void SetNoWarTime(int noWarTime)
	{
		// Negative input is clamped to 0, so the label shows 0 once and is hidden on the same
		// call.
		if (noWarTime < 0) noWarTime = 0;
		mNoWarTime = noWarTime;
		UpdataNoWarTime();
	}
	
	public void UpdataNoWarTime()
	{
		// Shows the value first, then decrements it. SetNoWarTime(2) shows 2 at once, then 1 and 0
		// on later ticks, and hides the label after showing 0.
		noWarTime.text = "免戰剩餘："+TimeHelper.GetStringToChinese(mNoWarTime);
		mNoWarTime--;
		if(mNoWarTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			if(noWarTime != null)
			{
				noWarTime.gameObject.SetActive(false);
			}
		}
		else
		{
			// The handler is removed before it is added, so calling this again while the countdown
			// runs registers it anew rather than twice.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1.0f, -1);
			if(noWarTime != null)
			{
				noWarTime.gameObject.SetActive(true);
			}
		}
	}
	
	public void RemoveNoWarTimerHandler()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
	}
	
	private void OnClickBack()
	{
	}
	
	public int FragId{
		set{
			mFragId = value;
		}
	}
}
