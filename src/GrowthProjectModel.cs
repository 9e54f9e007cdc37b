/*
 * Holds the growth project state and talks to the server over two socket routes: 24/7 fetches the
 * project, and 24/8 buys or claims. Each successful open reply replaces growthProjectValue and
 * notifies grow_open_treasure_succeed. Each successful buy or claim reply notifies its observers,
 * shows feedback and requests a fresh open, so the screen redraws from new data. The level and
 * gold of the last request are kept to decide that feedback.
 */
using System;
using System.Collections.Generic;


public class GrowthProjectModel : Model
{
    private SocketManager mSocketManager;

    private ListCollection mRewardListCollection;

    public GrowthProjectValue growthProjectValue;

    private int mLevel;
    private int mGold;
    public GrowthProjectModel()
    {

        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 7, OnGrowOpenTreasureCallback, true);
        mSocketManager.RegisterCallback(24, 8, OnGetGrowTreasureCallback, true);
    }
    private void OnGrowOpenTreasureCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            growthProjectValue = ObjectHelper.Get<GrowthProjectValue>(response);
            NotifyAnObserver("grow_open_treasure_succeed");   
        }
    }
    private void OnGetGrowTreasureCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            List<ResourceValue> listResourceValue = new List<ResourceValue>();
            NotifyAnObserver("get_grow_treasure_succeed");

            // Level 0 marks a purchase, since DoGetGrowTreasure(1) leaves level at its default of
            // 0.
            if (this.mLevel == 0)   // 购买
            {
                LabelAlert.Show("購買成功\n\n[00FF00]成長計劃[-]");
            }
            else
            {
                // The claimed amount is shown as a reward of resource id 99902, with the gold sent
                // in the request as its count.
                ResourceValue vo = new ResourceValue();
                vo.ctype = "resource";
                vo.id = 99902;
                vo.num = mGold;
                listResourceValue.Add(vo);
                RewardPopup.Show(listResourceValue, null);
            }

            // 刷新当前界面
            DoGrowOpenTreasure();
        }
    }

    /// <summary>
    /// 整理出可用于顯示的 ListCollection
    /// </summary>
    public ListCollection GetRewardListConllection()
    {
        if (growthProjectValue == null)
        {
            return null;
        }

        // The earlier collection is emptied before it is replaced, so a caller still holding it
        // sees no rows.
        if (mRewardListCollection != null)
        {
            mRewardListCollection.Clear();
            mRewardListCollection = null;
        }

        // The list holds comma-separated entries of level|gold|status; 10|100|2,20|200|1 yields
        // two rows, the first claimed and the second claimable. int.Parse throws on any malformed
        // field.
        string[] list = growthProjectValue.list.Split(',');
        mRewardListCollection = new ListCollection();

        for (int i = 0; i < list.Length; i++)
        {
            string[] subList = list[i].Split('|');
            GrowthProjectItemValue vo = new GrowthProjectItemValue();
            vo.level = int.Parse(subList[0]);
            vo.gold = int.Parse(subList[1]);
            vo.status = int.Parse(subList[2]);
            mRewardListCollection.Add(vo);
        }
        return mRewardListCollection;
    }


    /**
     * 打开成长基金界面
     */
    public void DoGrowOpenTreasure()
    {
        mSocketManager.PushMessage(24, 7, null);
    }

    /**
     * 领取和购买成长基金
     * @param type  1购买，2领取 
     * @param level  成长基金档位 
     * @param gold  领取金额
     */
    public void DoGetGrowTreasure(int type, int level=0, int gold=0)
    {
        this.mGold = gold;

        ASObject param = new ASObject();
        param["type"] = type;
        mLevel = level;
        // The level key is sent only when non-zero, so a purchase carries just the type.
        if (level != 0)
        {
            param["level"] = level;
        }
        mSocketManager.PushMessage(24, 8, param);
    }
}
