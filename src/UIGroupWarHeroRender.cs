/*
 * Animates one hero figure in the cross-server battle. CommitData shows its body texture and HP
 * ratio, and public calls drive its motion. Jump and Shake only set fields that Update advances
 * each frame: Jump moves along a parabola from the current position to a target, and Shake applies
 * alternating small x offsets. Move, Dead and PlayWin start NGUI tweens, delayed calls or the
 * 'Jumping' clip instead. Finished work is reported through callbacks, and the one passed to Jump
 * is kept in mOnJumpFinished until landing.
 */
using UnityEngine;

/// <summary>
/// 跨服战英雄 Render
/// </summary>
public class UIGroupWarHeroRender : UIItemRenderer
{
    UITexture mTexture;

    /// <summary>
    /// 英雄血条
    /// </summary>
    UIProgressBar mHPProgress;

    /// <summary>
    /// 胜利标志
    /// </summary>
    GameObject mWinFlag;

    /// <summary>
    /// 表情
    /// </summary>
    UISprite mEmoji;

    /// <summary>
    /// 英雄动画
    /// </summary>
    Animation mAnimation;


    /// <summary>
    /// 颤抖闪避
    /// </summary>
    Vector3 mPosition;
    int mShakeDirection = 1;      // 1：右移， -1：左移
    /// <summary>
    /// Time gathered since the last shake step; each step consumes 0.05 s of it.
    /// </summary>
    float mShakeTime;
    float mShakeDuration;         // 颤抖持续时间

    /// <summary>
    /// 弹道参数
    /// </summary>
    float mFactorA;
    /// <summary>
    /// With mFactorA, these are the coefficients of y = A·x² + B·x, where x is the horizontal
    /// distance covered since mStart. Jump sets them so that y is 0 at both ends of the flight.
    /// </summary>
    float mFactorB;
    float mMoveTime;       // 移动时间
    Vector3 mStart;          
    Vector3 mTarget;                 // 目的地
    float mMoveSpeed;                 // 移动速度

    bool mIsShaking;                   // 是否正在颤抖
    bool mIsJumping;                   // 是否正在移动
    bool mIsDead;                      // 是否死亡

    /// <summary>
    /// Landing callback from Jump. It is cleared after it runs, so it fires once per jump.
    /// </summary>
    EventDelegate.Callback mOnJumpFinished;


    protected override void Start()
    {
        mTexture = UnityHelper.Get<UITexture>(transform, "Body/Texture");

        mHPProgress = UnityHelper.Get<UIProgressBar>(transform, "Progress");

        mWinFlag = UnityHelper.GetObject(transform, "Sprite");

        mEmoji = UnityHelper.GetSprite(transform, "Emoji");

        mAnimation = mTexture.GetComponent<Animation>();

        base.Start();

        // Update runs only while the component is enabled, so this turns on the per-frame shake
        // and jump handling.
        enabled = true;
    }

    protected override void CommitData()
    {
        mWinFlag.SetActive(false);
        mEmoji.gameObject.SetActive(false);

        var data = mData as GroupWarFightValue;

        // The HP bar shows curhp/maxhp, both cast to float so the division is not integer; e.g.
        // 300 of 1200 gives 0.25.
        var xmlHero = XmlModel.Get<XmlHero>(data.hero_id);
            // 图片
        mTexture.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
        // 血量
        mHPProgress.value = (float)data.curhp / (float)data.maxhp;
    }


    void Update()
    {
        // 颤抖处理
        if (mIsShaking)
        {
            mShakeTime += Time.deltaTime;
            mShakeDuration -= Time.deltaTime;

            // Every 0.05 s while time remains, x is offset by 2 to 5 units and the sign flips each
            // step. Offsets build on the current position, so the hero can drift, and the saved
            // start position is restored only when the time runs out.
            if (mShakeTime >= 0.05f && mShakeDuration > 0)
            {
                // Subtracting instead of zeroing keeps leftover time, so a long frame does not
                // shift the step timing.
                mShakeTime -= 0.05f;

                var pos = transform.localPosition;

                var config = NGUITools.RandomRange(2, 5);
                config = config * mShakeDirection;
                mShakeDirection *= -1;

                pos.x += config;

                transform.localPosition = pos;
            }
            else if (mShakeDuration < 0)
            {
                // The shake ends exactly where Shake found the hero, whatever offsets accumulated.
                transform.localPosition = mPosition;

                mIsShaking = false;
            }
        }


        // 移动状态处理
        if (mIsJumping)
        {
            mMoveTime -= Time.deltaTime;

            if (mMoveTime > 0)
            {
                Vector3 pos = transform.localPosition;
                // x advances at a constant 800 units per second and y follows the parabola of the
                // distance covered. With the arena's d = 365 and h ≈ 150, after 0.2 s x has moved
                // 160, giving y = 4·150·160·205/365² ≈ 147.7.
                pos.x += mMoveSpeed * Time.deltaTime;

                float x = Mathf.Abs(pos.x - mStart.x);
                float y = mFactorA * x * x + mFactorB * x;

                pos.y = mStart.y + y;

                transform.localPosition = pos;
            }
            else
            {
                // When time runs out the position snaps to mTarget, which removes any overshoot
                // from the last frame's step.
                mMoveTime = 0;
                mIsJumping = false;

                transform.localPosition = mTarget;

                if (mOnJumpFinished != null)
                {
                    mOnJumpFinished();

                    mOnJumpFinished = null;
                }
            }
        }
    }


    void Initialize()
    {
        if (mTexture == null)
        {
            mTexture = UnityHelper.Get<UITexture>(transform, "Body");
        }
    }

    /// <summary>
    /// 移动
    /// </summary>
    public void Move(Vector3 position, float duration, EventDelegate.Callback onFinish = null)
    {
        // Stopping a shake here does not restore mPosition, so the tween starts from wherever the
        // last shake step left the hero.
        if (mIsShaking)
        {
            mIsShaking = false;
        }

        var tween = TweenPosition.Begin(gameObject, duration, position);
        tween.method = UITweener.Method.EaseOut;

        if (onFinish != null)
        {
            // The callback is added as one-shot, so it runs once for this tween.
            EventDelegate.Add(tween.onFinished, onFinish, true);
        }
    }

    /// <summary>
    /// 左右摇摄
    /// </summary>
    public void Shake(float duration)
    {
        // The current position is saved so Update can return the hero to it when the shake ends.
        mPosition = transform.localPosition;
        mShakeDuration = duration;

        mIsShaking = true;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Dead(int dir)
    {
        // dir picks the direction. The body spins 360·dir degrees every 0.3 s in a loop while
        // sliding to x = -500·dir over 1 s, so dir 1 exits left to -500 and dir -1 exits right to
        // 500.
        var rotation = TweenRotation.Begin<TweenRotation>(gameObject, 0.3f);
        rotation.from = new Vector3(0f, 0f, 0f);
        rotation.to = new Vector3(0f, 0f, 360f * dir);
        rotation.style = UITweener.Style.Loop;

        var pos = transform.localPosition;
        pos.x = -500f * dir;
        var twn = TweenPosition.Begin(gameObject, 1f, pos);
        twn.method = UITweener.Method.EaseOut;

        EventDelegate.Add(twn.onFinished, delegate
            {
                // The looping rotation never ends on its own, so it is removed when the slide
                // finishes and the rotation is reset.
                Destroy(rotation);
                transform.localRotation = Quaternion.identity;

            }, true);
    }

    /// <summary>
    /// 胜利跳跃动画
    /// </summary>
    public void PlayWin(bool isStreak, EventDelegate.Callback onFinish)
    {
        mWinFlag.SetActive(true);
        // The flag starts six times its size and transparent, then shrinks to normal size over 0.4
        // s while fading in over 0.15 s.
        mWinFlag.transform.localScale = new Vector3(6f, 6f, 1f);

        var scale = TweenScale.Begin(mWinFlag, 0.4f, new Vector3(1f, 1f, 1f));
        scale.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 4f, 0f));

        var body = mWinFlag.GetComponent<UISprite>();
        body.spriteName = isStreak ? "win_streak" : "win";
        body.alpha = 0;

        TweenAlpha.Begin(mWinFlag, 0.15f, 1f);

        // 跳动
        var state = mAnimation["Jumping"];
        mAnimation.enabled = true;
        mAnimation.Play("Jumping");

        // Waits one length of the 'Jumping' clip, then stops it and resets the body's local
        // position and scale. onFinish is called 0.2 s after that.
        UIDelayCall.Begin(mAnimation.gameObject, state.length, delegate
        {
            mAnimation.Stop();

            mAnimation.transform.localPosition = Vector3.zero;
            mAnimation.transform.localScale = Vector3.one;

            UIDelayCall.Begin(gameObject, 0.2f, onFinish);
        });

        // 表情
        var emojiStyle = isStreak ? 10 : NGUITools.RandomRange(0, 9);
        // A streak always shows emoji_10; otherwise one of emoji_0 to emoji_9 is picked at random.
        mEmoji.spriteName = "emoji_" + emojiStyle;
        mEmoji.gameObject.SetActive(true);
    }


    /// <summary>
    /// 跳跃
    /// </summary>
    public void Jump(Vector3 target, EventDelegate.Callback onFinish = null)
    {
        // 在跳跃之前先把Alpha复原
        var widget = GetComponent<UIWidget>();
        // Alpha is restored because the arena render's FinishAnimate fades a losing hero to 0, and
        // the same hero objects jump in again for the next match.
        widget.alpha = 1f;

        mStart = transform.localPosition;
        mTarget = target;
        // Speed is fixed at 800 units per second, with its sign set by the direction to the
        // target, so flight time grows with distance.
        mMoveSpeed = mTarget.x > mStart.x ? 800 : -800;

        // 间隔距离
        var dist = Mathf.Abs(target.x - mStart.x);
        // 顶峰的高度
        var level = 150 * (1 - 1f / dist / 80);

        // 抛物线参数
        mFactorA = -(4 * level) / (dist * dist);
        // A = -4h/d² and B = 4h/d make y = 4h·x·(d-x)/d², which is zero at both ends and h at x =
        // d/2. For the arena's jump from -485 to -120, d = 365, h = 150·(1 - 1/29200) ≈ 149.99,
        // and the flight lasts 365/800 ≈ 0.46 s.
        mFactorB =  (4 * level) / dist;

        // 移动时间
        mMoveTime = dist / Mathf.Abs(mMoveSpeed);

        // Replaces any callback left over from an earlier jump that had not landed.
        mOnJumpFinished = onFinish;

        mIsJumping = true;
    }

    /// <summary>
    /// Only stored here; Move, Shake and Jump do not check it. The arena render sets it and reads
    /// it.
    /// </summary>
    public bool IsDead
    {
        get { return mIsDead; }
        set { mIsDead = value; }
    }
}
