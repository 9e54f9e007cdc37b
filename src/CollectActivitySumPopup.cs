/*
 * A single shared popup that shows one summed-bonus panel per group of CollectActivitySumValue
 * entries. Show creates and registers the popup only on first use and then hands it the data.
 * CommitData rebuilds the panels, and each panel computes its own totals in
 * CollectActivitySumCanvas.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectActivitySumPopup : UIScriptBehaviour
{
    /// <summary>
    /// Kept across calls, so repeated Show calls reuse one popup and only replace its data.
    /// </summary>
    private static CollectActivitySumPopup mInstance = null;
    private UIGrid mGrid;
    private List<GameObject> mGame;
    private UIButton mBtnClose;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(this.transform, "Background/Canvas/Pnl/Grid");
        mGame = new List<GameObject>();
        mBtnClose = UnityHelper.GetButton(this.transform, "Background/Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        base.Start();
    }

    void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List<List<CollectActivitySumValue>> tempList = (List<List<CollectActivitySumValue>>)mData;

            // The old panels are destroyed before new ones are added, so a later Show does not
            // duplicate panels.
            for (int i = 0; i < mGame.Count; i++)
            {
                GameObject.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            for (int i = 0; i < tempList.Count; i++)
            {
                GameObject objPanel = AssetManager.LoadAtModule("HeroBuffSumPanel", "HeroBuff");
                GameObject objPanelClone = GameObject.Instantiate(objPanel) as GameObject;
                objPanelClone.transform.parent = mGrid.transform;
                objPanelClone.transform.localScale = Vector3.one;
                objPanelClone.transform.localPosition = Vector3.zero;

                CollectActivitySumCanvas sumCanvas = objPanelClone.GetComponent<CollectActivitySumCanvas>();
                sumCanvas.Data = tempList[i];
                mGame.Add(objPanelClone);
            }

            mGrid.repositionNow = true;            
        }
    }

    public static CollectActivitySumPopup Show(object data)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("CollectActivitySumCanvas", "CollectActivity");
            GameObject go = Instantiate(asset) as GameObject;
            mInstance = go.GetComponent<CollectActivitySumPopup>();
            go.AddComponent<UIFullWidthAdjustor>();
            mInstance.Open();
        }
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, false, false);
    }

    public void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
