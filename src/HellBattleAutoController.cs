/*
 * Lays out the summary of an auto battle run: a list of result rows, an optional reward block
 * below them and an OK button at the bottom, all sized from the number of results. OK hides the
 * panel and raises CloseHellBattleAuto through onTrigger.
 */
using UnityEngine;

public class HellBattleAutoController : UIScriptBehaviour
{
    private UIPanel mPnlReward;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UIButton mBtnOK;
    private UISprite mCanvas;
    private Transform mReward;
    private UIModuleAnchor mAnchor;
    private UISprite mBackground;

    protected override void Start()
    {
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mPnlReward = UnityHelper.Get<UIPanel>(transform,"Canvas/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleAutoIremRenderer", "HellBattle");
        mListContent.itemSize = 130;
        mListContent.childrenCount = 3;
        mListCollection = new ListCollection();
        mBtnOK = UnityHelper.GetButton(mCanvas, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        mReward = UnityHelper.Get<Transform>(mCanvas,"HellBattleAutoReward");
        mReward.gameObject.SetActive(false);
        mAnchor = gameObject.GetComponent<UIModuleAnchor>();
        mBackground = UnityHelper.GetSprite(transform,"Background");
        mBackground.height = (int)Config.RealHeight;
        base.Start();
    }

    private void OnClickOK()
    {
        gameObject.SetActive(false);
        if (onTrigger != null)
        {
            onTrigger("CloseHellBattleAuto", null);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleAutoVO mHellBattleAutoVO = (HellBattleAutoVO)mData;
            mReward.gameObject.SetActive(false);
            mListCollection.Clear();
            foreach (HellBattleAutoValue item in mHellBattleAutoVO.listvo)
            {
                mListCollection.Add(item);
            }
            // Each row is 130 high, matching itemSize, plus 150 for the frame; a reward adds 180.
            // Three rows with rewards give 3 * 130 + 150 + 180 = 720, so OK sits at -660 and the
            // reward block at -490.
            mCanvas.height = mHellBattleAutoVO.listvo.Count * 130 + 150;
            if (mHellBattleAutoVO.hellreward.reward.Length > 0)
            {
                mCanvas.height += 180;
                mReward.gameObject.SetActive(true);
            }
            mBtnOK.transform.localPosition = new Vector3(0, -mCanvas.height + 60);
            mReward.localPosition = new Vector3(0, -mHellBattleAutoVO.listvo.Count * 130 - 100);
            // The anchor offset is half the canvas height (360 in that example), and the
            // background is moved down by the same amount.
            mAnchor.offset = new Vector2(0, mCanvas.height / 2);
            mAnchor.Reposition();
            mBackground.transform.localPosition = new Vector3(0, -mCanvas.height / 2);
            mListContent.DataProvider = mListCollection;
            mListContent.InvalidAnimateNow(1);
        }        
    }
}
