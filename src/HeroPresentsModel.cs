/// <summary>
/// Holds the hero-presents activity state exchanged with the server under message 24/19.
/// DoGetHeroPresents sends the request with no payload. When the action result passes, the callback
/// registered in the constructor stores the parsed PresentsValue in heroPresentsValue and notifies
/// observers with null data, so they must read the public field.
/// </summary>
public class HeroPresentsModel : Model
{
    private SocketManager mSocketManager;

    public PresentsValue heroPresentsValue;
    public ListCollection presentsRewardCollection;

    public HeroPresentsModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(24, 19, GetHeroPresentsDataCallback);

    }

    private void GetHeroPresentsDataCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            heroPresentsValue = ObjectHelper.Get<PresentsValue>(response);

            NotifyAnObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED, null);
        }
    }

    public ListCollection GetPresentsRewardCollection()
    {
        // The previous collection is emptied and dropped, and a new one is built from
        // can_get_reward on each call.
        if (presentsRewardCollection != null)
        {
            presentsRewardCollection.Clear();
            presentsRewardCollection = null;
        }

        presentsRewardCollection = new ListCollection();

        foreach (ResourceValue res in heroPresentsValue.can_get_reward)
        {
            presentsRewardCollection.Add(res);
        }

        return presentsRewardCollection;
    }

    // RequestStrategy
    // ----------------------------------------------
    public void DoGetHeroPresents()
    {
        mSocketManager.PushMessage(24, 19, null);
    }
}
