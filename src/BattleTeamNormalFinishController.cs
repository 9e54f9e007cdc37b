/*
 * Shows the end-of-battle panel for a BattleTeamRewardValue. Start stops the music, finds the
 * child widgets and wires the Report and Confirm buttons; CommitData then sets up the title and
 * fills the spoils grid. On victory the title letters drop in one after another, the light fades
 * in and the title pulses in a loop. On defeat the defeat letters are set and the last one tilts
 * after a second. Both buttons only forward the current data to the event handler, as FinishReport
 * or FinishConfirm.
 */
using UnityEngine;

public class BattleTeamNormalFinishController : UIItemRenderer
{
    private GameObject mLight;
    private UISprite mTitle;
    private UILabel mLabel;
    private UIGrid mSpoilsGrid;
    private UISprite[] mTexts;
    private GameObject mItemPrefab;

    protected override void Start()
    {
        // The battle music is stopped before InitTitle plays the win or loss sound.
        AudioManager.GetInstance().StopMusic();

        mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");

        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mLight = UnityHelper.GetObject(transform, "Background/Light");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mSpoilsGrid = UnityHelper.Get<UIGrid>(transform, "Spoils/ScrollView/Grid");
        GameObject texts = UnityHelper.GetObject(transform, "Background/Title/Text");
        // Every UISprite under the title's Text node becomes one letter, and InitTitle numbers
        // their sprite names from 1 in this order.
        mTexts = texts.GetComponentsInChildren<UISprite>();

        UIButton report = UnityHelper.GetButton(transform, "Report");
        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");

        EventDelegate.Add(report.onClick, OnClickReport);
        EventDelegate.Add(confirm.onClick, OnClickConfirm);

        base.Start();
    }

    protected override void CommitData()
    {
        // Data of any other type leaves the panel untouched.
        BattleTeamRewardValue val = mData as BattleTeamRewardValue;

        if (val != null)
        {
            InitTitle(val.result);
            InitData(val);
        }
    }

    private UIGoodsItemRenderer CreateRewardItem(Transform parent)
    {
        // Scale is reset after parenting, because setting transform.parent keeps the world scale.
        GameObject obj = Instantiate(mItemPrefab) as GameObject;
        obj.transform.parent = parent;
        obj.transform.localScale = Vector3.one;

        UIGoodsItemRenderer render = obj.GetComponent<UIGoodsItemRenderer>();
        return render;
    }

    private void InitTitle(BattleResult result)
    {
        UIAtlas vicAtlas = null;
        string path = null;

        if (result == BattleResult.Victory)
        {
            vicAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));

            TweenPosition tween = null;
            for(int i=0;i<mTexts.Length;i++)
            {
                Vector3 v = mTexts[i].transform.localPosition;
                // Each letter starts at half the screen height plus 100, minus 318, then bounces
                // down to y = -35. For example, a RealHeight of 720 gives y = 360 + 100 − 318 =
                // 142.
                v.y = (Config.RealHeight / 2f) + 100f - 318f;
                mTexts[i].transform.localPosition = v;
                mTexts[i].atlas = vicAtlas;
                mTexts[i].spriteName = "txt_victory" + (i + 1);


                Vector3 target = new Vector3(v.x, -35f,0f);
                tween = TweenPosition.Begin(mTexts[i].gameObject, 0.2f, target);
                // Delays of 0, 0.15, 0.3 … seconds make the letters land one after another. All
                // tweens last 0.2 seconds, so the last one finishes last.
                tween.delay = i * 0.15f;
                tween.method = UITweener.Method.BounceIn;
            }
            // Only the last letter's tween triggers the light fade and the pulse, and the handler
            // is one-shot.
            EventDelegate.Add(tween.onFinished, delegate ()
            {
                mLight.SetActive(true);
                TweenAlpha alh = TweenAlpha.Begin(mLight.gameObject, 0.1f, 1f);
                alh.from = 0f;
                OnScaleText();
            },true);
            path = "gamewon";
        }
        else
        {
            vicAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            UISprite last = null;
            for (int i = 0; i < mTexts.Length; i++)
            {
                mTexts[i].atlas = vicAtlas;
                mTexts[i].spriteName = "txt_defeat" + (i + 1);
                last = mTexts[i];
            }

            // After one second the last defeat letter turns to -45 degrees around z.
            UIDelayCall.Begin(gameObject, 1f, delegate ()
            {
                TweenRotation rot = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
                rot.from = Vector3.zero;
                rot.to = new Vector3(0f, 0f, -45f);
            });
            mLight.SetActive(false);
            path = "gameover";
        }
        mTitle.atlas = vicAtlas;
        // The title sprite name is the same for both results; only the atlas differs.
        mTitle.spriteName = "0000000";
        AudioManager.GetInstance().PlaySound(path);
    }


    private void InitData(BattleTeamRewardValue val)
    {
        // Rewards whose ToValue returns null get no item, and the grid is repositioned once after
        // all items are added.
        for (int i = 0; i < val.rewards.Count; i++)
        {
            object reward = val.rewards[i].ToValue();
            if (reward != null)
            {
                UIGoodsItemRenderer item = CreateRewardItem(mSpoilsGrid.transform);
                item.Data = reward;
            }
        }
        mSpoilsGrid.Reposition();

        // The label text and colour depend only on the result, not on how many rewards were shown.
        if (val.result == BattleResult.Victory)
        {
            mLabel.text = "戰後你還收穫了以下戰利品：";
            mLabel.color = new Color(1f, 0.9f, 0f);
        }
        else
        {
            mLabel.text = "搶奪失敗... 但意外收穫了一些戰利品。";
            mLabel.color = new Color(1f, 1f, 1f);
        }
    }

    private void OnScaleText()
    {
        // After a one-second pause the title grows to 1.5 and shrinks back, 0.1 seconds each way.
        // It then calls itself again, so the pulse keeps repeating.
        UIDelayCall.Begin(gameObject, 1f, delegate { 
            TweenScale scale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1f));
            scale.method = UITweener.Method.EaseIn;
            EventDelegate.Add(scale.onFinished, delegate
            {
                scale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1, 1, 1));
                scale.method = UITweener.Method.EaseOut;
                EventDelegate.Add(scale.onFinished, OnScaleText,true);
            },true);
        });
    }

    void OnClickReport()
    {
        // Both buttons do nothing when no event handler is set.
        if (eventHandler != null)
        {
            eventHandler("FinishReport", mData);
        }
    }
    void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishConfirm", mData);
        }
    }
}
