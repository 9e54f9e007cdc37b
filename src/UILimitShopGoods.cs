/*
 * Renders one limit-shop offer as a goods icon with a countdown label. Setting Data triggers
 * CommitData, which starts the countdown and fills the icon from the offer's configured item. When
 * time runs out, the widget clears the tower or dungeon flag matching the offer type and destroys
 * itself. A click on the icon is forwarded to eventHandler together with the offer type.
 */
using UnityEngine;
using System.Text;

public class UILimitShopGoods : UIAutoCommitBehaviour
{
    private UIGoodsItemRenderer mUIGoodsItemRenderer;

    private int                 mCoolTime;

    private UILabel             mTime;

    private LimitShopValue      mData;

    public TypeEventHandler     eventHandler;

    protected override void Start()
    {
        InitView();

        base.Start();
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
    }

    private void InitView()
    {
        mTime                   = UnityHelper.GetLabel(this.transform, "CoolTime");
        GameObject Prefab       = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj          = Instantiate(Prefab) as GameObject;
        obj.transform.parent    = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        UILabel mName           = UnityHelper.GetLabel(obj, "Name");
        mName.gameObject.SetActive(false);

        mUIGoodsItemRenderer    = obj.GetComponent<UIGoodsItemRenderer>();
        
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The countdown starts one second below coldtime. For example, coldtime 10 starts at
            // 9. With coldtime 1 the value is 0, so no timer is started and the label is not
            // updated.
            mCoolTime = mData.coldtime - 1;
            if (mCoolTime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime, 1f, -1);
            }
            XmlBoughtLimit xml               = XmlModel.Get<XmlBoughtLimit>(mData.buyid);
            if (xml != null && mUIGoodsItemRenderer != null)
            {
                // The three comma fields are read as bid, id and num, in that order, as in
                // LimitShopPopup.
                string[] temp                = xml.type.Split(',');
                ResourceValue resValue       = new ResourceValue();
                resValue.bid                 = int.Parse(temp[0]);
                resValue.id                  = int.Parse(temp[1]);
                resValue.num                 = int.Parse(temp[2]);
                mUIGoodsItemRenderer.Data    = resValue.ToValueByBID();
                mUIGoodsItemRenderer.eventHandler = OnClickItem;
            }
        }
    }

    private void UpdateCoolTime()
    {
        mTime.text = "[00FF00]" + TimeHelper.GetString(mCoolTime);
        mCoolTime--;
        if (mCoolTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
            Close();
        }
    }

    private void Close() 
    {
        // Type 1 clears the tower flag and type 2 clears the dungeon flag, so the game can offer
        // the goods again.
        if (mData.type == 1)
        {
            LockDemonTowerModel.isShowingLimitShopGoods = false;
        }
        else if (mData.type == 2)
        {
            DungeonModel.isShowingLimitShopGoods = false;
        }
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    private void OnClickItem(string type, object data) 
    {
        if (type == "clickGoodsItem" && data != null)
        {
            // Passes the offer type, not the clicked item data, so the listener can tell which
            // mode the offer belongs to.
            eventHandler("ClickLimitShopGoodsItem", mData.type);
        }
    }

    public LimitShopValue Data
    {
        get
        {
            return mData;
        }
        set
        {
            // InvalidNow leads to CommitData, so each new offer restarts the countdown and
            // refreshes the icon.
            mData   = value;
            InvalidNow();
        }
    }
}
