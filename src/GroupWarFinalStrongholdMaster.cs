/*
 * Shows one city's stronghold: its configured rewards, the owning family and its heroes. Start
 * hides the owner and hero parts, registers for the model's "GetStrongholdInfoSucceed" notice and
 * requests the data for cityID. The handler then fills everything, reusing renderers from earlier
 * fills and adding more only when needed. OnDestroy removes the observer.
 */
using UnityEngine;
using System.Collections.Generic;


public class GroupWarFinalStrongholdMaster : UIItemRenderer
{
    /// <summary>
    /// Must be set before Start runs, because Start requests the data for this ID and the handler
    /// looks up its reward config.
    /// </summary>
    public int cityID;

    private GameObject mMaster;
    private UIPatternItemRenderer mPattern;
    private UILabel mName;
    private UILabel mServer;
    private UIGrid mGrid1;
    private UIGrid mGrid2;

    private List<UIGoodsItemRenderer> mGoods;
    private List<UIGroupWarFiveHeroRender> mHeroes;

    private GameObject mHeroRender;
    private GameObject mGoodsRender;

    private GroupWarModel mModel;

    protected override void Start()
    {
        mGrid1 = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
        mMaster = UnityHelper.GetObject(transform, "Master");
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(mMaster, "PatternItemRenderer");
        mName = UnityHelper.GetLabel(mMaster, "Name");
        mServer = UnityHelper.GetLabel(mMaster, "Server");
        mGrid2 = UnityHelper.Get<UIGrid>(transform, "FiveHero/Grid");

        mHeroRender = AssetManager.LoadAtModule("GroupWarFiveHeroRender", "GroupWar");
        mGoodsRender = AssetManager.LoadAtControls("GoodsItemRenderer");

        mHeroes = new List<UIGroupWarFiveHeroRender>();
        mGoods = new List<UIGoodsItemRenderer>();
        // The owner and hero sections stay hidden until the reply arrives.
        mMaster.SetActive(false);
        mGrid2.gameObject.SetActive(false);

        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetStrongholdInfoSucceed", OnGetStrongholdInfoSucceed);
        // The reply arrives through OnGetStrongholdInfoSucceed.
        mModel.DoGetFinal2(cityID, 0, 1, string.Empty);

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetStrongholdInfoSucceed", OnGetStrongholdInfoSucceed);
            mModel = null;
        }
    }

    private void OnGetStrongholdInfoSucceed(object data)
    {
        // If the city has no config entry, the reward list is skipped and earlier reward renderers
        // are left as they were.
        XmlGvGCity temp = XmlModel.Get<XmlGvGCity>(cityID);
        if (temp != null)
        {
            // city_reward holds entries split by '|', each "bid:id:num"; for example "2:1001:5"
            // becomes bid 2, id 1001, num 5. Renderers are only ever added, so extras left from a
            // longer earlier list are hidden below.
            string[] items = temp.city_reward.Split('|');
            for (int i = mGoods.Count; i < items.Length; ++i)
            {
                GameObject go = NGUITools.AddChild(mGrid1.gameObject, mGoodsRender);
                UIGoodsItemRenderer renderer = go.GetComponent<UIGoodsItemRenderer>();
                renderer.eventHandler = OnClickGoods;
                mGoods.Add(renderer);
            }
            mGrid1.repositionNow = true;

            for (int i = 0; i < mGoods.Count; ++i)
            {
                if (i < items.Length)
                {
                    string[] item = items[i].Split(':');
                    ResourceValue value = new ResourceValue();
                    value.bid = int.Parse(item[0]);
                    value.id = int.Parse(item[1]);
                    value.num = int.Parse(item[2]);
                    mGoods[i].Data = value.ToValueByBID();
                    mGoods[i].gameObject.SetActive(true);
                }
                else
                {
                    mGoods[i].gameObject.SetActive(false);
                }
            }
        }

        GroupWarStrongholdMasterValue v = data as GroupWarStrongholdMasterValue;
        mMaster.SetActive(true);
        mGrid2.gameObject.SetActive(true);
        // An empty family name means no owner: the pattern and server are cleared and the name
        // shows "無".
        if (v.building_info.family_name == string.Empty)
        {
            mPattern.Data = string.Empty;
            mName.text = "無";
            mServer.text = string.Empty;
        }
        else
        {
            mPattern.Data = v.building_info.pattern;
            mName.text = v.building_info.family_name;
            // The server id is shown in square brackets, e.g. 7 becomes "[7]".
            mServer.text = "[" + v.building_info.platformid + "]";
        }

        // Same pooling as the rewards: the pool grows to five_hero.Count, the first entries are
        // filled and the rest are hidden.
        for (int i = mHeroes.Count; i < v.five_hero.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(mGrid2.gameObject, mHeroRender);
            mHeroes.Add(go.GetComponent<UIGroupWarFiveHeroRender>());
        }
        mGrid2.repositionNow = true;

        for (int i = 0; i < mHeroes.Count; ++i)
        {
            if (i < v.five_hero.Count)
            {
                mHeroes[i].Data = v.five_hero[i];
                mHeroes[i].gameObject.SetActive(true);
            }
            else
            {
                mHeroes[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnClickGoods(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
