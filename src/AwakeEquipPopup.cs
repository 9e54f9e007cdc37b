/*
 * Single shared popup showing one awakening item: name, description, bonus list, owned count,
 * price and a goods icon. Show creates and opens the instance on first use; after that it only
 * swaps Data and the callback. CommitData fills the labels from the AwakeBagValue and decides
 * which of the equip, buy and return buttons appear. Equip and buy pass the shown item to the
 * callback with an event type, then close the popup.
 */
using UnityEngine;

public class AwakeEquipPopup : UIScriptBehaviour
{
    /// <summary>
    /// Reused by every Show call. If the popup object is destroyed after closing, Unity's
    /// overloaded null check makes this compare null, and the next Show builds a fresh one.
    /// </summary>
    private static AwakeEquipPopup mInstance = null;
    private UIGrid mGrid;
    
    private UIButton mBtnClose;
    private UIButton mBtnReturn;

    private UIButton mBtnOK;
    private UIButton mBtnBuy;

    private UILabel mLblPrice;
    private UILabel mLblName;
    private UILabel mLblNum;
    private UILabel mLblDesc;
    private UILabel mLblEquipDesc;

    private UIGoodsItemRenderer mItemRenderer;

    /// <summary>
    /// Set from Show. When null, OK and Buy just close the popup.
    /// </summary>
    private TypeEventHandler mCloseHandler;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Background/Canvas/Grid");

        mBtnClose = UnityHelper.GetButton(transform, "Background/Canvas/pnlClose/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        //装备
        mBtnOK = UnityHelper.GetButton(mGrid, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        UILabel okLabel = UnityHelper.GetLabel(mBtnOK, "Label");
        okLabel.text = "[ffff00]裝備";
        okLabel.MakePixelPerfect();

        //返回
        mBtnReturn = UnityHelper.GetButton(mGrid, "BtnClose");
        EventDelegate.Add(mBtnReturn.onClick, OnClickClose);
        UILabel closeLabel = UnityHelper.GetLabel(mBtnReturn, "Label");
        closeLabel.text = "[ffff00]關閉";
        closeLabel.MakePixelPerfect();

        //购买
        mBtnBuy = UnityHelper.GetButton(mGrid, "BtnBuy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);
        UILabel buyLabel = UnityHelper.GetLabel(mBtnBuy, "Label");
        buyLabel.text = "[ffff00]購買";
        buyLabel.MakePixelPerfect();
        mLblPrice = UnityHelper.GetLabel(mBtnBuy, "gold/Label");

        mLblName = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelName");
        mLblName.text = string.Empty;
        mLblName.MakePixelPerfect();

        mLblNum = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelNum");
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "Background/Canvas/Equip/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mLblEquipDesc = UnityHelper.GetLabel(transform, "Background/Canvas/Desc/LabelDesc");
        mLblEquipDesc.text = string.Empty;
        mLblEquipDesc.MakePixelPerfect();


        Transform trans = UnityHelper.Get<Transform>(transform, "Background/Canvas/Equip");

        // A goods item renderer is placed under the Equip node at x -215 to draw the icon. Its own
        // name label is hidden because mLblName shows the name.
        GameObject p = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Instantiate(p) as GameObject;
        go.transform.parent = trans;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(-215f, 0f);
        mItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mItemRenderer, "Name").gameObject.SetActive(false);
        base.Start();
    }

    void OnClickBuy()
    {
        if (mCloseHandler != null)
        {
            // The handler receives the current data before Close runs.
            mCloseHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_BUY, mData);
        }
        Close();
    }

    void OnClickOK()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_AWAKE, mData);
        }
        Close();
    }

    void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakeBagValue bagInfo = (AwakeBagValue)mData;
            XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(bagInfo.item_id);
            // The price turns red when the user's gold is below buy_price.
            string color = GlobalModel.GetUser().gold < xml.buy_price ? "[ff0000]" : "[ffffff]";
            mLblPrice.text = color + xml.buy_price.ToString();
            mLblPrice.MakePixelPerfect();

            mLblName.text = xml.name;
            mLblName.color = ColorConfig.GetColor(xml.quality);
            mLblName.MakePixelPerfect();

            mLblDesc.text = "[843F17]" + xml.info;
            mLblDesc.MakePixelPerfect();

            // Same "id,value|..." format as the bag row, but one bonus per line here.
            string[] addAttrs = xml.add_attribute.Split('|');
            string descAttrs = string.Empty;
            for (int i = 0; i < addAttrs.Length; i ++ )
            {
                string[] attrs = addAttrs[i].Split(',');
                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attrs[0]));
                float value = float.Parse(attrs[1]);
                string numStr = num.num_type == 1 ? value.ToString() : value + "%" ;
                descAttrs += num.display + " +" + numStr + "\n";
            }
            mLblEquipDesc.text = "[843F17]" + descAttrs;
            mLblEquipDesc.MakePixelPerfect();


            // The count is red when it is zero or less.
            string numColor = bagInfo.num > 0 ? string.Empty : "[ff0000]";
            mLblNum.text = "[00ff00]數量：" + numColor + bagInfo.num;
            mLblNum.MakePixelPerfect();
            mItemRenderer.Data = bagInfo;

            // View-only mode, set by the bag row's icon click, leaves just the return button.
            if (bagInfo.isShow == 1)
            {
                mLblNum.gameObject.SetActive(false);
                mBtnOK.gameObject.SetActive(false);
                mBtnBuy.gameObject.SetActive(false);
                mBtnReturn.gameObject.SetActive(true);
            }
            else
            {
                mLblNum.gameObject.SetActive(true);
                // An unequipped item (equip 0) shows both OK and Buy with exactly one enabled: OK
                // when in stock, Buy when not. For example, num 2 enables OK and disables Buy. An
                // equipped item shows only the return button.
                mBtnBuy.isEnabled = bagInfo.equip == 0 && !(bagInfo.num > 0);
                mBtnOK.isEnabled = bagInfo.equip == 0 && bagInfo.num > 0;
                mBtnBuy.gameObject.SetActive(bagInfo.equip == 0);
                mBtnOK.gameObject.SetActive(bagInfo.equip == 0);
                mBtnReturn.gameObject.SetActive(bagInfo.equip != 0);
            }
            // Repositions the grid so the visible buttons close up after the visibility changes.
            mGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Only the first call, or the first after the instance is gone, loads the prefab, adds the
    /// components and opens it. Later calls replace Data and the handler; omitting closeHandler
    /// sets the handler back to null.
    /// </summary>
    public static AwakeEquipPopup Show(object data, TypeEventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("AwakeEquipPopup", "Awake");
            GameObject go = Instantiate(prefab) as GameObject;
            go.AddComponent<UIFullWidthAdjustor>();
            go.AddComponent<AwakeEquipPopup>();
            mInstance = go.GetComponent<AwakeEquipPopup>();
            mInstance.Open();
        }
        mInstance.Data = data;
        mInstance.CloseHandler = closeHandler;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true);
    }

    public void Close()
    {
        // Removes the popup from PopupManager without clearing mInstance.
        PopupManager.RemovePopup(gameObject, true);
    }

    public TypeEventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }
}
