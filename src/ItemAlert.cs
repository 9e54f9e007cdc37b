/*
 * Shows a shortage popup for one of two consumables, offering to use an owned item or buy one.
 * Show makes a single instance, adds it as a popup and stores the type string, a comma list of
 * bid, item id and shop id such as ENDURACE. Start wires widgets and buttons, asks ShopModel for
 * the item list and observes its results. The list's arrival stores the data and invalidates, and
 * CommitData fills the texts and calls CreatData for the price and owned count. A purchase result
 * bumps a counter and reprices.
 */
using System;
using UnityEngine;

public class ItemAlert : UIAutoCommitBehaviour
{

    //标题
    private UILabel mLblTittle;
    private UILabel mLblItem;
    private UILabel mLblItemDesc;
    private UILabel mLblItemDescEnd;
    private UILabel mLblTip;
    private UILabel mLblTipItem;
    private UILabel mLblTipDesc;
    //item 和商品描述
    private UIGoodsItemRenderer mItem;
    private UILabel mItemDesc;
    //商店
    private UIButton mBtnRecharge;
    private UILabel mLblGold;
    //使用
    private UIButton mBtnUse;
    private UILabel mLblHave;
    //关闭
    private UIButton mBtnClose;

    private ShopModel mShopModel;
    private object mData;
    private static ItemAlert mInstance;
    /// <summary>
    /// Purchases reported since Start. CreatData adds it to the listed proc_count when pricing
    /// after a buy.
    /// </summary>
    private int mTime;

    /// <summary>
    /// Fields in order are bid, item id and shop id; each method that uses them splits and parses
    /// the string again.
    /// </summary>
    public static string ENDURACE = "6,12023,3210";        //耐力
    public static string ORDERS = "6,12020,3209";         //体力

    private string mType;

    protected override void Start()
    {
        UISprite box = UnityHelper.GetSprite( transform, "Box" );
        // The box is stretched to Config.RealHeight and centred.
        box.height = (int)Config.RealHeight;
        box.transform.localPosition = Vector3.zero;

        UISprite bgObj = UnityHelper.GetSprite( transform, "Background" );
        bgObj.transform.localPosition = Vector3.zero;

        GameObject goodsItem = AssetManager.LoadAtControls( "GoodsItemRenderer" );
        GameObject goodsObj = GameObject.Instantiate( goodsItem ) as GameObject;
        goodsObj.transform.parent = bgObj.gameObject.transform;
        goodsObj.transform.localPosition = Vector3.zero;
        goodsObj.transform.localScale = Vector3.one;
        mItem = goodsObj.GetComponent<UIGoodsItemRenderer>();
        mItemDesc = UnityHelper.GetLabel( goodsObj, "Name" );

        mLblTittle = UnityHelper.GetLabel( bgObj, "LabelTittle" );

        mLblItem = UnityHelper.GetLabel( bgObj, "LabelItem" );
        mLblItemDesc = UnityHelper.GetLabel( mLblItem, "LabelDesc" );
        mLblItemDescEnd = UnityHelper.GetLabel( mLblItem, "Label" );

        mLblTip = UnityHelper.GetLabel( bgObj, "Label" );
        mLblTipItem = UnityHelper.GetLabel( mLblTip, "Label" );
        mLblTipDesc = UnityHelper.GetLabel( mLblTipItem, "Label" );

        mBtnRecharge = UnityHelper.GetButton( bgObj, "BtnRecharge" );
        EventDelegate.Add( mBtnRecharge.onClick, OnClickRecharge );
        mLblGold = UnityHelper.GetLabel( mBtnRecharge, "Gold/Label" );

        mBtnUse = UnityHelper.GetButton( bgObj, "BtnUse" );
        EventDelegate.Add( mBtnUse.onClick, OnClickUse );
        mLblHave = UnityHelper.GetLabel( mBtnUse, "LabelHave" );

        mBtnClose = UnityHelper.GetButton( bgObj, "BtnClose" );
        EventDelegate.Add( mBtnClose.onClick, OnClickClose );

        mShopModel = ModelManager.GetModel<ShopModel>();
        mShopModel.DoGetItemList();
        mShopModel.AddObserver( "Get_item_list_succ", OnGetItemListCallbackResult );
        mShopModel.AddObserver( "BuyItemCallbackResult", OnBuyItemCallbackResult );
        mTime = 0;

        base.Start();
    }

    /// <summary>
    /// Removes both observers registered in Start, so the shop model stops calling this component
    /// after it is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        if( mShopModel != null )
        {
            mShopModel.RemoveObserver( "Get_item_list_succ", OnGetItemListCallbackResult );
            mShopModel.RemoveObserver( "BuyItemCallbackResult", OnBuyItemCallbackResult );
            mShopModel = null;
        }
    }

    private void OnGetItemListCallbackResult( object data )
    {
        mData = data;
        InvalidNow();
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickUse()
    {
        // Closes first, then uses one unit of the owned item, whose etid comes from GlobalModel's
        // entry for the item id field.
        Close();

        BagModel bagModel = ModelManager.GetModel<BagModel>();
        //由于使用额物品在Direct表里所以可以先这样咯
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        int etid = globalModel.GetDirectByID( int.Parse( mType.Split( new char[] { ',' } )[1] ) ).etid;
        bagModel.DoUseDirect( etid, 1, 0 );
    }

    private void OnClickRecharge()
    {
        ASObject asObj = new ASObject();
        // Buys one unit of the shop entry named by the third field; the reply is observed as
        // BuyItemCallbackResult.
        asObj["shopid"] = int.Parse( mType.Split( new char[] { ',' } )[2] );
        asObj["num"] = 1;
        mShopModel.DoBuyItem( asObj );
    }

    private void OnBuyItemCallbackResult( object data )
    {
        ++mTime;

        CreatData( mTime );
    }

    protected override void CommitData()
    {
        base.CommitData();

        //Title
        mLblTittle.text = "提示";
        mLblTittle.MakePixelPerfect();

        string[] temp = mType.Split( new char[] { ',' } );
        ResourceValue mValue = new ResourceValue();
        mValue.bid = int.Parse( temp[0] );
        mValue.id = int.Parse( temp[1] );
        mValue.num = 0;
        mValue.ctype = "item_consume";
        mItem.Data = mValue.ToValue();
        //头items显示
        string text = string.Empty;
        string mHint = string.Empty;
        // Item id 12020 selects one label and a +25 hint; any other id, including 12023 from
        // ENDURACE, gets the other label and +10.
        if( mValue.id == 12020 )
        {
            text = "體力";
            mHint = "+25";
        } else
        {
            text = "耐力";
            mHint = "+10";
        }

        mLblItem.text = text;
        mLblItem.MakePixelPerfect();

        mLblItemDesc.text = "您的";
        mLblItemDesc.MakePixelPerfect();
        // The prefix and suffix are placed 5 units beyond each half-width of the centre label: for
        // a 60-wide label they sit at x -35 and 35.
        mLblItemDesc.transform.localPosition = new Vector3( -mLblItem.width / 2 - 5, mLblItemDesc.transform.localPosition.y );

        mLblItemDescEnd.text = "不足";
        mLblItemDescEnd.MakePixelPerfect();
        mLblItemDescEnd.transform.localPosition = new Vector3( mLblItem.width / 2 + 5, mLblItemDescEnd.transform.localPosition.y );

        mLblTip.text = "使用";
        mLblTip.MakePixelPerfect();

        mLblTipItem.text = XmlModel.Get<XmlItemDirect>( mValue.id ).name;
        mLblTipItem.MakePixelPerfect();
        // Each tip label is a child of the previous one, so each is offset by its parent's width
        // plus 5.
        mLblTipItem.transform.localPosition = new Vector3( mLblTip.width + 5, mLblTipItem.transform.localPosition.y );

        mLblTipDesc.text = "可以恢復" + text;
        mLblTipDesc.MakePixelPerfect();
        mLblTipDesc.transform.localPosition = new Vector3( mLblTipItem.width + 5, mLblTipDesc.transform.localPosition.y );

        CreatData();

        mItemDesc.color = ColorConfig.Green;
        mItemDesc.text = text + mHint;
    }

    /// <summary>
    /// The parameter hides the field: CommitData passes 0 and the purchase callback passes the
    /// running count.
    /// </summary>
    private void CreatData( int mTime = 0 )
    {
        string[] temp = mType.Split( new char[] { ',' } );
        ResourceValue mValue = new ResourceValue();
        mValue.bid = int.Parse( temp[0] );
        mValue.id = int.Parse( temp[1] );
        mValue.num = 1;
        mValue.ctype = "item_consume";

        ListCollection data = (ListCollection)mData;

        //下一个相应物品的数量
        for( int i = 0; i < data.Count; i++ )
        {
            ShopGoodsValue shopgoods = (ShopGoodsValue)data[i];
            // Only an entry whose shopid equals the third field sets the gold label; with no
            // match, the label keeps its previous text.
            if( shopgoods.shopid == int.Parse( mType.Split( new char[] { ',' } )[2] ) )
            {
                XmlItemShop xmlShop = XmlModel.Get<XmlItemShop>( shopgoods.shopid );
                string[] goods = xmlShop.need_cost_change.Split( new char[] { ',' } );
                int mMoney = 0;
                int count = shopgoods.proc_count + mTime;
                // need_cost_change is split on commas, with its second field used as the
                // per-purchase step and its third as the cap. For gold_cost 50, proc_count 2,
                // mTime 1 and step 10 the price is 50 + 3 × 10 = 80, shown as 70 if the cap is 70.
                int price = xmlShop.gold_cost + count * int.Parse( goods[1] );
                //正确价格
                int cappedPrice = price > int.Parse( goods[2] ) ? int.Parse( goods[2] ) : price;

                mMoney = mMoney + cappedPrice;

                mLblGold.text = mMoney.ToString();
                mLblGold.MakePixelPerfect();
            }
        }

        //显示是否有物品
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        int mCHave = 0;
        // The use button is enabled only when GlobalModel has an entry for the item id; that
        // entry's num becomes the owned count, otherwise the count is 0.
        if( globalModel.GetDirectByID( mValue.id ) != null )
        {
            mCHave = globalModel.GetDirectByID( mValue.id ).num;
            mBtnUse.isEnabled = true;
        } else
        {
            mCHave = 0;
            mBtnUse.isEnabled = false;
        }
        
        mLblHave.text = "[ffff00]當前擁有：[00ff00]" + mCHave;
        mLblHave.MakePixelPerfect();
    }

    public static void Show( string type )
    {
        // A destroyed instance compares equal to null under Unity's overloaded ==, so a new popup
        // is made once the old one is gone.
        if( mInstance == null )
        {
            GameObject res = AssetManager.LoadAtControls( "ItemAlert" );
            GameObject instance = GameObject.Instantiate( res ) as GameObject;

            mInstance = instance.GetComponent<ItemAlert>();
            mInstance.Open();
        }

        // On an existing instance this only replaces mType, and nothing here redraws the popup.
        mInstance.mType = type;
    }

    public void Open()
    {
        PopupManager.AddPopup( gameObject, false, false, null );
    }

    public void Close()
    {
        PopupManager.RemovePopup( gameObject, true );
    }

}
