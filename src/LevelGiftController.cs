/*
 * Shows the level gift popup: a list of rewards per level, each row with a claim button. Start
 * registers for the model's info and give results, builds the view and configures the list.
 * CommitData turns the info result into list rows and hands the parallel reward lists to
 * LevelGiftModel.Rewards for the popup shown after a claim. Row flags read 1 as claimed, 2 as
 * claimable and 3 as not yet reached; after a claim, CheckFlag updates the city entry for
 * LevelGift.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class LevelGiftController : Controller
{
    protected UILabel mTittle;
    protected UIButton mBtnClose;
    protected UIPanel mPnlReward;
    protected UIListContent mListContent;
    protected ListCollection mListCollection;
    private LevelGiftModel mLevelGiftModel;

    private List<LevelGiftVO> mData;
    protected override void Start()
    {
        mLevelGiftModel=ModelManager.GetModel<LevelGiftModel>();
        mLevelGiftModel.DoLevelInfoRequest();
        mLevelGiftModel.AddObserver("LevelInfoResult",OnLevelInfoResult);
        mLevelGiftModel.AddObserver("LevelGiveResult",OnLevelGiveResult);
        InitView(transform);
        InitList();
    }
    protected void InitView(Transform go)
    {
        mTittle=UnityHelper.GetLabel(go,"Popup/Tittle/Label");
        mTittle.text=string.Empty;

		UISprite sprite=UnityHelper.GetSprite(go,"Background");
        // Stretches the backdrop to the real screen height.
        sprite.height=(int)Config.RealHeight;

        mBtnClose=UnityHelper.Get<UIButton>(go,"Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick,OnClickClose);

        mPnlReward=UnityHelper.Get<UIPanel>(go,"Popup/ScrollView");
    }
    protected void InitList()
    {
        mListContent=mPnlReward.GetComponentInChildren<UIListContent>();

        mListContent.ItemRenderer=AssetManager.LoadAtModule("LevleGiftItemRenderer","LevelGift");

        // Rows are 200 units tall, a value SetListPos also uses to work out scroll offsets.
        mListContent.itemSize=200;

        mListContent.childrenCount=6;

        mListContent.eventHandler=OnClickReward;

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(mLevelGiftModel!=null)
        {
            mLevelGiftModel.RemoveObserver("LevelInfoResult",OnLevelInfoResult);
            mLevelGiftModel.RemoveObserver("LevelGiveResult",OnLevelGiveResult);
            mLevelGiftModel=null;
        }
    }

    private void OnLevelInfoResult(object data)
    {
        mData=(List<LevelGiftVO>)data;
        CommitData();
    }

    protected virtual void OnClickClose()
    {
        GameObject.Destroy(gameObject);
    }
    protected virtual void OnClickReward(string type,object data)
    {
		if (type=="clickReward") 
        {
            ASObject vo=(ASObject)data;
            ASObject req=new ASObject();
            req["level"]=vo["val"];
            // Index must be stored before the request, because the give callback uses it to pick
            // the reward list for the popup. It is the row's position, which matches the order
            // CommitData filled Rewards in.
            mLevelGiftModel.Index=(int)vo["index"];
            mLevelGiftModel.DoLevelGiveRequest(req);
        }
    }
    private void OnLevelGiveResult(object data)
    {
        // data is the level from the original request; every row whose val matches is marked
        // claimed and redrawn.
        for(int i=0;i<mListCollection.Count;i++)
        {
            ASObject obj=(ASObject)mListCollection[i];
            if((int)obj["val"]==(int)data)
            {                
                obj["flag"]=1;
                mListContent.DataProvider.UpdateItem(obj);
            }
        }
        CheckFlag();
    }

    protected virtual void CommitData()
    {
        if(mData!=null)
        {
            mTittle.text="等級禮包";
            mTittle.MakePixelPerfect();
            mListCollection=new ListCollection();
            List<List<ResourceValue>> reward=new List<List<ResourceValue>>();
            for(int i=0;i<mData.Count;i++)
            {
                ASObject itemData=new ASObject();
                itemData["val"]=mData[i].level;
                itemData["round"]="達到"+mData[i].level+"級可領取";
				itemData["index"] = i;

                ArrayList goods=new ArrayList();
                List<ResourceValue> list=new List<ResourceValue>();
                for(int j=0;j<mData[i].award.Count;j++)
                {
                    // Awards with bid 9 get ctype "resource" before being converted for display;
                    // the same objects also go into the popup list.
                    if (mData[i].award[j].bid==9) 
                    {
                        mData[i].award[j].ctype="resource";
                    }
                    goods.Add(mData[i].award[j].ToValue());
                    list.Add(mData[i].award[j]);
                }
                itemData["rewardList"]=goods;
                itemData["flag"]=mData[i].flag;
                mListCollection.Add(itemData);
                reward.Add(list);
            }
            mListContent.DataProvider=mListCollection;
            // Rewards is indexed like the rows, so the Index set in OnClickReward finds the
            // matching list.
            mLevelGiftModel.Rewards=reward;
            GetListFlag();
        }
    }

    protected virtual void GetListFlag()
    {
        for(int i=0;i<mListCollection.Count;i++)
        {
            // Scrolls to the first row that is claimable or not yet reached; if every row is
            // claimed, the list keeps its position.
            if((int)(mListCollection[i] as ASObject)["flag"]==2)
            {
                SetListPos(mListCollection,i);
                break;
            }else if((int)(mListCollection[i] as ASObject)["flag"]==3)
            {
                SetListPos(mListCollection,i);
                break;
            }
        }
    }

    protected void SetListPos(ListCollection list,int index)
    {
        int viewHeight=mListContent.itemSize*list.Count;
        // Scrolls to the row's top unless that would run past the end. With itemSize 200, 10 rows
        // and a panel 800 high, index 3 gives 600, but index 8 gives 2000 - 800 = 1200, so the
        // last row sits at the bottom.
        int result=viewHeight-mListContent.itemSize*index >mPnlReward.height?mListContent.itemSize*index:viewHeight-(int)mPnlReward.height;
        SpringPanel.Begin(mPnlReward.gameObject,new Vector3(0,mPnlReward.transform.localPosition.y+result),8f);
    }

    private void CheckFlag()
    {
        int val=0;
        for(int i=0;i<mListCollection.Count;i++)
        {
            ASObject obj=(ASObject)mListCollection[i];
            // If any claimable row is left, nothing changes. Otherwise the LevelGift flag is
            // cleared, and if every row is claimed the entry is hidden as well.
            if((int)obj["flag"]==2)
            {
                return;
            }else if((int)obj["flag"]==1)
            {
                val++;
            }
        }
        CityModel model=ModelManager.GetModel<CityModel>();
        model.UpdateFlag("LevelGift",false);
        if(val==mListCollection.Count)
        {
            model.UpdateVisible("LevelGift",false);
        }
    }

}
