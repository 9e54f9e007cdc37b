/*
 * Shows one round of a gift reward list with its reward items and a claim button whose state
 * follows the data's flag. It is a subclass of ServiceGiftItemRenderer: it uses that class's
 * label, grid, button and item list, and overrides the click and data-commit steps. CommitData
 * reads three keys from the ASObject data: "round", "rewardList" and "flag".
 */
using System;
using System.Collections;

using UnityEngine;

using Object = UnityEngine.Object;

public class NewServiceGiftItemRenderer : ServiceGiftItemRenderer
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnClickReward()
    {
        // The owner gets the "clickNewReward" event with this row's data. The button sound plays
        // after the event is raised.
        eventHandler("clickNewReward", mData);
        AudioManager.GetInstance().PlaySound("normal_button");
    }

    protected override void CommitData()
    {
        // Null data leaves every widget as it was.
        if (mData != null) {
            mLblTittle.text = (string)((ASObject)mData)["round"];
            mLblTittle.MakePixelPerfect();

            ArrayList rewardList = ((ASObject)mData)["rewardList"] as ArrayList;
            // The GoodsItemRenderer prefab is loaded once and cloned once for each reward.
            GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Each reward gets a new clone, which is appended to mGame. Its clicks go to
            // OnClickItem.
            for(int i=0; i<rewardList.Count; ++i) {
                GameObject itemGo = Instantiate(go) as GameObject;
                itemGo.transform.parent = mItemGrid.transform;
                itemGo.transform.localScale = Vector3.one;
                UIGoodsItemRenderer renderer = itemGo.GetComponent<UIGoodsItemRenderer>();
                renderer.Data = rewardList[i];
                renderer.eventHandler = OnClickItem;
                mGame.Add(itemGo);
            }

            // mGame entries with an index past the reward count are hidden. The visible ones have
            // their Data set again from rewardList.
            for(int i=0; i<mGame.Count; ++i) {
                mGame[i].gameObject.SetActive(i < rewardList.Count);
                if(i < rewardList.Count) {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = rewardList[i];
                }
            }
            mItemGrid.Reposition();

            // A flag of 0, or a value outside 1 to 4, leaves the button and its label untouched.
            // Flags 2 and 3 enable the button with a yellow label. Flags 1 and 4 disable it with a
            // white label.
            if((int)((ASObject)mData)["flag"] != 0) {
                switch((int)((ASObject)mData)["flag"]) {
                    case 1:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "已領取";
                        break;
                    case 2:
                        mBtnReward.isEnabled = true;
                        mLblBtn.color = Color.yellow;
                        mLblBtn.text = "領取";
                        break;
                    case 3:
                        mBtnReward.isEnabled = true;
                        mLblBtn.color = Color.yellow;
                        mLblBtn.text = "儲值";
                        break;
                    case 4:
                        mBtnReward.isEnabled = false;
                        mLblBtn.color = Color.white;
                        mLblBtn.text = "未達成";
                        break;
                }
                mLblBtn.MakePixelPerfect();
            }
        }
    }
}
