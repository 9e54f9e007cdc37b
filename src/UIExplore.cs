/*
 * Draws an exploration scene in which the player's hero walks over an endlessly scrolling two-part
 * background, and plays scripted encounters on top of it. It also holds the list item, the
 * two-choice selector and the list panel for meeting events. Update moves the background only
 * while mIsPause is false, and Walk, Stand, Story and Battle are the only public members that
 * change that flag. Battle starts a callback chain: Move, then DoBattle, MoveCenter, Animate and
 * MoveBack, then back to DoBattle. The chain repeats while the stored area's nexttime is at least
 * 5, and then HeroDead ends it.
 */
using UnityEngine;
using System;

public class UIExploreMap : UIScriptBehaviour
{
    const float SPEED = 50;

    UISprite mPart1;
    UISprite mPart2;
    UISprite mChest;

    UIExploreHeroRender mOwner;
    UIExploreHeroRender mEnemy;
    UIAnimation mAnimation;

    ExploreAreaValue mArea;
    ExploreEventValue mEvent;

    /// <summary>
    /// Starts paused so the hero stands until Walk is called; a Walk that arrives before Start
    /// clears this flag, and Start then begins the walk itself.
    /// </summary>
    bool mIsPause = true;

    protected override void Start()
    {
        mPart1 = UnityHelper.GetSprite(transform, "Part1");
        mPart2 = UnityHelper.GetSprite(transform, "Part2");
        mChest = UnityHelper.GetSprite(transform, "Chest");

        // The enemy render is built once, hidden, at x = 150, and is reused by every Battle call,
        // which only swaps its Data.
        mEnemy = CreateBody(null, new Vector3(150, 0, 0), 0);
        mEnemy.gameObject.SetActive(false);

        XmlHero hero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        mOwner = CreateBody(hero, Vector3.zero, 1);

        if (!mIsPause)
        {
            mOwner.Walk(5, 0.4f);
        }

        base.Start();
        enabled = true;
    }

    private void Update()
    {
        if (mIsStart && !mIsPause)
        {
            // At 50 units per second and 60 frames per second, each frame shifts the background by
            // about 0.83 units.
            float s = SPEED * Time.deltaTime;
            Vector3 v = mPart1.transform.localPosition;
            v.x -= s;

            // Once Part1 has moved a full width left, it snaps back to 0. With width 640, x = -640
            // becomes 0, and Part2 then sits at 640, so the two halves tile without a gap.
            if (v.x <= -mPart1.width)
            {
                v.x = 0;
            }

            mPart1.transform.localPosition = v;

            v.x += mPart1.width;
            mPart2.transform.localPosition = v;
        }
    }

    /// <summary>
    /// Each call loads and instantiates a new hero render prefab under this map; type is 1 for the
    /// player's hero and 0 for the enemy.
    /// </summary>
    UIExploreHeroRender CreateBody(XmlHero data, Vector3 position, int type)
    {
        GameObject asset = AssetManager.LoadAtModule("ExploreHeroRender", "Explore");

        GameObject go = Instantiate(asset) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;

        UIExploreHeroRender renderer = go.GetComponent<UIExploreHeroRender>();
        renderer.Type = type;
        renderer.Data = data;

        return renderer;
    }

    /// <summary>
    /// The effect is created with destroyOnFinish off, so Animate can rewind and replay the same
    /// instance in every clash.
    /// </summary>
    UIAnimation CreateAnimation()
    {
        string path = AssetURI.GetEffectPath("130112");
        GameObject asset = AssetManager.Load(path);

        GameObject go = Instantiate(asset) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        UIAnimation animation = go.GetComponent<UIAnimation>();
        animation.depth = 20;
        animation.destroyOnFinish = false;

        return animation;
    }

    /// <summary>
    /// Builds a one-shot death animation at the hero's x and y = -20, scaled to 0.8. The animation
    /// destroys its own object when done and then calls onFinish, while the hero fades out over one
    /// second.
    /// </summary>
    void HeroDead(UIExploreHeroRender hero, EventDelegate.Callback onFinish = null)
    {
        Vector3 v = hero.transform.localPosition;
        v.y = -20;

        string path = AssetURI.GetUIEffectsPath("TowerDead");
        UIAtlas asset = AssetManager.Load<UIAtlas>(path);

        GameObject go = new GameObject();
        go.layer = gameObject.layer;
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        go.transform.localPosition = v;
        go.name = "Animation";

        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = asset;
        sprite.depth = 10;
        sprite.width = 382;
        sprite.height = 382;

        UIAnimation animation = go.AddComponent<UIAnimation>();
        animation.loop = false;
        animation.framerate = 9;
        animation.destroyOnFinish = true;
        animation.onFinished = onFinish;
        animation.Play();

        hero.FadeOut(1.0f);
    }

    /// <summary>
    /// Both renders close in to x = ±50 over 0.2 s; only the enemy's arrival triggers Animate, so
    /// that one callback drives the next step.
    /// </summary>
    void MoveCenter()
    {
        Vector3 v = new Vector3(-50, 0, 0);
        mOwner.Move(v, 0.2f);

        v.x = -v.x;
        mEnemy.Move(v, 0.2f, Animate);
    }

    /// <summary>
    /// The owner's return to x = -150 calls DoBattle, which decides whether to clash again or
    /// resolve the fight.
    /// </summary>
    void MoveBack()
    {
        Vector3 v = new Vector3(-150, 0, 0);

        mAnimation.gameObject.SetActive(false);
        mOwner.Move(v, 0.2f, DoBattle);

        v.x = -v.x;
        mEnemy.Move(v, 0.2f);
    }

    void Animate()
    {
        // The clash effect is created on first use only and then kept for later rounds.
        if (mAnimation == null)
        {
            mAnimation = CreateAnimation();
        }

        mOwner.Shake(0.25f);
        mEnemy.Shake(0.25f);

        mAnimation.gameObject.SetActive(true);
        mAnimation.ResetToBeginning();
        // Reassigned on every round so that the reused effect's finish always leads back to
        // MoveBack.
        mAnimation.onFinished = MoveBack;
    }

    void DoBattle()
    {
        // Below 5 the fight is resolved: win == 1 kills the enemy and fades a chest in at the
        // enemy's spot, (150, -23); any other value kills the player's hero. At 5 or more, another
        // clash starts after a one-second delay.
        if (mArea.nexttime < 5)
        {
            if (mEvent.win == 1)
            {
                HeroDead(mEnemy, () =>
                {
                    mChest.transform.localPosition = new Vector3(150, -23, 0);
                    mChest.gameObject.SetActive(true);
                    mChest.alpha = 0;

                    TweenAlpha.Begin(mChest.gameObject, 1.0f, 1);
                });
            }
            else
            {
                HeroDead(mOwner);
            }
        }
        else
        {
            UIDelayCall.Begin(gameObject, 1.0f, MoveCenter);
        }
    }

    /// <summary>
    /// Has an effect only when currently paused, so repeated calls do nothing. It resets leftovers
    /// from a battle or a story: hides the chest and the enemy, and fades the hero back in if it
    /// was hidden or moved off x = 0.
    /// </summary>
    public void Walk()
    {
        if (!mIsPause)
        {
            return;
        }

        mIsPause = false;

        // Before the base start, only the flag is changed; Start then reads it and begins walking.
        if (!mIsStart)
        {
            return;
        }

        if (mChest.gameObject.activeSelf)
        {
            mChest.gameObject.SetActive(false);
        }

        if (mEnemy.gameObject.activeSelf)
        {
            mEnemy.gameObject.SetActive(false);
        }

        if (!mOwner.gameObject.activeSelf || mOwner.transform.localPosition.x != 0)
        {
            mOwner.FadeIn(1.0f);
        }

        mOwner.transform.localPosition = Vector3.zero;
        mOwner.Walk(5, 0.4f);
    }

    /// <summary>
    /// Same reset as Walk, except that it always pauses and leaves the hero standing.
    /// </summary>
    public void Stand()
    {
        mIsPause = true;

        if (!mIsStart)
        {
            return;
        }

        if (mChest.gameObject.activeSelf)
        {
            mChest.gameObject.SetActive(false);
        }

        if (mEnemy.gameObject.activeSelf)
        {
            mEnemy.gameObject.SetActive(false);
        }

        if (!mOwner.gameObject.activeSelf || mOwner.transform.localPosition.x != 0)
        {
            mOwner.FadeIn(1.0f);
        }

        mOwner.transform.localPosition = Vector3.zero;
        mOwner.Stand();
    }

    public void Story(ExploreAreaValue value)
    {
        // The scene event is scheduled 3 s before nexttime. For example, nexttime 10 runs it after
        // 7 s, and nexttime 3 or less schedules nothing.
        int delay = value.nexttime - 3;

        if (delay <= 0)
        {
            return;
        }

        // After the delay, the scene stops scrolling, fades the hero out and fades a chest in at
        // the centre, (0, -23), over two seconds.
        UIDelayCall.Begin(gameObject, delay, () =>
        {
            mIsPause = true;
            mOwner.Stand();
            mOwner.FadeOut(1.0f);
            mChest.transform.localPosition = new Vector3(0, -23, 0);
            mChest.gameObject.SetActive(true);
            mChest.alpha = 0;

            TweenAlpha.Begin(mChest.gameObject, 2.0f, 1);
        });
    }

    public void Battle(ExploreAreaValue area, ExploreEventValue e)
    {
        // Uses the same threshold as DoBattle: below 5 there is no time left for the clash loop,
        // so nothing is staged.
        if (area.nexttime < 5)
        {
            return;
        }

        XmlExploreCase value = XmlModel.Get<XmlExploreCase>(e.event_id);

        if (value == null)
        {
            return;
        }

        // Stored for DoBattle, which reads them after each clash round.
        mArea = area;
        mEvent = e;

        mIsPause = true;

        mOwner.Stand();
        mOwner.Move(new Vector3(-150, 0, 0), 0.5f, DoBattle);

        XmlHero hero = null;

        // A hero_id of 0 means the event's own boss, so a temporary XmlHero is filled with the
        // case's boss image and quality instead of being looked up.
        if (e.hero_id == 0)
        {
            hero = new XmlHero();
            hero.body_img = value.boss_img;
            hero.quality = value.quality;
        }
        else
        {
            hero = XmlModel.Get<XmlHero>(e.hero_id);
        }

        mEnemy.Data = hero;
        mEnemy.FadeIn(0.5f);
    }
}


public class UIExploreMeetRender : UIItemRenderer
{
    UILabel mLabel;

    protected override void Start()
    {
        mLabel = UnityHelper.GetLabel(transform, "Label");

        UIButton button = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(button.onClick, OnClickButton);

        base.Start();
    }

    /// <summary>
    /// Shows the adventure's name, or an empty label when the id has no XML entry; data of any
    /// other type leaves the label unchanged.
    /// </summary>
    protected override void CommitData()
    {
        ExploreAdvValue value = mData as ExploreAdvValue;

        if (value != null)
        {
            XmlExploreAdv element = XmlModel.Get<XmlExploreAdv>(value.advid);

            if (element != null)
            {
                mLabel.text = element.name;
            }
            else
            {
                mLabel.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Sends "OpenMeeting" with this item's data to whoever set eventHandler, which here is the
    /// list layout's owner.
    /// </summary>
    private void OnClickButton()
    {
        if (eventHandler != null)
        {
            eventHandler("OpenMeeting", mData);
        }
    }
}

public class UIExploreMeetSelector : UIScriptBehaviour
{
    UILabel mName;
    UILabel mDescription;
    UILabel mSelect1;
    UILabel mSelect2;

    UIToggle mToggle1;
    UIToggle mToggle2;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Title/Label");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mToggle1 = UnityHelper.Get<UIToggle>(transform, "Select1");
        mToggle2 = UnityHelper.Get<UIToggle>(transform, "Select2");
        mSelect1 = UnityHelper.GetLabel(mToggle1, "Label");
        mSelect2 = UnityHelper.GetLabel(mToggle2, "Label");

        UIButton button = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(button.onClick, OnClickClose);
        EventDelegate.Add(mToggle1.onChange, OnClickToggle1);
        EventDelegate.Add(mToggle2.onChange, OnClickToggle2);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreAdvValue value = mData as ExploreAdvValue;

        if (value != null)
        {
            XmlExploreAdv exploreAdv = XmlModel.Get<XmlExploreAdv>(value.advid);

            if (exploreAdv == null)
            {
                return;
            }

            mName.text = exploreAdv.name;
            mDescription.text = exploreAdv.dec;

            // select_dec holds the two choice texts separated by commas. With fewer than two
            // entries the choice labels keep their previous text.
            string[] selection = exploreAdv.select_dec.Split(new char[] { ',' });

            if (selection.Length >= 2)
            {
                mSelect1.text = selection[0];
                mSelect2.text = selection[1];
            }
        }
    }

    /// <summary>
    /// onChange fires when the toggle is turned on and when it is turned off, so the value check
    /// makes only the turn-on send "DoMeeting" with choice 1. The selector is then destroyed.
    /// </summary>
    private void OnClickToggle1()
    {
        if (mToggle1.value && onTrigger != null)
        {
            onTrigger("DoMeeting", 1);
            OnClickClose();
        }
    }

    private void OnClickToggle2()
    {
        if (mToggle2.value && onTrigger != null)
        {
            onTrigger("DoMeeting", 2);
            OnClickClose();
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}


public class UIExploreMeeting : UIScriptBehaviour
{
    UIScrollView mScrollView;
    UIListLayout mLayout;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mLayout = UnityHelper.Get<UIListLayout>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreMeetRender", "Explore");
        // Passing onTrigger down lets each item's "OpenMeeting" event reach this panel's listener
        // directly.
        mLayout.EventHandler = onTrigger;

        UIButton back = UnityHelper.GetButton(transform, "Back");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(back.onClick, OnClickClose);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        // The scroll position is reset before the new list is assigned, so a refreshed list starts
        // at the top.
        mScrollView.ResetPosition();
        mLayout.DataProvider = mData as ListCollection;
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
