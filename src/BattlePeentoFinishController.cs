/*
 * Finish panel with the same victory and defeat title animation as BattleNormalFinishController,
 * including the endless pulse from OnScaleText. Instead of rewards, it offers four buttons
 * (Replay, Confirm, Formation, Report), and each one forwards mData to eventHandler under its own
 * event name. With data, InitView must run before InitTitle because it fills mTitle, mLight and
 * mTexts. Without data, only the buttons are wired, using enemyID "-1".
 */
using UnityEngine;

public class BattlePeentoFinishController : UIItemRenderer {
    private GameObject mLight;
    private UISprite mTitle;
    private UISprite[] mTexts;
    protected override void CommitData() {
        BattleRewardValue item = mData as BattleRewardValue;
        if (item != null) {
            InitView(item.result);
            InitTitle(item.result);
            InitEvent(item.result, item.enemyID);
        } else {
            // "-1" parses to a value that is not above 0, so Formation is disabled.
            InitEvent(BattleResult.Victory, "-1");
        }
    }

    private void InitView(BattleResult result) {
        AudioManager.GetInstance().StopMusic();
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        GameObject title = UnityHelper.GetObject(transform, "Background/Title/Text");
        // The letter sprites under Title/Text, in hierarchy order; InitTitle gives the i-th sprite
        // the name with suffix i + 1.
        mTexts = title.GetComponentsInChildren<UISprite>();
    }

    private void InitEvent(BattleResult result, string enemyID) {
        UIButton replay = UnityHelper.GetButton(transform, "Button/Replay");
        UIButton confirm = UnityHelper.GetButton(transform, "Button/Confirm");
        UIButton foramtion = UnityHelper.GetButton(transform, "Button/Formation");
        UIButton report = UnityHelper.GetButton(transform, "Button/Report");
        // enemyID must be an integer string, since int.Parse throws on anything else. For example,
        // "12" enables Formation, while "0" or "-1" disables it.
        foramtion.isEnabled = int.Parse(enemyID) > 0;
        EventDelegate.Add(replay.onClick, OnClickReplay);
        EventDelegate.Add(confirm.onClick, OnClickConfirm);
        EventDelegate.Add(foramtion.onClick, OnClickFormation);
        EventDelegate.Add(report.onClick, OnClickReport);
    }

    private void InitTitle(BattleResult result) {
        UIAtlas atlas = null;
        string sound = null;
        if (result == BattleResult.Victory) {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
            TweenPosition tween = null;
            for (int i = 0; i < mTexts.Length; i++) {
                Vector3 pos = mTexts[i].transform.localPosition;
                // Same start height as the normal panel; the letters drop to y -35 with a 0.15 s
                // stagger.
                pos.y = Config.RealHeight / 2f + 100f - 318f;
                mTexts[i].transform.localPosition = pos;
                mTexts[i].atlas = atlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);
                tween = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, new Vector3(pos.x, -35f, 0f));
                tween.delay = i * 0.15f;
                tween.method = UITweener.Method.BounceIn;
            }
            // Uses the last letter's tween, so the light fade and the pulse start after every
            // letter has landed; the true argument makes it fire once.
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
            // One second in, the last defeat letter rotates to -45 degrees around z.
            UIDelayCall.Begin(gameObject, 1f, delegate() {
                var t = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                t.from = Vector3.zero;
                t.to = new Vector3(0, 0, -45);
            });
            mLight.SetActive(false);
            sound = "gameover";
        }
        mTitle.atlas = atlas;
        mTitle.spriteName = "0000000";
        AudioManager.GetInstance().PlaySound(sound);
    }
    
    /// <summary>
    /// Grows the title to 1.5x and back to 1x after each one-second delay, then calls itself again
    /// from the one-shot finish handler.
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
    /// The four click handlers differ only in the event name they send with mData.
    /// </summary>
    private void OnClickReplay() {
        if (eventHandler != null) {
            eventHandler("FinishReplay", mData);
        }
    }
    private void OnClickConfirm() {
        if (eventHandler != null) {
            eventHandler("FinishConfirm", mData);
        }
    }
    private void OnClickFormation() {
        if (eventHandler != null) {
            eventHandler("FinishCheckFormation", mData);
        }
    }
    private void OnClickReport() {
        if (eventHandler != null) {
            eventHandler("FinishSendReport", mData);
        }
    }
}
