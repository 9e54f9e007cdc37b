/*
 * Shows a hero-presents activity panel: it finds its child widgets, lays them out against the
 * screen height, then asks HeroPresentsModel for the activity data. Start must run InitView before
 * InitEvent, because the model's success notification writes into the labels, progress bar and
 * reward list that InitView looked up. When the data arrives, the current count is compared with
 * the target count to choose between showing the reward list and the completed label. The observer
 * added in InitEvent is removed again in OnDestroy.
 */
using UnityEngine;

public class HeroPresentsController : UIScriptBehaviour
{
    protected HeroPresentsModel mHeroPresentsModel;

    protected GameObject mActivityDesc;
    protected GameObject mActivityProgress;
    protected GameObject mActivityReward;
    protected GameObject mReward;

    protected UILabel mActivityTime;
    protected UILabel mDescription;
    protected UILabel mRewardConditions;
    protected UILabel mProgressLabel;
	protected UILabel mCompleteLabel;

    protected UITexture mRole;
    protected UISprite mTitle;

    protected UIProgressBar mProgressBar;
    protected UIPanel mScrollPanel;
    protected UIListContent mListContent;

    protected override void Start()
    {
        InitView();
        InitEvent();

        base.Start();
    }

    protected virtual void OnDestroy()
    {
        // The model is only fetched in InitEvent, so it is still null if the object is destroyed
        // before Start has run.
        if (mHeroPresentsModel != null)
        {
            mHeroPresentsModel.RemoveObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED, OnGetHeroPresentsValueSucceed);
        }

    }

    protected virtual void InitView()
    {
        mActivityDesc = UnityHelper.GetObject(transform, "ActivityDesc");
        mActivityProgress = UnityHelper.GetObject(transform, "ActivityProgress");
        mActivityReward = UnityHelper.GetObject(transform, "ActivityReward");
        mReward = UnityHelper.GetObject(mActivityReward, "Reward");

        mActivityTime = UnityHelper.GetLabel(transform, "ActivityTime");
        mDescription = UnityHelper.GetLabel(mActivityDesc, "Description");
        mRewardConditions = UnityHelper.GetLabel(mReward, "RewardConditions");
        mCompleteLabel = UnityHelper.GetLabel(mActivityReward, "CompleteLabel");

        mProgressLabel = UnityHelper.GetLabel(mActivityProgress, "ProgressLabel");

        mRole = UnityHelper.Get<UITexture>(transform, "Role");
        mTitle = UnityHelper.GetSprite(transform, "Title");

        mProgressBar = UnityHelper.Get<UIProgressBar>(mActivityProgress, "ProgressBar");
        mScrollPanel = UnityHelper.Get<UIPanel>(mReward, "ScrollPanel");
        // The list sits somewhere below the scroll panel rather than at a fixed path, so it is
        // found by searching the panel's children.
        mListContent = mScrollPanel.GetComponentInChildren<UIListContent>();

        // Each reward entry is drawn from the PresentsRewardItemRenderer prefab of the Controls
        // module.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("PresentsRewardItemRenderer", "Controls");

        layout();
    }

    private void InitEvent()
    {
        mHeroPresentsModel = ModelManager.GetModel<HeroPresentsModel>();
        mHeroPresentsModel.AddObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED, OnGetHeroPresentsValueSucceed);
        mHeroPresentsModel.DoGetHeroPresents();
    }

    private void layout()
    {
        // Anchors the reward block 240 units above the bottom edge. With Config.RealHeight 1136 it
        // sits at y -896, the progress block at -766, the role at -528 and the description at
        // -498.
        mActivityReward.transform.localPosition = new Vector3(0, -Config.RealHeight + 240, 0);

        mActivityProgress.transform.localPosition = new Vector3(-213, mActivityReward.transform.localPosition.y + 130, 0);

        // Screens with an aspect above 0.7 shrink the role art and the description to 80 percent.
        // The role position is the same in both branches.
        if (Config.Aspect > 0.7f)
        {
            mRole.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mActivityDesc.transform.localScale = new Vector3(0.8f, 0.8f, 1);

            mRole.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 40, 0);
        }
        else
        {
            mRole.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 40, 0);
        }


        mActivityDesc.transform.localPosition = new Vector3(-127, mRole.transform.localPosition.y + 30, 0);
    }

    private void OnGetHeroPresentsValueSucceed(object data)
    {
        mActivityTime.text = "[00FF00]"+"活動時間: "+mHeroPresentsModel.heroPresentsValue.time_str;
        mDescription.text = mHeroPresentsModel.heroPresentsValue.desc;
        // Shows how many more draws remain: with count 3 and next_count 10 it reads 7.
        mRewardConditions.text = "[000000]"+"再抽取"+"[-]"+"[00ff00]"+(mHeroPresentsModel.heroPresentsValue.next_count - mHeroPresentsModel.heroPresentsValue.count)
            +"[-]"   + "[000000]"+"次法力無邊後即可獲得"+"[-]";

        // Below the target, the count is red and the reward list stays visible. At or above it,
        // both numbers are green, the completed label is shown and the reward block is hidden.
        if (mHeroPresentsModel.heroPresentsValue.count < mHeroPresentsModel.heroPresentsValue.next_count)
        {
            mProgressLabel.text = "[FF0000]" +mHeroPresentsModel.heroPresentsValue.count + "[-]" +"[00FF00]"+"/"+mHeroPresentsModel.heroPresentsValue.next_count + "[-]";
            mCompleteLabel.gameObject.SetActive(false);
			mReward.SetActive(true);
        }
        else
        {
            mProgressLabel.text = "[00FF00]" + mHeroPresentsModel.heroPresentsValue.count + "[-]" + "[00FF00]" + "/" + mHeroPresentsModel.heroPresentsValue.next_count + "[-]";
			mCompleteLabel.gameObject.SetActive(true);
			mReward.SetActive(false);
        }

        // The cast forces floating-point division, so count 3 of next_count 10 fills the bar to
        // 0.3 instead of truncating to 0.
        mProgressBar.value = (float)mHeroPresentsModel.heroPresentsValue.count/mHeroPresentsModel.heroPresentsValue.next_count;

        // The model builds a fresh collection from the latest value on every notification.
        mListContent.DataProvider = mHeroPresentsModel.GetPresentsRewardCollection();
    }
}
