/*
 * Drives one difficulty tile of a dungeon node. Assigning Data does not refresh the view, so
 * CommitData must be called afterwards. CommitData builds the recommended-power display, rewards,
 * sprites and fight labels from NodeDifficultyData, and copies the sweep cooldown from
 * DungeonModel into mopupTime. While that cooldown runs, a one-second timer counts the local copy
 * down; at zero it unregisters itself and re-runs CommitData. The fight button raises
 * "Common_Fight". The mop-up button either raises "MopUp" or offers to pay gold to clear the
 * cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonNodeDifficulty :MonoBehaviour
{
	public UISprite background;
	public NumberSprite recommendNumber;
	public UISprite recommendWan;
	public UISprite recommendUnknow;
	public UIButton fight;
	public UILabel fightLabel;
	public UIButton mopUpFightButton;
	public UILabel mopUpFightCount;
	public UILabel mopUpTime;
	public UILabel cdTime;
	public UILabel cleanCdGold;
	public UILabel soul;
	public UILabel silverCoin;
	public UISprite titleBackground;
	public UISprite titleStar;
	public TypeEventHandler eventHandler;
	private NodeDifficultyData mData;
	private DungeonModel mModel;
	private int mopupTime;

	public NodeDifficultyData Data {
		get { return mData; }
		set { mData = value; }
	}

	void Awake ()
	{
		// Fetched in Awake because CommitData reads the sweep time and clear count from it.
		mModel = ModelManager.GetModel<DungeonModel>();
	}

	void Start ()
	{
		EventDelegate.Add(fight.onClick, OnFight);
		EventDelegate.Add(mopUpFightButton.onClick, OnMopUpFight);
	}

	void OnDestroy ()
	{
		if(fight != null)
		{
			EventDelegate.Remove(fight.onClick, OnFight);
		}
		if(mopUpFightButton != null)
		{
			EventDelegate.Remove(mopUpFightButton.onClick, OnMopUpFight);
		}
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
	}

	public void CommitData ()
	{
		if(mData != null)
		{
			if(mData.isOpen)
			{
				// Above 100000 the value is shown in ten-thousands beside recommendWan: 250000
				// becomes "25" by integer division, while exactly 100000 prints all six digits.
				if(mData.recommend > 100000)
				{
					// From 1000000 the shortened number has three or more digits, so the sprite
					// moves right from x -4 to x 13.
					if(mData.recommend >= 1000000)
					{
						recommendWan.gameObject.transform.localPosition = new Vector3(13f, -31f, 0f);
					}
					else
					{
						recommendWan.gameObject.transform.localPosition = new Vector3(-4f, -31f, 0f);
					}
					recommendNumber.Number = (mData.recommend / 10000).ToString();
					recommendWan.gameObject.SetActive(true);
				}
				else
				{
					recommendWan.gameObject.SetActive(false);
					recommendNumber.Number = mData.recommend.ToString();
				}
				recommendNumber.gameObject.SetActive(true);
				recommendUnknow.gameObject.SetActive(false);
			}
			else
			{
				recommendNumber.gameObject.SetActive(false);
				recommendUnknow.gameObject.SetActive(true);
				recommendWan.gameObject.SetActive(false);
			}
			soul.text = mData.soulNum.ToString();
			silverCoin.text = mData.silverNum.ToString();
			titleStar.spriteName = mData.isBeat ? "star" : "star-disable";
			fight.isEnabled = mData.isOpen;
			// Ids 1 and 2 have their own sprite sets; any other id uses the hard set.
			if(mData.difficultyId == 1)
			{
				background.spriteName = mData.isOpen ? "simpleFightBg" : "FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "simple" : "simple-disable";
			}
			else if(mData.difficultyId == 2)
			{
				background.spriteName = mData.isOpen ? "normalFightBg" : "FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "normal" : "normal-disable";
			}
			else
			{
				background.spriteName = mData.isOpen ? "hardFightBg" : "FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "hard" : "hard-disable";
			}
			// The mop-up count caps at 10: fightCount 14 shows ten and 3 shows three. Zero or
			// below swaps the fight label text and hides mop-up.
			if(mData.fightCount > 10)
			{
				fightLabel.text = "戰鬥";
				mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
				mopUpFightCount.text = "戰10次";
			}
			else if(mData.fightCount > 0 && mData.fightCount <=10)
			{
				fightLabel.text = "戰鬥";
				mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
				mopUpFightCount.text = "戰"+mData.fightCount + "次";
			}
			else
			{
				fightLabel.text = "強攻";
				mopUpFightButton.gameObject.SetActive(false);
			}
			mopupTime = mModel.mDungeonSweepNPCTime;
			if(mopupTime > 0)
			{
				mopUpFightCount.text = string.Empty;
				if(mopUpFightButton.gameObject.activeSelf)
				{
					mopUpTime.gameObject.SetActive(true);
					cdTime.text = TimeHelper.GetString(mopupTime);
					StarMopUpTimer();
					// Cost is the clear count times 10 plus 10, capped at 50: a count of 2 gives
					// 30, and a count of 5 gives 60, shown as 50. OnMopUpFight repeats this
					// formula.
					if(mModel.mDungeonSweepNPCCleanCount * 10 + 10 > 50)
					{
						cleanCdGold.text = "50";
					}
					else
					{
						cleanCdGold.text =((mModel.mDungeonSweepNPCCleanCount * 10 + 10)).ToString();
					}
				}
			}
			else
			{
				mopUpTime.gameObject.SetActive(false);
			}
			this.gameObject.SetActive(mData.isDisplay ? true : false);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	public void StarMopUpTimer ()
	{
		UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1f, -1);
	}

	private void StarMopUpTimerHandler ()
	{
		if(mopupTime > 0)
		{
			// Only the local copy counts down; at zero, CommitData re-reads the model's sweep
			// time.
			mopupTime--;
			cdTime.text = TimeHelper.GetString(mopupTime);
		}
		else
		{
			StopMopUpTimer();
		}
	}

	public void StopMopUpTimer ()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
		CommitData();
	}

	private void OnFight ()
	{
		if(mData != null)
		{
			eventHandler("Common_Fight", mData.difficultyId);
		}
	}

	private void OnMopUpFight ()
	{
		if(mData != null)
		{
			if(mopupTime > 0)
			{
				int needCount;
				if(mModel.mDungeonSweepNPCCleanCount * 10 + 10 > 50)
				{
					needCount = 50;
				}
				else
				{
					needCount = (mModel.mDungeonSweepNPCCleanCount * 10 + 10);
				}
				Alert.Show("花費" + needCount + "金判可以清除當前連戰冷卻時間，確認清除？", string.Empty, 3u, null, cleanTopUpCloseHandler);
			}
			else
			{
				eventHandler("MopUp", mData.difficultyId);
			}
		}
	}

	void cleanTopUpCloseHandler (uint detail)
	{
		// Only alert result 1 asks the model to clear the cooldown.
		if(detail == 1)
		{
			mModel.DoCleanQuickProc();
		}
	}
}
