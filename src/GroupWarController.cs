/*
 * Drives the group war lobby screen. Start looks up the labels and buttons, wires the click
 * handlers, subscribes to four GroupWarModel events and asks the model to initialise.
 * OnInitSucceed takes a GroupWarValue and fills in the registration status, the headline countdown
 * or phase text, and the six round buttons. A countdown ticks through TimerHandler; at zero it
 * notifies TIME_FINISH and re-initialises, which leads back into OnInitSucceed. Other buttons
 * either send a model request whose success handler opens a panel, or add a popup prefab as a
 * child of this object.
 */
using UnityEngine;

public class GroupWarController : Controller
{
    /// <summary>
    /// Phase names indexed by showinfo.sid in the "in progress" headline. Index 0 is unused, 1 to 3
    /// all read as the preliminary round, and 4 to 6 are the city, affiliated and palace battles.
    /// </summary>
    private string[] mEventString = new string[] { string.Empty, "預選賽", "預選賽", "預選賽", "城市爭奪戰", "附屬爭奪戰", "皇城爭奪戰" };
    private UILabel mStartTime;
    private UILabel mGroupInfo;
    private UIButton mRegister;
    private UILabel mRegisterLabel;
    private UILabel mRegisterStatus;
    /// <summary>
    /// Slots 0 to 2 are Preliminary1–3 and slots 3 to 5 are Final1–3, in the same order as
    /// mEventButton. This lets index i in both arrays match value.round[i].
    /// </summary>
    private UILabel[] mTimeLabel;
    private UIButton[] mEventButton;
    private GroupWarAddition mAddition;
    private GroupWarSignList mSignList;
    private GroupWarRewardReview mRewardReview;
    private GameObject mDescription;
    private GameObject mOtherNavigations;
    private GameObject mOtherButtons;
    /// <summary>
    /// Prefix text and remaining countdown value shared between two methods: OnInitSucceed sets
    /// them, and TimerHandler decrements mCountTime and redraws mStartTime on each tick.
    /// </summary>
    private string mCountText;
    private int mCountTime;
    private GroupWarModel mModel;

    protected override void Start()
    {
        GameObject center = UnityHelper.GetObject(this.transform, "Center");
        GameObject bottom = UnityHelper.GetObject(this.transform, "Bottom");

        mStartTime = UnityHelper.GetLabel(bottom, "StartTime");
        mGroupInfo = UnityHelper.GetLabel(bottom, "GroupInfo");
        mRegister = UnityHelper.GetButton(bottom, "Register");
        mRegisterLabel = UnityHelper.GetLabel(mRegister, "Label");
        mRegisterStatus = UnityHelper.GetLabel(bottom, "RegisterStatus");
        mOtherNavigations = UnityHelper.GetObject(bottom, "More/OtherNavigations");
        mOtherButtons = UnityHelper.GetObject(mOtherNavigations, "Buttons");

        mTimeLabel = new UILabel[6];
        mTimeLabel[0] = UnityHelper.GetLabel(center, "Preliminary1/Label");
        mTimeLabel[1] = UnityHelper.GetLabel(center, "Preliminary2/Label");
        mTimeLabel[2] = UnityHelper.GetLabel(center, "Preliminary3/Label");
        mTimeLabel[3] = UnityHelper.GetLabel(center, "Final1/Label");
        mTimeLabel[4] = UnityHelper.GetLabel(center, "Final2/Label");
        mTimeLabel[5] = UnityHelper.GetLabel(center, "Final3/Label");

        mEventButton = new UIButton[6];
        mEventButton[0] = UnityHelper.GetButton(center, "Preliminary1");
        mEventButton[1] = UnityHelper.GetButton(center, "Preliminary2");
        mEventButton[2] = UnityHelper.GetButton(center, "Preliminary3");
        mEventButton[3] = UnityHelper.GetButton(center, "Final1");
        mEventButton[4] = UnityHelper.GetButton(center, "Final2");
        mEventButton[5] = UnityHelper.GetButton(center, "Final3");

        mModel = ModelManager.GetModel<GroupWarModel>();
        // Observers are registered before DoInitiliaze so the init response has a handler waiting;
        // each one is removed again in OnDestroy.
        mModel.AddObserver(GroupWarEventType.INIT_SUCCEED, OnInitSucceed);
        mModel.AddObserver(GroupWarEventType.SIGN_SUCCEED, OnSignSucceed);
        mModel.AddObserver(GroupWarEventType.GET_SIGN_LIST_SUCCEED, OnGetSignListSucceed);
        mModel.AddObserver(GroupWarEventType.GET_ADDITION_SUCCEED, OnGetAdditionSucceed);
        mModel.DoInitiliaze();

        UIButton preliminary1 = UnityHelper.GetButton(center, "Preliminary1");
        UIButton preliminary2 = UnityHelper.GetButton(center, "Preliminary2");
        UIButton preliminary3 = UnityHelper.GetButton(center, "Preliminary3");
        UIButton final1 = UnityHelper.GetButton(center, "Final1");
        UIButton final2 = UnityHelper.GetButton(center, "Final2");
        UIButton final3 = UnityHelper.GetButton(center, "Final3");
        UIButton signList = UnityHelper.GetButton(center, "SignList");
        UIButton register = UnityHelper.GetButton(bottom, "Register");
        UIButton refresh = UnityHelper.GetButton(bottom, "Refresh");
        UIButton addition = UnityHelper.GetButton(bottom, "Addition");
        UIButton review = UnityHelper.GetButton(bottom, "More/Review");
        UIButton description = UnityHelper.GetButton(this.transform, "Top/Description");
        UIButton store = UnityHelper.GetButton(this.transform, "Top/Store");

        EventDelegate.Add(preliminary1.onClick, OnClickPreliminary);
        EventDelegate.Add(preliminary2.onClick, OnClickPreliminary);
        EventDelegate.Add(preliminary3.onClick, OnClickPreliminary);
        EventDelegate.Add(final1.onClick, OnClickFinal);
        EventDelegate.Add(final2.onClick, OnClickFinal);
        EventDelegate.Add(final3.onClick, OnClickFinal);
        EventDelegate.Add(signList.onClick, OnClickSignList);
        EventDelegate.Add(register.onClick, OnClickRegister);
        EventDelegate.Add(refresh.onClick, OnClickRefresh);
        EventDelegate.Add(addition.onClick, OnClickAddition);
        EventDelegate.Add(review.onClick, OnClickReview);
        EventDelegate.Add(description.onClick, OnClickDesc);
        EventDelegate.Add(store.onClick, OnClickStore);

        GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
        UIButton rank = UnityHelper.GetButton(mOtherButtons, "Rank");
        UIButton competition = UnityHelper.GetButton(mOtherButtons, "Competition");
        UIButton participation = UnityHelper.GetButton(mOtherButtons, "Participation");

        UIEventListener.Get(overlay).onClick = OnClickOverlay;
        EventDelegate.Add(rank.onClick, OnClickRankReview);
        EventDelegate.Add(competition.onClick, OnClickCompetiontionReview);
        EventDelegate.Add(participation.onClick, OnClickParticipationReview);

        // When the static OPEN_TYPE is 1, the lobby opens straight into the final panel with type
        // 3, the same type the Final3 button passes. Resetting it to 0 keeps this from repeating
        // the next time the lobby starts.
        if (GroupWarModel.OPEN_TYPE == 1)
        {
            GameObject prefabFinal = Load("GroupWarFinal");
            GameObject groupWarFinal = NGUITools.AddChild(this.gameObject, prefabFinal);
            GroupWarFinal final = groupWarFinal.GetComponent<GroupWarFinal>();
            final.type = 3;
            GroupWarModel.OPEN_TYPE = 0;
        }

        // When Config.Aspect exceeds 0.7, the centre block is shrunk to 80% in X and Y, with Z
        // left at 1.
        if (Config.Aspect > 0.7f)
        {
            center.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }

        AudioManager.GetInstance().PlayMusic("dungeon_bg3", true);
        base.Start();
    }

    protected override void OnDestroy()
    {
        // mModel is only set in Start, so this check skips cleanup if Start never ran. Clearing it
        // afterwards makes any second call do nothing.
        if (mModel != null)
        {
            AudioManager.GetInstance().PlayMusic("main_bg", true);
            // Removing the handler here means UpdateManager no longer holds TimerHandler, which
            // writes to this object's labels, after the object is gone.
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            mModel.RemoveObserver(GroupWarEventType.INIT_SUCCEED, OnInitSucceed);
            mModel.RemoveObserver(GroupWarEventType.SIGN_SUCCEED, OnSignSucceed);
            mModel.RemoveObserver(GroupWarEventType.GET_SIGN_LIST_SUCCEED, OnGetSignListSucceed);
            mModel.RemoveObserver(GroupWarEventType.GET_ADDITION_SUCCEED, OnGetAdditionSucceed);
            mModel = null;
        }
    }

    private void OnClickPreliminary()
    {
        // The day comes from the clicked button's name: "Preliminary2" minus "Preliminary" leaves
        // "2", so day is 2. If a button is renamed so its suffix is not a number, int.Parse
        // throws.
        int day = int.Parse(UIButton.current.name.Replace("Preliminary", string.Empty));
        GameObject prefabPreliminary = Load("GroupWarPreliminary");
        GameObject groupWarPreliminary = NGUITools.AddChild(this.gameObject, prefabPreliminary);
        GroupWarPreliminary preliminary = groupWarPreliminary.GetComponent<GroupWarPreliminary>();
        preliminary.day = day;
    }

    private void OnClickFinal()
    {
        // Uses the same name parsing as the preliminaries: "Final1" gives type 1 and "Final3"
        // gives type 3.
        int type = int.Parse(UIButton.current.name.Replace("Final", string.Empty));
        GameObject prefabFinal = Load("GroupWarFinal");
        GameObject groupWarFinal = NGUITools.AddChild(this.gameObject, prefabFinal);
        GroupWarFinal final = groupWarFinal.GetComponent<GroupWarFinal>();
        final.type = type;
    }

    private void OnClickSignList()
    {
        mModel.DoGetSignList();
    }

    private void OnClickRegister()
    {
        mModel.DoSign();
    }

    private void OnClickRefresh()
    {
        mModel.DoRefresh();
    }

    private void OnClickAddition()
    {
        mModel.DoGetAddition();
    }

    private void OnClickReview()
    {
        // Toggles the "More" menu. When it is open, the buttons shrink to zero over 0.2 s and are
        // deactivated only after that, so the closing animation stays visible.
        if (mOtherNavigations.activeSelf)
        {
            TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
            tween.method = UITweener.Method.EaseOut;
            // The final true registers the callback as one-shot, so repeated closes do not pile up
            // extra deactivation callbacks on the tween.
            EventDelegate.Add(tween.onFinished, () =>
            {
                mOtherNavigations.SetActive(false);
            }, true);
        }
        else
        {
            mOtherNavigations.SetActive(true);
            // Scale is forced to zero before the tween so the menu always grows from nothing, even
            // if a previous close tween stopped part-way.
            mOtherButtons.transform.localScale = Vector3.zero;
            TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// The overlay sits inside mOtherNavigations, so it can only be clicked while the menu is open.
    /// A click there therefore always takes the closing branch of the toggle.
    /// </summary>
    private void OnClickOverlay(GameObject go)
    {
        OnClickReview();
    }

    private void OnClickRankReview()
    {
        // Each reward entry first closes the menu through the toggle and then adds a popup. Popups
        // are not cached, so every click creates a new instance.
        OnClickReview();
        GameObject prefabRewardReview = Load("GroupWarRankRewardReview");
        GameObject groupWarRewardReview = NGUITools.AddChild(this.gameObject, prefabRewardReview);
        GroupWarRankRewardReview reward = groupWarRewardReview.GetComponent<GroupWarRankRewardReview>();
    }

    private void OnClickCompetiontionReview()
    {
        OnClickReview();
        GameObject prefabRewardReview = Load("GroupWarRewardReview");
        GameObject groupWarRewardReview = NGUITools.AddChild(this.gameObject, prefabRewardReview);
        GroupWarRewardReview reward = groupWarRewardReview.GetComponent<GroupWarRewardReview>();
        // Competition rewards use type 2 and participation rewards use type 1; both share the
        // GroupWarRewardReview prefab.
        reward.type = 2;
    }

    private void OnClickParticipationReview()
    {
        OnClickReview();
        GameObject prefabRewardReview = Load("GroupWarRewardReview");
        GameObject groupWarRewardReview = NGUITools.AddChild(this.gameObject, prefabRewardReview);
        GroupWarRewardReview reward = groupWarRewardReview.GetComponent<GroupWarRewardReview>();
        reward.type = 1;
    }

    private void OnClickDesc()
    {
        // The description panel is built once and reused. Closing only deactivates it, so later
        // clicks reactivate the same object.
        if (mDescription == null)
        {
            GameObject prefabDescription = Load("GroupWarDescription");
            mDescription = NGUITools.AddChild(this.gameObject, prefabDescription);
            UIButton close = UnityHelper.GetButton(mDescription, "Close");
            EventDelegate.Add(close.onClick, OnCloseDescription);
        }
        mDescription.SetActive(true);
    }

    private void OnClickStore()
    {
        // Unlike the description panel, the store is instantiated anew on every click.
        GameObject prefabStore = Load("GroupWarStore");
        NGUITools.AddChild(this.gameObject, prefabStore);
    }

    private void OnCloseDescription()
    {
        if (mDescription != null)
        {
            mDescription.SetActive(false);
        }
    }

    private void OnInitSucceed(object data)
    {
        GroupWarValue value = data as GroupWarValue;

        mGroupInfo.text = "[823c00]家族出戰人數：[007700]" +
                            value.join_num +
                            "[-]\n玩家達到" +
                            value.nlv +
                            "級，且最近" +
                            value.nday +
                            "天\n內有上線才可為家族出戰";

        // passhow selects the registration state: 1 means open (green, button enabled), 2 means
        // battle in progress (red, disabled), and 3 means finished (white, disabled). Any other
        // value leaves the status label and button untouched.
        if (value.passhow == 1)
        {
            mRegisterStatus.text = "接受報名中";
            mRegisterStatus.color = Color.green;
            mRegister.isEnabled = true;
        }
        else if (value.passhow == 2)
        {
            mRegisterStatus.text = "攻城戰進行中";
            mRegisterStatus.color = Color.red;
            mRegister.isEnabled = false;
        }
        else if (value.passhow == 3)
        {
            mRegisterStatus.text = "攻城戰已結束";
            mRegisterStatus.color = Color.white;
            mRegister.isEnabled = false;
        }

        // Checked after passhow, so an already registered family (sign_flag 2) gets the button
        // disabled even while registration is open.
        if (value.sign_flag == 2)
        {
            mRegisterLabel.text = "已報名";
            mRegister.isEnabled = false;
        }

        // Headline priority runs in this order: finished or cfight 0 first, then the registration
        // deadline countdown when sign_flag is 1. After that, showinfo.flag 0 counts down to the
        // next match, flag 1 names the running phase, and flag 2 says the week is over.
        if (value.passhow == 3 || value.showinfo.cfight == 0)
        {
            mStartTime.text = "本週攻城戰已結束，下週一重新接受報名";
        }
        else if (value.sign_flag == 1)
        {
            mCountText = "距離報名截至還剩餘：";
            mCountTime = value.showinfo.ctime;
            mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);

            if (mCountTime > 0)
            {
                // Removing before adding keeps a single timer registration when init runs again,
                // for example after TimerHandler re-initialises. A countdown of zero or less is
                // shown once, with no timer.
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
                UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1);
            }
        }
        else if (value.showinfo.flag == 0)
        {
            mCountText = "距離下一場比賽舉行剩餘：";
            mCountTime = value.showinfo.ctime;
            mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);

            if (mCountTime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
                UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1);
            }
        }
        else if (value.showinfo.flag == 1)
        {
            // sid has to lie in 0 to 6 to index mEventString; for example, sid 5 gives the
            // affiliated battle name.
            mStartTime.text = "當前" + mEventString[value.showinfo.sid] + "正在進行中";
        }
        else if (value.showinfo.flag == 2)
        {
            mStartTime.text = "本週攻城戰已經結束";
        }

        // Walks at most six rounds. round[i] of 0 disables the button, any other value enables it,
        // and 2 also writes a red vertical "ended" label. For example, round {2,1,0} enables
        // button 0 and marks it ended, enables 1, disables 2, and leaves 3 to 5 as they were.
        for (int i = 0; i < value.round.Length; i++)
        {
            if (i >= mTimeLabel.Length) break;
            mTimeLabel[i].gameObject.SetActive(true);
            if (value.round[i] == 0)
            {
                mEventButton[i].isEnabled = false;
            }
            else
            {
                mEventButton[i].isEnabled = true;
            }
            if (value.round[i] == 2)
            {
                mTimeLabel[i].text = "已\n結\n束";
                mTimeLabel[i].color = Color.red;
            }
        }
    }

    private void TimerHandler()
    {
        // Runs once per timer tick. For example, an mCountTime of 3 shows 2, then 1, then 0, and
        // the timer stops on the tick that reaches 0.
        mCountTime--;
        mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);

        if (mCountTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            // TIME_FINISH lets other observers of the model react to the countdown ending.
            // DoInitiliaze then fetches fresh state so OnInitSucceed can start the next countdown.
            mModel.NotifyAnObserver(GroupWarEventType.TIME_FINISH, null);
            mModel.DoInitiliaze();
        }
    }

    private void OnSignSucceed(object data)
    {
        // Mirrors the sign_flag 2 branch of OnInitSucceed, so the button shows registration
        // without a full re-initialise.
        mRegisterLabel.text = "已報名";
        mRegister.isEnabled = false;
    }

    private void OnGetSignListSucceed(object data)
    {
        // The sign list panel is created on the first success and reused afterwards, receiving the
        // new data each time.
        if (mSignList == null)
        {
            GameObject prefabSignList = Load("GroupWarSignList");
            GameObject groupWarSignList = NGUITools.AddChild(this.gameObject, prefabSignList);
            mSignList = groupWarSignList.GetComponent<GroupWarSignList>();
        }
        mSignList.gameObject.SetActive(true);
        // data is cast to ICollection and wrapped in a new ListCollection on every response.
        mSignList.Data = new ListCollection(data as System.Collections.ICollection);
    }

    private void OnGetAdditionSucceed(object data)
    {
        GroupWarAdditionValue value = data as GroupWarAdditionValue;

        // order_num is last week's family rank. 0 or less means no ranking exists, 1 to 4 means a
        // top family that gets no bonus, and only 5 or higher opens the addition panel; for
        // example, rank 3 gets the alert and rank 6 gets the panel.
        if (value.order_num <= 0)
        {
            LabelAlert.Show("暫未產生上週排名，沒有任何屬性加成鼓勵", null);
            return;
        }

        if (value.order_num <= 4)
        {
            LabelAlert.Show("你的家族在上週攻城戰中名列前茅，未能獲得任何鼓勵哦", null);
            return;
        }

        // Created once and then reused. Data is assigned before the panel is activated.
        if (mAddition == null)
        {
            GameObject prefabAddition = Load("GroupWarAddition");
            GameObject groupWarAddition = NGUITools.AddChild(this.gameObject, prefabAddition);
            mAddition = groupWarAddition.GetComponent<GroupWarAddition>();
        }

        mAddition.Data = value;
        mAddition.gameObject.SetActive(true);
    }
}
