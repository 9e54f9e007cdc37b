/*
 * Builds the end-of-battle panel from a BattleRewardValue. CommitData first looks up the victory
 * or defeat part of the panel, then wires its buttons, animates the title letters, and fills the
 * difficulty stars plus either the rewards or the defeat details. InitView must run first because
 * it fills the fields the other steps read. On victory the reward counters show random digits on
 * each timer tick until the 30th tick reveals the real values, and the title keeps pulsing through
 * OnScaleText, which reschedules itself. Clicks go to eventHandler as "FinishConfirm" with the
 * data, or "FinishNavigation" with a target name.
 */
using UnityEngine;

public class BattleNormalFinishController : UIItemRenderer {
    private GameObject mVictory;
    private GameObject mDefeat;
    private GameObject mLight;
    private UISprite mTitle;
    private UISprite mDifficulty;
    private UIGrid mStarGrid;
    private UISprite[] mStars;
    private UISprite[] mTexts;
    private UILabel mSilver;
    private UILabel mSoul;
    private UILabel mExp;
    private UIGrid mSpoilsGrid;
    private UILabel mNode;
    private UILabel mAbility;
    /// <summary>
    /// Number of OnUpdateText ticks so far; the real reward values appear when it reaches 30.
    /// </summary>
    private int count;
    /// <summary>
    /// Loaded only in the victory branch of InitView, which is the only path that creates reward
    /// items.
    /// </summary>
    private GameObject mItemPrefab;
    /// <summary>
    /// With no data only the victory confirm button is wired; InitView has not run, so mVictory is
    /// looked up here first.
    /// </summary>
    protected override void CommitData() {
        BattleRewardValue item = mData as BattleRewardValue;
        if (item != null) {
            InitView(item.result);
            InitEvent(item.result);
            InitTitle(item.result);
            InitData(item);
        } else {
            mVictory = UnityHelper.GetObject(transform, "Victory");
            InitEvent(BattleResult.Victory);
        }
    }

    /// <summary>
    /// Setting transform.parent keeps the world scale, so the local scale is reset to one to match
    /// the grid.
    /// </summary>
    private UIGoodsItemRenderer CreateRewardItem(Transform parent) {
        GameObject obj = Instantiate(mItemPrefab) as GameObject;
        obj.transform.parent = parent;
        obj.transform.localScale = Vector3.one;
        return obj.GetComponent<UIGoodsItemRenderer>();
    }

    private void InitView(BattleResult result) {
        // Stops the background music so the result sound played in InitTitle is heard alone.
        AudioManager.GetInstance().StopMusic();
        mVictory = UnityHelper.GetObject(transform, "Victory");
        mDefeat = UnityHelper.GetObject(transform, "Defeat");
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        GameObject title = UnityHelper.GetObject(transform, "Background/Title/Text");
        GameObject dify = UnityHelper.GetObject(transform, "Difficulty");
        mDifficulty = UnityHelper.GetSprite(dify, "Title");
        mStarGrid = UnityHelper.Get<UIGrid>(dify, "Stars");
        mStars = mStarGrid.GetComponentsInChildren<UISprite>();
        mTexts = title.GetComponentsInChildren<UISprite>();
        if (result == BattleResult.Victory) {
            mVictory.SetActive(true);
            mDefeat.SetActive(false);
            // The difficulty block sits at y 122 on victory and at y 90 on defeat.
            dify.transform.localPosition = new Vector3(0f, 122f, 0f);
            GameObject reward = UnityHelper.GetObject(mVictory, "Reward");
            mSilver = UnityHelper.GetLabel(reward, "Silver/Value");
            mSoul = UnityHelper.GetLabel(reward, "Soul/Value");
            mExp = UnityHelper.GetLabel(reward, "Exp/Value");
            mSpoilsGrid = UnityHelper.Get<UIGrid>(mVictory, "Spoils/ScrollView/Grid");
            mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        } else {
            mVictory.SetActive(false);
            mDefeat.SetActive(true);
            dify.transform.localPosition = new Vector3(0f, 90f, 0f);
            mNode = UnityHelper.GetLabel(mDefeat, "Node");
            mAbility = UnityHelper.GetLabel(mDefeat, "Ability/Value");
            UserValue user = GlobalModel.GetUser();
            GameObject firstButton = UnityHelper.GetObject(mDefeat, "Navigation/FirstCharge");
            GameObject rechargeNavigate = UnityHelper.GetObject(mDefeat, "Navigation/Genuine");
            XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("Genuine");
            // The first-charge button is shown only when the user's haspay is not 1.
            firstButton.SetActive(!(user.haspay == 1));
            // The Genuine button is shown only when first charge is hidden and the user's level
            // has reached open_point. For example, haspay 1, level 20 and open_point 15 show it;
            // level 10 hides it.
            rechargeNavigate.SetActive(!firstButton.activeSelf && !(user.level < open.open_point));
        }
    }

    private void InitEvent(BattleResult result) {
        if (result == BattleResult.Victory) {
            UIButton confirm = UnityHelper.GetButton(mVictory, "Confirm");
            EventDelegate.Add(confirm.onClick, OnClickConfirm);
        } else {
            GameObject navigation = UnityHelper.GetObject(mDefeat, "Navigation");
            UIButton confirm = UnityHelper.GetButton(mDefeat, "Confirm");
            // GetComponentsInChildren without includeInactive skips objects that are inactive, so
            // navigation buttons hidden in InitView get no handler.
            UIButton[] buttons = navigation.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < buttons.Length; i++) {
                EventDelegate.Add(buttons[i].onClick, OnClickNavigation);
            }
            EventDelegate.Add(confirm.onClick, OnClickConfirm);
        }
    }

    private void InitTitle(BattleResult result) {
        UIAtlas atlas = null;
        string sound = null;
        if (result == BattleResult.Victory) {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
            TweenPosition tween = null;
            for (int i = 0; i < mTexts.Length; i++) {
                Vector3 pos = mTexts[i].transform.localPosition;
                // The letters start above their resting place and fall to y -35. For example,
                // RealHeight 1136 gives 568 + 100 - 318 = 350.
                pos.y = Config.RealHeight / 2f + 100f - 318f;
                mTexts[i].transform.localPosition = pos;
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);
                tween = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, new Vector3(pos.x, -35f, 0f));
                // Each letter starts 0.15 s after the previous one. After the loop, tween holds
                // the last letter's tween, so the follow-up below runs once every letter has
                // landed.
                tween.delay = i * 0.15f;
                tween.method = UITweener.Method.BounceIn;
            }
            // The true argument makes this a one-shot handler. It fades the light in from 0 and
            // starts the pulsing loop.
            EventDelegate.Add(tween.onFinished, delegate() {
                mLight.SetActive(true);
                var t = TweenAlpha.Begin(mLight.gameObject, 0.1f, 1f);
                t.from = 0f;
                OnScaleText();
            }, true);
            sound = "gamewon";
        } else {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            UISprite last = null;
            for (int i = 0; i < mTexts.Length; i++) {
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_defeat" + (i + 1);
                last = mTexts[i];
            }
            // One second after the title appears, the last defeat letter tilts to -45 degrees
            // around z.
            UIDelayCall.Begin(gameObject, 1f, delegate() {
                var t = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                t.from = Vector3.zero;
                t.to = new Vector3(0, 0, -45);
            });
            mLight.SetActive(false);
            sound = "gameover";
        }
        mTitle.atlas = atlas;
        // The same sprite name is used in both the victory and the defeat atlas.
        mTitle.spriteName = "0000000";
        AudioManager.GetInstance().PlaySound(sound);
    }

    private void InitData(BattleRewardValue val) {
        // For example, difficulty 2 picks "name_2" and shows the stars at indices 0 and 1.
        // Reposition then lays out the grid again for the stars left active.
        mDifficulty.spriteName = "name_" + val.difficulty;
        for (int i = 0; i < mStars.Length; i++) {
            mStars[i].gameObject.SetActive(i < val.difficulty);
        }
        mStarGrid.Reposition();
        if (val.result == BattleResult.Victory) {
            // The counters start at "0" and are overwritten by the OnUpdateText ticks.
            mSilver.text = "0";
            mSoul.text = "0";
            mExp.text = "0";
            for (int i = 0; i < val.rewards.Count; i++) {
                // A reward whose ToValue returns null gets no item in the spoils grid.
                object obj = val.rewards[i].ToValue();
                if (obj != null) {
                    UIGoodsItemRenderer render = CreateRewardItem(mSpoilsGrid.transform);
                    render.Data = obj;
                }
            }
            mSpoilsGrid.Reposition();
            // OnDestroy removes this handler too, so it stops even if the panel goes away before
            // the 30th tick.
            UpdateManager.GetInstance().AddTimerHandler(OnUpdateText, 0.01f);
        } else {
            mNode.text = val.node;
            mAbility.text = GlobalModel.GetUser().battle_num.ToString();
        }
    }
    private void OnDestroy() {
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText);
    }

    /// <summary>
    /// After one second, the title grows to 1.5x and shrinks back to 1x, each step taking 0.1 s.
    /// The shrink's one-shot finish calls this method again, so the pulse repeats for as long as
    /// the object exists.
    /// </summary>
    private void OnScaleText() {
        UIDelayCall.Begin(gameObject, 1f, delegate() {
            var tween = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1f));
            tween.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tween.onFinished, delegate() {
                tween = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1f, 1f, 1f));
                tween.method = UITweener.Method.EaseOut;
                EventDelegate.Add(tween.onFinished, OnScaleText, true);
            }, true);
        });
    }

    /// <summary>
    /// Until the 30th call, each label gets as many random digits as its final value has. For
    /// example, silver 1250 shows four random digits such as "8307". The 30th call writes the true
    /// values and unregisters the timer.
    /// </summary>
    private void OnUpdateText() {
        BattleRewardValue val = mData as BattleRewardValue;
        count++;
        if (count == 30) {
            mSilver.text = val.silver.ToString();
            mSoul.text = val.soul.ToString();
            mExp.text = val.exp.ToString();
            UpdateManager.GetInstance().RemoveTimerHandler(OnUpdateText);
        } else {
            int l = val.silver.ToString().Length;
            string str = string.Empty;
            for (int i = 0; i < l; i++) {
                str += NGUITools.RandomRange(0, 9).ToString();
            }
            mSilver.text = str;
            l = val.soul.ToString().Length;
            str = string.Empty;
            for (int i = 0; i < l; i++) {
                str += NGUITools.RandomRange(0, 9).ToString();
            }
            mSoul.text = str;
            l = val.exp.ToString().Length;
            str = string.Empty;
            for (int i = 0; i < l; i++) {
                str += NGUITools.RandomRange(0, 9).ToString();
            }
            mExp.text = str;
        }
    }

    private void OnClickConfirm() {
        if (eventHandler != null) {
            eventHandler("FinishConfirm", mData);
        }
    }
    /// <summary>
    /// The clicked button's name becomes the target. "FirstCharge" also sets
    /// MoreActivityModel.defaultModule to "FirstCharge" and is sent as "MoreActivity". Other names,
    /// such as "Genuine", are sent unchanged.
    /// </summary>
    private void OnClickNavigation() {
        string name = UIButton.current.name;
        if (name == "FirstCharge") {
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = name;
            name = "MoreActivity";
        }
        if (eventHandler != null) {
            eventHandler("FinishNavigation", name);
        }
    }
}
