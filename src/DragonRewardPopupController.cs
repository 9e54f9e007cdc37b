/****************************************************************************
 * 说明：炼妖谷的奖励。
 ***************************************************************************/
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// Reward popup that lists items in a tiled grid and sizes its frame to the number of rows. Show
/// creates one shared instance and sets Desc, Tittle and then Data. The Data setter calls
/// InvalidNow, and CommitData later fills the grid, the title and the top bar and then calls
/// Layout.
/// </summary>
public class DragonRewardPopupController : UIAutoCommitBehaviour 
{
      private  Transform mTop; 

    private UIButton mClose;

    private UIButton mConfirm;

    private UISprite mBackground;
 
    private UIListLayoutTiled mItemContent;
 
    private ListCollection mItemCollection;

    private UIPanel mPnl;
    /// <summary>
    /// Held as object, but CommitData reads it back with a direct cast to ArrayList, so any other
    /// type throws there.
    /// </summary>
    private object mData;

    private UILabel mLblDesc;

    private string mDesc;

    private bool mTittle;

    protected override void Start()
    {
        mTop = UnityHelper.Get<Transform>(transform, "Popup/Top");
        mClose = UnityHelper.GetButton(transform, "Popup/Background/Close");
        mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
        mBackground = UnityHelper.GetSprite(transform, "Popup/Background");
        mItemContent = UnityHelper.Get<UIListLayoutTiled>(transform, "Popup/RewardInfo/RewardPanel/Grid");
        mItemContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mItemCollection = new ListCollection();
        mPnl = UnityHelper.Get<UIPanel>(transform, "Popup/RewardInfo/RewardPanel");
        mLblDesc = UnityHelper.GetLabel(this.transform, "Popup/Background/Title");

        // Close and Confirm share one handler: both play the button sound and remove the popup,
        // and confirm does nothing else.
        EventDelegate.Add(mClose.onClick, OnClickClose);
        EventDelegate.Add(mConfirm.onClick, OnClickClose);
        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        Close();
    }
         
    public object Data
    {
        set
        {
            this.mData = value;
            this.InvalidNow();
        }
    }
 
    protected override void CommitData()
    {
        if (mData != null)
        { 
            ArrayList items = (ArrayList)mData;
            mItemCollection.Clear();
            for(int i = 0; i < items.Count; i++ )
            {
                mItemCollection.Add(items[i]);
            }
            mItemContent.DataProvider = mItemCollection;
            mLblDesc.text = mDesc;
            mLblDesc.MakePixelPerfect();
            mTop.gameObject.SetActive(mTittle);

            Layout();
        }
    }

    public void Layout()
    {
        // Rows are rounded up: 9 items with a columnLimit of 4 give ceil(2.25) = 3 rows.
        double countRow = Math.Ceiling((double)mItemCollection.Count / (double)mItemContent.columnLimit);

        // From 4 rows on, the frame is capped at 750 and the panel scrolls. Below that it grows by
        // cellWidth per row plus 240, so a cellWidth of 100 and 3 rows give 540.
        double backHeight = ((countRow>= 4) ? 750 : (mItemContent.cellWidth * countRow + 240));
        mBackground.height = (int)backHeight;

        mTop.localPosition = new Vector3(0, mBackground.height / 2f - 4, 0);
        mClose.transform.localPosition = new Vector3(250, mBackground.height / 2f - 53, 0);
        mLblDesc.transform.localPosition = new Vector3(0, mBackground.height / 2f - 73, 0);
        mConfirm.transform.localPosition = new Vector3(0, -mBackground.height / 2f + 58, 0);

        Vector4 baseClipRegion = mPnl.baseClipRegion;
        // Clip height is the frame height less 216, so 540 gives 324 and the capped 750 gives 534.
        baseClipRegion.w = ((float)backHeight - 206 - 10);
        baseClipRegion.y = (countRow>=4)? -220: -25;
        mPnl.baseClipRegion = baseClipRegion;
        // The panel moves by the negated clip centre, so the clip area's centre stays at the
        // parent's origin. With y = -25 the panel sits at 25.
        mPnl.transform.localPosition = new Vector3(0, -baseClipRegion.y, 0);

        // Width counts at most four cells, and the grid shifts left by half of it less half a cell
        // to centre the first row. With 3 items and a cellWidth of 100, w = 300 and x = -(150 -
        // 50) = -100. Integer division drops odd halves.
        int w = (mItemCollection.Count > 4 ? 4 : mItemCollection.Count) * mItemContent.cellWidth; 
        float top = w / 2 - mItemContent.cellWidth / 2;
        mItemContent.transform.localPosition = new Vector3(-top, -13);
    }

    private static DragonRewardPopupController mInstance = null;

    /// <summary>
    /// Only the first call instantiates and opens the prefab. Later calls reuse the instance and
    /// only replace the text, the top-bar flag and the data.
    /// </summary>
    public static DragonRewardPopupController Show(object data,string desc = "",bool tittle = false)
    {
 
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("RewardPopup", "Dragon");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.AddComponent<UIFullWidthAdjustor>();
            mInstance = go.GetComponent<DragonRewardPopupController>();
            mInstance.Open();
        }
        // Desc and Tittle are stored before Data because the Data setter starts the commit that
        // reads them.
        mInstance.Desc = desc;
        mInstance.Tittle = tittle;
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, true);
    }

    public void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public string Desc
    {
        set { this.mDesc = value; }
    }

    public bool Tittle
    {
        set { this.mTittle = value; }
    }
}
