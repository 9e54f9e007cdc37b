/*
 * Shows the share rewards list, sized to the screen height, and binds it to the model's item
 * collection once the first init reply arrives. Claim events from list items become reward
 * requests. A per-second timer asks for init again about every ten minutes to refresh item states.
 */
using UnityEngine;

public class ShareBlissController : Controller
{
    private IShareBlissModel mModel;
    private GameObject mReward;
    private UILabel mTitle;
    private UISprite mRewardBackground;
    private UIListContent mListContent;

    /// <summary>
    /// Countdown in timer ticks before the list is refreshed.
    /// </summary>
    private int mTime = 600;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mReward = UnityHelper.GetObject(transform, "Reward");

        mRewardBackground = UnityHelper.GetSprite(mReward, "Background");

        UIPanel panel = UnityHelper.Get<UIPanel>(mReward, "ScrollView");
        Vector4 vec = panel.baseClipRegion;
        // NGUI clip regions are centre-based, so setting y to minus half the height keeps the top
        // edge fixed as the height follows the screen, e.g. RealHeight 1136 gives height 706 and
        // centre -353.
        vec.w = Config.RealHeight - 430f;
        vec.y = -vec.w / 2;
        panel.baseClipRegion = vec;

        // The fixed margins sum to 414, so a RealHeight of 1136 gives a background height of 722.
        mRewardBackground.height = (int)(Config.RealHeight - 95f - 29f - 25f - 45f - 15f - 25f - 180f);
        
        mListContent = mReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ShareBlissRewardItemRenderer", "ShareBliss");
        mListContent.eventHandler = Handler;
    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel("ShareBlissModel") as IShareBlissModel;
        mModel.AddObserver(ShareBlissModel.InitSucceed, OnInitSucceed);
        mModel.AddObserver(ShareBlissModel.GetRewardSucceed, OnGetRewardSucceed);
        mModel.DoInitialize();

        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        if (mTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
        }
    }

    private void TimeHandler()
    {
        mTime--;
        // Counts 600 down to 0 and refreshes at -1, so a refresh comes every 601 ticks.
        if (mTime < 0)
        {
            mTime = 600;
            mModel.DoInitialize();
        }
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(ShareBlissModel.InitSucceed, OnInitSucceed);
            mModel.RemoveObserver(ShareBlissModel.GetRewardSucceed, OnGetRewardSucceed);
            // Clearing the collection makes the next init reply replace it and raise InitSucceed,
            // which a newly opened screen needs in order to bind its list.
            mModel.ShareBlissItemListCollection.Clear();
            mModel = null;
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    private void Handler(string type, object data)
    {
        if (type == "GetShareReward")
        {
            ShareBlissItemValue value = data as ShareBlissItemValue;
            mModel.DoGetReward(value.sid);
        }
    }

    private void OnInitSucceed(object data)
    {
        mListContent.DataProvider = mModel.ShareBlissItemListCollection;
    }

    private void OnGetRewardSucceed(object data)
    {

    }
}
