/*
 * Shows the level-up summary once the user model already holds the new level. Show instantiates
 * the prefab, keeps the close callback, forces a commit and registers the popup. CommitData
 * compares the previous level with the current one for lineup size and energy or endurance, shows
 * the gold reward, and starts a background animation. ShowScaleItem then pulses the text sprites
 * in turn until the popup goes away. The confirm button closes it and runs the callback.
 */
using UnityEngine;

public class LevelupPopup : UIAutoCommitBehaviour {
    private UILabel mLevel;
    private UILabel mTitle;
    private UIGrid mGrid;
    private UILabel mGoldNum;
    private GameObject mHeroNumber;
    private UILabel mStartEnduNum;
    private UILabel mEndEnduNum;
    private UILabel mStartHeroNum;
    private UILabel mEndHeroNum;
    private UISprite[] mTexts;
    private int mTweenIndex;

    private EventDelegate.Callback onClose;

    protected override void Start() {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mLevel = UnityHelper.GetLabel(transform, "LevelNumber/Value");
        mTitle = UnityHelper.GetLabel(mGrid, "EnduNumber/Label");
        mGoldNum = UnityHelper.GetLabel(transform, "LevelReward/Value");
        mHeroNumber = UnityHelper.GetObject(mGrid, "HeroNumber");
        mStartEnduNum = UnityHelper.GetLabel(mGrid, "EnduNumber/Start");
        mEndEnduNum = UnityHelper.GetLabel(mGrid, "EnduNumber/End");
        mStartHeroNum = UnityHelper.GetLabel(mGrid, "HeroNumber/Start");
        mEndHeroNum = UnityHelper.GetLabel(mGrid, "HeroNumber/End");

        GameObject textsRoot = UnityHelper.GetObject(transform, "Text");
        mTexts = textsRoot.GetComponentsInChildren<UISprite>();
        UIButton button = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(button.onClick, Close);
        mInvalidate = true;
        base.Start();
    }

    protected override void CommitData() {
        UserValue user = GlobalModel.GetUser();
        // The previous level is taken to be one below the current one.
        int oriLevel = user.level - 1;
        int total = user.GetLineupHeroCount();
        int count = user.GetLineupHeroCount(oriLevel);

        // The hero-count row appears only when the lineup size changed between the two levels,
        // e.g. 4 to 5.
        mHeroNumber.SetActive(count != total);
        if (count != total) {
            mStartHeroNum.text = count.ToString();
            mEndHeroNum.text = total.ToString();
            mHeroNumber.SetActive(true);
        }

        mGrid.Reposition();

        XmlLevelupGifts ugxml = XmlModel.Get<XmlLevelupGifts>(user.level);
        mLevel.text = user.level.ToString();

        // A level with an energy gift shows orders, otherwise endurance. The start value is the
        // current value minus the gift, floored at 0, e.g. orders 50 with gift 20 shows 30 to 50.
        if (ugxml.energy_gift > 0) {
            int startEnergy = Mathf.Max(user.orders - ugxml.energy_gift, 0);
            mTitle.text = "體力";
            mStartEnduNum.text = startEnergy.ToString();
            mEndEnduNum.text = user.orders.ToString();
        } else {
            int startEnergy = Mathf.Max(user.endurace - ugxml.endurance_gift, 0);
            mTitle.text = "耐力";
            mStartEnduNum.text = startEnergy.ToString();
            mEndEnduNum.text = user.endurace.ToString();
        }

        mGoldNum.text = ugxml.gold_gift.ToString();

        // Background effect sized to the full screen height and placed at depth 9.
        string effectPath = AssetURI.GetEffectPath("130135");
        GameObject prefab = AssetManager.Load(effectPath);
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        UISprite bg = obj.GetComponent<UISprite>();
        bg.height = (int)Config.RealHeight;
        bg.depth = 9;

        UIAnimation ani = obj.GetComponent<UIAnimation>();
        ani.Play();

        ShowScaleItem();
    }

    private void Open() {
        PopupManager.AddPopup(gameObject, true, true);
    }

    /// <summary>
    /// The popup is removed before onClose runs.
    /// </summary>
    private void Close() {
        AudioManager.PlayButtonSound();
        PopupManager.RemovePopup(gameObject, true);
        if (onClose != null) {
            onClose();
        }
    }

    /// <summary>
    /// Every 0.7s the next text sprite scales to 1.5 and back, 0.1s each way, and is raised to
    /// depth 9 meanwhile. The index cycles 0, 1, 2, so at least three sprites are expected. Each
    /// call schedules the next.
    /// </summary>
    private void ShowScaleItem() {
        UIDelayCall.Begin(gameObject, 0.7f, () => {
            mTexts[mTweenIndex].depth = 9;
            GameObject target = mTexts[mTweenIndex].gameObject;
            Vector3 scale = new Vector3(1.5f, 1.5f, 1.5f);
            TweenScale tween = TweenScale.Begin(target, 0.1f, scale);
            tween.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tween.onFinished, () => {
                scale.Set(1f, 1f, 1f);
                tween = TweenScale.Begin(target, 0.1f, scale);
                tween.method = UITweener.Method.EaseOut;
                EventDelegate.Add(tween.onFinished, () => {
                    mTexts[mTweenIndex].depth = 8;
                });
            }, true);
            if (++mTweenIndex >= 3) {
                mTweenIndex = 0;
            }
            ShowScaleItem();
        });
    }

    public static void Show(EventDelegate.Callback onClose = null) {
        GameObject prefab = AssetManager.LoadAtControls("LevelupPopup");
        GameObject obj = Instantiate(prefab) as GameObject;
        LevelupPopup instance = obj.GetComponent<LevelupPopup>();
        instance.onClose = onClose;
        instance.InvalidNow();
        instance.Open();
    }
}
