/*
 * Drives a collapsible hero-show activity button that scrolls reward icons without end and counts
 * down to the next claim. Start fills a UIWrapContent with eight item renderers and hooks
 * OnInitBody, which maps each slot onto mCollection by wrapping its index. CommitData, given a
 * HeroShowActivityRewardVO through mData, refills the collection and starts TimeHandler to nudge
 * the scroll panel. While cget is 0, it also starts ActivityTimeHandler to tick ctime down each
 * second. Both timers are removed in OnDestroy.
 */
using UnityEngine;

public class HeroShowBtnController : UIScriptBehaviour
{
    private UIButton mBg;
    private UIPanel mPnl;
    private UIWrapContent mGrid;
    private ListCollection mCollection;
    
    private UILabel mLblTime;    
    private UIButton mBtnArrow;    
    private UILabel mLblBtnTime;

    /// <summary>
    /// Target x of the scroll panel, taken from the panel's position in CommitData and lowered by
    /// one on each TimeHandler tick.
    /// </summary>
    int mMoveVal;
    protected override void Start()
    {
        mBg=UnityHelper.GetButton(transform,"Bg");
        EventDelegate.Add(mBg.onClick,OnClickBg);

        mPnl=UnityHelper.Get<UIPanel>(transform,"Bg/ScrollView");
        mCollection=new ListCollection();

        mGrid=UnityHelper.Get<UIWrapContent>(transform,"Bg/ScrollView/Grid");
        // The grid stays hidden until CommitData has rewards to show.
        mGrid.gameObject.SetActive(false);
        for(int i=0;i<8;i++)
        {
            GameObject res=AssetManager.LoadAtControls("GoodsItemRenderer");

            NGUITools.AddChild(mGrid.gameObject,res);
        }
        mGrid.onInitializeItem=OnInitBody;
        mLblTime=UnityHelper.GetLabel(transform,"Bg/Label");
        mLblTime.text=string.Empty;
        mLblTime.MakePixelPerfect();
        mBtnArrow=UnityHelper.GetButton(transform,"BtnArrow");
        EventDelegate.Add(mBtnArrow.onClick,OnClickArrow);
        mLblBtnTime=UnityHelper.GetLabel(transform,"Label");
        mLblBtnTime.text=string.Empty;
        mLblBtnTime.MakePixelPerfect();
        base.Start();
    }
    private void OnClickBg()
    {
        ModuleManager.Show("HeroShowActivity");
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
    }
    private void OnClickArrow()
    {
        float time=0.3f;
        // A full-width background means expanded. The tap then collapses it to zero width, slides
        // the arrow to x 60 and shows the short time label; otherwise it expands back, moves the
        // arrow to x 353 and hides that label.
        if(mBg.transform.localScale.x==1f)
        {
            TweenScale.Begin(mBg.gameObject,time,new Vector3(0f,1f));
            TweenPosition.Begin(mBtnArrow.gameObject,time,new Vector3(60f,mBtnArrow.transform.localPosition.y));
            mBtnArrow.transform.localRotation=new Quaternion(0f,0f,0f,0f);
            mLblBtnTime.gameObject.SetActive(true);
        }  else
        {
            TweenScale.Begin(mBg.gameObject,time,Vector3.one);            
            TweenPosition.Begin(mBtnArrow.gameObject,time,new Vector3(353f,mBtnArrow.transform.localPosition.y));
            mBtnArrow.transform.localRotation=new Quaternion(0f,0f,-180f,0f);
            mLblBtnTime.gameObject.SetActive(false);
        }
    }
    protected override void CommitData()
    {
        if(mData!=null)
        {
            HeroShowActivityRewardVO vo=(HeroShowActivityRewardVO)mData;
            // Keeps the short label in step with the current state: it is shown only while the
            // background is collapsed to zero width.
            if(mBg.transform.localScale.x==0f)
            {
                mLblBtnTime.gameObject.SetActive(true);
            } else
            {
                mLblBtnTime.gameObject.SetActive(false);
            }
            mCollection.Clear();
            for(int i=0;i<vo.listRes.Count;i++)
            {
                mCollection.Add(vo.listRes[i].ToValueByBID());
            }
            mGrid.gameObject.SetActive(true);
            mGrid.SortBasedOnScrollMovement();
            mMoveVal=(int)mPnl.transform.localPosition.x;
            // Removing before adding means that calling CommitData again does not leave a second
            // registration of the same handler.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            UpdateManager.GetInstance().AddTimerHandler(TimeHandler,0.001f);
            mLblBtnTime.text=string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
            // cget 0 counts down ctime seconds, cget 1 means the reward can be claimed, and cget 2
            // means today's rewards are used up.
            if(vo.heroShowOnlineVO.cget==0)
            {
                mLblTime.text="[ffff00]"+TimeHelper.GetString(vo.heroShowOnlineVO.ctime)+"後可領取";
                UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
                UpdateManager.GetInstance().AddTimerHandler(ActivityTimeHandler,1f);
                mLblBtnTime.text="[ffff00]"+TimeHelper.GetString(vo.heroShowOnlineVO.ctime);
            }            
            if(vo.heroShowOnlineVO.cget==1)
            {
                mLblTime.text="[00ff00]點選可領取神祕獎勵";
                mLblBtnTime.text="[00ff00]可領取";
            }
            if(vo.heroShowOnlineVO.cget==2)
            {
                mLblTime.text="今日獎勵已領完";
            }
            mLblTime.MakePixelPerfect();     
            mLblBtnTime.MakePixelPerfect();       
        }
    }
    private void ActivityTimeHandler()
    {
        HeroShowActivityRewardVO vo=(HeroShowActivityRewardVO)mData;
        // Decrements ctime on the stored VO itself, so mData keeps the remaining time. When it
        // reaches 0, the labels switch to the claimable text and this timer stops.
        vo.heroShowOnlineVO.ctime--;
        mLblTime.text="[ffff00]"+TimeHelper.GetString(vo.heroShowOnlineVO.ctime)+"後可領取";

        mLblBtnTime.text="[ffff00]"+TimeHelper.GetString(vo.heroShowOnlineVO.ctime);        
        if(vo.heroShowOnlineVO.ctime==0)
        {
            mLblTime.text="[00ff00]點選可領取神祕獎勵";
            mLblBtnTime.text="[00ff00]可領取";
            UpdateManager.GetInstance().RemoveTimerHandler(ActivityTimeHandler);
        }
        mLblTime.MakePixelPerfect();        
        mLblBtnTime.MakePixelPerfect();
    }
    private void TimeHandler()
    {
        mMoveVal--;
        // SpringPanel eases the panel toward an x one unit further left on each tick, which keeps
        // the icons drifting.
        SpringPanel.Begin(mPnl.gameObject,new Vector3(mMoveVal,mPnl.transform.localPosition.y),8f);
    }
    private void OnInitBody(GameObject go,int wrapIndex,int realIndex)
    {
        if(mCollection.Count!=0)
        {
            // The C# remainder keeps the sign of realIndex, so negative values are shifted into
            // range: realIndex -3 with 5 rewards gives -3, then 2.
            int index=realIndex%mCollection.Count;
            if(index<0)
            {
                index+=mCollection.Count;
            }
            UIGoodsItemRenderer vo=go.GetComponent<UIGoodsItemRenderer>();
            vo.Data=mCollection[index];
            // The scrolling icons have their colliders turned off, so they do not take taps
            // themselves.
            go.GetComponent<BoxCollider>().enabled=false;
        }
    }
}
