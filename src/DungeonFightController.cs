using UnityEngine;

/// <summary>
/// Fight panel of one stage of a general dungeon: its name and head, and one card per difficulty
/// (DungeonNodeDifficulty). A card's fight challenges the stage at that difficulty, and its sweep
/// fights it quickly; with no attempts left, fight offers to buy them back with gold.
/// </summary>
public class DungeonFightController : MonoBehaviour
{
	public UIButton close;
	public UISprite headIcon;
	public UILabel npcName;
	public VoidEventHandler eventHandler;

	private DungeonNodeDifficulty[] mDifficulties;
	private DungeonModel mModel;
	private DungeonNpcArmyInfoVO mData;

	/// <summary>
	/// The model and the cards are fetched in Awake because Data and CommitData come right after
	/// Instantiate, before Start runs.
	/// </summary>
	void Awake()
	{
		mModel = ModelManager.GetModel<DungeonModel>();
		mDifficulties = new DungeonNodeDifficulty[3];
		for (int i = 0; i < mDifficulties.Length; i++)
		{
			mDifficulties[i] = UnityHelper.Get<DungeonNodeDifficulty>(transform, "NodeFightSelect/" + i);
		}
		mModel.AddObserver("DungeonGoldBuyFightResult", OnGoldBuyFightResult);
	}

	void Start()
	{
		EventDelegate.Add(close.onClick, OnClose);
		for (int i = 0; i < mDifficulties.Length; i++)
		{
			mDifficulties[i].eventHandler = OnDifficultyEvent;
		}
	}

	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("DungeonGoldBuyFightResult", OnGoldBuyFightResult);
			mModel = null;
		}
	}

	/// <summary>
	/// degree is the number of difficulties beaten: difficulty d is beaten when d &lt;= degree and
	/// open up to one above that. star_num sets how many cards show. fight counts the attempts used
	/// out of the stage's fight_times.
	/// </summary>
	public void CommitData()
	{
		if (mData != null)
		{
			XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(mData.npc_id);
			headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
			headIcon.spriteName = stronghold.head_icon;
			npcName.text = stronghold.name;

			string[] rewards = { stronghold.easy_rewards, stronghold.normal_rewards, stronghold.hard_rewards };
			int[] recommends = { stronghold.recommend_easy, stronghold.recommend_nomal, stronghold.recommend_hard };
			for (int i = 0; i < mDifficulties.Length; i++)
			{
				int difficultyId = i + 1;
				NodeDifficultyData data = new NodeDifficultyData();
				data.difficultyId = difficultyId;
				data.isBeat = difficultyId <= mData.degree;
				data.isOpen = difficultyId <= mData.degree + 1;
				data.isDisplay = difficultyId <= stronghold.star_num;
				data.fightCount = stronghold.fight_times - mData.fight;
				data.recommend = recommends[i];
				SetRewards(data, rewards[i]);
				mDifficulties[i].Data = data;
				mDifficulties[i].CommitData();
			}
		}
	}

	/// <summary>
	/// Rewards read "type,id,count|...": type 9 with id 99901 is silver and 99903 soul, as in the
	/// sweep rewards.
	/// </summary>
	private void SetRewards(NodeDifficultyData data, string rewards)
	{
		if (string.IsNullOrEmpty(rewards))
		{
			return;
		}
		string[] items = rewards.Split('|');
		for (int i = 0; i < items.Length; i++)
		{
			string[] item = items[i].Split(',');
			if (item.Length > 2 && item[0] == "9")
			{
				if (item[1] == "99901")
				{
					data.silverNum += int.Parse(item[2]);
				}
				else if (item[1] == "99903")
				{
					data.soulNum += int.Parse(item[2]);
				}
			}
		}
	}

	private void OnDifficultyEvent(string type, object data)
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		int difficultyId = (int)data;
		XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(mData.npc_id);
		if (type == "Common_Fight")
		{
			if (mData.fight >= stronghold.fight_times)
			{
				mModel.DoDungeonGetChallengeProc();
			}
			else
			{
				mModel.DoChallengeNpc(difficultyId, mData.npc_id);
			}
		}
		else if (type == "MopUp")
		{
			mModel.DoQuickBattle(difficultyId, mData.npc_id);
		}
	}

	private void OnGoldBuyFightResult(object data)
	{
		DungeonGoldBuyFightData param = data as DungeonGoldBuyFightData;
		Alert.Show("今日挑戰次數已用完，是否花費" + param.gold + "金判重置挑戰次數？", string.Empty, AlertType.YES_NO, null, OnBuyFightCloseHandler);
	}

	private void OnBuyFightCloseHandler(uint detail)
	{
		if (detail == Alert.YES)
		{
			mModel.DoDungeonBuyChallengeProc(mModel.mCurDungeonVO.dungeon_id, mData.npc_id);
		}
	}

	private void OnClose()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		if (eventHandler != null)
		{
			eventHandler();
		}
	}

	public DungeonNpcArmyInfoVO Data
	{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
		}
	}
}
