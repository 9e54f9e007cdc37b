/*
 * Builds the activity menu. Start sizes the scroll panel to the screen, fills a fixed list of
 * eight entries and asks ActivityModel for diamond battle info. When that reply is broadcast as
 * "activityDiamond", the diamond battle entry gets its days until opening and is redrawn. Building
 * the list also clears the user's matching notification flags. OnDestroy unsubscribes and sets
 * openType back to 0, so later replies go to the "activityDiamond" key.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour
{
    private ActivityModel mActivityModel;
    private UIListContent content;
    private ListCollection list;

    void Start()
    {
        UIPanel mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 cr = mPanel.baseClipRegion;
        // The clip height is the screen height minus 214, and its centre moves half that height
        // below the origin so the top edge stays put; RealHeight 960 gives height 746 and centre y
        // -373.
        cr.w = Config.RealHeight - 214;
        cr.y = -cr.w / 2;
        mPanel.baseClipRegion = cr;
        UIListScrollView mScroll = mPanel.gameObject.GetComponent<UIListScrollView>();//系统活动滚动组件
        mScroll.BoundsMax = new Vector3(0, 461, 0);

        list = GetDataProvider();

        content = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        content.ItemRenderer = AssetManager.LoadAtModule("ActivityItemRenderer", "Activity");
        content.eventHandler = OnClickTraining;
        content.DataProvider = list;
        content.childrenCount = list.Count;
        content.InvalidAnimateNow(2);
        SubUserInfoController.Show(this.gameObject.transform, 12, -128 + 60);
        NavigationHelper.RemoveFlag("Activity");
        mActivityModel = ModelManager.GetModel<ActivityModel>();
        mActivityModel.DoGetDiamondBattleInfoRequest();
        mActivityModel.AddObserver("activityDiamond", OnActivityDiamond);
    }

    void OnDestroy()
    {
        if (mActivityModel != null)
        {
            mActivityModel.RemoveObserver("activityDiamond", OnActivityDiamond);
            mActivityModel.openType = 0;
            mActivityModel = null;
        }
    }

    void OnActivityDiamond(object data)
    {
        DiamondBattleInfoValue monInfo = (DiamondBattleInfoValue)data;
        for (int i = 0; i < list.Count; i++)
        {
            ActivityValue temp = (ActivityValue)list[i];
            // Every entry is checked, though only one is built with this module name.
            if (temp.module == "DiamondBattle")
            {
                temp.time = SetDayLeftTime(monInfo.ctime);
                content.DataProvider.UpdateItem(temp);
            }
        }
    }

    public static int SetDayLeftTime(int time)
    {
        // The value is scaled by 1000 and divided by 86400, rounded to two places, then divided by
        // 1000 and rounded up. For time 100000 this gives 1157.41, then 1.15741, then 2 days. Abs
        // turns negative input positive, and 0 gives 0.
        decimal millsec = (decimal)time * 1000;
        decimal days1 = System.Math.Abs(System.Math.Round(millsec / 86400, 2));
        int days = (int)System.Math.Ceiling(days1 / 1000);
        return days;
    }

    ListCollection GetDataProvider()
    {
        UserValue userValue = GlobalModel.GetUser();
        ListCollection list = new ListCollection();
        ActivityValue activity = new ActivityValue();
        activity.dir = -1;
        activity.module = "BossBattle";
        // Each flag is read from ext_icon before the region below zeroes the same slots, so this
        // order must be kept.
        activity.flag = userValue.ext_icon[5] == 1;
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = 1;
        activity.module = "DiamondBattle";
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = -1;
        activity.module = "SnatchTreasure";
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = 1;
        activity.module = "LockDemonTower";
        activity.flag = userValue.ext_icon[4] > 0;
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = -1;
        activity.module = "Copper";
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = 1;
        activity.module = "MatchMagical";
        activity.flag = userValue.ext_icon[10] == 1;
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = -1;
        activity.module = "Explore";
        activity.flag = userValue.ext_icon[14] == 1;
        list.Add(activity);

        activity = new ActivityValue();
        activity.dir = 1;
        activity.module = "TreasureEvoluation";
        // Only the last entry sets isLast, which hides the connecting line in its renderer.
        activity.isLast = true;
        list.Add(activity);

        #region 清空红点提示
        userValue.ext_icon[4] = 0;
        userValue.ext_icon[5] = 0;
        userValue.ext_icon[10] = 0;
        userValue.ext_icon[14] = 0;
        #endregion
        return list;
    }

    void OnClickTraining(string type, object data)
    {
        ActivityValue act = data as ActivityValue;
        ModuleManager.Show(act.module);
    }
}
