/*
 * Popup that shows a list of reward items and sizes itself to how many there are. Setting Data
 * runs CommitData, which creates an ItemListSprite child once at local height 180. It then picks
 * one of three layouts for up to four, up to eight, or more items. Both buttons hide the popup
 * without destroying it, so it can be reused by setting Data again.
 */
using UnityEngine;

public class TowerSpecialReward : MonoBehaviour
{
    public UISprite background;
    public UIButton close;
    public UIButton confirm;
    private GameObject itemListGO;
    private ItemValue[] mData;

    void Awake()
    {
    }

    void Start()
    {
        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(confirm.onClick, OnClose);
    }

    public void CommitData()
    {
        if (mData != null)
        {
            // A null or empty array leaves the popup's layout as it was.
            int len = mData.Length;
            if (len > 0)
            {
                if (itemListGO == null)
                {
                    GameObject prefab = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
                    itemListGO = GameObject.Instantiate(prefab) as GameObject;
                    itemListGO.transform.parent = transform;
                    itemListGO.transform.localScale = Vector3.one;
                    itemListGO.transform.localPosition = new Vector3(0, 180, 0);
                }

                ItemListSprite itemList = itemListGO.GetComponent<ItemListSprite>();
                itemList.displayNum = 4;
                itemList.isTitle = false;
                itemList.title = "勝利概率掉落";
                itemList.Data = mData;
                itemList.background.spriteName = "white_text_ng";

                // Each tier lowers the popup by an offset and moves the collider centre up by the
                // same amount, so the collider's local position stays at minus RealHeight over 2.
                // For example, 6 items give height 550, confirm at -180, a popup offset of -75 and
                // a collider centre of 75. GetComponent throws if there is no BoxCollider.
                if (len <= itemList.displayNum)
                {
                    background.height = 400;
                    confirm.transform.localPosition = new Vector3(0, -30, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2f - 150, 0);
                    GetComponent<BoxCollider>().center = new Vector3(0, 150, 0);
                }
                else if (len > itemList.displayNum && len <= itemList.displayNum * 2)
                {
                    background.height = 550;
                    confirm.transform.localPosition = new Vector3(0, -180, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2f - 75, 0);
                    GetComponent<BoxCollider>().center = new Vector3(0, 75, 0);
                }
                else
                {
                    background.height = 700;
                    confirm.transform.localPosition = new Vector3(0, -320, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
                    GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
                }
            }
        }
    }

    private void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    public ItemValue[] Data
    {
        get { return mData; }
        set
        {
            mData = value;
            CommitData();
        }
    }
}
