/*
 * A star collection reward popup driven by DungeonModel. Start wires the buttons and observes
 * "DungeonCollectStarResult". The first commit, with no data, sends DoDungeonCollectStar, and the
 * result handler sets Data from the model's mCollectStarData; that commits again and shows the
 * reward when starGetRewardStateAndId is positive. The claim button either asks for the reward
 * directly with flag 0, or, for upgradable entries, switches to a choice where Give sends flag 0
 * and Buy sends flag 1. curAllStar, set by NormalState, gates every claim.
 */
using UnityEngine;

public class DungeonCollectStar : UIAutoCommitBehaviour
{
    GameObject normalReward;
    UILabel normalDescLabel;
    UIProgressBar starProgress;
    UILabel progressLabel;
    UIGoodsItemRenderer goodsItem;
    UIButton normalGetButton;
    UITexture heroIcon;

    GameObject hasUpdateReward;
    UILabel updateDescLabel;
    UILabel goldLabel;
    UIGoodsItemRenderer normalGoodsItem;
    UIGoodsItemRenderer updateGoodsItem;
    UIButton giveButton;
    UIButton buyButton;
    UILabel buyButtonLabel;
    UILabel giveItemLabel;
    UILabel hasGetLabel;

    UIButton closeButton;

    private ChangeHeroStarVO mData;

    DungeonModel mModel;

    /// <summary>
    /// Write-only. Each set schedules a commit through InvalidNow.
    /// </summary>
    public ChangeHeroStarVO Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }
    protected override void Start()
    {
        normalReward = UnityHelper.GetObject(transform, "Background/DescBackground/NormalReward");
        normalDescLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/NormalDescLabel");
        starProgress = UnityHelper.Get<UIProgressBar>(transform, "Background/DescBackground/NormalReward/StarProgress");
        progressLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/StarProgress/ProgressLabel");
        goodsItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Background/DescBackground/NormalReward/GoodsItem");
        normalGetButton = UnityHelper.GetButton(transform, "Background/DescBackground/NormalReward/NormalGetButton");
        heroIcon = UnityHelper.Get<UITexture>(transform, "Background/DescBackground/NormalReward/HeroIcon");

        hasUpdateReward = UnityHelper.GetObject(transform, "Background/DescBackground/HasUpdateReward");
        updateDescLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/HasUpdateReward/UpdateDescLabel");
        goldLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/HasUpdateReward/UpdateDescLabel/GoldIcon/Label");
        normalGoodsItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Background/DescBackground/HasUpdateReward/GoodsItemNormal");
        updateGoodsItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Background/DescBackground/HasUpdateReward/GoodsItemUpdate");
        giveButton = UnityHelper.GetButton(transform, "Background/DescBackground/HasUpdateReward/GiveButton");
        buyButton = UnityHelper.GetButton(transform, "Background/DescBackground/HasUpdateReward/BuyButton");
        buyButtonLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/HasUpdateReward/BuyButton/GoldIcon/Label");
        giveItemLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/HasUpdateReward/GiveItemLabel");
        hasGetLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/HasUpdateReward/HasGetLabel");

        closeButton = UnityHelper.GetButton(transform, "Background/Close");

        EventDelegate.Add(closeButton.onClick, OnClickClose);

        EventDelegate.Add(normalGetButton.onClick, OnClickGetReward);
        EventDelegate.Add(giveButton.onClick, NormalGetReward);
        EventDelegate.Add(buyButton.onClick, UpdateGetReward);
        goodsItem.eventHandler = OnClickItem;
        normalGoodsItem.eventHandler = OnClickItem;
        updateGoodsItem.eventHandler = OnClickItem;
        
        mModel = ModelManager.GetModel<DungeonModel>();
        // Removed again in OnDestroy, so a destroyed popup receives no more results.
        mModel.AddObserver("DungeonCollectStarResult", OnCollectStarResult);
        base.Start();
    }

    void OnClickItem(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    void OnDestroy()
    {
        if (closeButton != null)
        {
            EventDelegate.Remove(closeButton.onClick, OnClickClose);
        }
        if (mModel != null)
        {
            mModel.RemoveObserver("DungeonCollectStarResult", OnCollectStarResult);
        }
    }

    int curAllStar;
    protected override void CommitData()
    {
        if (mData != null)
        {

            // A zero or negative state id leaves both reward blocks as they are.
            if (mModel.mCollectStarData.starGetRewardStateAndId > 0)
            {
                NormalState();
            }
        }
        else
        {
            // With no data yet, this asks the model. The answer returns through
            // OnCollectStarResult.
            mModel.DoDungeonCollectStar();
        }
    }
    void NormalState()
    {
        XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(mModel.mCollectStarData.starGetRewardStateAndId);

        // Entry 1 also shows a hero image and moves the reward block right by 100. The hero ID is
        // the second comma field of reward1, so "a,2001,b" gives 2001.
        if (mModel.mCollectStarData.starGetRewardStateAndId == 1)
        {
            normalReward.transform.localPosition = new Vector3(100, 0, 0);
            string[] reward1 = xmlCollectStar.reward1.Split(',');
            XmlHero xmlHero = XmlModel.Get<XmlHero>(int.Parse(reward1[1]));

            Texture image = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
            heroIcon.mainTexture = image;
            heroIcon.gameObject.SetActive(true);
        }
        else
        {
            normalReward.transform.localPosition = new Vector3(0, 0, 0);
            heroIcon.gameObject.SetActive(false);
        }

        normalReward.SetActive(true);
        hasUpdateReward.SetActive(false);

        normalDescLabel.text = "[fffd00]闖普通副本收集星星達到[00ff00]" + xmlCollectStar.star_need + "顆[ffffff]即可領取：";

        // Cached for the click handlers, which compare it with star_need without counting again.
        curAllStar = mModel.GetCurStarCount();

        // Progress stops at full: 15 of 20 gives 0.75, and 25 of 20 gives 1 with the label
        // "25/20". A star_need of 0 takes this branch for any non-negative count, so the division
        // below never divides by zero.
        if (curAllStar >= xmlCollectStar.star_need)
        {
            starProgress.value = 1;
            progressLabel.text = curAllStar + "/" + xmlCollectStar.star_need;
        }
        else
        {
            starProgress.value = (float)curAllStar / (float)xmlCollectStar.star_need;
            progressLabel.text = curAllStar + "/" + xmlCollectStar.star_need;
        }

        goodsItem.Data = mModel.GetResourceValue(xmlCollectStar.reward1.ToString()).ToValue();
    }

    void UpdateState()
    {
        normalReward.SetActive(false);
        hasUpdateReward.SetActive(true);

        XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(mModel.mCollectStarData.starGetRewardStateAndId);
        // casename and reward_qua each hold two comma entries: index 0 is the plain reward and
        // index 1 the upgraded one. The quality numbers pick the color tags.
        string[] desc = xmlCollectStar.casename.Split(',');
        string[] quotity = xmlCollectStar.reward_qua.Split(',');

        updateDescLabel.text = "[ffff00]花費              可將" + ColorConfig.GetColorStr(int.Parse(quotity[0])) + desc[0] + "[ffff00]升級為[ff6600]" + ColorConfig.GetColorStr(int.Parse(quotity[1])) + desc[1];
        goldLabel.text = xmlCollectStar.upgrad_price.ToString();

        normalGoodsItem.Data = mModel.GetResourceValue(xmlCollectStar.reward1.ToString()).ToValue();
        updateGoodsItem.Data = mModel.GetResourceValue(xmlCollectStar.reward2.ToString()).ToValue();

        // The same upgrade price fills both the gold label in the description and the buy button.
        buyButtonLabel.text = xmlCollectStar.upgrad_price.ToString();
        giveItemLabel.text = "僅獲得" + desc[0];

        hasGetLabel.text = "[ffff00]已有[ff6600]" + mData.hasNum + "[ffff00]人領取";
    }

    protected void OnClickGetReward()
    {
        XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(mModel.mCollectStarData.starGetRewardStateAndId);
        // Depends on NormalState having run, because curAllStar is set only there.
        if (curAllStar >= xmlCollectStar.star_need)
        {
            // Entries with upgrad_can above zero open the upgrade choice instead of claiming.
            if (xmlCollectStar.upgrad_can > 0)
            {
                UpdateState();
            }
            else
            {
                // The second argument 0 claims the plain reward. UpdateGetReward sends 1 for the
                // upgraded one.
                mModel.DoDungeonCollectStarReward(xmlCollectStar.star_need, 0);
            }
        }
        else
        {
            LabelAlert.Show("星星未足夠，請繼續努力收集！");
        }
    }

    protected void NormalGetReward()
    {
        XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(mModel.mCollectStarData.starGetRewardStateAndId);
        // The same star check as OnClickGetReward. Too few stars does nothing here and shows no
        // alert.
        if (curAllStar >= xmlCollectStar.star_need)
        {
            mModel.DoDungeonCollectStarReward(xmlCollectStar.star_need, 0);
        }
    }

    protected void UpdateGetReward()
    {
        XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(mModel.mCollectStarData.starGetRewardStateAndId);
        if (curAllStar >= xmlCollectStar.star_need)
        {
            mModel.DoDungeonCollectStarReward(xmlCollectStar.star_need, 1);
        }
    }

    protected void OnClickClose()
    {
        if (gameObject != null)
        {
            // Destroying runs OnDestroy, which detaches the close handler and the model observer.
            Destroy(gameObject);
        }
    }

    void OnCollectStarResult(object data)
    {
        // The as-cast gives null for any other type, and a null Data makes CommitData send
        // DoDungeonCollectStar again.
        Data = mModel.mCollectStarData as ChangeHeroStarVO;
    }

    void SetSuitEffect(UISprite effectSprite, ResourceValue resourceValue)
    {
        if (resourceValue.ctype == "item")
        {
            XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(resourceValue.id);
            effectSprite.gameObject.SetActive(xmlItem.suit == 0 ? false : true);
        }
        else if (resourceValue.ctype == "item_freagment")
        {
            XmlItemFragment xmlItemFragment = XmlModel.Get<XmlItemFragment>(resourceValue.id);
            XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(xmlItemFragment.compose);
            effectSprite.gameObject.SetActive(xmlItem.suit == 0 ? false : true);
        }
    }
}
