/*
 * Drives one hero card on the battle field. CommitData sets a vertical nickname, the body texture
 * and full HP from a BattleCardValue. MoveToChannel, MoveToCenter, MoveToOriginal and MoveToDead
 * use TweenPosition. MoveTo instead moves the card in Update at a fixed speed and plays the walk
 * animation. mSavePosition is the shared home point: MoveToChannel, SavePosition and the end of a
 * MoveTo set it, and MoveToCenter and MoveToOriginal read it. Nickname must be set before data is
 * committed, since CommitData splits it.
 */
using UnityEngine;

/// <summary>
/// プレイヤーRender
/// </summary>
public class UIBattleTeamHeroRender : UIScriptBehaviour
{
    /// <summary>
    /// Local units per second for MoveTo; for example, a 300-unit move takes 1.5 seconds.
    /// </summary>
    private const float MoveSpeed = 200f;
    // 実体
    private UITexture mBody;
    // 名前
    private UILabel mNickName;

    private UISprite mProgressSprite;
    // HPバー
    private UIProgressBar mHPProgressBar;
    // アニメーション
    private Animation mAnimation;
    // 撤退
    private GameObject mExitTips;

    private UILabel mStreak;

    private int mChannel;

    private bool mIdle;
    /// <summary>
    /// Seconds of MoveTo travel left, counted down by Update.
    /// </summary>
    private float mMoveTime;
    private Vector3 mMoveSpeed;
    private Vector3 mMoveTarget;
    public EventDelegate.Callback onMoveFinish;

    private bool mIsDead;

    private int mMaxHP;
    private int mCurrentHP;

    private string mName;
    private Vector3 mSavePosition;


    /// <summary>
    /// Increased only for owner cards, by Streak.
    /// </summary>
    private int mWinStreak;
    public string Nickname
    {
        get
        {
            return mName;
        }
        set
        {
            mName = value;
        }
    }

    private BattleDirection mDirection;
    public BattleDirection Direction
    {
        get
        {
            return mDirection;
        }
        set
        {
            mDirection = value;
        }
    }
    public int Channel
    {
        get
        {
            return mChannel;
        }
        set
        {
            mChannel = value;
        }
    }
    public bool Idle
    {
        get
        {
            return mIdle;
        }
        set
        {
            mIdle = value;
        }
    }

    public bool IsDead
    {
        get
        {
            return mIsDead;
        }
    }

    public float MoveTime
    {
        get
        {
            return mMoveTime;
        }
    }

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mNickName = UnityHelper.GetLabel(transform, "Name");

        mHPProgressBar = UnityHelper.Get<UIProgressBar>(transform, "TopLevel/HPProgressBar");
        mProgressSprite = UnityHelper.GetSprite(mHPProgressBar, "Foreground");

        mExitTips = UnityHelper.GetObject(transform, "ExitTips");
        mStreak = UnityHelper.GetLabel(transform, "Label");
        base.Start();

        mWinStreak = 0;
        // Update runs only if MoveTo was already called before Start; otherwise the card stays
        // still until a move is given.
        enabled = mMoveTime > 0;
    }

    protected override void CommitData()
    {
        BattleCardValue val = mData as BattleCardValue;

        if (val != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(val.hero_id);
            // An unknown hero leaves the card unchanged.
            if (hero == null) return;

            string tmpName = mName;
            // A newline goes before every character except the first. It works from the end so
            // earlier indexes stay valid; for example, ABC becomes A, B and C on three lines.
            for (int i = tmpName.Length - 1; i > 0; i--)
            {
                tmpName = tmpName.Insert(i, "\n");
            }
            mNickName.text = tmpName;

            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));

            // Max and current HP both start at the card's hp, so the bar starts full.
            mMaxHP = val.hp;
            mCurrentHP = val.hp;
            mHPProgressBar.value = 1;
        }
    }

    void Update()
    {
        // Each frame subtracts the elapsed time. The last step can stop short of or past the
        // target, so when time runs out the card is snapped to mMoveTarget.
        mMoveTime -= Time.deltaTime;
        if (mMoveTime > 0)
        {
            Vector3 v = mMoveSpeed * Time.deltaTime;
            transform.localPosition += v;
        }
        else
        {
            WalkFinish();
            enabled = false;
            // The position just before the snap becomes the home point.
            mSavePosition = transform.localPosition;
            transform.localPosition = mMoveTarget;
            if (onMoveFinish != null)
            {
                // The callback is cleared after it runs, so it fires once per move.
                onMoveFinish();
                onMoveFinish = null;
            }
        }
    }

    void WalkStart()
    {
        if (mAnimation == null)
        {
            mAnimation = GetComponent<Animation>();
        }
        mAnimation.enabled = true;
        mAnimation.Play("CardMove");
    }

    void WalkFinish()
    {
        if (mAnimation == null)
        {
            mAnimation = GetComponent<Animation>();
        }
        transform.localScale = Vector3.one;
        mAnimation.enabled = false;
        mAnimation.Stop();
    }

    public Vector3 GetPosition(Transform parent)
    {
        // Converts this card's world position into the given parent's local space.
        return parent.InverseTransformPoint(transform.position);
    }

    /// <summary>
    /// 該当列に移動する
    /// </summary>
    /// <param name="channel"></param>
    /// <returns></returns>
    public void MoveToChannel(int channel)
    {
        // Owner cards sit below the centre line and enemy cards above it.
        float oy = mDirection == BattleDirection.Owner ? -200f : 200f;

        // Channels map to x = -180, 0 and 180; for example, channel 2 gives 180, and the modulo
        // folds higher channels onto these three columns.
        Vector3 target = new Vector3(-180f + channel % 3 * 180f, oy, 0f);
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, target);
        tween.method = UITweener.Method.EaseOut;

        // The target, not the current position, becomes home, so MoveToOriginal returns to the
        // column even when called mid-tween.
        mSavePosition = target;
    }

    /// <summary>
    /// 画面中央まで移動する
    /// </summary>
    /// <param name="onFinish"></param>
    /// <returns></returns>
    public void MoveToCenter(EventDelegate.Callback onFinish)
    {
        Vector3 target;

        target = new Vector3();
        target.x = mSavePosition.x;
        // Moves to 80 units from the centre on the card's own side, keeping its home column's x.
        target.y = mDirection == BattleDirection.Owner ? -80f : 80f;

        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, target);
        tween.method = UITweener.Method.EaseIn;
        // onFinish is added as one-shot, so it runs once for this tween.
        if (onFinish != null) EventDelegate.Add(tween.onFinished, onFinish,true);
    }

    public void MoveToOriginal()
    {
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, mSavePosition);
        tween.method = UITweener.Method.EaseOut;
    }

    public void MoveToDead()
    {
        mIsDead = true;

        // Owner cards fly to y = -700 and enemy cards to 700, spinning in a looping rotation, and
        // the object is destroyed when the move ends.
        float oy = mDirection == BattleDirection.Owner ? 1f : -1f;

        TweenRotation tween = UITweener.Begin<TweenRotation>(gameObject, 0.3f);
        tween.from = new Vector3(0f, 0f, 0f);
        tween.to = new Vector3(0f, 0f, 360f * oy);
        tween.style = UITweener.Style.Loop;

        Vector3 target = transform.localPosition;
        target.y = -700f * oy;
        TweenPosition tweenMove = TweenPosition.Begin(gameObject, 1.5f, target);
        tweenMove.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tweenMove.onFinished, delegate
        {
            Destroy(gameObject);
        });
    }

    public void MoveTo(Vector3 position)
    {
        Vector3 diff = position - transform.localPosition;
        mMoveTarget = position;
        // Travel time is distance divided by MoveSpeed, and velocity points at the target. For
        // example, (0,0) to (300,400) is 500 units: 2.5 seconds at (120,160) per second. A
        // zero-length move gives zero time, so the next Update snaps and finishes at once.
        mMoveTime = diff.magnitude / MoveSpeed;
        mMoveSpeed = diff.normalized * MoveSpeed;
        enabled = true;
        WalkStart();
    }

    public void SetMaxHP(int value)
    {
        mMaxHP = value;
        mHPProgressBar.value = mCurrentHP / (float)mMaxHP;
    }

    public void SetHP(int value)
    {
        mCurrentHP = value;
        float hp = mCurrentHP / (float)mMaxHP;
        mHPProgressBar.value = hp;
        // Below 20% of the maximum the bar foreground switches to the hpline sprite.
        if (hp < 0.2)
        {
            mProgressSprite.spriteName = "hpline";
        }
    }

    public void SavePosition()
    {
        mSavePosition = transform.localPosition;
    }

    /// <summary>
    /// 撤退
    /// </summary>
    public void ShowExit()
    {
        mExitTips.SetActive(true);
    }

    public void SetWinStreak(bool value)
    {
        // Shows or hides the streak label without changing the count.
        GameObject obj = UnityHelper.GetObject(transform, "Label");
        obj.SetActive(value);
    }

    public void Streak()
    {
        if (mDirection == BattleDirection.Owner)
        {
            // The label shows the count out of 4; for example, the third call shows 3/4.
            mWinStreak++;
            mStreak.text = "連勝：[00ff00]" + mWinStreak + "/4[-]";
        }
    }
}
