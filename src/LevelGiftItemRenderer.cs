/*
 * Draws one level gift row: its title, its reward icons and a claim button whose state follows the
 * row's flag. Tapping the button reports "clickReward" with the row data to the list's handler,
 * and tapping an icon shows that item. Icon objects are kept in mGame and reused across CommitData
 * calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LevelGiftItemRenderer : UIItemRenderer
{
    protected UIButton mBtnReward;
    protected UILabel mLblBtn;
    protected UIGrid mItemGrid;
    protected UILabel mLblTittle;
    protected List<GameObject> mGame;

    protected override void Start()
    {
        InitView(transform);
        base.Start();
    }

    protected void InitView(Transform go)
    {
        mBtnReward=UnityHelper.Get<UIButton>(go,"BtnReward");
        mLblBtn=mBtnReward.GetComponentInChildren<UILabel>();
        mItemGrid=UnityHelper.Get<UIGrid>(go,"Canvas/RewardList");
        mLblTittle=UnityHelper.Get<UILabel>(go,"Tittle/TittleLabel");
        EventDelegate.Add(mBtnReward.onClick,OnClickReward);
        mGame=new List<GameObject>();
    }

    protected virtual void OnClickReward()
    {
        eventHandler("clickReward",Data);
        AudioManager.GetInstance().PlaySound("normal_button");
    }


    protected override void CommitData()
    {
        if(Data!=null)
        {
            mLblTittle.text=(string)(Data as ASObject)["round"];
            mLblTittle.MakePixelPerfect();
            ArrayList goodsList=(Data as ASObject)["rewardList"] as ArrayList;

            GameObject goodsItem= AssetManager.LoadAtControls("GoodsItemRenderer");
          
            // Only creates the icons this row lacks. With 4 pooled and 2 rewards none are made,
            // and the next loop hides the last two.
            for(int i=mGame.Count;i<goodsList.Count;i++)
            {
                GameObject go=Instantiate(goodsItem) as GameObject;
                go.transform.parent=mItemGrid.transform;
                go.transform.localScale=Vector3.one;
                UIGoodsItemRenderer goods=go.GetComponent<UIGoodsItemRenderer>();
                goods.Data=goodsList[i];
                goods.eventHandler=OnClickItem;              
                mGame.Add(go);
            }

			for(int i=0;i<mGame.Count;i++)
            {
                mGame[i].gameObject.SetActive(i<goodsList.Count);
                if(i<goodsList.Count)
                {
                    // Reused icons get their data set again so they show this row's rewards, not a
                    // previous row's.
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data=goodsList[i];
                }
            }              
            mItemGrid.Reposition();
            // A flag of 0 leaves the button as it was. 1 disables it as claimed, 2 enables it in
            // yellow for claiming, and 3 disables it as not reached.
            if((int)(Data as ASObject)["flag"]!=0)
            {
                switch((int)(Data as ASObject)["flag"])
                {
                        case 1:
                        mBtnReward.isEnabled=false;
                        mLblBtn.color=Color.white;
                        mLblBtn.text="已領取";                    
                        break;
                        
                        case 2:
                        mBtnReward.isEnabled=true;
                        mLblBtn.color=Color.yellow;
                        mLblBtn.text="領取";
                        break;
                        
                        case 3:
                        mBtnReward.isEnabled=false;
                        mLblBtn.color=Color.white;
                        mLblBtn.text="未達成";
                        break;
                }
                mLblBtn.MakePixelPerfect();
            }
        }
    }

    protected void OnClickItem(string type,object data)
    {
        if(type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

}
