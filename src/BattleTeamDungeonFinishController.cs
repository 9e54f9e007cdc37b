/*
 * Shows the result panel for dungeon-style battles. CommitData receives a BattleTeamRewardValue
 * and runs InitView, InitEvent, InitTitle and InitData in that order, because the later steps use
 * the objects and labels InitView looks up for the given result. Victory shows rewards, animates
 * the title letters, scrambles the silver, soul and exp numbers on a timer before revealing them,
 * and keeps pulsing the title. Defeat shows navigation buttons instead. Every button reports back
 * only through eventHandler with a FINISH_* event type.
 */
using UnityEngine;

public class BattleTeamDungeonFinishController : UIItemRenderer {
    private GameObject mVictory;
    private GameObject mDefeat;
    private GameObject mLight;

    private UISprite mTitle;

    private UILabel mSilver;
    private UILabel mSoul;
    private UILabel mExp;
    private UILabel mLevel;
    private UIProgressBar mProgress;

    private UIGrid mSpoilsGrid;
    private UILabel mAbility;

    private UISprite[] mTexts;
    /// <summary>
    /// Ticks of the OnUpdateText timer. The real values are shown on tick 30.
    /// </summary>
    private int count;
    private GameObject mItemPrefab;

    protected override void CommitData() {
        BattleTeamRewardValue value = mData as BattleTeamRewardValue;
        if (value != null) {
            InitView(value.result);
            InitEvent(value.result);
            InitTitle(value.result);
            InitData(value);
        }
        else {
            // Without reward data only the Report and Confirm buttons are wired.
            InitEvent(BattleResult.Victory);
        }
    }

    private UIGoodsItemRenderer CreateRewardItem(Transform parent) {
        GameObject wrap = Instantiate(mItemPrefab) as GameObject;
        wrap.transform.parent = parent;
        wrap.transform.localScale = Vector3.one;
        return wrap.GetComponent<UIGoodsItemRenderer>();
    }

    private void InitView(BattleResult result) {
        AudioManager.GetInstance().StopMusic();
        mVictory = UnityHelper.GetObject(transform, "Victory");
        mDefeat = UnityHelper.GetObject(transform, "Defeat");
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");

        GameObject text = UnityHelper.GetObject(transform, "Background/Title/Text");
        mTexts = text.GetComponentsInChildren<UISprite>();

        //如果是胜利
        if (result == BattleResult.Victory) {
            mVictory.SetActive(true);
            mDefeat.SetActive(false);

            GameObject reward = UnityHelper.GetObject(mVictory, "Reward");
            mSilver = UnityHelper.GetLabel(reward, "Silver/Value");
            mSoul = UnityHelper.GetLabel(reward, "Soul/Value");
            mExp = UnityHelper.GetLabel(reward, "Exp/Value");
            mLevel = UnityHelper.GetLabel(reward, "Level/Value");

            mProgress = UnityHelper.Get<UIProgressBar>(reward, "Level/ProgressBar");

            mSpoilsGrid = UnityHelper.Get<UIGrid>(mVictory, "Spoils/ScrollView/Grid");

            mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        }
        else {
            mVictory.SetActive(false);
            mDefeat.SetActive(true);

            mAbility = UnityHelper.GetLabel(mDefeat, "Ability/Value");

            UserValue user = GlobalModel.GetUser();
            GameObject firstCharge = UnityHelper.GetObject(mDefeat, "Navigation/FirstCharge");
            GameObject genuine = UnityHelper.GetObject(mDefeat, "Navigation/Genuine");
            XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("Genuine");

            // First Charge shows while user.haspay is not 1. Genuine shows only when First Charge
            // is hidden and the user's level has reached the Genuine open_point.
            firstCharge.SetActive(user.haspay != 1);
            genuine.SetActive(!firstCharge.activeSelf && user.level >= conditions.open_point);
        }
    }

    private void InitEvent(BattleResult result) {
        //如果是失败
        if (result == BattleResult.Defeat) {
            //开放导航按钮
            GameObject goto_wrap = UnityHelper.GetObject(mDefeat, "Navigation");
            UIButton[] buttons = goto_wrap.GetComponentsInChildren<UIButton>();

            // On defeat every button under Navigation goes to OnClickNavigation, which uses the
            // button's name as the target.
            for (int i = 0; i < buttons.Length; i++) {
                EventDelegate.Add(buttons[i].onClick, OnClickNavigation);
            }
        }

        //显示战报和确定按钮
        UIButton report = UnityHelper.GetButton(transform, "Report");
        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");

        EventDelegate.Add(report.onClick, OnClickReport);
        EventDelegate.Add(confirm.onClick, OnClickConfirm);
    }

    private void InitTitle(BattleResult result) {
        UIAtlas atlas = null;
        string name = null;

        if (result == BattleResult.Victory) {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));

            //胜利图片
            TweenPosition position = null;
            for (int i = 0; i < mTexts.Length; i++) {
                Vector3 loc = mTexts[i].transform.localPosition;
                // Each letter is set to the top edge plus 100 minus 318, then tweened toward y =
                // -35. Letter i starts after i * 0.15 seconds, so the third letter starts at 0.3
                // seconds.
                loc.y = Config.RealHeight / 2.0f + 100.0f - 318.0f;
                mTexts[i].transform.localPosition = loc;

                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);

                Vector3 from = new Vector3(loc.x, -35.0f, 0.0f);
                position = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, from);
                position.delay = i * 0.15f;
                position.method = UITweener.Method.BounceIn;
            }

            // Only the last letter's tween is kept in position. Its finish turns on the light and
            // starts the repeating title pulse.
            EventDelegate.Add(position.onFinished, delegate() {
                mLight.SetActive(true);
                TweenAlpha bling = TweenAlpha.Begin(mLight.gameObject, 0.1f, 1.0f);
                bling.from = 0.0f;

                OnScaleText();
            }, true);

            name = "gamewon";
        }
        else {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));

            //失败图片
            UISprite last = null;
            for (int i = 0; i < mTexts.Length; i++) {
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_defeat" + (i + 1);
                last = mTexts[i];
            }

            // One second after defeat, the last letter tips to -45 degrees over 0.1 seconds.
            UIDelayCall.Begin(this.gameObject, 1.0f, delegate() {
                TweenRotation rotation = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                rotation.from = Vector3.zero;
                rotation.to = new Vector3(0.0f, 0.0f, -45.0f);
            });

            mLight.SetActive(false);
            name = "gameover";
        }

        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";

        AudioManager.GetInstance().PlaySound(name);
    }

    private void InitData(BattleTeamRewardValue val) {
        // Victory counters start at "0". The level bar shows current exp over max_exp, so 300 of
        // 1200 gives 0.25.
        if (val.result == BattleResult.Victory) { //显示奖励和角色等级
            mSilver.text = "0";
            mSoul.text = "0";
            mExp.text = "0";
            mLevel.text = GlobalModel.GetUser().level.ToString();
            mProgress.value = (float)GlobalModel.GetUser().exp / (float)GlobalModel.GetUser().max_exp; //经验值

            //掉落物品数据
            for (int i = 0; i < val.rewards.Count; i++) {
                object value = val.rewards[i].ToValue();
                // Rewards whose ToValue returns null get no item.
                if (value != null) {
                    UIGoodsItemRenderer render = CreateRewardItem(mSpoilsGrid.transform);
                    render.Data = value;
                }
            }

            mSpoilsGrid.Reposition();
            // The timer fires about every 0.01 seconds. OnUpdateText removes it after 30 ticks.
            UpdateManager.GetInstance().AddTimerHandler(OnUpdateText, 0.01f); //开启定时事件
        }
        else { //显示挑战BOSS次数
            mAbility.text = GlobalModel.GetUser().battle_num.ToString();
        }
    }

    //当UI渲染被删除的时候，清理定时事件
    private void OnDestroy() {
        // Removes the timer in case the panel is destroyed before the 30th tick.
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText);
    }

    //当定时时间到达时
    private void OnUpdateText() {
        BattleTeamRewardValue val = mData as BattleTeamRewardValue;

        count++;
        // Ticks 1 to 29 show random digits with the same length as the final value, so silver 1500
        // shows four random digits each tick. Tick 30 shows the real values and removes the timer.
        if (count == 30) { //当计数达到30次
            mSilver.text = val.silver.ToString();
            mSoul.text = val.soul.ToString();
            mExp.text = val.exp.ToString();
            UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText); //移除定时事件
            return;
        }

        int length = val.silver.ToString().Length;
        string text = string.Empty;

        for (int i = 0; i < length; i++) {
            text += NGUITools.RandomRange(0, 9).ToString();
        }
        mSilver.text = text;

        length = val.soul.ToString().Length;
        text = string.Empty;

        for (int i = 0; i < length; i++) {
            text += NGUITools.RandomRange(0, 9).ToString();
        }
        mSoul.text = text;

        length = val.exp.ToString().Length;
        text = string.Empty;

        for (int i = 0; i < length; i++) {
            text += NGUITools.RandomRange(0, 9).ToString();
        }
        mExp.text = text;
    }

    //缩放动态字幕
    private void OnScaleText() {
        // After 1 second the title scales to 1.5 and then back to 1.0, and then schedules itself
        // again. This repeats about every 1.2 seconds while the object lives.
        UIDelayCall.Begin(this.gameObject, 1.0f, delegate() {
            TweenScale scale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1.0f));
            scale.method = UITweener.Method.EaseIn;
            EventDelegate.Add(scale.onFinished, delegate() {
                scale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.0f, 1.0f, 1.0f));
                scale.method = UITweener.Method.EaseOut;
                EventDelegate.Add(scale.onFinished, OnScaleText, true);
            }, true);
        });
    }

    //显示战报
    private void OnClickReport() {
        if (eventHandler != null) {
            eventHandler(BattleTeamEventType.FINISH_REPORT, mData);
        }
    }

    //确定
    private void OnClickConfirm() {
        if (eventHandler != null) {
            eventHandler(BattleTeamEventType.FINISH_CONFIRM, mData);
        }
    }

    //导航至相关功能
    private void OnClickNavigation() {
        string name = UIButton.current.name;
        // FirstCharge is not opened directly. MoreActivity is opened with its default tab set to
        // "FirstCharge". Any other button name is passed on as the module name.
        if (name == "FirstCharge") {
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = name;
            name = "MoreActivity";
        }

        if (eventHandler != null) {
            eventHandler(BattleTeamEventType.FINISH_NAVIGATION, name);
        }
    }
}
