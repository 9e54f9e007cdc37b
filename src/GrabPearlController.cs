/*
 * Runs the dragon-ball grab screen. It builds three kind toggles from fixed ids, asks
 * GrabPearlModel for the selected kind, and fills a paged, horizontally scrolled list of families,
 * the remaining grab count and a countdown. Child windows and item renderers report clicks back
 * through EventHandler. The chain runs from the snatch window to the team window, then to a
 * confirmation alert, then to the battle start with the chosen family. Model notices are
 * subscribed in Start and removed in OnDestroy, together with the timer. mPage is 1-based and
 * shared by the paging buttons, OnPage and the centering callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabPearlController : Controller
{
    private GrabPearlModel mModel;
    //中间龙珠类型
    private UIGrid mGrid;
    /// <summary>
    /// One entry per dragon-ball kind. The selected field is 1 for the chosen kind and 0 for the
    /// rest, and EventHandler and TimerHander both read and rewrite it.
    /// </summary>
    private List<PearlToggleValue> mGrabPearlList;
    //上边提示文本
    private UILabel mInfoLabel;
    //中间内容
    private UIPanel mPanel;
    private UICenterOnChild mCenter;
    private UIListContent mList;
    //分页
    private UIButton mPreviousBtn;
    private UIButton mNextBtn;
    private UILabel mPageLabel;
    //底部
    private UILabel mSurplusLabel;
    private UILabel mTimeLabel;
    private UIButton mSnatchBtn;
    //数据
    private GrabPearlValue mData;
    /// <summary>
    /// Parallel to mGrabPearlList by index, because EventHandler copies mGrabPearlList[i] into
    /// mRenderList[i]. Both must keep the same order and count.
    /// </summary>
    private List<UIPearlItemRenderer> mRenderList;

    /// <summary>
    /// Current page, 1-based, within mData.page_list. It is reset to 1 on every info response.
    /// </summary>
    private int mPage = 1;

    //抢夺窗口
    private SnatchWin mSnatchWin;
    //组队窗口
    private GrabTeamWin mGrabTeamWin;
    //抢夺记录
    private SnatchLogWin mSnatchLogWin;
    //选中的家族数据
    private FamilyDragonInfValue mSelFamily;

    //参加战斗的过程数据
    private ASObject mGoObj;

    protected override void Start()
    {
        // Must run first, because it assigns the windows, buttons and mGrabPearlList used by the
        // lines below.
        InitializeView();

        //添加点击事件监听
        mSnatchWin.eventHandler = EventHandler;
        mGrabTeamWin.eventHandler = EventHandler;
        mGrabTeamWin.eventHandler = EventHandler;

        mModel = ModelManager.GetModel<GrabPearlModel>();
        // The first request uses the first kind, the only entry built with selected flag 1.
        mModel.DoGetGrabGradonInfo(mGrabPearlList[0].id);

        //添加监听
        mModel.AddObserver("Get_grab_gradon_info", OnGrabGradonInfo);
        mModel.AddObserver("Open_fight", OnOpenFight);
        mModel.AddObserver("Open_log", OnOpenLog);

        EventDelegate.Add(mSnatchBtn.onClick, OnSnatchLog);
        EventDelegate.Add(mPreviousBtn.onClick, OnPrevious);
        EventDelegate.Add(mNextBtn.onClick, OnNext);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_grab_gradon_info", OnGrabGradonInfo);
            mModel.RemoveObserver("Open_fight", OnOpenFight);
            mModel.RemoveObserver("Open_log", OnOpenLog);
            mModel = null;
        }
        // Removed whether or not mModel is set, because OnGrabGradonInfo may have registered the
        // timer.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
        base.OnDestroy();
    }

    private void InitializeView()
    {
        mGrabPearlList = new List<PearlToggleValue>()
        {
            new PearlToggleValue(99913, 1),
            new PearlToggleValue(99914, 0),
            new PearlToggleValue(99915, 0),
        };
        mGrid = UnityHelper.Get<UIGrid>(transform, "TitleBg/Grid");
        GameObject temp = AssetManager.LoadAtModule("PearlItemRenderer", "GrabPearl");
        int i = 0;
        mRenderList = new List<UIPearlItemRenderer>();
        // One renderer per kind, instantiated under the grid. Scale and position are reset so the
        // grid lays out the children itself.
        for (; i < mGrabPearlList.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(temp) as GameObject;
            obj.transform.parent = mGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            UIPearlItemRenderer render = obj.GetComponent<UIPearlItemRenderer>();
            render.Data = mGrabPearlList[i];
            render.eventHandler = EventHandler;
            mRenderList.Add(render);
        }
        mGrid.repositionNow = true;
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
        XmlBallRob ballRob = XmlModel.GetAll<XmlBallRob>()[0];
        // The threshold shown in red comes from can_rob in the first XmlBallRob row.
        mInfoLabel.text = "家族中任意1種龍珠的數量累積達到[FF0000]" + ballRob.can_rob + "[-]或以上時,該種龍珠將可能被其他家族進行搶奪.";
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mList = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("GrabPageItemRenderer", "GrabPearl");
        mList.eventHandler = EventHandler;
        mCenter = mList.GetComponent<UICenterOnChild>();
        // When a drag settles on a page, OnMoveFinish syncs mPage and the page label.
        mCenter.onCenter = OnMoveFinish;
        mPreviousBtn = UnityHelper.GetButton(transform, "BomCanvas/PreviousBtn");
        mNextBtn = UnityHelper.GetButton(transform, "BomCanvas/NextBtn");
        mPageLabel = UnityHelper.GetLabel(transform, "BomCanvas/PageLabel");

        mSurplusLabel = UnityHelper.GetLabel(transform, "BomCanvas/SurplusLabel");
        mTimeLabel = UnityHelper.GetLabel(transform, "BomCanvas/TimeLabel");
        mSnatchBtn = UnityHelper.GetButton(transform, "BomCanvas/SnatchBtn");

        mSnatchWin = UnityHelper.Get<SnatchWin>(transform, "SnatchWin");
        mGrabTeamWin = UnityHelper.Get<GrabTeamWin>(transform, "GrabTeamWin");
        mSnatchLogWin = UnityHelper.Get<SnatchLogWin>(transform, "SnatchLogWin");

        Vector3 temp1 = mPanel.transform.localPosition;
        // Vertical offset by screen height: below 950 it is fixed at -260. Otherwise it is -240
        // minus 0.51629 per unit above 950, so a RealHeight of 1150 gives -240 - 200*0.51629 ≈
        // -343.3.
        if (Config.RealHeight < 950f)
        {
            temp1.y = -260;
        }
        else
        {
            temp1.y = -240 - (Config.RealHeight - 950f) * 0.51629f;
        }
        mPanel.transform.localPosition = temp1;
    }

    /// <summary>
    /// Handles "Get_grab_gradon_info". The payload's page_list is already split into pages by the
    /// model, so each DataProvider item is one page.
    /// </summary>
    private void OnGrabGradonInfo(object data)
    {
        mData = data as GrabPearlValue;

        mSurplusLabel.text = "[42FF00]今日剩餘搶奪次數:" + mData.grab_num + "[-]";
        mList.DataProvider = mData.page_list;

        mPage = 1;
        // Removed before any new registration, so repeated responses do not stack timer handlers.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
        // At 10 or more grabs no countdown runs. Otherwise TimerHander counts recover_time down
        // from the value just shown.
        if (mData.grab_num >= 10)
        {
            mTimeLabel.text = "次數已滿";
        }
        else
        {
            mTimeLabel.text = "[42FF00]距離下次次數恢復:" + TimeHelper.GetString(mData.recover_time) + "[-]";
            UpdateManager.GetInstance().AddTimerHandler(TimerHander, 1, -1);
        }
        // The scroll back to page 1 is deferred by 0.05 through OnDelay instead of being done
        // right after the DataProvider is set.
        UpdateManager.GetInstance().DelayCall(OnDelay, 0.05f);
    }

    private void OnDelay()
    {
        OnPage(mPage);
    }

    /// <summary>
    /// Lowers recover_time by one on each call and redraws the label. At zero it stops itself and
    /// asks for fresh info, which resets the count and the countdown through OnGrabGradonInfo.
    /// </summary>
    private void TimerHander()
    {
        if (mData.recover_time > 0)
        {
            mData.recover_time -= 1;
            mTimeLabel.text = "[42FF00]距離下次次數恢復:" + TimeHelper.GetString(mData.recover_time) + "[-]";
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
            // The refresh uses the kind currently selected.
            int selId = mGrabPearlList[0].id;
            // The last entry with selected 1 wins. If none is selected, the first kind's id stays.
            for (int i = 0; i < mGrabPearlList.Count; i++)
            {
                if (mGrabPearlList[i].selected == 1)
                {
                    selId = mGrabPearlList[i].id;
                }
            }
            mModel.DoGetGrabGradonInfo(selId);
        }
    }

    /// <summary>
    /// "Change_grab_gradon_info" carries an int kind id from a toggle renderer. "Open_snatch_win"
    /// carries a family. "Open_team_win" comes from SnatchWin. "Go_play" comes from GrabTeamWin
    /// with the fight_ids object.
    /// </summary>
    private void EventHandler(string type, object data)
    {
        switch (type)
        {
            //改变搶奪列表
            case "Change_grab_gradon_info":
                mModel.DoGetGrabGradonInfo((int)data);
                for (int i = 0; i < mGrabPearlList.Count; i++)
                {
                    if ((int)data == mGrabPearlList[i].id)
                    {
                        mGrabPearlList[i].selected = 1;
                    }
                    else
                    {
                        mGrabPearlList[i].selected = 0;
                    }
                    // Each entry is pushed back into its renderer so every toggle redraws its
                    // selected state.
                    mRenderList[i].Data = mGrabPearlList[i];
                }
                break;
            case "Open_snatch_win":
                mSnatchWin.gameObject.SetActive(true);
                mSnatchWin.Data = data;
                break;
            case "Open_team_win":
                FamilyDragonInfValue temp = data as FamilyDragonInfValue;
                // Kept so that OnGoPlay and the alert text know the target family.
                mSelFamily = temp;
                mGrabTeamWin.gameObject.SetActive(true);
                // crew_list has had the player's own entry removed by the model. GrabTeamWin
                // places that entry in its first slot.
                mGrabTeamWin.Data = mData.crew_list;
                break;
            case "Go_play":
                // Held until the alert is answered, then completed in OnGoPlay.
                mGoObj = data as ASObject;
                Alert.Show("確定要帶領隊伍攻打" + mSelFamily.family_name + "家族了嗎？", string.Empty, 15u, null, OnGoPlay);
                break;
        }
    }

    private void OnGoPlay(uint type)
    {
        // Only answer 1 starts the battle. The team's fight_ids, the target family id and the
        // model's last requested kind go to BattleTeamModel.StartDragonBattle.
        if (type == 1u)
        {
            mGoObj["enemy_family_id"] = mSelFamily.family_id;
            mGoObj["dragon_type"] = GrabPearlModel.dragon_type;
            BattleTeamModel temp = ModelManager.GetModel<BattleTeamModel>();
            temp.StartDragonBattle(mGoObj);
        }
    }

    private void OnOpenFight(object data)
    {
        // "Open_fight" is raised by the model after a successful grab result.
        mGrabTeamWin.gameObject.SetActive(false);//把组队窗口关掉
    }

    private void OnOpenLog(object data)
    {
        mSnatchLogWin.Data = data;
        mSnatchLogWin.gameObject.SetActive(true);
    }

    private void OnSnatchLog()
    {
        // The reply arrives as "Open_log" in OnOpenLog, which sets the data before showing the
        // window.
        mModel.DoGetGrabLog();
    }

    private void OnPrevious()
    {
        // The page range is 1 to page_list.Count. With an empty list OnNext also stops, since 1 >=
        // 0.
        if (mPage <= 1)
        {
            return;
        }
        mPage--;
        OnPage(mPage);
    }

    private void OnNext()
    {
        if (mPage >= mList.DataProvider.Count)
        {
            return;
        }
        mPage++;
        OnPage(mPage);
    }

    /// <summary>
    /// Scrolls so that page p starts at itemSize*(p-1), clamped so the panel never shows past the
    /// list end. With itemSize 600, 3 pages and a 700-wide panel, page 1 gives posX 0. Page 3 has
    /// only 600 left from 1200, so it gives posX 1800 - 700 = 1100. The label always shows at least
    /// 1 as the total.
    /// </summary>
    private void OnPage(int page)
    {
        int aPage = page - 1;
        int maxX = mList.itemSize * mList.DataProvider.Count;
        int posX = (maxX - (mList.itemSize * aPage)) > mPanel.width ? mList.itemSize * aPage : maxX - (int)mPanel.width;
        SpringPanel.Begin(mPanel.gameObject, new Vector3(-posX, mPanel.transform.localPosition.y), 50);
        mPageLabel.text = mPage + "/" + (mList.DataProvider.Count > 0 ? mList.DataProvider.Count : 1);
    }

    /// <summary>
    /// After centering, the centered item's Data is looked up by reference in DataProvider, and
    /// mPage becomes its 1-based index. With no centered object or renderer, nothing changes.
    /// </summary>
    private void OnMoveFinish(GameObject go)
    {
        GameObject boj = mCenter.centeredObject;
        if (boj == null)
        {
            return;
        }
        UIGrabPageItemRenderer temp = boj.GetComponent<UIGrabPageItemRenderer>();
        if (temp != null)
        {
            for(int i= 0; i < mList.DataProvider.Count; i++)
            {
                if (temp.Data == mList.DataProvider[i])
                {
                    mPage = i + 1;
                    mPageLabel.text = (i + 1) + "/" + mList.DataProvider.Count;
                    break;
                }
            }
        }
    }
}
