/*
 * A shop tile for the hero-recruit entry that shows either a gold price or a token cost, plus a
 * free-use countdown. CommitData decides between the two layouts by whether the ShopValue has any
 * gold cost. It also starts a per-tick TimerHander while downtime is above zero. TimerHander
 * decrements downtime on the shared ShopValue itself, so other holders of that object see the same
 * countdown. OnDestroy zeroes it and unhooks the timer. A click raises "Good_hero_tear" or
 * "Item_hero_tear" using the same gold-cost test as CommitData.
 */
using UnityEngine;

public class UIPackageHeroItemRenderer : UIItemRenderer {

	private UIButton mImageBtn;
	private UILabel mTopLabel;
	private UILabel mBottomLabel;
	private UILabel mTimeLabel;
	private UISprite mGold;
	private UILabel mGoldNum;
	private UISprite mNumberFlag;
	private UILabel mNewTips;
	protected override void Start()
	{
		Initialize();
		EventDelegate.Add(mImageBtn.onClick,OnImageClick);
		
		base.Start();
	}
	
	protected virtual void Initialize()
	{
		mImageBtn = UnityHelper.GetButton(transform, "Image");
		mTopLabel = UnityHelper.GetLabel(transform, "TopLabel");
		mBottomLabel = UnityHelper.GetLabel(transform, "BottomLabel");
		mTimeLabel = UnityHelper.GetLabel(transform, "TimeCanvas/Label");
		mGold = UnityHelper.GetSprite(transform, "GoldIcon");
		mGoldNum = UnityHelper.GetLabel(mGold, "GoldNum");
		mNumberFlag = UnityHelper.GetSprite(transform, "NumberFlag");
		mNewTips = UnityHelper.GetLabel(transform, "NewTips");
	}
	
	
	/// <summary>
	/// Zeroes downtime on the ShopValue, when the tile has one, and removes the tick handler so no
	/// tick runs for this tile after it is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if(mData != null)
		{
			(mData as ShopValue).downtime = 0;
		}
		UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			ShopValue data = mData as ShopValue;

			// Removing first keeps a recommit from registering a second handler, which would make
			// the countdown drop twice per tick.
			UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
			
			
			// With no downtime left, the number flag is shown and no timer is started.
			if(data.downtime == 0)
			{
				mNumberFlag.gameObject.SetActive(true);
			}
			else
			{
				mTimeLabel.text = GetString(data.downtime) + "後免費";
				UpdateManager.GetInstance().AddTimerHandler(TimerHander, 1, -1);
				mNumberFlag.gameObject.SetActive(false);
			}

			// A gold cost on either the single or the ten purchase selects the gold layout. When
			// both costs are zero, the tile falls back to the token layout, which shows the owned
			// count cur_num and a cost of one recruit token.
			if(data.gold_cost > 0 || data.gold_cost_ten > 0)
			{
				mNewTips.gameObject.SetActive(Config.NewHeroShop);
				mGold.gameObject.SetActive(true);
				mBottomLabel.gameObject.SetActive(true);
				mTopLabel.gameObject.SetActive(false);
				mGoldNum.text = data.gold_cost.ToString();
				if (!Config.NewHeroShop) {
					mBottomLabel.text = "招募10次必得橙卡";
				} else {
					mBottomLabel.text = "購買10次必得橙卡";
				}
				if (!Config.NewHeroShop) {
					mTimeLabel.text = "本次招募免費";
				} else {
					mTimeLabel.text = "本次購買免費";
				}
			}
			else
			{
				mGold.gameObject.SetActive(false);
				mBottomLabel.gameObject.SetActive(true);
				mTopLabel.gameObject.SetActive(true);
				mBottomLabel.text = "[00ff00]當前擁有："+ data.cur_num +"[-]";
				mTopLabel.text = "消耗:[00ff00]招募令x1[-]";
				mTimeLabel.text = "本次招募免費";
			}
			
		}
	}

	
	
	/// <summary>
	/// Runs once per timer tick. The handler removes itself once downtime reaches 0 or below, after
	/// which the label reads "0:00:00後免費".
	/// </summary>
	void TimerHander()
	{
		ShopValue data = mData as ShopValue;

		--data.downtime;

	
		if(data.downtime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
		}
		
		// Guards against the tile having been destroyed or never initialized before a tick
		// arrives.
		if(mTimeLabel != null)
		{
			mTimeLabel.text = GetString(data.downtime) + "後免費";
		}

	}

	
	private void OnImageClick()
	{
		AudioManager.PlayButtonSound();
		ShopValue data = mData as ShopValue;
		if(data.gold_cost > 0 || data.gold_cost_ten > 0)
		{
			eventHandler("Good_hero_tear",data);
		}
		else
		{
			eventHandler("Item_hero_tear",data);
		}
	}
	
	
	/// <summary>
	/// Formats seconds as H:MM:SS with unpadded hours. For example, 3725 gives 3725/3600 = 1, then
	/// 125/60 = 2 and 125%60 = 5, so the result is "1:02:05".
	/// </summary>
	string GetString(int second)
	{
		return string.Format("{0:0}:{1:00}:{2:00}", second / 3600, (second % 3600) / 60, (second % 3600) % 60);
	}
}
