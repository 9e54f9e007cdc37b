/*
 * Shows the challenge panel for one elite dungeon. Setting Data stores the entry and runs
 * CommitData, which reads the elite's config by elite_id, fills the head icon, name and reward
 * labels, builds the reward list, formats the recommended power, and resizes and shifts the panel
 * by reward count. The fight button asks the model for a challenge only while used attempts are
 * below the limit, and the close button destroys the panel.
 */
using UnityEngine;

public class DungeonEliteFightController : MonoBehaviour
{
	public UISprite background;
    public UIButton close;
    public UISprite head;
    public UISprite headIcon;
    public UILabel eliteName;
    public UILabel silverNum;
    public UILabel soulNum;
    public NumberSprite recommendNumber;
    public UISprite recommendWan;
    public UIButton fight;

    private GameObject itemListGO;
    private DungeonModel mModel;
    private FubenEliteListVO mData;
    private XmlEliteDungeon xmlData;
	
	/// <summary>
	/// Awake runs during Instantiate, so the model is set before the creator assigns Data.
	/// </summary>
	void Awake()
	{
		mModel = ModelManager.GetModel<DungeonModel>();
	}

    void Start()
    {
        EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClose));
        EventDelegate.Add(fight.onClick, new EventDelegate.Callback(OnFight));
    }

    void OnDestroy()
    {
        if (close != null)
        {
            EventDelegate.Remove(close.onClick, new EventDelegate.Callback(OnClose));
        }
        if (fight != null)
        {
            EventDelegate.Remove(fight.onClick, new EventDelegate.Callback(OnFight));
        }
    }

    public void CommitData()
    {
        if (mData != null)
        {
            xmlData = XmlModel.Get<XmlEliteDungeon>(mData.elite_id);
            headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>() ;
            headIcon.spriteName = xmlData.head_icon;
            eliteName.text = xmlData.name;
            silverNum.text = xmlData.coins.ToString();
            soulNum.text = xmlData.general_soul.ToString();

            if (itemListGO == null)
            {
				GameObject asset = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
				itemListGO = Object.Instantiate(asset) as GameObject;
				itemListGO.transform.parent = transform;
				itemListGO.transform.localScale = Vector3.one;
            }

            // itemLength counts raw '|' segments and drives the layout below, even for segments
            // getItemValues leaves empty.
            string[] itemArr = xmlData.mission_rewards.Split('|');
            int itemLength = itemArr.Length;
            ItemValue[] tempArr = getItemValues(xmlData.mission_rewards);
            ItemListSprite itemListController = itemListGO.GetComponent<ItemListSprite>();
            itemListController.displayNum = 4;
            itemListController.isTitle = true;
            itemListController.title = "勝利概率掉落";
            itemListController.Data = tempArr;
            itemListGO.transform.localPosition = new Vector3(0, 180, 0);

            // From 100000 up the value is shown divided by 10000 with a suffix sprite; e.g.
            // 1250000 shows 125 with the suffix at x 175, and 350000 shows 35 at x 158.
            if (xmlData.recommend_elite >= 100000)
            {
                if (xmlData.recommend_elite >= 1000000)
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(175, 16, 0);
                }
                else
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(158, 16, 0);
                }
                recommendNumber.Number = (xmlData.recommend_elite / 10000).ToString();
                recommendWan.gameObject.SetActive(true);
            }
            else
            {
                recommendNumber.Number = xmlData.recommend_elite.ToString();
                recommendWan.gameObject.SetActive(false);
            }

			// Up to 4 rewards gives height 460, 5 to 8 gives 610, more gives 750. The panel moves
			// down by 146, 72 or 0 from -RealHeight/2, and the collider centre moves back up by
			// the same amount.
			if (itemLength <= itemListController.displayNum)
			{
				background.height = 460;
				fight.transform.localPosition = new Vector3(0, -20, 0);
				transform.localPosition = new Vector3(0, - Config.RealHeight / 2 - 146, 0);
				GetComponent<BoxCollider>().center = new Vector3(0, 146, 0); 
			}
			else if (itemLength > itemListController.displayNum && itemLength <= itemListController.displayNum * 2)
			{	
				background.height = 610;
				fight.transform.localPosition = new Vector3(0, -170, 0);
				transform.localPosition = new Vector3(0, - Config.RealHeight / 2 - 72, 0);
				GetComponent<BoxCollider>().center = new Vector3(0, 72, 0); 
			}
			else
			{
				background.height = 750;
				fight.transform.localPosition = new Vector3(0, -310, 0);
				transform.localPosition = new Vector3(0, - Config.RealHeight / 2, 0);
				GetComponent<BoxCollider>().center = new Vector3(0, 0, 0); 
			}
        }
    }

    /// <summary>
    /// Parses "type,id,count" entries separated by '|'; e.g. "1,2001,3|2,5,10" yields two items. A
    /// segment with fewer than three fields leaves a null slot, and non-numeric fields make
    /// int.Parse throw.
    /// </summary>
    private ItemValue[] getItemValues(string itemStr)
    {
        string[] tempArr = itemStr.Split('|');
        int length = tempArr.Length;
        ItemValue[] newArr = new ItemValue[length];

        for (int j = 0; j < length; j++)
        {
            string[] tempStr = tempArr[j].Split(',');
            if (tempStr.Length > 2)
            {
                ItemValue newValue = new ItemValue();
                newValue.type = int.Parse(tempStr[0]);
                newValue.id = int.Parse(tempStr[1]);
                newValue.count = int.Parse(tempStr[2]);
                newArr[j] = newValue;
            }
        }
        return newArr;
    }

    /// <summary>
    /// Checks the same used-below-limit rule as the controller before sending the challenge.
    /// </summary>
    private void OnFight()
    {
        if (mModel.mEliteCount[0] < mModel.mEliteCount[1])
        {
            mModel.DoChallengeEliteNpc(mData.elite_id);
        }
        else
        {
            Alert.Show("今日挑戰精英副本次數已用完！");
        }
    }

    private void OnClose()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Assigning refreshes the whole view at once through CommitData.
    /// </summary>
    public FubenEliteListVO Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            this.CommitData();
        }
    }
}
