/*
 * Drives the post-battle screens: three renderers show win or loss titles, both sides' names and
 * power, and rewards, while a small behaviour animates a dropped item and then destroys it. Each
 * finish renderer looks up its child widgets by path, wires its buttons, plays title tweens and a
 * sound, then fills labels and reward grids from a BattleRewardValue held in mData. Button clicks
 * never act directly: they pass a string key and the data to eventHandler. The finish renderers
 * that can run without data wire their buttons only, so their handlers still work.
 */
using UnityEngine;
using System;

public class BattleDiamondFinishController : UIItemRenderer
{
    private GameObject mLight;
    private UISprite mTitle;
    private UILabel mLeftName;
    private UILabel mRightName;
    private UILabel mLeftAbility;
    private UILabel mRightAbility;
    private UISprite[] mTexts;

    private UIGrid mSpoilsGrid;
    private UILabel mOtherLabel;
    private UIGrid mOtherGrid;
    private GameObject mItemPrefab;

    private UIButton mConfirm;
    private UIButton mReplay;
    
    /// <summary>
    /// Order matters: InitView resolves every widget that InitEvent, InitTitle and InitData later
    /// dereference, so it must run first.
    /// </summary>
    protected override void CommitData()
    {
        BattleRewardValue val = mData as BattleRewardValue;
        if (val != null)
        {
            InitView(val.result);
            InitEvent(val.result);
            InitTitle(val.result);
            InitData(val);
        }
        else
        {
            // Without reward data, only the button handlers are wired. The buttons are looked
            // up here first, since InitView does not run on this path.
            mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
            mReplay = UnityHelper.GetButton(transform, "Button/Replay");
            InitEvent(BattleResult.Victory);
        }
    }

    /// <summary>
    /// Besides looking up children, this stops the current music so the result sound played in
    /// InitTitle is heard alone.
    /// </summary>
    private void InitView(BattleResult result)
    {
        AudioManager.GetInstance().StopMusic();

        mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
        mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
        mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
        mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
        mSpoilsGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
        mOtherLabel = UnityHelper.GetLabel(transform, "OtherReward/Title");
        mOtherGrid = UnityHelper.Get<UIGrid>(transform, "OtherReward/ScrollView/Grid");
        GameObject texts = UnityHelper.GetObject(transform, "Background/Title/Text");
        // Every UISprite under the title text node becomes one animated letter piece; the loops in
        // InitTitle index them in the order this call returns them.
        mTexts = texts.GetComponentsInChildren<UISprite>();
        mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
        mReplay = UnityHelper.GetButton(transform, "Button/Replay");
    }

    private void InitEvent(BattleResult result)
    {
        EventDelegate.Add(mConfirm.onClick, new EventDelegate.Callback(OnClickConfirm));
        EventDelegate.Add(mReplay.onClick, new EventDelegate.Callback(OnClickReplay));
    }

    /// <summary>
    /// Picks the victory or defeat atlas, assigns the numbered text sprites from it, starts the
    /// matching animation and plays the matching sound. Any result other than Victory takes the
    /// defeat branch.
    /// </summary>
    private void InitTitle(BattleResult result)
    {
        UIAtlas atlas = null;
        string music = null;

        if (result == BattleResult.Victory)
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
            TweenPosition tween = null;
            for (int i = 0; i < mTexts.Length; ++i)
            {
                Vector3 pos = mTexts[i].transform.localPosition;
                // Each piece starts above the screen and drops to y = -35. For example, with
                // Config.RealHeight = 640 the start is 320 + 100 - 318 = 102.
                pos.y = Config.RealHeight / 2f + 100 - 318;
                mTexts[i].transform.localPosition = pos;
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);
                Vector3 to = new Vector3(pos.x, -35, 0);
                tween = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, to);
                // Staggered starts: with three pieces the delays are 0, 0.15 and 0.3 seconds, so
                // the last one lands at 0.5 seconds.
                tween.delay = i * 0.15f;
                tween.method = UITweener.Method.BounceIn;
            }
            // tween now holds the last piece's tween, which has the largest delay and the same
            // duration, so this one-shot callback fires only after every piece has landed. It then
            // fades the light in and starts the repeating pulse.
            EventDelegate.Add(tween.onFinished, delegate() {
                mLight.SetActive(true);
                TweenAlpha alpha = TweenAlpha.Begin(mLight.gameObject, 0.1f, 1.0f);
                alpha.from = 0;
                OnScaleText();
            }, true);
            music = "gamewon";
        }
        else
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            UISprite last = null;
            for (int i = 0; i < mTexts.Length; ++i)
            {
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_defeat" + (i + 1);
                last = mTexts[i];
            }
            // On defeat, after one second, the last text piece tips over to -45 degrees around z
            // in 0.1 seconds.
            UIDelayCall.Begin(gameObject, 1, delegate()
            {
                TweenRotation tween = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                tween.from = Vector3.zero;
                tween.to = new Vector3(0, 0, -45);
            });
            mLight.SetActive(false);
            music = "gameover";
        }

        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";
        AudioManager.GetInstance().PlaySound(music);
    }

    /// <summary>
    /// Reward entries whose ToValue returns null are skipped, so a grid can hold fewer items than
    /// the list has entries. Reposition is called after each grid is filled so the new children are
    /// laid out.
    /// </summary>
    private void InitData(BattleRewardValue val)
    {
        mLeftName.text = val.leftName;
        mRightName.text = val.rightName;
        mLeftAbility.text = val.leftAbility.ToString();
        mRightAbility.text = val.rightAbility.ToString();

        for (int i = 0; i < val.rewards.Count; ++i)
        {
            object value = val.rewards[i].ToValue();
            if (value != null)
            {
                UIGoodsItemRenderer item = CreateRewardItem(mSpoilsGrid.transform);
                item.Data = value;
            }
        }
        mSpoilsGrid.Reposition();
       
        // The second grid's caption and colour depend on the result: yellow text on victory, red
        // text otherwise.
        if (val.result == BattleResult.Victory)
        {
            mOtherLabel.text = "成功搶奪對方獎勵：";
            mOtherLabel.color = Color.yellow;
        }else
        {
            mOtherLabel.text = "被搶奪獎勵：";
            mOtherLabel.color = Color.red;
        }

        for (int i = 0; i < val.otherRewards.Count; ++i)
        {
            object value = val.otherRewards[i].ToValue();
            if (value != null)
            {
                UIGoodsItemRenderer item = CreateRewardItem(mOtherGrid.transform);
                item.Data = value;
            }
        }
        mOtherGrid.Reposition();
    }

    /// <summary>
    /// Setting transform.parent keeps the world scale, so localScale is reset to one afterwards to
    /// match the grid's own scale. The prefab must already be loaded, which InitView does.
    /// </summary>
    private UIGoodsItemRenderer CreateRewardItem(Transform parent)
    {
        GameObject item = Instantiate(mItemPrefab) as GameObject;
        item.transform.parent = parent;
        item.transform.localScale = Vector3.one;
        return item.GetComponent<UIGoodsItemRenderer>();
    }

    /// <summary>
    /// Endless pulse: wait one second, scale the title text's parent to 1.5 over 0.1 seconds, scale
    /// it back to 1 over 0.1 seconds, then call itself again. One cycle therefore takes about 1.2
    /// seconds.
    /// </summary>
    private void OnScaleText()
    {
        UIDelayCall.Begin(mTexts[0].gameObject, 1, delegate()
        {
            TweenScale tweenScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1));
            tweenScale.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                tweenScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1, 1, 1));
                tweenScale.method = UITweener.Method.EaseOut;
                EventDelegate.Add(tweenScale.onFinished, OnScaleText, true);
            }, true);
        });
    }

    /// <summary>
    /// Sends the "FinishConfirm" key together with the whole mData to whoever set eventHandler;
    /// with no handler set, the click does nothing.
    /// </summary>
    private void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishConfirm", mData);
        }
    }

    private void OnClickReplay()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishReplay", mData);
        }
    }
}

/// <summary>
/// Shows the two players of a diamond battle with server-prefixed names, a marker on whichever side
/// matches firstName, and each side's reward amount and type.
/// </summary>
public class BattleDiamondUserController : UIAutoCommitBehaviour
{
    private UILabel mLeftNickname;
    private UILabel mLeftAbility;
    private UISprite mLeftType;
    private GameObject mLeftFlag;
    private UILabel mRightNickname;
    private UILabel mRightAbility;
    private UISprite mRightType;
    private GameObject mRightFlag;

    private BattleRewardValue mData;

    /// <summary>
    /// Write-only: storing the data and calling InvalidNow is the only way data reaches this
    /// component.
    /// </summary>
    public BattleRewardValue Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    /// <summary>
    /// Widgets are looked up before base.Start() runs, so they are in place before any base-class
    /// work done in Start.
    /// </summary>
    protected override void Start()
    {
        mLeftNickname = UnityHelper.GetLabel(transform, "Left/Nickname");
        mLeftAbility = UnityHelper.GetLabel(transform, "Left/Ability");
        mLeftType = UnityHelper.GetSprite(transform, "Left/Type");
        mLeftFlag = UnityHelper.GetObject(transform, "Left/Sprite");
        mRightNickname = UnityHelper.GetLabel(transform, "Right/Nickname");
        mRightAbility = UnityHelper.GetLabel(transform, "Right/Ability");
        mRightType = UnityHelper.GetSprite(transform, "Right/Type");
        mRightFlag = UnityHelper.GetObject(transform, "Right/Sprite");
        base.Start();
    }

    /// <summary>
    /// Null data leaves the widgets unchanged.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // Name format example: server id 12 and name "abc" give "S12-abc".
            mLeftNickname.text = "S" + mData.leftServerid + "-" + mData.leftName;
            // The flag is a plain string comparison, so both flags show if both names equal
            // firstName, and neither shows if neither matches.
            mLeftFlag.SetActive(mData.leftName == mData.firstName);
            mRightNickname.text = "S" + mData.rightServerid + "-" + mData.rightName;
            mRightFlag.SetActive(mData.rightName == mData.firstName);
            // A missing reward leaves that side's amount label and type sprite as they were.
            if (mData.leftReward != null)
            {
                mLeftAbility.text = mData.leftReward.num.ToString();
                // The reward's ctype string is used directly as the sprite name.
                mLeftType.spriteName = mData.leftReward.ctype;
            }
            if (mData.rightReward != null)
            {
                mRightAbility.text = mData.rightReward.num.ToString();
                mRightType.spriteName = mData.rightReward.ctype;
            }
        }
    }
}


/// <summary>
/// Drag battle finish screen. On victory, the player picks one of several draw cards; on defeat,
/// navigation buttons are shown. Also handles the snatch variant, where the reward title reports a
/// captured fragment.
/// </summary>
public class BattleDragFinishController : UIItemRenderer
{
    private GameObject mVictory;
    private GameObject mDefeat;
    private GameObject mLight;
    
    private UISprite mTitle;
    private UILabel mLeftName;
    private UILabel mRightName;
    private UILabel mLeftAbility;
    private UILabel mRightAbility;
    private UILabel mRewardTitle;
    private UILabel mSilver;
    private UILabel mExp;
    private UISprite[] mTexts;

    //Victory
    private UIBattleDrawItemRender[] mRenders;

    //Defeat
    private UIButton mAgain;
    private UIButton mConfirm;
    private UIButton mReplay;

    /// <summary>
    /// Index of the draw card that the idle scale hint highlights next; ShowScaleItem cycles it
    /// through 0, 1 and 2.
    /// </summary>
    private int mTweenIndex;

    /// <summary>
    /// Set once a card is clicked; it stops the ShowScaleItem loop.
    /// </summary>
    private bool mIsShow;
    
    protected override void CommitData()
    {
        BattleRewardValue val = mData as BattleRewardValue;
        if (val != null)
        {
            InitView(val.result);
            InitEvent(val.result);
            InitTitle(val.result);
            InitData(val);
        }else
        {
            // Same as the other renderer: InitView does not run without data, so the objects
            // InitEvent needs are looked up here first.
            mVictory = UnityHelper.GetObject(transform, "Victory");
            mAgain = UnityHelper.GetButton(transform, "Button/Again");
            mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
            mReplay = UnityHelper.GetButton(transform, "Button/Replay");
            InitEvent(BattleResult.Victory);
        }
    }

    /// <summary>
    /// Besides the widget lookups, this shows only one of the Victory and Defeat groups. On defeat
    /// it also decides which navigation shortcut is visible.
    /// </summary>
    private void InitView(BattleResult result)
    {
        AudioManager.GetInstance().StopMusic();

        mVictory = UnityHelper.GetObject(transform, "Victory");
        mDefeat = UnityHelper.GetObject(transform, "Defeat");
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
        mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
        mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
        mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
        mRewardTitle = UnityHelper.GetLabel(transform, "Reward/Title");
        mSilver = UnityHelper.GetLabel(transform, "Reward/Silver");
        mExp = UnityHelper.GetLabel(transform, "Reward/Exp");
        GameObject texts = UnityHelper.GetObject(transform, "Background/Title/Text");
        mTexts = texts.GetComponentsInChildren<UISprite>();
        mAgain = UnityHelper.GetButton(transform, "Button/Again");
        mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
        mReplay = UnityHelper.GetButton(transform, "Button/Replay");
        
        if (result == BattleResult.Victory)
        {
            mVictory.SetActive(true);
            mDefeat.SetActive(false);
        }
        else
        {
            mVictory.SetActive(false);
            mDefeat.SetActive(true);

            UserValue user = GlobalModel.GetUser();
            GameObject firstcharge = UnityHelper.GetObject(mDefeat, "Navigation/FirstCharge");
            GameObject genuine = UnityHelper.GetObject(mDefeat, "Navigation/Genuine");
            XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("Genuine");
            // First-charge shows while haspay is anything but 1. The other shortcut shows only
            // when first-charge is hidden and the level reaches open_point. For example, haspay 1
            // with level 30 and open_point 25 shows only the second; haspay 0 shows only the
            // first, whatever the level.
            firstcharge.SetActive(user.haspay != 1);
            genuine.SetActive(!firstcharge.activeSelf && user.level >= xmlOpen.open_point);
        }
    }

    /// <summary>
    /// Must run after InitView. On defeat it wires only the navigation buttons that are active at
    /// that point, because GetComponentsInChildren without the includeInactive flag skips hidden
    /// objects, and InitView has just hidden one or both.
    /// </summary>
    private void InitEvent(BattleResult result)
    {
        EventDelegate.Add(mAgain.onClick, new EventDelegate.Callback(OnClickAgain));
        EventDelegate.Add(mConfirm.onClick, new EventDelegate.Callback(OnClickConfirm));
        EventDelegate.Add(mReplay.onClick, new EventDelegate.Callback(OnClickReplay));

        if (result == BattleResult.Victory)
        {
            GameObject items = UnityHelper.GetObject(mVictory, "Items");
            // Passing true also collects cards on inactive objects, so every draw card gets
            // OnClickRender as its handler.
            mRenders = items.GetComponentsInChildren<UIBattleDrawItemRender>(true);
            for (int i = 0; i < mRenders.Length; ++i)
            {
                mRenders[i].eventHandler = OnClickRender;
            }
        }else
        {
            GameObject navigation = UnityHelper.GetObject(mDefeat, "Navigation");
            UIButton[] btns = navigation.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < btns.Length; ++i)
            {
                EventDelegate.Add(btns[i].onClick, new EventDelegate.Callback(OnClickNavigation));
            }
        }
    }

    private void InitTitle(BattleResult result)
    {
        UIAtlas atlas = null;
        string music = null;

        if (result == BattleResult.Victory)
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
            TweenPosition tween = null;
            for (int i = 0; i < mTexts.Length; ++i)
            {
                Vector3 pos = mTexts[i].transform.localPosition;
                pos.y = Config.RealHeight / 2f + 100 - 318;
                mTexts[i].transform.localPosition = pos;
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);
                Vector3 to = new Vector3(pos.x, -35, 0);
                tween = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, to);
                tween.delay = i * 0.15f;
                tween.method = UITweener.Method.BounceIn;
            }
            EventDelegate.Add(tween.onFinished, delegate() {
                mLight.SetActive(true);
                TweenAlpha alpha = TweenAlpha.Begin(mLight.gameObject, 0.1f, 1.0f);
                alpha.from = 0;
                OnScaleText();
            }, true);
            music = "gamewon";
        }else
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            UISprite last = null;
            for (int i = 0; i < mTexts.Length; ++i)
            {
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_defeat" + (i + 1);
                last = mTexts[i];
            }
            UIDelayCall.Begin(gameObject, 1, delegate() {
                TweenRotation tween = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                tween.from = Vector3.zero;
                tween.to = new Vector3(0, 0, -45);
            });
            mLight.SetActive(false);
            music = "gameover";
        }

        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";
        AudioManager.GetInstance().PlaySound(music);
    }

    /// <summary>
    /// On victory, Confirm and Replay stay disabled until a card is picked in OnClickRender. The
    /// card hint loop starts here.
    /// </summary>
    private void InitData(BattleRewardValue val)
    {
        mLeftName.text = val.leftName;
        mRightName.text = val.rightName;
        mLeftAbility.text = val.leftAbility.ToString();
        mRightAbility.text = val.rightAbility.ToString();
        // NGUI colour markup: a white caption, then the value in green or cyan. For example,
        // silver 500 gives white "銀幣:" followed by green " +500".
        mSilver.text = "[ffffff]銀幣:[-][00ff00] +" + val.silver;
        mExp.text = "[ffffff]EXP:[-][00ffff] +" + val.exp;

        if (val.result == BattleResult.Victory)
        {
            mConfirm.isEnabled = false;
            mReplay.isEnabled = false;
            ShowScaleItem();

            if (val.type == BattleType.Snatch)
            {
                // A nonzero fragment id is shown by its configured name, or by the raw id when no
                // config entry exists.
                if(val.fragment !=0 ){
				 XmlItemTreasureFragment fragment = XmlModel.Get<XmlItemTreasureFragment>(val.fragment);
					if(fragment != null){
						mRewardTitle.text = "搶到: " + fragment.name;
					}else{
						mRewardTitle.text = "搶到: " + val.fragment;
					}
    
                    mRewardTitle.color = Color.yellow;
                    mRewardTitle.applyGradient = false;                  
				}else{
                    // With no fragment captured, the title is moved and restyled, and the Again
                    // button is made visible but disabled; OnClickRender enables it later.
                    mRewardTitle.transform.localPosition = new Vector3(-85f, 5f, 0);
                    mRewardTitle.color = Color.white;
                    mRewardTitle.applyGradient = true;
					mRewardTitle.text = "沒有搶到碎片";
                    mAgain.isEnabled = false;
                    mAgain.gameObject.SetActive(true);
				}
            }
        }else
        {
            mLight.SetActive(false);
        }
    }

    /// <summary>
    /// Every 0.7 seconds the next card plays ShowScale, stepping 0, 1, 2, 0, and so on. The chain
    /// ends on the first tick after mIsShow is set or when the current slot is null.
    /// </summary>
    private void ShowScaleItem()
    {
        UIDelayCall.Begin(mVictory, 0.7f, delegate()
        {
            if (mIsShow) return;
            if (mRenders[mTweenIndex] == null) return;
            mRenders[mTweenIndex].ShowScale();
            if (++mTweenIndex >= 3)
            {
                mTweenIndex = 0;
            }
            ShowScaleItem();
        });
    }

    private void OnScaleText()
    {
        UIDelayCall.Begin(mTexts[0].gameObject, 1, delegate()
        {
            TweenScale tweenScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1));
            tweenScale.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                tweenScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1, 1, 1));
                tweenScale.method = UITweener.Method.EaseOut;
                EventDelegate.Add(tweenScale.onFinished, OnScaleText, true);
            }, true);
        });
    }

    /// <summary>
    /// Hands out rewards in order and consumes val.rewards, so the data later passed to
    /// eventHandler holds what is left. The clicked card gets the first entry, and the other cards
    /// then take the following entries in array order while any remain. For example, with rewards
    /// [A, B, C] and a click on the second card, the second card gets A, the first gets B and the
    /// third gets C, leaving the list empty.
    /// </summary>
    private void OnClickRender(string type, object data)
    {
        mIsShow = true;
        mAgain.isEnabled = true;
        mReplay.isEnabled = true;
        mConfirm.isEnabled = true;

        BattleRewardValue val = mData as BattleRewardValue;
        UIBattleDrawItemRender render = data as UIBattleDrawItemRender;
        render.Data = val.rewards[0].ToValue();
        val.rewards.RemoveAt(0);
        for(int i = 0; i < mRenders.Length; ++i)
        {
            // All cards, including the clicked one, stop taking clicks, so a pick happens once.
            mRenders[i].ClickEnable = false;
            if (mRenders[i] != render && val.rewards.Count > 0)
            {
                mRenders[i].Data = val.rewards[0].ToValue();
                val.rewards.RemoveAt(0);
            }
        }
        // After 0.6 seconds, the first three cards other than the clicked one play
        // ShowRotation(false).
        UIDelayCall.Begin(gameObject, 0.6f, delegate() {
            for (int i = 0; i < 3; ++i)
            {
                if (mRenders[i] != render)
                {
                    mRenders[i].ShowRotation(false);
                }
            }
        });   
    }

    /// <summary>
    /// Raised by the Again button, which the snatch no-fragment case shows and which OnClickRender
    /// enables.
    /// </summary>
    private void OnClickAgain()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishSnatchAgain", mData);
        }
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishConfirm", mData);
        }
    }

    private void OnClickReplay()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishReplay", mData);
        }
    }

    /// <summary>
    /// The key comes from the pressed button's object name. "FirstCharge" is redirected: it becomes
    /// the MoreActivity model's defaultModule, and "MoreActivity" is sent instead. Any other name,
    /// such as "Genuine", is sent unchanged.
    /// </summary>
    private void OnClickNavigation()
    {
        string module = UIButton.current.name;
        if (module == "FirstCharge")
        {
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = module;
            module = "MoreActivity";
        }
        if(eventHandler!=null){
            eventHandler("FinishNavigation",module);
        }
    }
}

/// <summary>
/// Dragon battle finish screen: shows the damage dealt and a grid of reward items, with one confirm
/// button.
/// </summary>
public class BattleDragonFinishController : UIItemRenderer
{
    private UILabel mDamageValue;
    private UIGrid mRewardGrid;

    /// <summary>
    /// The confirm button is wired once here rather than in CommitData, so repeated commits do not
    /// add the handler again.
    /// </summary>
    protected override void Start()
    {
        mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");
        mRewardGrid = UnityHelper.Get<UIGrid>(transform, "Reward/Grid");
        UIButton btn = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(btn.onClick, new EventDelegate.Callback(OnClickConfirm));
        base.Start();
    }

    protected override void CommitData()
    {
        BattleRewardValue val = mData as BattleRewardValue;
        if (val != null)
        {
            mDamageValue.text = val.damage.ToString();
            GameObject prefab = null;
            // The item prefab is loaded lazily on the first reward, so an empty reward list loads
            // nothing.
            for(int i = 0; i < val.rewards.Count; ++i)
            {
                if(prefab==null){
                    prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
                }
                GameObject item = Instantiate(prefab) as GameObject;
                item.transform.parent = mRewardGrid.transform;
                item.transform.localScale = Vector3.one;
                UIGoodsItemRenderer render = item.GetComponent<UIGoodsItemRenderer>();
                render.Data = val.rewards[i].ToValue();
            }
            // Sets repositionNow so the grid lays out its new children on its next update rather
            // than immediately.
            mRewardGrid.repositionNow = true;
        }
    }

    private	 void OnClickConfirm()
    {
        if(eventHandler!=null){
            eventHandler("FinishConfirm",mData);
        }
    }
}

/// <summary>
/// Animates one dropped item: every child sprite takes the same name from mData, then the object
/// bounces, waits, flies to a target while fading, and destroys itself.
/// </summary>
public class BattleDropout : UIScriptBehaviour
{
    private UISprite[] mSprites;

    protected override void Start()
    {
        mSprites = gameObject.GetComponentsInChildren<UISprite>();
        base.Start();
    }

    /// <summary>
    /// If this runs before Start has collected the sprites, nothing is changed. Every sprite is
    /// given the same name, mData.ToString().
    /// </summary>
    protected override void CommitData()
    {
        if (mSprites != null)
        {
            for (int i = 0; i < mSprites.Length; ++i)
            {
                mSprites[i].spriteName = mData.ToString();
            }
        }
    }

    /// <summary>
    /// Each timing is divided by speed. For example, speed 2 gives a rise of 50 units in 0.075
    /// seconds, a fall in 0.075 seconds, a wait of 0.5 seconds, then a 0.15-second fade and move to
    /// pos1, about 0.8 seconds in all. pos1 is a local position, like the start.
    /// </summary>
    public void StartDrop(Vector3 pos1, float speed,EventDelegate.Callback onfinish)
    {
        Vector3 pos = transform.localPosition;
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.15f / speed, pos + new Vector3(0, 50, 0));
        tween.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tween.onFinished, delegate() {
            tween = TweenPosition.Begin(gameObject, 0.15f / speed, pos);
            tween.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tween.onFinished, delegate()
            {
                TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.3f / speed, 0);
                alpha.delay = 1 / speed;
                tween = TweenPosition.Begin(gameObject, 0.3f / speed, pos1);
                tween.delay = 1 / speed;
                EventDelegate.Add(tween.onFinished, delegate() {
                    // Unity's Destroy takes effect at the end of the frame, so onfinish still runs
                    // after this call. onfinish must not be null.
                    Destroy(gameObject);
                    onfinish();
                }, true);
            }, true);
        }, true);
    }
}
