/// <summary>
/// Talks to the server for the hero-show activity over two messages registered in the constructor:
/// 23/3 for its status and 23/4 for claiming the reward. Both callbacks parse the actionResult
/// field and act only when it passes. The status reply is forwarded to observers as a
/// HeroShowOnlineVO under "HeroShowActivity". The claim reply shows its awardvo list in a
/// RewardPopup and then sends "HeroShowActivityReward" with no data.
/// </summary>
public class HeroShowActivityModel:Model
{
    private SocketManager mSocketManager;

    public HeroShowActivityModel()
    {
            mSocketManager=SocketManager.GetInstance();
            mSocketManager.RegisterCallback(23, 3, HeroShowAcitvityCallback);
            mSocketManager.RegisterCallback(23, 4, HeroShowAcitvityRewardCallback);  
    }

    private void HeroShowAcitvityRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result=ObjectHelper.Get<ActionResult>(response["actionResult"]);
		
        if(ActionResult.Check(result))
        {
            HeroShowOnlineVO vo=ObjectHelper.Get<HeroShowOnlineVO>(response);
            RewardPopup.Show(vo.awardvo);
            NotifyAnObserver("HeroShowActivityReward",null);
        }
    }
    public void DoHeroShowAcitvityRewardRequest()
    {
        mSocketManager.PushMessage(23,4,null);
    }
    private void HeroShowAcitvityCallback(ASObject response, ASObject request)
    {
        ActionResult result=ObjectHelper.Get<ActionResult>(response["actionResult"]);
		
        if(ActionResult.Check(result))
        {
            HeroShowOnlineVO vo=ObjectHelper.Get<HeroShowOnlineVO>(response);
            NotifyAnObserver("HeroShowActivity",vo);
        }
    }

    public void DoHeroShowAcitvityRequest()
    {
        mSocketManager.PushMessage(23, 3, null);
    }
}
