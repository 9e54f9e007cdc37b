/*
 * Team window for one family dungeon, fed by its parent. The Data and List setters only store a
 * value and set a flag, and Update applies them on the next frame. The type of the first list
 * entry picks the mode. An empty or big-team list shows create and refresh buttons. A small-team
 * list shows the members and a leave button, and the first member, if it is the current user, also
 * gets the auto-fight toggle and the disband label. Clicks and row events go to the parent as
 * named events through eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyCopyRankWin : MonoBehaviour {

    private UIButton mCloseBtn;
    private UIButton mRewardBtn;
    private UIButton mCreateRankBtn;
    private UIButton mChatBtn;
    private UIButton mInviteBtn;
    private UIButton mLeaveBtn;
    private UILabel mLeaveLabel;
    private UIButton mRefreshBtn;

    private UISprite mHeroIcon;
    private UILabel mName;
    private UILabel mEnemyNum;
    private UIPanel mPanel;
    private UIButton mExplainBtn;

    protected UIToggle mAutoCheck;

    private int mAutoValue;

    private UILabel mSilverNum;
    /// <summary>
    /// This is a dirty flag. Data sets it and Update clears it before calling CommitData.
    /// </summary>
    private bool mInvalidData = false;
    private System.Object mData;

    private bool mInvalidList = false;
    private ListCollection mList;


    private EventHandler mCloseHandler;

    /// <summary>
    /// The owner must assign this before any button is clicked. Every action invokes it without a
    /// null check.
    /// </summary>
    public TypeEventHandler eventHandler;
    protected UIListContent mListContent;

    void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform , "CloseBtn");
        mRewardBtn = UnityHelper.GetButton(transform, "RewardBtn");
        mExplainBtn = UnityHelper.GetButton(transform, "ExplainBtn");
        mCreateRankBtn = UnityHelper.GetButton(transform, "Btns/CreateRankBtn");
        mAutoCheck = UnityHelper.Get<UIToggle>(transform, "Btns/AutoCheck");
        mChatBtn = UnityHelper.GetButton(transform, "Btns/ChatBtn");
        mInviteBtn = UnityHelper.GetButton(transform, "Btns/InviteBtn");
        mLeaveBtn = UnityHelper.GetButton(transform, "Btns/LeaveBtn");
        // This is the leave button's own label. CommitList switches its text between disband and
        // leave, depending on whether the user is first in the team.
        mLeaveLabel = UnityHelper.GetLabel(mLeaveBtn,"Label");
        mRefreshBtn = UnityHelper.GetButton(transform, "Btns/RefreshBtn");
        mHeroIcon = UnityHelper.GetSprite(transform, "HeroImage/HeroIcon");
        mHeroIcon.transform.localPosition = new Vector3(-6,0,0);
        mName = UnityHelper.GetLabel(transform, "Name/Label");
        mEnemyNum = UnityHelper.GetLabel(transform, "EnemyNum");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mSilverNum = UnityHelper.GetLabel(transform, "Silver/SilverNum");

        // The big-team renderer is the default. CommitList swaps renderers when a small-team list
        // arrives.
        mListContent = UnityHelper.Get<UIListContent>(mPanel,"ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyBigTeamItemRenderer", "ArmyGroup");
        mListContent.DataProvider = null;
        mListContent.eventHandler = OnEventHandler;

        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mRewardBtn.onClick, OnReward);
        EventDelegate.Add(mExplainBtn.onClick , OnExplain);
        EventDelegate.Add(mCreateRankBtn.onClick, OnCreateRank);
        EventDelegate.Add(mChatBtn.onClick, OnChat);
        EventDelegate.Add(mInviteBtn.onClick, OnInvit);
        EventDelegate.Add(mLeaveBtn.onClick, OnLeave);
        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
        EventDelegate.Add(mAutoCheck.onChange, OnAutoCheckChange);

    }

    /// <summary>
    /// Data is applied before List. When both are set in the same frame, CommitList's lookups
    /// through mData see the new dungeon.
    /// </summary>
    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
        if(mInvalidList)
        {
            mInvalidList = false;
            CommitList();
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

    /// <summary>
    /// mData must be a FamilyFubenListValue. Its fuid selects the XmlBpDungeon record that gives
    /// the icon, name, army count and coin reward.
    /// </summary>
    void CommitData()
    {
        if(mData != null)
        {
            FamilyFubenListValue copy = mData as FamilyFubenListValue;
            XmlBpDungeon bp = XmlModel.Get<XmlBpDungeon>(copy.fuid);
            mHeroIcon.spriteName = bp.head_icon;

            mName.text = bp.name;
            // The [42FF00]…[-] pair is a colour tag that the label renders.
            mEnemyNum.text = "[42FF00]敵人部隊數: " + bp.army_num_simple + "[-]";
            mSilverNum.text = bp.coins.ToString();
        }
    }

    public ListCollection List
    {
        set
        {
            mList = value;
            mInvalidList = true;
        }
    }

    /// <summary>
    /// The list contents decide which buttons are shown. The leave button is shown only in
    /// small-team mode, which OnLeave relies on.
    /// </summary>
    void CommitList()
    {
        if(mList != null)
        {
            // With no teams, the user can only create a team or refresh the list.
            if(mList.Count == 0)
            {
                mListContent.DataProvider = mList;
                mLeaveBtn.gameObject.SetActive(false);
                mAutoCheck.gameObject.SetActive(false);
                mCreateRankBtn.gameObject.SetActive(true);
                mRefreshBtn.gameObject.SetActive(true);
                mCreateRankBtn.isEnabled = true;
            }
            else
            {
                // Only the first entry is type-checked, so the whole list is treated as one kind.
                if(mList[0] is FamilyBigTeamValue )
                {
                    mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyBigTeamItemRenderer","ArmyGroup");
                    mLeaveBtn.gameObject.SetActive(false);
                    mCreateRankBtn.gameObject.SetActive(true);
                    mRefreshBtn.gameObject.SetActive(true);
                    mCreateRankBtn.gameObject.SetActive(true);
                    mAutoCheck.gameObject.SetActive(false);
                    mCreateRankBtn.isEnabled = true;

                }
                else if(mList[0] is FamilySmallTeamValue)
                {
                    FamilySmallTeamValue first = mList[0] as FamilySmallTeamValue;
                    mRefreshBtn.gameObject.SetActive(false);
                    // The first entry is treated as the team owner. Only the owner may auto-fight,
                    // create or invite, and the owner's leave button disbands the team.
                    if (first.userid == GlobalModel.GetUser().id)
                    {
                        mAutoCheck.gameObject.SetActive(true);
                        mLeaveLabel.text = "解散隊伍";
                        mCreateRankBtn.isEnabled = true;
                        mInviteBtn.isEnabled = true;
                    }
                    else
                    {
                        mAutoCheck.gameObject.SetActive(false);
                        mLeaveLabel.text = "離開隊伍";
                        mCreateRankBtn.isEnabled = false;
                        mInviteBtn.isEnabled = false;
                    }
                    mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopySmallTeamItemRenderer","ArmyGroup");
                    mLeaveBtn.gameObject.SetActive(true);
                    mCreateRankBtn.gameObject.SetActive(false);

                    // For the entry with pri == 1, the team size is recorded and compared with the
                    // dungeon's team_num. For example, with team_num 3, three members and the
                    // toggle on, one Copy_team_go_fight event fires and the loop stops.
                    for (int i = 0; i < mList.Count; i++ )
                    {
                        FamilySmallTeamValue value = mList[i] as FamilySmallTeamValue;
                        if(value.pri == 1)
                        {
                            FamilyFubenListValue copy = mData as FamilyFubenListValue;
                            XmlBpDungeon bp = XmlModel.Get<XmlBpDungeon>(copy.fuid);
                            value.cur_num = mList.Count;
                            value.max_num = bp.team_num;
                            if(mAutoCheck.value && value.cur_num >= value.max_num)
                            {
                                eventHandler.Invoke("Copy_team_go_fight",null);
                                break;
                            }
                        }
                    }
                }
                // The provider is set after the renderer choice so that rows are built with the
                // chosen prefab.
                mListContent.DataProvider = mList;
            }
        }
    }

    /// <summary>
    /// Closing notifies the close handler, hides the window, asks the model to reload the dungeon
    /// list and clears the toggle. If the user is in a small team, it then leaves or disbands that
    /// team. mList must already have been set, because mList.Count is read.
    /// </summary>
    void OnClose() 
    {
        AudioManager.PlayButtonSound();
        if(mCloseHandler != null)
        {
            mCloseHandler.Invoke(mData);
        }
        gameObject.SetActive(false);
        ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
        model.OnOpenFuBen();
        // Clearing the toggle fires onChange. OnAutoCheckChange returns at once when the value is
        // false.
        mAutoCheck.value = false;
        if(mList.Count != 0)
        {
            if(mList[0] is FamilySmallTeamValue)
            {
                FamilySmallTeamValue value = mList[0] as FamilySmallTeamValue;
                if (value.userid == GlobalModel.GetUser().id)
                {
                    eventHandler.Invoke("Dissolution_copy_team",null);
                }
                else
                {
                    eventHandler.Invoke("Out_copy_team",null);
                }
            }
        }
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    void OnReward() 
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Open_copy_reward_win",mData);
    }

    void OnExplain()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Open_copy_explain_win", mData);
    }

    void OnCreateRank()
    {
        AudioManager.PlayButtonSound();
        FamilyFubenListValue copy = mData as FamilyFubenListValue;
        // The dungeon id is passed as a boxed int, and the parent unboxes it with (int).
        eventHandler.Invoke("Create_copy_team", copy.fuid);
    }

    void OnChat() 
    {
        AudioManager.PlayButtonSound();
        ChatModel model = ModelManager.GetModel<ChatModel>();
        // The channel is set before the chat module is shown, so chat opens on channel 2.
        model.DefaultChannel = 2;
        ModuleManager.Show("Chat", ModuleManager.Parent, false);
    }

    void OnInvit() 
    {
        AudioManager.PlayButtonSound();
    }

    void OnLeave() 
    {
        mAutoCheck.value = false;
        AudioManager.PlayButtonSound();
        // This is reached only in small-team mode, where the leave button is visible, so mList[0]
        // is a FamilySmallTeamValue.
        FamilySmallTeamValue value = mList[0] as FamilySmallTeamValue;
        if(value.userid == GlobalModel.GetUser().id)
        {
            eventHandler.Invoke("Dissolution_copy_team", null);
        }
        else
        {
            eventHandler.Invoke("Out_copy_team", null);
        }
    }

    void OnRefresh() 
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Refresh_copy_team_win",null);
    }

    /// <summary>
    /// Only the join and fight events from rows are passed on to the parent. Any other type is
    /// ignored.
    /// </summary>
    void OnEventHandler(string type ,object data)
    {
        switch(type)
        {
            case "Join_copy_team":
                eventHandler.Invoke("Join_copy_team",data);
                break;
            case "Copy_team_go_fight":
                eventHandler.Invoke("Copy_team_go_fight", data);
                break;
        }
    }

    /// <summary>
    /// This runs the same full-team check as CommitList the moment the user ticks the toggle, so a
    /// team that is already full fights at once. Unticking does nothing. The toggle is visible only
    /// in small-team mode, so mList is non-empty here.
    /// </summary>
    private void OnAutoCheckChange()
    {
        if(mAutoCheck.value == false)
        {
            return;
        }
        if (mList[0] is FamilySmallTeamValue)
        {
            for (int i = 0; i < mList.Count; i++)
            {
                FamilySmallTeamValue value = mList[i] as FamilySmallTeamValue;
                if (value.pri == 1)
                {
                    FamilyFubenListValue copy = mData as FamilyFubenListValue;
                    XmlBpDungeon bp = XmlModel.Get<XmlBpDungeon>(copy.fuid);
                    value.cur_num = mList.Count;
                    value.max_num = bp.team_num;
                    if (mAutoCheck.value && value.cur_num >= value.max_num)
                    {
                        eventHandler.Invoke("Copy_team_go_fight", null);
                        break;
                    }
                }
            }
        }
    }

}
