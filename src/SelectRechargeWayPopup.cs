/*
 * Shows a small pay-method chooser for a single charge. Show instantiates the prefab, registers it
 * with PopupManager and records the price and id. In Start, InitView wires the buttons, shows a
 * button row chosen by build target and scales the panel in. Each method button sends the stored
 * price and id to PlatformManager.Pay with a ",1" or ",2" suffix, then destroys the popup.
 */
using System;
using UnityEngine;

public class SelectRechargeWayPopup : UIAutoCommitBehaviour
{
    private static SelectRechargeWayPopup mInstance = null;

    private GameObject mPopup;
    private GameObject mWinGrid;
    private GameObject mAndroidGrid;
    private UIButton mClose;
    /// <summary>
    /// Filled by Show right after instantiation; Start runs later, so the button handlers read
    /// these values.
    /// </summary>
    private double mPrice;
    private int mId;

    protected override void Start()
    {
        // InitView runs before base.Start so that every widget and click handler exists first.
        InitView();
        base.Start();
    }

    /// <summary>
    /// 初始化界面组件
    /// </summary>
    private void InitView()
    {
        mPopup = UnityHelper.GetObject(transform, "Popup");
        mWinGrid = UnityHelper.GetObject(mPopup, "WinGrid");
        UIButton mMicroPayBtn = UnityHelper.GetButton(mWinGrid, "MicroPay");
        UIButton mXLivePayBtn = UnityHelper.GetButton(mWinGrid, "XLivePay");
        mAndroidGrid = UnityHelper.GetObject(mPopup, "AndroidGrid");
        UIButton mAliPayBtn = UnityHelper.GetButton(mAndroidGrid, "AliPay");
        UIButton mWechatPayBtn = UnityHelper.GetButton(mAndroidGrid, "WechatPay");
        mClose = UnityHelper.GetButton(mPopup, "Close");

        EventDelegate.Add(mMicroPayBtn.onClick, OnClickMicroPay);
        EventDelegate.Add(mXLivePayBtn.onClick, OnClickXLivePay);
        EventDelegate.Add(mAliPayBtn.onClick, OnClickAliPayPay);
        EventDelegate.Add(mWechatPayBtn.onClick, OnClickWechatPay);
        EventDelegate.Add(mClose.onClick, OnClickClose);

        // Only OpenXLive shows the desktop row. The Android row appears for the six listed
        // targets, and any other target shows neither row.
        mWinGrid.gameObject.SetActive(Config.Target == PlatformTarget.OpenXLive);
        mAndroidGrid.gameObject.SetActive(Config.Target == PlatformTarget.HappyKnight || 
                                            Config.Target == PlatformTarget.MaiDingTencent
                                            || Config.Target == PlatformTarget.MaiDingHappyKnight
                                            || Config.Target == PlatformTarget.LongChengHappyKnight
                                            || Config.Target == PlatformTarget.F3HappyKnight
                                            || Config.Target == PlatformTarget.Tencent);
        if (Config.Target == PlatformTarget.MaiDingTencent || Config.Target == PlatformTarget.Tencent)
        {
            // For Tencent targets with PayWay 2, the first Android button's sprite is swapped and
            // the second button is forced visible. The grid is then flagged to reposition because
            // its visible children changed.
            if (Config.PayWay == 2)
            {
                UISprite sprite = UnityHelper.GetSprite(mAndroidGrid, "AliPay");
                sprite.spriteName = "AiBeiPay";
                UIGrid grid = mAndroidGrid.GetComponentInChildren<UIGrid>();
                mWechatPayBtn.gameObject.SetActive(true);
                grid.repositionNow = true;
            }
        }
        // The panel starts at zero scale and tweens to full size and zero position over 0.3
        // seconds.
        mPopup.transform.localScale = new Vector3(0, 0, 0);
        TweenPosition.Begin(mPopup, 0.3f, Vector3.zero).method = UITweener.Method.EaseOut;
        TweenScale.Begin(mPopup, 0.3f, Vector3.one);
    }

    /// <summary>
    /// 点击微信支付
    /// </summary>
    private void OnClickMicroPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // MicroPay and AliPay send ",1"; XLivePay and WechatPay send ",2".
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId.ToString() + ",1");
        Close();
    }

    /// <summary>
    /// 点击小号之家支付
    /// </summary>
    private void OnClickXLivePay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId.ToString() + ",2");
        Close();
    }

    /// <summary>
    /// 点击支付宝支付
    /// </summary>
    private void OnClickAliPayPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId.ToString() + ",1");
        Close();
    }

    /// <summary>
    /// 点击微信支付
    /// </summary>
    private void OnClickWechatPay()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        PlatformManager.GetInstance().Pay(mPrice, model.Parameter.server_id, model.Parameter.user_id, mId.ToString() + ",2");
        Close();
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void Close()
    {
        // Destroys the popup object; no PopupManager call is made here.
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true);
    }

    /// <summary>
    /// 展示支付选择界面
    /// </summary>
    /// <param name="price">需要支付的金额</param>
    /// <param name="id">支付的Id</param>
    public static void Show(double price, int id)
    {
        // Price and id are recorded only when this call builds a new popup.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("SelectRechargeWayPopup", "Shop");
            GameObject newItem = GameObject.Instantiate(prefab) as GameObject;
            mInstance = newItem.GetComponent<SelectRechargeWayPopup>();
            mInstance.Open();
            mInstance.mPrice = price;
            mInstance.mId = id;
        }
    }
}
