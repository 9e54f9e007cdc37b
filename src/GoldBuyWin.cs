/*
 * Shows a modal dialog that asks the player whether to spend gold on one more daily attempt or
 * reset, and fills it from a VipPreBuyData record. The static Show loads the prefab, parents it
 * under a UI root, stores the close handler and then the data. Start looks up the child widgets
 * and wires the three buttons. CommitData writes the record into the labels. Any button press
 * reports YES or NO to the stored handler and then destroys the window.
 */
using UnityEngine;

public class GoldBuyWin : UIAutoCommitBehaviour
{
    public const uint YES = 1;
    public const uint NO = 2;

    private UILabel descLabel;
    private UILabel payGoldDescLabel;
    private UILabel goldLabel;
    private UILabel buyCountLabel;
    private UILabel vipDescLabel;
    private UISprite vipIcon;
    private UILabel vipLabel;
    private UIButton comfirm;
    private UIButton cancel;
    private UIButton close;

    /// <summary>
    /// Optional callback that Close invokes with YES or NO. When it is null, the window closes
    /// without reporting.
    /// </summary>
    private CloseEventHandler mCloseHandler;
    private VipPreBuyData mData;
	
    /// <summary>
    /// The widget lookups and button wiring happen before base.Start, so the labels exist if the
    /// base start-up already calls CommitData.
    /// </summary>
    protected override void Start() 
    {
        descLabel = UnityHelper.GetLabel(transform, "DescBackground/DescLabel");
        payGoldDescLabel = UnityHelper.GetLabel(transform, "DescBackground/PayGoldDescLabel");
        goldLabel = UnityHelper.GetLabel(transform, "DescBackground/PayGoldDescLabel/GoldIcon/Label");
        buyCountLabel = UnityHelper.GetLabel(transform, "DescBackground/BuyCountLabel");
        vipDescLabel = UnityHelper.GetLabel(transform, "DescBackground/VipDescLabel");
        vipIcon = UnityHelper.GetSprite(transform, "DescBackground/VipDescLabel/VipIcon");
        vipLabel = UnityHelper.GetLabel(transform, "DescBackground/VipDescLabel/VipIcon/Label");
        comfirm = UnityHelper.GetButton(transform, "Cofirm");
        cancel = UnityHelper.GetButton(transform, "Cancel");
        close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(comfirm.onClick, OnClickComfirm);
        EventDelegate.Add(cancel.onClick, OnClickCancel);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    /// <summary>
    /// Each null check covers a window destroyed before Start ran, when the button fields were
    /// never assigned.
    /// </summary>
    void OnDestroy()
    {
        if (comfirm != null)
        {
            EventDelegate.Remove(comfirm.onClick, OnClickComfirm);
        }

        if (cancel != null)
        {
            EventDelegate.Remove(cancel.onClick, OnClickCancel);
        }

        if (close != null)
        {
            EventDelegate.Remove(close.onClick, OnClickClose);
        }
    }

    /// <summary>
    /// A type outside 1 to 5 leaves both descriptions empty, while the gold, count and VIP labels
    /// are still filled. Type 5 is the trial-tower reset text that LockDemonTowerModel always
    /// requests.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            string t1 = string.Empty;
            string t2 = string.Empty;

            if (mData.type == 1)
            {
                t1 = "今天的精英副本挑戰次數已用完，";
                // The run of spaces leaves room for the GoldIcon child, whose Label shows
                // mData.gold.
                t2 = "是否花費             購買一次挑戰次數？";
            }
            else if (mData.type == 2)
            {
                t1 = "今天的經驗人蔘活動副本挑戰次數已用完，";
                t2 = "是否花費             購買一次挑戰次數？";
            }
            else if (mData.type == 3)
            {
                t1 = "今天的經驗寶物活動副本挑戰次數已用完，";
                t2 = "是否花費             購買一次挑戰次數？";
            }
            else if (mData.type == 4)
            {
                t1 = "今天的約嗎？財神活動副本約會次數已用完，";
                t2 = "是否花費             購買一次約會次數？";
            }
            else if (mData.type == 5)
            {
                t1 = "今天的試練塔重置次數已用完，";
                t2 = "是否花費             購買一次重置次數？";
            }

            payGoldDescLabel.text = t2;
            descLabel.text = t1;
            goldLabel.text = mData.gold + "";
            buyCountLabel.text = "您今日已經購買：" + mData.has_buy + "次";
            // The blank gap holds the VipIcon child that shows vip_lv. [00ff00] is NGUI colour
            // markup that turns the rest of the text green.
            vipDescLabel.text = "您是           的玩家，今日共可購買[00ff00]" + mData.max_buy + "次";
            vipLabel.text = mData.vip_lv + "";

            // Only the VIP line and its icon are hidden. vipLabel is a child of VipIcon, so it
            // disappears with the icon.
            if(Config.IsShowVip)
            {
                vipDescLabel.gameObject.SetActive(true);
                vipIcon.gameObject.SetActive(true);
            }
            else
            {
                vipDescLabel.gameObject.SetActive(false);
                vipIcon.gameObject.SetActive(false);
            }
        }
    }

    public CloseEventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    /// <summary>
    /// The data is stored before InvalidNow is called, so whatever refresh that sets off reads the
    /// new record.
    /// </summary>
    public VipPreBuyData vipBuyData
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    protected void OnClickComfirm()
    {
        Close(YES);
    }

    protected void OnClickCancel()
    {
        Close(NO);
    }

    protected void OnClickClose()
    {
        Close(NO);
    }

    /// <summary>
    /// The handler runs before the object is destroyed. A handler that throws therefore leaves the
    /// window open.
    /// </summary>
    private void Close(uint detail)
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(detail);
        }

        GameObject.Destroy(this.gameObject);
    }		

    /// <summary>
    /// Returns null without calling closeHandler when the prefab fails to load. If no parent is
    /// given and no UIRoot exists, the window stays at the scene root.
    /// </summary>
    public static GoldBuyWin Show(VipPreBuyData data, uint flags = 1, Transform parent = null, CloseEventHandler closeHandler = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("GoldBuyWin", "LockDemonTower");

        if (prefab == null)
        {
            return null;
        }

        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }

        GameObject window = GameObject.Instantiate(prefab) as GameObject;
        window.transform.parent = parent;
        window.transform.localPosition = Vector3.zero;
        window.transform.localRotation = Quaternion.identity;
        window.transform.localScale = Vector3.one;

        UIPanel panel = window.GetComponent<UIPanel>();
        // The fixed panel depth of 888 draws this window above NGUI panels with a lower depth.
        panel.depth = 888;

        GoldBuyWin win = window.GetComponent<GoldBuyWin>();
        // The handler is assigned before the data, so it is already in place when the refresh
        // runs.
        win.CloseHandler = closeHandler;
        win.vipBuyData = data;

        // The flag bit 32768 suppresses the collider. Otherwise a 640 by 1280 box collider with
        // zero depth is added so that touches in that area land on the window.
        if ((flags & 32768u) == 0)
        {
            BoxCollider box = window.AddComponent<BoxCollider>();
            box.size = new Vector3(640, 1280, 0);
        }

        return win;
    }
}
