/*
 * Lets the player choose a gold or silver worship of the champion. CommitData reads the wchamp
 * entries of the MatchMagicalVO given to Data into the reward and cost labels and keeps each
 * reward amount. A click stores that amount in the model's Gcum and sends a worship request. When
 * the model's "worshipChampResult" notice arrives, the popup closes and asks the model for fresh
 * tournament data.
 */
using UnityEngine;

public class MatchMagicalWorshipPopup : UIAutoCommitBehaviour
{
	UIButton mBtnClose;
	UISprite mGoldWorship;
	UISprite mSliverWorship;
	
	public UILabel LblGold;
	public UILabel LblGoldCost;
	
	public UILabel LblSilver;
	public UILabel LblSilverCost;
	
	/// <summary>
	/// Reward amounts from the last commit; each stays 0 if no matching wchamp entry was present.
	/// </summary>
	int mSilver = 0;
	int mGold = 0;
	MatchMagicalModel mMatchMagicalModel;
	MatchMagicalVO mData;
	
	protected override void Start()
	{
		mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
		// This observer is registered in Start and removed in OnDestroy, so it stays active while
		// the popup is merely hidden.
		mMatchMagicalModel.AddObserver("worshipChampResult", OnWorshipChampResult);
		
		UISprite sprite = UnityHelper.Get<UISprite>(transform, "Background");
		sprite.height =  (int)Config.RealHeight;
		mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		
		Transform root = UnityHelper.Get<Transform>(transform, "Worship");
		mGoldWorship = UnityHelper.Get<UISprite>(root, "GoldWorship");
		UIEventListener.Get(mGoldWorship.gameObject).onClick = OnChickGoldWorship;
		
		mSliverWorship = UnityHelper.Get<UISprite>(root, "SliverWorship");
		UIEventListener.Get(mSliverWorship.gameObject).onClick = OnChickSliverWorship;
		
		base.Start();
	}
	
	void OnDestroy()
	{
		if (mMatchMagicalModel != null)
		{
			mMatchMagicalModel.RemoveObserver("worshipChampResult", OnWorshipChampResult);
			mMatchMagicalModel = null;
		}
	}
	
	void OnChickSliverWorship(GameObject go)
	{
		ASObject param = new ASObject();
		// ctype 0 selects the silver worship and ctype 1 the gold one; Gcum is set before the
		// request so the model has the expected reward amount.
		param["ctype"] = 0;
		mMatchMagicalModel.Gcum = mSilver;
		mMatchMagicalModel.DoWorshipChampRequest(param);
	}
	
	void OnChickGoldWorship(GameObject go)
	{
		ASObject param = new ASObject();
		param["ctype"] = 1;
		mMatchMagicalModel.Gcum = mGold;
		mMatchMagicalModel.DoWorshipChampRequest(param);
	}
	
	void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		gameObject.SetActive(false);
	}
	
	void OnWorshipChampResult(object  data)
	{
		OnClickClose();
		mMatchMagicalModel.DoGetMatchMagicalRequest();
	}
	
	public object Data
	{
		set
		{
			mData = value as MatchMagicalVO;
			// The setter requests a commit itself, so showing the popup and then assigning Data is
			// enough to fill it.
			InvalidNow();
		}
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		Logger.Log("1");
		if (mData != null)
		{
			Logger.Log("2");
			for (int i = 0; i < mData.wchamp.Count; i ++)
			{
				// Entries with ctype 99902 fill the gold labels; every other entry fills the
				// silver ones, so if several such entries are present, the last one wins.
				if (mData.wchamp[i].ctype == 99902)
				{
					LblGold.text = "獲得體力：" + mData.wchamp[i].gcum;
					mGold = mData.wchamp[i].gcum;
					LblGold.MakePixelPerfect();
					
					LblGoldCost.text = mData.wchamp[i].cnum.ToString();
					LblGoldCost.MakePixelPerfect();
				}
				else
				{
					LblSilver.text = "獲得體力：" + mData.wchamp[i].gcum;
					mSilver = mData.wchamp[i].gcum;
					LblSilver.MakePixelPerfect();
					
					LblSilverCost.text = mData.wchamp[i].cnum.ToString();
					LblSilverCost.MakePixelPerfect();
				}
			}
            Logger.Log("g" + this.mGold + "s" + this.mSilver);
		}
	}
}
