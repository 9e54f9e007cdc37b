/*
 * Shows the attribute game's main panel. Start places the top and bottom roots from the screen
 * height, finds the labels, grid and clipped panel, and routes the shop, explain and reset buttons
 * to onTrigger events; CommitData relies on the references Start sets. CommitData fills the score
 * and free-reset text and rebuilds one label per gained attribute. The arrow toggles the clip
 * between a fixed 100-unit height and 30 units per attribute, and mFlagBtn remembers the expanded
 * state so a data refresh resizes the clip to the new count.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameView : UIScriptBehaviour {

    private UIButton mBtnShop;
    private UIButton mBtnExplain;
    private UIButton mBtnReset;
    private UILabel mLblScore;
    private UILabel mLblTimes;
    private UIPanel mPnl;
    private UIGrid mGrid;
    private List<GameObject> mGame;
    private UILabel mLblTittle;
    private UIButton mBtnArrow;
    private TweenPosition mTweenBtn;
    private int mAttributeCount;
    /// <summary>
    /// It stays 1 while expanded so that CommitData keeps the clip sized to the new attribute
    /// count.
    /// </summary>
    private int mFlagBtn;//0:緊縮;1:伸展
    protected override void Start() {
        Transform upRoot = UnityHelper.Get<Transform>( transform, "Border" );
        upRoot.localPosition = new Vector3( 0f, Config.RealHeight / 2f - 50f - 100f );//黑边的高度是100
        Transform downRoot = UnityHelper.Get<Transform>( transform, "Bottom" );
        downRoot.localPosition = new Vector3( 0f, -Config.RealHeight / 2f + 120f + 90f );//重置按钮放在了距离下边缘90注意这两个值是因为面板锚定，  
        // 前面的120是重置与边缘的距离  后面的90是按钮高度/2 所以重置背景高度是180 坐标原点在面板最中心

        mBtnShop = UnityHelper.GetButton( upRoot, "BtnShop" );
        EventDelegate.Add( mBtnShop.onClick, OnClickShop );
        mBtnExplain = UnityHelper.GetButton( upRoot, "BtnExplain" );
        EventDelegate.Add( mBtnExplain.onClick, OnClickExplain );
        mBtnReset = UnityHelper.GetButton( downRoot, "BtnReset" );
        EventDelegate.Add( mBtnReset.onClick, OnClickReset );

        //设置有关重置的文本
        UILabel lblReset = UnityHelper.GetLabel( mBtnReset, "Label" );
        lblReset.text = "[ffff00]重置";
        lblReset.MakePixelPerfect();

        mLblScore = UnityHelper.GetLabel( upRoot, "Label" );
        mLblScore.text = string.Empty;
        mLblScore.MakePixelPerfect();

        mLblTimes = UnityHelper.GetLabel( downRoot, "Label" );
        mLblTimes.text = string.Empty;
        mLblTimes.MakePixelPerfect();

        mPnl = UnityHelper.Get<UIPanel>( upRoot, "AttributePnl" );
        mGrid = UnityHelper.Get<UIGrid>( mPnl, "Grid" );
        mGame = new List<GameObject>();

        //创建for文本
        mLblTittle = UnityHelper.GetLabel( upRoot, "LabelTittle" );
        mLblTittle.text = "[00ff00]當前屬性加成：";
        mLblTittle.MakePixelPerfect();
        mLblTittle.gameObject.SetActive( false );

        //创建箭头按钮
        mBtnArrow = UnityHelper.GetButton( upRoot, "BtnArrow" );
        mBtnArrow.gameObject.SetActive( false );
        EventDelegate.Add( mBtnArrow.onClick, OnClickArrow );
        // The tween sits on the arrow button itself; its from and to are rewritten whenever the
        // arrow moves, so the bob starts at the new spot.
        mTweenBtn = UnityHelper.Get<TweenPosition>( upRoot, "BtnArrow" );
        base.Start();
    }
    /// <summary>
    /// A clip height of exactly 100 means collapsed and expands to 30 units per attribute; any
    /// other height collapses back to 100. With 5 attributes the clip becomes 150 high, the arrow
    /// sits at y -183 and bobs down to -203.
    /// </summary>
    private void OnClickArrow() {
        Vector4 baseVector = mPnl.baseClipRegion;
        //判断.高
        if ( baseVector.w == 100 ) {
            mFlagBtn = 1;
            baseVector.w = mAttributeCount * 30;
            mBtnArrow.transform.localPosition = new Vector3( mBtnArrow.transform.localPosition.x, -baseVector.w - 33f );
            mBtnArrow.transform.localRotation = new Quaternion( 0, 0, -180, 0 );
            mTweenBtn.from = new Vector3( mBtnArrow.transform.localPosition.x, -baseVector.w - 33f );
            mTweenBtn.to = new Vector3( mBtnArrow.transform.localPosition.x, (-baseVector.w - 33f) - 20f );
        }
        else {
            mFlagBtn = 0;
            baseVector.w = 100;
            mBtnArrow.transform.localPosition = new Vector3( mBtnArrow.transform.localPosition.x, -153f );
            mBtnArrow.transform.localRotation = Quaternion.identity;
            mTweenBtn.from = new Vector3( mBtnArrow.transform.localPosition.x, -153f );
            mTweenBtn.to = new Vector3( mBtnArrow.transform.localPosition.x, -173f );
        }

        // Centering the clip at minus half its height keeps its top edge at the panel origin, so
        // the rows grow downward only.
        baseVector.y = -baseVector.w / 2;
        mPnl.baseClipRegion = baseVector;
    }

    /// <summary>
    /// Re-applies the expanded layout for the current count without touching mFlagBtn; CommitData
    /// calls it only while expanded.
    /// </summary>
    private void OnAddAttributeItem() {
        Vector4 baseVecotr = mPnl.baseClipRegion;
        baseVecotr.w = mAttributeCount * 30;
        baseVecotr.y = -baseVecotr.w / 2;
        mPnl.baseClipRegion = baseVecotr;
        mBtnArrow.transform.localPosition = new Vector3( mBtnArrow.transform.localPosition.x, -baseVecotr.w - 33f );
        mBtnArrow.transform.localRotation = new Quaternion( 0, 0, -180, 0 );
        mTweenBtn.from = new Vector3( mBtnArrow.transform.localPosition.x, -baseVecotr.w - 33f );
        mTweenBtn.to = new Vector3( mBtnArrow.transform.localPosition.x, (-baseVecotr.w - 33f) - 20f );
    }

    //重置
    private void OnClickReset() {
        // Reset hands the last committed data to the handler, while explain and shop send no
        // payload.
        onTrigger( AttributeGameEventType.ON_CLICK_ATTRIBUTE_RESET, mData );
    }
    //玩法说明
    private void OnClickExplain() {
        onTrigger( AttributeGameEventType.ON_CLICK_ATTRIBUTE_EXPLAIN, null );
    }
    //商店
    private void OnClickShop() {
        onTrigger( AttributeGameEventType.ON_CLICK_ATTRIBUTE_SHOP, null );
    }
    /// <summary>
    /// Does nothing when no data is set; any mData that is not an AttributeGameViewVO makes the
    /// cast throw.
    /// </summary>
    protected override void CommitData() {
        if ( mData != null ) {
            AttributeGameViewVO vo = ( AttributeGameViewVO )mData;

            //最頂部分
            mLblScore.text = "鑑識點：" + vo.info.score;
            mLblScore.MakePixelPerfect();
            mLblTimes.text = "剩餘免費重置次數：" + vo.info.num_free;
            mLblTimes.MakePixelPerfect();
            // Old rows are destroyed before new ones are built, otherwise each refresh would stack
            // another copy under the grid.
            for ( int i = 0; i < mGame.Count; i++ ) {
                Object.Destroy( mGame[i].gameObject );
            }
            mGame.Clear();
            // Reverses the VO's own list in place, so the rows appear in the opposite of the
            // received order.
            vo.info.attribute.Reverse();
            GameObject go = AssetManager.LoadAtModule( "AttributeGameAddItem" , "AttributeGame" );
            for ( int i = 0; i < vo.info.attribute.Count; i++ ) {
                GameObject attributeAddItem = Object.Instantiate( go ) as GameObject;
                attributeAddItem.transform.parent = mGrid.transform;
                attributeAddItem.transform.localScale = Vector3.one;
                attributeAddItem.transform.localPosition = Vector3.zero;
                UILabel lblAatteibuteAdd = attributeAddItem.GetComponent<UILabel>();
                XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>( vo.info.attribute[i].type );
                // With num_type 1 the raw string is shown; otherwise it becomes a percent, e.g.
                // value "5" with xishu 100 gives 5*100/100 = "5%". A non-numeric value makes
                // float.Parse throw.
                string num = cell.num_type == 1 ? vo.info.attribute[i].value : ( float.Parse( vo.info.attribute[i].value ) * 100 / cell.xishu ) + "%";
                lblAatteibuteAdd.text = "[00ff00]" + cell.display + ": +" + num;
                lblAatteibuteAdd.MakePixelPerfect();
                mGame.Add( attributeAddItem );
            }
            // Asks the grid to lay out the new children on its next update.
            mGrid.repositionNow = true;
            mAttributeCount = vo.info.attribute.Count;
            // Keeps an expanded list's clip matching the new row count; a collapsed list stays at
            // 100.
            if ( mFlagBtn == 1 ) {
                OnAddAttributeItem();
            }
            // The title shows only when there is at least one attribute, and the arrow only above
            // 3, since three 30-unit rows fit within the collapsed 100-unit clip.
            mLblTittle.gameObject.SetActive( mAttributeCount == 0 ? false : true );
            mBtnArrow.gameObject.SetActive( ( mAttributeCount > 3 ) ? true : false );
        }
    }
}
