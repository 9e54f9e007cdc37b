/*
 * Main family dungeon window. Data (a FamilyFuBenValue) is applied in Update: it fills the level,
 * build and attempt labels and the dungeon list, updating existing rows in place when a list is
 * already shown. While this window is on screen, a 5-second timer asks the model to reload dungeon
 * data. The model's Get_copy_team notification stops that timer and opens the team window, and
 * closing the team window restarts it through GoTimer. Events from list rows and from the team
 * window all go to OnEventHandler, which maps them to model calls and asks for confirmation before
 * any team action that would use assist attempts.
 */
using UnityEngine;

public class ArmyCopyWin : MonoBehaviour {

    private UILabel mLvLabel;
    private UILabel mLeftInfoLabel;
    private UILabel mTimeLabel;
    private UILabel mRightInfoLabel;
    private UILabel mFrequencyLabel;

    /// <summary>
    /// Both child windows are found under this window's transform and are shown or hidden by it.
    /// </summary>
    private ArmyCopyRankWin mCopyRankWin;
    private ArmyCopyExplainWin mCopyExplainWin;
    private bool mInvalidData = false;
    private System.Object mData;
    private EventHandler mCloseHandler;

    private UIPanel mPanel;
    protected UIListContent mListContent;

    private ArmyGroupModel mModel;
    private string mTeamId;

    private int mCreateTeamId;

    private FamilyFuBenValue mCopy;
	
    void Start()
    {
        mLvLabel = UnityHelper.GetLabel(transform, "LvLabel");
        mLeftInfoLabel = UnityHelper.GetLabel(transform, "LeftInfoLabel");
        mTimeLabel = UnityHelper.GetLabel(mLeftInfoLabel, "TimeLabel");
        mRightInfoLabel = UnityHelper.GetLabel(transform, "RightInfoLabel");
        mFrequencyLabel = UnityHelper.GetLabel(transform, "PromptCanvas/FrequencyLabel");
        mCopyRankWin = UnityHelper.Get<ArmyCopyRankWin>(transform, "ArmyCopyRankWin");
        mCopyExplainWin = UnityHelper.Get<ArmyCopyExplainWin>(transform, "ArmyCopyExplainWin");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");

        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyItemRenderer","ArmyGroup");

        mModel = ModelManager.GetModel<ArmyGroupModel>();
        // The matching RemoveObserver is in OnDestroy.
        mModel.AddObserver("Get_copy_team", OnSetTeam);
        mListContent.eventHandler = OnEventHandler;

        mCopyRankWin.eventHandler = OnEventHandler;
        // The team window's close handler restarts the polling that OnSetTeam stopped.
        mCopyRankWin.CloseHandler = GoTimer;

        // The expression is integer arithmetic in a 640-wide design space. For example, a 640×1136
        // screen gives 640*1136/640 = 1136.
        float mMaxHeight = 640 * Screen.height / Screen.width;

        Vector4 v = new Vector4();
        Vector4 vv = mPanel.baseClipRegion;
        v.x = vv.x;
        v.z = vv.z;
        v.w = mMaxHeight - 420;
        // This keeps the clip region's top edge at y = 20, with the height growing downward: y +
        // w/2 = 20. With a height of 1136, w = 716 and y = -338.
        v.y = -v.w / 2 + 20;
        mPanel.baseClipRegion = v;

        SubUserInfoController.Show(gameObject.transform, 53, -68);
    }

    void OnDestroy()
    {
        // The timer and the observer are removed so that neither one calls into a destroyed
        // window.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_copy_team", OnSetTeam);
            mModel = null;
        }
    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    void CommitData()
    {
        if (mData != null)
        {
            FamilyFuBenValue value = mData as FamilyFuBenValue;
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            mLvLabel.text = "[ffc300]Lv." + value.teachInfo.lv;
            mLeftInfoLabel.text = "[ffff00]開放時間:[-]";
            mTimeLabel.text = "12:00 - 14:00\n18:00 - 20:00";
            // This shows how many build points remain to the next level. For example, max 500 and
            // cur 320 give "180", and equal values give "MAX".
            string needDegree = (value.teachInfo.max - value.teachInfo.cur) != 0 ? (value.teachInfo.max - value.teachInfo.cur).ToString() : "MAX";
            mRightInfoLabel.text = "[ffc300]總建設度：[-]" + model.MyFamilyData.familyInfo.allscore + "\n[ffc300]升級所需：[-]" + needDegree;
            mFrequencyLabel.text = "剩餘次數:[00ff00]" + value.curproc + "/" + value.max_fight + "[-]次\n協助次數:[ffff00]" + value.suproc + "/" + value.max_sup + "次[-]";
            // The first fill sets the list directly. Later fills copy fuid, num and status into
            // the existing items index by index, keeping the scroll position. When the lengths
            // differ, each index past the shorter list replaces the whole provider with the new
            // list.
            if (mListContent.DataProvider == null)
            {
                mListContent.DataProvider = value.list;
                mListContent.ResetPosition();
                mListContent.InvalidAnimateNow(1); 
            }
            else
            {
                // This local is the shown list. It hides the mData field inside this block.
                ListCollection mData = mListContent.DataProvider;
                int max = mData.Count > value.list.Count ? mData.Count : value.list.Count;
                for (int i = 0; i < max;i++)
                {
                    if(mData.Count > i && value.list.Count >i)
                    {
                        FamilyFubenListValue a = mData[i] as FamilyFubenListValue;
                        FamilyFubenListValue b = value.list[i] as FamilyFubenListValue;
                        a.fuid = b.fuid;
                        a.num = b.num;
                        a.status = b.status;
                        mData.UpdateItem(mData[i]);
                    }
                    else
                    {
                        mListContent.DataProvider = value.list;
                        mListContent.ResetPosition();
                        mListContent.InvalidAnimateNow(1);
                    }

                }
            }

            // Every data refresh restarts the 5-second poll.
            GoTimer(null);
        }
    }

    void GoTimer(object data)
    {
        // Any earlier registration is removed first, so repeated calls leave a single timer
        // handler.
        CloseTimer();
        UpdateManager.GetInstance().AddTimerHandler(TimerHander, 5.0f, -1);
    }

    void TimerHander()
    {
        mModel.OnOpenFuBen();
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler.Invoke(mData);
        }
        CloseTimer();
        // The provider is cleared so that the next CommitData takes the first-fill path and resets
        // the scroll.
        mListContent.DataProvider = null;
        gameObject.SetActive(false);
    }

    public void CloseTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    /// <summary>
    /// This is the Alert callback, where type 1 is taken as confirmation. The team id comes from
    /// mTeamId because the callback receives only the type.
    /// </summary>
    void OnJoinFuBenTeam(uint type)
    {
        if (type == 1)
        {
            mModel.OnTeamJoin(mTeamId);
        }
    }

    void OnCreateFuBenTeam(uint type)
    {
        if(type == 1)
        {
            mModel.OnMakeTeam(mCreateTeamId);
        }
    }

    void OnEventHandler(string type, object data)
    {
        switch(type)
        {
            case "Open_copy_team_win":
                // mCopy is stored here and later read by Create_copy_team and Join_copy_team for
                // the attempt counts, so a team window must have been opened first.
                mCopy = mData as FamilyFuBenValue;
                FamilyFubenListValue value = data as FamilyFubenListValue;
                mCopyRankWin.Data = value;
                // The reply comes back through the Get_copy_team notification to OnSetTeam.
                mModel.OnGetFuBenTeamInfo(value.fuid);
                break;
            case "Open_copy_reward_win":
                FamilyFubenListValue copy = data as FamilyFubenListValue;
                XmlBpDungeon bp = XmlModel.Get<XmlBpDungeon>(copy.fuid);
                // mission_rewards holds '|'-separated entries, each in the form "type,id,count".
                // For example, "1,2001,3" gives ctype "item", id 2001 and num 3. A type outside
                // 1–13 leaves ctype unset.
                string[] rewards = bp.mission_rewards.Split('|');
                ListCollection items = new ListCollection();
                for(int i=0;i<rewards.Length;i++)
                {
                    string[] datas = rewards[i].Split(',');
                    ResourceValue rv = new ResourceValue();
                    rv.id = int.Parse(datas[1]);
                    rv.num = int.Parse(datas[2]);
                    switch (int.Parse(datas[0]))
                    {
                        case 1:
                            rv.ctype = "item";
                            break;
                        case 2:
                            rv.ctype = "item_freagment";
                            break;
                        case 3:
                            rv.ctype = "treasure";
                            break;
                        case 4:
                            rv.ctype = "treasure_freagment";
                            break;
                        case 5:
                            rv.ctype = "dress";
                            break;
                        case 6:
                            rv.ctype = "item_consume";
                            break;
                        case 7:
                            rv.ctype = "hero";
                            break;
                        case 8:
                            rv.ctype = "hero_fragment";
                            break;
                        case 9:
                            rv.ctype = "resource";
                            break;
                        case 10:
                            rv.ctype = "star_gift";
                            break;
                        case 11:
                            rv.ctype = "box";
                            break;
                        case 12:
                            rv.ctype = "genuine_energy";
                            break;
                        case 13:
                            rv.ctype = "form_method";
                            break;
                    }
                    items.Add(rv.ToValue());
                }
                // The popup is shown once, after every entry has been added.
                RewardShowPopup.Show(items, "勝利概率掉落", bp.coins, null, string.Empty);
                break;
            case "Create_copy_team":
                mCreateTeamId = (int)data;
                // When no own attempts remain but assist attempts do, the user confirms first, and
                // OnCreateFuBenTeam then uses the stored mCreateTeamId.
                if (mCopy.curproc <= 0 && mCopy.suproc > 0)
                {
                    Alert.Show("使用協助次數創建隊伍不會獲得物品獎勵,,銀幣獎勵可正常獲得，是否繼續", string.Empty, 15, null, OnCreateFuBenTeam);
                }
                else
                {
                    mModel.OnMakeTeam((int)data);
                }
                break;
            case "Join_copy_team":
                mTeamId = (string)data;
                if (mCopy.curproc <= 0 && mCopy.suproc > 0)
                {
                    Alert.Show("協助不會獲得物品獎勵,,銀幣獎勵可正常獲得，是否繼續", string.Empty, 15, null, OnJoinFuBenTeam);
                }
                else
                {
                    mModel.OnTeamJoin((string)data);
                }
                break;
            case "Out_copy_team":
                mModel.OnTeamOut();
                break;
            case "Dissolution_copy_team":
                mModel.OnTeamDelete();
                break;
            case "Copy_team_go_fight":
                mModel.OnTeamFight();
                break;
            case "Refresh_copy_team_win":
                mModel.OnOpenFuBen();
                // Refresh reloads both the dungeon list and the open dungeon's teams.
                mModel.OnGetFuBenTeamInfo(mModel.openTeamFubenID);
                break;
            case "Open_copy_explain_win":
                // The explain window is fed the record for the model's open dungeon, not the data
                // passed with the event.
                mCopyExplainWin.Data = XmlModel.Get<XmlBpDungeon>(mModel.openTeamFubenID);
                mCopyExplainWin.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Polling stops while the team window is open. The small-team list wins whenever it has
    /// entries. Otherwise the big-team list is shown, even when empty, and CommitList then shows
    /// create mode.
    /// </summary>
    void OnSetTeam(object data)
    {
        CloseTimer();
        mCopyRankWin.gameObject.SetActive(true);
        if(mModel.CopySmallTeamList.Count != 0)
        {
            mCopyRankWin.List = mModel.CopySmallTeamList;
        }
        else if(mModel.CopyBigTeamList.Count != 0)
        {
            mCopyRankWin.List = mModel.CopyBigTeamList;
        }
        else
        {
            mCopyRankWin.List = mModel.CopyBigTeamList;
        }
    }

}
