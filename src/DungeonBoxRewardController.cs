/*
 * A popup for one star box of a dungeon. boxId picks both the star threshold from
 * XmlDungeon.star_level and the claim state from the VO's change array. Setting Data commits at
 * once: it sets the button states, creates the item list on first use, and resizes the frame to
 * the reward count. Claiming sends the threshold to DungeonModel.DoGetStarReward.
 */
using UnityEngine;

public class DungeonBoxRewardController : MonoBehaviour
{
    public UISprite background;
    public UIButton close;
    public UIButton getReward;
    public UILabel starNum;
    public UILabel haveReward;
    private GameObject itemListGO;

    private DungeonModel mModel;

    private FubenDungeonListVO mData;

    /// <summary>
    /// Must be set before Data, because the Data setter commits immediately and reads this value.
    /// </summary>
    public int boxId = 0;
    
    private XmlDungeon xmlData;
    public FubenDungeonListVO Data
    {
        set
        {
            mData = value;
            CommitData();
        }
        get
        {
            return mData;
        }
    }

    void Awake()
    {
        mModel = ModelManager.GetModel<DungeonModel>();
    }

    void Start()
    {
        EventDelegate.Add(close.onClick,OnClose);
        EventDelegate.Add(getReward.onClick,OnGetReward);
    }

    void OnTriggerEvent(string type, object data)
    {

    }

    void OnOpenDungeonBoxReward(object data)
    {
        // data must be a boxed int, or the cast throws.
        boxId = (int)data;
        Logger.Log("副本開啟箱子獎勵！");
    }

    public void CommitData()
    {
        if(mData != null)
        {
            xmlData = XmlModel.Get<XmlDungeon>(mData.dungeon_id);
            string[] star_level = xmlData.star_level.Split(',');
            // star_level is comma separated, so "3,6,9" with boxId 1 shows "6".
            starNum.text = star_level[boxId];
            int num = mData.change[boxId];
            // State 0 shows a disabled claim button and state 1 an enabled one. Any other value
            // hides the button and shows the claimed label.
            if(num == 0)
            {
                //未获得
                getReward.gameObject.SetActive(true);
                getReward.isEnabled = false;
                haveReward.gameObject.SetActive(false);
            }
            else if(num == 1)
            {
                getReward.gameObject.SetActive(true);
                getReward.isEnabled = true;
                haveReward.gameObject.SetActive(false);
            }
            else
            {
                getReward.gameObject.SetActive(false);
                getReward.isEnabled = false;
                haveReward.gameObject.SetActive(true);
            }

            int _rewardLength = mModel.mGeneralDungeonBoxReward.Length;
            if(_rewardLength > 0)
            {
                // The list is created on the first commit only and reused by later ones.
                if(itemListGO == null)
                {
                    GameObject go = AssetManager.LoadAtModule("ItemListSprite","Dungeon");
                    itemListGO = Instantiate(go) as GameObject;
                    itemListGO.transform.parent = transform;
                    itemListGO.transform.localScale = Vector3.one;
                    itemListGO.transform.localPosition = new Vector3(0f,180,0);
                }

                ItemListSprite _sprite = itemListGO.GetComponent<ItemListSprite>();
                _sprite.displayNum = 4;
                _sprite.isTitle = false;
                _sprite.title = "勝利概率掉落";
                _sprite.Data = mModel.mGeneralDungeonBoxReward;
                _sprite.background.spriteName = "cell9s";
                
                //根據道具數量隨背景框自適應高度
                if(_rewardLength <= _sprite.displayNum)
                {
                    // Up to 4 rewards use a frame 400 high, 5 to 8 use 550, and more use 700. The
                    // window moves up by half the extra height and the collider center moves back
                    // by the same amount. For example, 6 rewards give a frame 550 high, the window
                    // at -RealHeight/2 - 75 and the collider center at 75.
                    background.height = 400;
                    getReward.transform.localPosition = haveReward.transform.localPosition = new Vector3(0f,-30f,0);
                    transform.localPosition = new Vector3(0,-Config.RealHeight/2 - 150,0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f,150,0);
                }
                else if(_rewardLength > _sprite.displayNum && _rewardLength <= _sprite.displayNum * 2)
                {
                    background.height = 550;
                    getReward.transform.localPosition = haveReward.transform.localPosition = new Vector3(0f,-180f,0);
                    transform.localPosition = new Vector3(0,-Config.RealHeight/2 - 75,0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f,75,0);
                }
                else
                {
                    background.height = 700;
                    getReward.transform.localPosition = haveReward.transform.localPosition = new Vector3(0f, - 320f, 0);
                    transform.localPosition = new Vector3(0,-Config.RealHeight/2,0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f,0,0);
                }
            }
        }
    }

    void OnClose()
    {
        gameObject.SetActive(false);
    }
    
    void OnGetReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // Uses xmlData from the last commit, so Data must have been set before the claim button is
        // clicked.
        string[] star_level = xmlData.star_level.Split(',');
        mModel.DoGetStarReward(int.Parse(star_level[boxId]));
        Logger.Log("副本領取箱子獎勵！");
    }
}
