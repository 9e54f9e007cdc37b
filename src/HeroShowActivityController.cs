/*
 * Builds the hero-show activity screen on top of the shared more-activity view and adds a reward
 * panel driven by HeroShowActivityModel. Start instantiates the more-activity prefab as a child,
 * strips its own controller and width adjustor, and hands its transform to the inherited
 * InitializeView. It then asks both models for data. A status reply with cget 1 reveals the reward
 * panel; a successful reward reply hides it and has CityModel recheck the activity.
 */
using UnityEngine;

public class HeroShowActivityController : MoreActivityController
{
    private HeroShowActivityModel mAcModel;
    private HeroShowActivityRewardController mRewardPnl;
    protected override void Start()
    {
        GameObject res = AssetManager.LoadAtModule("MoreActivityModule", "MoreActivity");
        GameObject go = Instantiate(res) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition=Vector3.zero;
        go.transform.localScale=Vector3.one;
        // Removing these components lets this subclass drive the copied view instead of the
        // prefab's own MoreActivityController.
        Destroy(go.GetComponent<MoreActivityController>());
        Destroy(go.GetComponent<UIFullWidthAdjustor>());
        InitializeView(go.transform);

        mModel = ModelManager.GetModel<MoreActivityModel>();
        mModel.AddObserver("Init_more_activity_succ", OnInitView);
        ASObject obj=new ASObject();
		obj["show"]="1";
        mModel.DoAwesomeActivityActive(obj);
        mAcModel=ModelManager.GetModel<HeroShowActivityModel>();
        mAcModel.DoHeroShowAcitvityRequest();

		mAcModel.AddObserver("HeroShowActivity",OnHeroShowActivity);
		mAcModel.AddObserver("HeroShowActivityReward",HeroShowActivityReward);

        mRewardPnl=UnityHelper.Get<HeroShowActivityRewardController>(transform, "RewardPanel");
		// The reward panel starts hidden and is only shown again by OnHeroShowActivity.
		mRewardPnl.gameObject.SetActive(false);
        UISprite sprite=UnityHelper.GetSprite(mTop,"Background");
        sprite.spriteName="topbar";
    }

	private void HeroShowActivityReward(object data)
	{
		mRewardPnl.gameObject.SetActive(false);
		CityModel cModel=ModelManager.GetModel<CityModel>();
		cModel.CheckHeroShowAc();
	}

	protected override void OnDestroy()
	{
		mAcModel.RemoveObserver("HeroShowActivity",OnHeroShowActivity);
		mAcModel.RemoveObserver("HeroShowActivityReward",HeroShowActivityReward);
		base.OnDestroy ();
	}
	
	private void OnHeroShowActivity(object data)
	{
		HeroShowOnlineVO vo=(HeroShowOnlineVO)data;
        if (vo.cget==1)
        {
            mRewardPnl.gameObject.SetActive(true);
        }
    }
}
