/*
 * Shows a single timed discount offer after a tower climb or dungeon clear, then lets the player
 * buy it or dismiss it. Show creates one shared instance from a prefab, sets its mode and opens it
 * through PopupManager. Unity then runs Start, which builds the view, subscribes to the model and
 * requests the offer. The model's success notifications drive what happens next: fill in and show
 * the offer, close at once, or close after a purchase. Close writes the remaining seconds back
 * into the offer data, passes the data to the caller's handler and clears the shared instance.
 */
using UnityEngine;
using System.Text;

public class LimitShopPopup : UIAutoCommitBehaviour
{
    private GameObject          mGoods;

    private GameObject          mBackground;

    private GameObject          mDescription;

    private GameObject          mButton;

    private UILabel             mDesc;

    private UILabel             mTime;

    private UILabel             mOldPrice;

    private UILabel             mNewPrice;

    private UILabel mGoodsName;

    private UILabel             mName;

    private UIButton            mConfirm;

    private UIButton            mCancel;

    private UIGoodsItemRenderer mUIGoodsItemRenderer;

    private UIAddSpriteAtLabel  mAddSprite1;

    private UIAddSpriteAtLabel mAddSprite2;

    private LimitShopValue      Data;
    
    protected EventHandler      CloseHandler;
    
    private ILimitShopModel     mModel;

    /// <summary>
    /// Set by Show before Start runs, so the request in InitEvent already carries it. A value of 1
    /// selects the tower text and LockDemonTowerModel's flag, and 2 selects DungeonModel's flag.
    /// Any other value gets the clearance text and clears neither flag.
    /// </summary>
    private int                 openType;//1爬塔 2副本

    /// <summary>
    /// Remaining seconds, taken from Data.coldtime and lowered by UpdateCoolTime. Close copies it
    /// back into Data.coldtime so the close handler receives the time that is left.
    /// </summary>
    private int mCoolTime;

    /// <summary>
    /// When true, a valid offer is not displayed. OnGetLimitShopSucceed closes the popup without
    /// clearing the tower or dungeon flag.
    /// </summary>
    private bool mIsShowIcon;

    private ResourceValue resValue;

    private GameObject          mBlack;

    /// <summary>
    /// Show reuses this instance while it is set. Close resets it to null so the next Show builds a
    /// new popup.
    /// </summary>
    private static LimitShopPopup mInstance = null;

    protected override void Start()
    {
        // InitView must run first because InitEvent attaches click handlers to the buttons that
        // InitView looks up.
        InitView();
        InitEvent();

        base.Start();
    }

    private void InitView() 
    {
        mBlack = UnityHelper.GetObject(transform, "Sprite");
        if (mBlack != null)
        {
            mBlack.SetActive(false);
        }
        mGoods = UnityHelper.GetObject(transform, "Goods");
        mBackground = UnityHelper.GetObject(transform, "Background");
        mDescription = UnityHelper.GetObject(transform, "Description");
        mButton = UnityHelper.GetObject(transform, "Button");
        mDesc = UnityHelper.GetLabel(transform, "Description/Desc");
        mTime = UnityHelper.GetLabel(transform, "Description/Time");
        mOldPrice = UnityHelper.GetLabel(mGoods, "OldPrice");
        mNewPrice = UnityHelper.GetLabel(mGoods, "NewPrice");
        mGoodsName = UnityHelper.GetLabel(mGoods, "Name");
        mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
        mCancel = UnityHelper.GetButton(transform, "Button/Cancel");

        mAddSprite1 = mOldPrice.GetComponent<UIAddSpriteAtLabel>();
        mAddSprite2 = mNewPrice.GetComponent<UIAddSpriteAtLabel>();

        // The goods renderer is instantiated under mGoods, enlarged by 1.2 and moved left by 120.
        // Its own Name label is hidden; its text is copied into mGoodsName later instead.
        GameObject Prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj    = Instantiate(Prefab) as GameObject;
        obj.transform.parent        = mGoods.transform;
        obj.transform.localScale    = new Vector3(1.2f, 1.2f, 1.2f);
        obj.transform.localPosition = new Vector3(-120f, 0f, 0f);

        mName = UnityHelper.GetLabel(obj, "Name");
        mName.gameObject.SetActive(false);
        
        mUIGoodsItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
    }

    private void InitEvent() 
    {
        resValue                = new ResourceValue();
        mModel                  = ModelManager.GetModel("LimitShopModel") as ILimitShopModel;
        mModel.AddObserver("GetLimitShopSucceed", OnGetLimitShopSucceed);
        mModel.AddObserver("BuyShopGoodsSucceed", OnBuyShopGoodsSucceed);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCancel.onClick, OnCancel);

        // Starts the request whose result arrives in OnGetLimitShopSucceed. The observers above
        // must be registered first, or the reply would go unhandled.
        mModel.DoGetLimitShop(openType);
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetLimitShopSucceed", OnGetLimitShopSucceed);
            mModel.RemoveObserver("BuyShopGoodsSucceed", OnBuyShopGoodsSucceed);
        }
    }

    private void OnGetLimitShopSucceed(object data)
    {
        Data                    = mModel.Data;
        if (Data != null)
        {
            mCoolTime           = Data.coldtime;
            // The offer is dropped when there is nothing to buy (buyid 0) or no time is left
            // (coldtime 0). In that case the tower or dungeon flag is cleared first. With
            // mIsShowIcon set, a valid offer also closes, but the flag is left as it is.
            if (Data.buyid == 0 || Data.coldtime == 0 || mIsShowIcon)
            {
                if (Data.buyid == 0 || Data.coldtime == 0)
                {
                    if (openType == 1)
                    {
                        LockDemonTowerModel.isShowingLimitShopGoods = false;
                    }
                    else if (openType == 2)
                    {
                        DungeonModel.isShowingLimitShopGoods = false;
                    }
                }               
                Close();
                return;
            }
            
            ShowUI(true);
            if (mCoolTime > 0)
            {
                // The handler is removed before it is added, so a repeated success notification
                // never registers two countdowns on the same method.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime, 1f, -1);
            }
            if (openType == 1)
            {
                mDesc.text = "恭喜你完成挑戰，以下是為你特意準備的優惠";
            }
            else 
            {
                mDesc.text = "恭喜你通關成功，以下是為你特意準備的優惠";
            }
            
            mTime.text              = "[00FF00]領取剩餘時間:";
            XmlBoughtLimit xml      = XmlModel.Get<XmlBoughtLimit>(Data.buyid);
            if (xml != null)
            {
                mOldPrice.text          = "[4A190A]原價:{daoju_05}" + xml.price;
                mNewPrice.text          = "[4A190A]折扣價:{daoju_05}" + xml.limit_price;
                mAddSprite1.Refresh();
                mAddSprite2.Refresh();
                if (mUIGoodsItemRenderer != null) 
                {
                    // xml.type holds three comma-separated integers, read in order into bid, id
                    // and num. For example, "3,1001,5" gives bid 3, id 1001 and num 5. Fewer than
                    // three fields, or a non-number, makes this throw.
                    string[] temp           = xml.type.Split(',');
                    resValue                = new ResourceValue();
                    resValue.bid            = int.Parse(temp[0]);
                    resValue.id             = int.Parse(temp[1]);
                    resValue.num            = int.Parse(temp[2]);
                    mUIGoodsItemRenderer.Data = resValue.ToValueByBID();
                    mUIGoodsItemRenderer.eventHandler = OnClickItem;
                    // The renderer's hidden Name label is read after its Data has been set. This
                    // line copies that label's color and text onto the popup's own goods-name
                    // label.
                    mGoodsName.color = mName.color;
                    mGoodsName.text = mName.text;
                }
            }
        }
    }

    private void OnBuyShopGoodsSucceed(object data)
    {
        // Zeroing both values means Close writes 0 back into Data.coldtime. The close handler
        // therefore sees the offer as used up.
        Data.coldtime = mCoolTime = 0;
        GoodsAlert.Show(mUIGoodsItemRenderer.Data);
        if (openType == 1)
        {
            LockDemonTowerModel.isShowingLimitShopGoods = false;
        }
        else if (openType == 2)
        {
            DungeonModel.isShowingLimitShopGoods = false;
        }

        Close();
    }

    public static void Show(int type, EventHandler closeHandler = null, bool isShowIcon = false)
    {
        if (mInstance == null)
        {
            // The prefab is only instantiated when there is no live instance. A second call while
            // the popup is open only replaces CloseHandler, and the new type and isShowIcon values
            // are ignored.
            GameObject Prefab = AssetManager.LoadAtControls("LimitShopPopup");
            GameObject obj = Instantiate(Prefab) as GameObject;
            mInstance = obj.GetComponent<LimitShopPopup>();
            mInstance.openType = type;
            mInstance.mIsShowIcon = isShowIcon;
            mInstance.Open();
        }
        
        mInstance.CloseHandler = closeHandler;
        mInstance.InvalidNow();
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    public void Close()
    {
        // This must run before Data is cleared below. The handler receives the offer with its
        // remaining seconds: 0 after a purchase, -1 after the countdown has expired.
        Data.coldtime = mCoolTime;
        if (CloseHandler != null) 
        {
            CloseHandler(Data);
        }
        ShowUI(false);
        CloseHandler    = null;
        Data            = null;
        // The object is removed through PopupManager rather than destroyed here. Clearing
        // mInstance ensures Show never reuses this instance.
        mInstance       = null;
        if (mCoolTime >= 0) 
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
        }
        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnConfirm() 
    {
        mModel.DoBuyShopGoods(openType);
    }

    private void OnCancel() 
    {
        Close();
    }

    /// <summary>
    /// The label is written before the count is lowered, so the value 0 is shown for one tick.
    /// Starting at 2, the ticks show 2, 1 and 0; on the third tick the count becomes -1, and the
    /// handler removes itself and closes the popup.
    /// </summary>
    private void UpdateCoolTime()
    {
        mTime.text = "[00FF00]領取剩餘時間:" + TimeHelper.GetString(mCoolTime);
        mCoolTime--;
        if (mCoolTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
            Close();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    /// <summary>
    /// Only the true case changes anything: it activates the dimming sprite, if the prefab has one,
    /// and the four content groups.
    /// </summary>
    private void ShowUI(bool state) 
    {
        if (state)
        {
            if (mBlack != null)
            {
                mBlack.SetActive(true);
            }
            mBackground.SetActive(true);
            mGoods.SetActive(true);
            mButton.SetActive(true);
            mDescription.SetActive(true);
        }
    }
}
