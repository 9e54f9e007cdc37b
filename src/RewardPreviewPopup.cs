/*
 * A single shared reward preview popup. The static Show overloads create and open one instance on
 * first use, copy the item list, texts, button style and confirm handler into it, then call
 * InvalidNow. CommitData applies those fields to the widgets. Confirm passes the shown data to the
 * handler and closes. Close, or the static Hide, resets the shared instance, so the next Show
 * builds a new popup. Clicking an item in the grid opens the item detail view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardPreviewPopup : UIAutoCommitBehaviour {
    private Transform mClose;
    private UIButton mConfirm;
    private UILabel mConfirmLabel;
    private UIListContent mItemGrid;
    private UILabel mTitleLabel;
    private UIAutoSize mTitleAutoSize;
    private UILabel mInfoLabel;
    private UISprite mNumTips;
    private UILabel mNumLabel;
    private ArrayList Data;
    public string  infoStr;
    public string  titleStr;
    public int     btnColor;
    public bool    btnType;
    public string  numStr;
    public string  btnStr;
    public EventHandler handler;
    /// <summary>
    /// Holds the one open popup. Show reuses it while it is set, and Close resets it to null.
    /// </summary>
    private static RewardPreviewPopup mInstance = null;

    protected override void Start() {
	    mClose = transform.Find("Popup/Background/Close");
        Transform title = transform.Find("Popup/Background/Title");
        mTitleLabel = UnityHelper.GetLabel(title, "TitleLabel");
        mTitleAutoSize = title.GetComponent<UIAutoSize>();
        mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
        mConfirmLabel = UnityHelper.GetLabel(mConfirm, "Label");
        mItemGrid = UnityHelper.Get<UIListContent>(transform,"Popup/RewardInfo/RewardPanel/ListContent");
	    mItemGrid.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mItemGrid.eventHandler = new TypeEventHandler(OnShowItem);
	    mInfoLabel = UnityHelper.GetLabel(transform, "Popup/InfoLabel");
        mNumTips = UnityHelper.GetSprite(transform, "Popup/NumTips");
        mNumLabel = UnityHelper.GetLabel(mNumTips, "NumLabel");
        
	    UIButton confirm = mConfirm.GetComponent<UIButton>();
	    UIButton close = mClose.GetComponent<UIButton>();	
        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(confirm.onClick, OnConfirm);
	
	    base.Start();
    }

    protected override void CommitData()
    {
        // Nothing is updated while Data is null, which is the state left by Close.
        if (Data != null)
        {
            ListCollection listCollection = new ListCollection(Data);
            mItemGrid.DataProvider = listCollection;
            // Empty strings, which are Show's defaults, keep whatever text the prefab already
            // shows.
            if (titleStr != string.Empty)
            {
                mTitleLabel.text = titleStr;
            }

            if (infoStr != string.Empty)
            {
                mInfoLabel.text = infoStr;
            }

            if (numStr != string.Empty)
            {
                // numStr is appended to the label's current text rather than replacing it, so each
                // CommitData on the same open popup adds it again.
                mNumLabel.text += numStr;
            }
            // btnColor picks the footer. 0 shows a blue confirm button, 1 shows a red claim
            // button, and any other value hides the button and shows the count tip instead.
            // btnType decides whether the button is enabled.
            if (btnColor == 0)
            {
                mNumTips.gameObject.SetActive(false);
                mConfirm.gameObject.SetActive(true);
                BuleBtn(btnType);
            }
            else if (btnColor == 1)
            {
                mNumTips.gameObject.SetActive(false);
                mConfirm.gameObject.SetActive(true);
                RedBtn(btnType);
            }
            else
            {
                mNumTips.gameObject.SetActive(true);
                mConfirm.gameObject.SetActive(false);
            }

            // This runs after BuleBtn or RedBtn, so a non-empty btnStr replaces the default label
            // they set.
            if (btnStr != string.Empty)
            {
                mConfirmLabel.text = btnStr;
            }
            Layout();
        }
    }

    //确定按钮 蓝色
    public void BuleBtn(bool type)
    {
        mConfirm.normalSprite = "Btn_B_s1";
        mConfirm.hoverSprite = "Btn_B_s1";
        mConfirm.pressedSprite = "Btn_B_s3";
        mConfirm.disabledSprite = "Btn_B_s4";
        UILabel btnLb = mConfirm.GetComponentInChildren<UILabel>();
        btnLb.text = "確定"; 
        // When type is false the button is disabled and uses the s4 sprite set just above.
        mConfirm.isEnabled = type;

    }

    //领取按钮 红色
    public void RedBtn(bool type)
    {
        mConfirm.normalSprite = "Btn_C_s1";
        mConfirm.hoverSprite = "Btn_C_s1";
        mConfirm.pressedSprite = "Btn_C_s3";
        mConfirm.disabledSprite = "Btn_C_s4";
        UILabel btnLb = mConfirm.GetComponentInChildren<UILabel>();
        btnLb.text = "領取"; 
        mConfirm.isEnabled = type;
    }

    //点击确定的回调
    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (handler != null)
        {
            // The handler receives the ArrayList of converted item values, not the caller's
            // ResourceValue list.
            handler(Data);
        }
        Close();
    }

    //关闭按钮
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, true, null);
    }

    public void Close()
    {
        // Clearing mInstance lets the next Show create a fresh popup object, and dropping the
        // handler keeps it from firing for a later popup.
        Data = null;
        mInstance = null;
        handler = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    [ContextMenu("Execute")]
    public void Layout()
    {
        mTitleAutoSize.Resize();
    }

    public static void Show(List<ResourceValue> data,string title = "", string info = "", string numStr="",EventHandler handler = null, int btnColor = 0, bool btnType = true, string btnStr="")
    {
        // A null list shows nothing, while an empty list still opens the popup with an empty grid.
        if (data == null) {
            return;
        }
        ArrayList inData = new ArrayList();
        for (int i = 0; i < data.Count; i++) {
			// Entries with bid 9 get ctype set to resource before conversion, and this also
			// changes the caller's objects.
			if(data[i].bid == 9){
				data[i].ctype = "resource";
			}
            object obj = data[i].ToValue();
            // Entries whose ToValue returns null are skipped, so the grid can hold fewer items
            // than the input list.
            if (obj != null) {
                inData.Add(obj);
            }
        }
        Show(inData, title, info, numStr, handler, btnColor, btnType, btnStr);
    }

    public static void Show(ArrayList data,string title = "", string info = "", string numStr = "",EventHandler handler = null,int btnColor = 0, bool btnType = true, string btnStr = "" )
    {
        // Only the first call loads and opens the prefab. Later calls while it is open just
        // replace its fields.
        if (mInstance == null)
        {
            GameObject target = AssetManager.LoadAtModule("RewardPreviewPopup", "RechargeRelax");
            GameObject inns = Instantiate(target) as GameObject;
            mInstance = inns.GetComponent<RewardPreviewPopup>();
            mInstance.Open();
        }
        mInstance.Data = data;
        mInstance.titleStr = title;
        mInstance.infoStr = info;
        mInstance.numStr = numStr;
        mInstance.handler = handler;
        mInstance.btnColor = btnColor;
        mInstance.btnType = btnType;
        mInstance.btnStr = btnStr;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    private void OnShowItem(string type, object data)
    {
        // Only clickGoodsItem events that carry data open the item view; other event types are
        // ignored.
        if(type == "clickGoodsItem")
        {
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }

}
