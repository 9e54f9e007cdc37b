/*
 * Replays a battle the battle model has already resolved. It builds a half-body card renderer for
 * each fighter on both sides and walks the scene to each enemy wave. It then steps through the
 * model's courses one at a time, animating each and applying HP, rage and buff changes. The
 * model's "BattleStart" notification links cards by "serverid-userid-heroid". CreateTactics then
 * starts ExecuteNextCourse, and course handlers keep the chain going until GetNextCourse returns
 * null and CourseFinished loads another wave or the reward screen. mIsSkip stops the chain, and
 * every delay is divided by mModel.TimeScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleController : MonoBehaviour
{
    #region Constants

    //半身img在骨架內的座標位置
    private const float CARD_OFFSET = 40f;
    /// <summary>
    /// Vertical offset of a normal hero's root inside its card: CreateCard uses it as is for the
    /// owner side and negated for the enemy side. ShowText and ShowLabel also use it to lift popups
    /// above a card.
    /// </summary>
    private const float HERO_OFFSET = 80f;
    /// <summary>
    /// Boss cards replace HERO_OFFSET with this larger offset, with the same sign rule per side.
    /// </summary>
    private const float BOSS_OFFSET = 100f;

    /// <summary>
    /// Base framerate for every effect from CreateAnimation, multiplied by TimeScale; at 2.8x this
    /// gives (int)(12 * 2.8) = 33 fps.
    /// </summary>
    private const float ANIMATE_FPS = 12f;
    /// <summary>
    /// Seconds for an attacker's dash to its strike point and back, divided by TimeScale (0.15 / 2
    /// = 0.075 s at 2x); CreateTactics also uses it as the overlay fade-in time.
    /// </summary>
    private const float MOVE_TIME = 0.15f;
    /// <summary>
    /// Projectile speed passed to Move in PlayTrackAnimation, multiplied by TimeScale, so at 2x a
    /// track moves at 4500 units.
    /// </summary>
    private const float TRACK_SPEED = 2250f;
    /// <summary>
    /// Converts frame counts from skill config into seconds at a 12-frame base: 6 frames give 0.5
    /// s, then divided by TimeScale, so 0.25 s at 2x.
    /// </summary>
    private const float FRAME_TIME = 1f / 12f;

    #endregion

    /// <summary>
    /// Parent of owner-side cards, formation drop surfaces and the source space for owner effect
    /// positions.
    /// </summary>
    public Transform ownerTransform;
    /// <summary>
    /// Parent of enemy-side cards; CreateEffectCard converts positions from this space into
    /// effectTransform space.
    /// </summary>
    public Transform enemyTransform;
    /// <summary>
    /// Parent of every spawned effect, tactics banner, splash and damage number; SkipBattle
    /// destroys all its children at once.
    /// </summary>
    public Transform effectTransform;
    /// <summary>
    /// The enemy linkage widget is added under this transform.
    /// </summary>
    public Transform top;
    /// <summary>
    /// The owner linkage widget is added under this transform.
    /// </summary>
    public Transform bottom;
    /// <summary>
    /// Supplies slot and side-centre positions for both sides and runs the walk between waves,
    /// calling back when it ends.
    /// </summary>
    public BattleSceneController sceneController;
    /// <summary>
    /// Receives the round counter, reward data and the drop items handed to enemy cards.
    /// </summary>
    public BattleRewardController rewardController;

    /// <summary>
    /// Debug-only label that shows the battle report key; hidden in non-debug builds.
    /// </summary>
    private UILabel mKey;
    /// <summary>
    /// Start button shown only in free-formation mode; its click is registered one-shot each time.
    /// </summary>
    private UIButton mStart;
    /// <summary>
    /// Skip button; disabled until tactics finish, then enabled only when the model allows
    /// skipping.
    /// </summary>
    private UIButton mSkip;
    private UILabel mSkipLabel;
    /// <summary>
    /// Speed toggle whose sprite name follows TimeStep.
    /// </summary>
    private UISprite mSpeed;
    /// <summary>
    /// Dark overlay panel, created on first use and then reused; null until CreateOverlay runs.
    /// </summary>
    private UIPanel mOverlay;
    private UISprite mMask;
    /// <summary>
    /// Screen shaker on the battleground, used by card entrances, skill configs and linkage
    /// splashes.
    /// </summary>
    private BattleSceneShaker mShaker;

    /// <summary>
    /// Owner cards indexed directly by army position in a 7-slot array; formation code uses slots 1
    /// to 6 and null means empty.
    /// </summary>
    private UIBattleHalfBodyRender[] mOwnerCards;
    /// <summary>
    /// Enemy cards indexed by army position, refilled each wave by CreateListCard.
    /// </summary>
    private UIBattleHalfBodyRender[] mEnemyCards;
    /// <summary>
    /// Cards of both sides keyed "serverid-userid-heroid", the key every course and action lookup
    /// builds; cleared and rebuilt in OnBattleStart.
    /// </summary>
    private Dictionary<string, UIBattleHalfBodyRender> mAllCards;
    private BattleLinkage mOwnerLinkage;
    private BattleLinkage mEnemyLinkage;
    /// <summary>
    /// Shared linkage splash, created on first use by SplashLinkageCourse and then shown and hidden
    /// per course.
    /// </summary>
    private UIBattleLinkageSplashInk mSplashLinkage;

    /// <summary>
    /// Seconds left before skipping is allowed; while above zero, OnSkip shows the model's skip tip
    /// instead of skipping.
    /// </summary>
    private int mSkipTime;
    /// <summary>
    /// Set once the player skips; course handlers and delayed damage callbacks check it so that
    /// nothing more plays after a skip.
    /// </summary>
    private bool mIsSkip;
    /// <summary>
    /// True while the scene walks to the next wave, so OnSpeed can retime the walk that is already
    /// running.
    /// </summary>
    private bool mIsMoving;
    private BattleModel mModel;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Unity entry point: caches widgets, registers model observers, and either builds both armies
    /// at once or, for guide battles, only reports readiness.
    /// </summary>
    void Start()
    {
        mKey = UnityHelper.GetLabel(transform, "Foreground/Top/Key");
        mStart = UnityHelper.GetButton(transform, "Foreground/Start");
        mSkip = UnityHelper.GetButton(transform, "Foreground/Bottom/Skip");
        mSkipLabel = UnityHelper.GetLabel(mSkip, "Label");
        mSpeed = UnityHelper.GetSprite(transform, "Foreground/Bottom/Speed");
        mMask = UnityHelper.GetSprite(transform, "Mask");
        mShaker = UnityHelper.Get<BattleSceneShaker>(transform, "Battleground");


        // Stretches the mask to the real screen height so it covers the whole view on any aspect
        // ratio.
        mMask.height = (int)Config.RealHeight;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<BattleModel>();
        // Restores the speed icon from the model, e.g. TimeStep 2 selects sprite "speed_x2".
        mSpeed.spriteName = "speed_x" + mModel.TimeStep;
        // Kept disabled until CreateTactics finishes, which then sets it from mModel.Skipable.
        mSkip.isEnabled = false;

        EventDelegate.Add(mSkip.onClick, OnSkip);
        UIEventListener.Get(mSpeed.gameObject).onClick = OnSpeed;

        mAllCards = new Dictionary<string, UIBattleHalfBodyRender>();
        // Seven slots so that army.pos can be used as the index directly.
        mOwnerCards = new UIBattleHalfBodyRender[7];
        mEnemyCards = new UIBattleHalfBodyRender[7];
        // "BattleStart" fires after DoBattle and drives OnBattleStart; OnDestroy removes both
        // observers.
        mModel.AddObserver("BattleStart", OnBattleStart);
        mModel.AddObserver("BattleError", OnBattleError);

        // The fade-in tween on this object ends the intro; its one-shot finish handler starts the
        // first walk.
        TweenAlpha tween = GetComponent<TweenAlpha>();
        EventDelegate.Add(tween.onFinished, OnFadeComplete, true);

        // Scene data must be set before any card is created, because card placement asks
        // sceneController for slot positions.
        sceneController.Data = mModel.SceneValue;
        // Normal battles show the owner army and the first enemy wave right away; guide battles
        // leave card creation to whoever handles "Initialized".
        if (!mModel.IsGuide)
        {
            CreateListCard(mModel.GetOwnerArmy(), BattleDirection.Owner);
            CreateListCard(mModel.GetNextEnemyArmy(), BattleDirection.Enemy);
        }
        else
        {
            //新手戰鬥不會立刻跑移動 但是會觸發一個就緒事件
            mModel.NotifyAnObserver("Initialized", null);
        }
    }

    /// <summary>
    /// Removes the skip timer and the model observers so the model and the update loop do not call
    /// into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnSkipTimer);
        if (mAllCards != null)
        {
            mAllCards.Clear();
            mAllCards = null;
        }
        if (mModel != null)
        {
            mModel.RemoveObserver("BattleStart", OnBattleStart);
            mModel.RemoveObserver("BattleError", OnBattleError);
            mModel = null;
        }
    }

    /// <summary>
    /// 開啟跳關倒數器
    /// </summary>
    private void StartSkipTimer()
    {
        // Each call restarts a 40-second countdown, showing "40s" on the disabled-looking skip
        // icon.
        mSkipTime = 40;
        mSkipLabel.text = mSkipTime + "s";
        mSkipLabel.gameObject.SetActive(true);
        mSkip.normalSprite = "icon_skip_d";
        mSkip.hoverSprite = "icon_skip_d";
        mSkip.pressedSprite = "icon_skip_d";

        // Removing before adding keeps a single ticking handler even when RelateCard restarts the
        // timer on every wave.
        UpdateManager.GetInstance().RemoveTimerHandler(OnSkipTimer);
        // Ticks once a second; OnSkipTimer removes the handler itself when the count reaches zero.
        UpdateManager.GetInstance().AddTimerHandler(OnSkipTimer, 1f, -1);
    }

    /// <summary>
    /// One countdown tick: from 40 it shows "39s", and so on; on reaching 0 the button gets its
    /// active sprites and the label hides.
    /// </summary>
    private void OnSkipTimer()
    {
        mSkipTime--;
        mSkipLabel.text = mSkipTime + "s";
        if (mSkipTime <= 0)
        {
            mSkip.normalSprite = "icon_skip_n";
            mSkip.hoverSprite = "icon_skip_n";
            mSkip.pressedSprite = "icon_skip_h";
            mSkipLabel.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(OnSkipTimer);
        }
    }

    /// <summary>
    /// Looks up a card by its "serverid-userid-heroid" key; on a miss it shows an alert and returns
    /// null, so callers must check the result.
    /// </summary>
    private UIBattleHalfBodyRender GetCard(string tid)
    {
        if (mAllCards.ContainsKey(tid))
            return mAllCards[tid];
        Alert.Show("戰鬥資料出錯!!\n 找不到卡牌TID: " + tid);
        return null;
    }

    /// <summary>
    /// 創建一個卡牌的位置
    /// </summary>
    public void CreateCard(BattleArmyValue army, BattleDirection dir, int effect = 0, string nickname = "")
    {
        // Creates one card. Position, depth and root offset come from side and boss flag, and
        // effect selects the entrance: 1 fall with shake, 2 fade, 3 shake, other none. A null army
        // is ignored.
        if (army == null) return;
        GameObject resource = AssetManager.LoadAtModule("BattleHeroBodyRender", "Battle");
        Transform parent = dir == BattleDirection.Owner ? ownerTransform : enemyTransform;
        // Owner roots sit above the slot point and enemy roots below, so both sides face the
        // middle of the screen.
        float height = dir == BattleDirection.Owner ? HERO_OFFSET : -HERO_OFFSET;
        var cardObj = null as GameObject;
        var cardRender = null as UIBattleHalfBodyRender;
        // A boss swaps both the prefab and the root offset before instantiation.
        if (army.isBoss)
        {
            height = dir == BattleDirection.Owner ? BOSS_OFFSET : -BOSS_OFFSET;
            resource = AssetManager.LoadAtModule("BattleBossBodyRender", "Battle");
        }
        cardObj = Instantiate(resource) as GameObject;
        cardObj.transform.parent = parent;
        // Scale is reset after reparenting because setting parent keeps world scale, which would
        // otherwise shrink or grow the card.
        cardObj.transform.localScale = Vector3.one;

        cardRender = cardObj.GetComponent<UIBattleHalfBodyRender>();
        cardRender.root.transform.localPosition = new Vector3(0, height, 0);
        cardRender.SetHero(army.hero_id, army.isBoss, army.awakenLv);
        cardRender.Direction = dir;
        // Ghost mode comes from the model for every card, whichever side it is on.
        cardRender.Ghost = mModel.Ghostable;
        if (dir == BattleDirection.Owner)
        {
            Vector3 pos = sceneController.GetBottomCardPosition(army.pos);
            // Draw depth by row: (pos - 1) / 3 is 0 for slots 1 to 3 and 1 for slots 4 to 6, so
            // owner depths are 70 and 72. The middle column (2 and 5) gets one more, giving 71 and
            // 73.
            int depth = 70 + (army.pos - 1) / 3 * 2;
            if (army.pos == 2 || army.pos == 5) depth++;

            cardRender.SetPosition(pos);
            cardRender.Depth = depth;
            // The slot is overwritten, so a renderer already in this slot is no longer tracked
            // here.
            mOwnerCards[army.pos] = cardRender;
            // For these battle types the awaken level is taken from the player's current lineup
            // instead of army.awakenLv, when the hero is found there.
            if (mModel.Type == BattleType.Dungeon || mModel.Type == BattleType.Elite || mModel.Type == BattleType.Activity
             || mModel.Type == BattleType.Money)
            {
                HeroValue tempHero = mGlobalModel.GetLineupHeroByID(army.hero_id);
                if (tempHero != null)
                    cardRender.SetAwakenLevel(army.hero_id, tempHero.awaken_lv);
            }
        }
        else
        {
            // Enemy slot positions also depend on the current wave index.
            Vector3 pos = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            // Enemy depths run the other way: row 1 gets 72 and row 2 gets 70, plus one for slots
            // 2 and 5 (73 and 71).
            int depth = 72 - (army.pos - 1) / 3 * 2;
            if (army.pos == 2 || army.pos == 5) depth++;

            cardRender.SetPosition(pos);
            cardRender.Depth = depth;
            mEnemyCards[army.pos] = cardRender;
        }

        // The name is only replaced when a nickname is passed; the default empty string leaves the
        // hero name.
        if (nickname != string.Empty)
        {
            cardRender.SetName(nickname);
        }

        // Effect 1 raises the card above all others while it drops in, then restores its depth and
        // shakes the scene vertically for 0.2 s.
        if (effect == 1)
        {
            cardRender.BeTopDepth();
            cardRender.FallShow(() =>
            {
                cardRender.ResetDepth();
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        }
        else if (effect == 2)
        {
            cardRender.FadeShow();
        }
        else if (effect == 3)
        {
            // Effect 3 plays a shake entrance with the same 0.2 s vertical scene shake.
            cardRender.ShakerShow(() =>
            {
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        }
    }

    /// <summary>
    /// 建立一個帶有特效的卡牌佈陣位置
    /// </summary>
    public void CreateEffectCard(BattleArmyValue army, BattleDirection dir, string nickname = "")
    {
        // Plays a summon effect at the slot and creates the real card with the fade entrance once
        // that effect reaches its event at index 1; a null army is ignored.
        if (army == null) return;

        //必須對調Top和Bottom的Local, 再轉換到Effect
        UIMovableSpriteAnimation spriteAnim = CreateAnimation("130078");
        Vector3 pos;
        Transform parent;
        if (dir == BattleDirection.Owner)
        {
            pos = sceneController.GetBottomCardPosition(army.pos);
            // The effect is raised by the hero offset on the owner side but lowered by only
            // CARD_OFFSET on the enemy side.
            pos.y += HERO_OFFSET;
            parent = ownerTransform;
        }
        else
        {
            pos = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            pos.y -= CARD_OFFSET;
            parent = enemyTransform;
        }

        // The slot position is local to the side's parent; going through world space puts it in
        // effectTransform's local space.
        Vector3 world = parent.TransformPoint(pos);
        Vector3 local = effectTransform.InverseTransformPoint(world);
        spriteAnim.transform.localPosition = local;
        spriteAnim.framerate = 10;
        // The card appears mid-animation with entrance effect 2 (fade) and keeps the nickname
        // passed in.
        spriteAnim.AddEvent(1, () => {
            CreateCard(army, dir, 2, nickname);
        });
        spriteAnim.Play();
    }

    /// <summary>
    /// 創建所有卡牌的位置
    /// </summary>
    public void CreateListCard(List<BattleArmyValue> armys, BattleDirection dir)
    {
        // Creates every army in the list with no entrance effect; a null list is ignored.
        if (armys == null) return;
        for (int i = 0; i < armys.Count; i++)
        {
            CreateCard(armys[i], dir);
        }
    }

    /// <summary>
    /// 創建帶有特效所有卡牌的位置
    /// </summary>
    public void CreateListEffectCard(List<BattleArmyValue> armys, BattleDirection dir)
    {
        // Same as CreateListCard but every card enters through the summon effect.
        if (armys == null) return;
        for (int i = 0; i < armys.Count; i++)
        {
            CreateEffectCard(armys[i], dir);
        }
    }

    /// <summary>
    /// 復活我方卡牌
    /// </summary>
    public bool RebirthOwnerCard()
    {
        // Brings the owner side back for a new wave. Empty slots get a new card, and existing dead
        // cards are revived at the current TimeScale.
        var armys = mModel.GetOwnerArmy();
        // Only a revived dead card sets this; creating a missing card does not, so the caller
        // waits 1.5 s / TimeScale only when a revive animation is playing.
        var has = false;
        if (armys == null) return has;
        for (int i = 0; i < armys.Count; i++)
        {
            if (mOwnerCards[armys[i].pos] == null)
            {
                CreateCard(armys[i], BattleDirection.Owner);
            }
            else if (mOwnerCards[armys[i].pos].Dead)
            {
                mOwnerCards[armys[i].pos].Rebirth(mModel.TimeScale);
                has = true;
            }
        }
        return has;
    }

    /// <summary>
    /// 關聯所有卡牌
    /// </summary>
    public void RelateCard(BattleCardValue[] value, BattleDirection dir)
    {
        // Prefix "serverid-userid" of the side's user; adding "-heroid" gives the key courses use
        // to find a card.
        string perfix = string.Empty;
        var cards = null as UIBattleHalfBodyRender[];

        if (dir == BattleDirection.Owner)
        {
            cards = mOwnerCards;
            perfix = mModel.OwnerUser.serverid + "-" + mModel.OwnerUser.userid;
        }
        else
        {
            cards = mEnemyCards;
            perfix = mModel.EnemyUser.serverid + "-" + mModel.EnemyUser.userid;
        }

        // Collects the side's renderers in course order so drops can be dealt out below.
        List<UIBattleHalfBodyRender> list = new List<UIBattleHalfBodyRender>();
        for (int i = 0; i < value.Length; i++)
        {
            BattleCardValue data = value[i];
            // Cards named in the battle data but not yet shown are created on the spot from a
            // minimal army with hero, slot and awaken level.
            if (cards[data.pos] == null)
            {
                BattleArmyValue army = new BattleArmyValue();
                army.hero_id = data.hero_id;
                army.pos = data.pos;
                army.awakenLv = data.awakenLv;
                CreateCard(army, dir);
            }
            UIBattleHalfBodyRender render = cards[data.pos];
            render.SetRage(data.rage);
            // HP is reset to full (max and current both data.hp), and remain_hp is stored
            // separately. SkipBattle later uses CurrentHP - RemainHP as the damage still to apply.
            render.SetMaxHP(data.hp);
            render.SetHP(data.hp);
            render.SetHPRemain(data.remain_hp);
            render.SetHPActive(true);
            render.SetStatus(false);
            list.Add(render);
            // Only the first card of a side takes the user's nickname, and only when its userid
            // contains no "-".
            if (i == 0 && dir == BattleDirection.Enemy && data.userid.IndexOf("-") == -1)
            {
                render.SetName(mModel.EnemyUser.nickName);
            }
            if (i == 0 && dir == BattleDirection.Owner && data.userid.IndexOf("-") == -1)
            {
                render.SetName(mModel.OwnerUser.nickName);
            }

            // The first renderer registered under a key wins; a later duplicate key is ignored.
            string tid = perfix + "-" + data.hero_id;
            if (!mAllCards.ContainsKey(tid))
                mAllCards.Add(tid, render);
        }

        //輪流分配掉落物
        if (dir == BattleDirection.Enemy)
        {
            List<BattleDropoutValue> dropouts = mModel.GetDropout();
            // Drop j goes to card j % cardCount. With 5 drops and 3 cards, card 0 gets drops 0 and
            // 3, card 1 gets 1 and 4, and card 2 gets 2. Cards with no drop get no drop
            // controller.
            for (int i = 0; i < list.Count; i++)
            {
                List<BattleDropoutValue> itemDropout = new List<BattleDropoutValue>();
                for (int j = 0; j < dropouts.Count; j++)
                {
                    if (j % list.Count == i)
                    {
                        itemDropout.Add(dropouts[j]);
                    }
                }
                if (itemDropout.Count > 0)
                {
                    list[i].SetDropoutCtrl(rewardController);
                    list[i].SetDropoutItem(itemDropout);
                }
            }
        }

        // The skip countdown only runs when the model has a skip tip to show; otherwise mSkipTime
        // stays as it was.
        if (mModel.SkipTips != string.Empty)
        {
            StartSkipTimer();
        }
    }

    //強制所有卡牌跳過戰鬥
    private void SkipBattle()
    {
        //移除所有特效
        int length = effectTransform.childCount;
        // Destroy in Unity takes effect at the end of the frame, so childCount and GetChild
        // indices stay valid for the whole loop.
        for (int i = 0; i < length; i++)
        {
            Transform child = effectTransform.GetChild(i);
            Destroy(child.gameObject);
        }

        // Jumps every living card straight to its final HP from the battle result.
        foreach (var item in mAllCards)
        {
            if (!item.Value.Dead)
            {
                UIBattleHalfBodyRender card = item.Value;
                card.ResetStatus();
                // Damage still to apply: a card at 800 HP with remain_hp 300 shows "-500" and
                // drops by 500; cards already at or below their remaining HP are skipped.
                int num = card.CurrentHP - card.RemainHP;
                if (num <= 0) continue;
                Vector3 pos = card.GetPosition(transform);
                // Passes true where other callers pass the death flag.
                card.ChangeHP(num, mModel.TimeScale, true);
                ShowDamageNumber(pos, num, '-', false);
            }
        }

        // The overlay and shaker may still be mid-effect from the course that was interrupted, so
        // both are stopped here.
        if (mOverlay != null)
            mOverlay.gameObject.SetActive(false);
        if (mShaker != null)
            mShaker.EndShake();
    }

    /// <summary>
    /// Adds an opponent info panel only for Arena, Snatch, Report and Diamond battles; Diamond uses
    /// its own prefab. Both panels are fed the model's reward value.
    /// </summary>
    private void CreateUserInfo()
    {
        if (mModel.Type != BattleType.Arena && mModel.Type != BattleType.Snatch
        && mModel.Type != BattleType.Report
        && mModel.Type != BattleType.Diamond) return;
        if (mModel.Type == BattleType.Diamond)
        {
            var resource = AssetManager.LoadAtModule("BattleDiamondUserInfo", "Battle");
            var go = NGUITools.AddChild(gameObject, resource);
            var render = go.GetComponent<BattleDiamondUserController>();
            render.Data = mModel.RewardValue;
        }
        else
        {
            GameObject resource = AssetManager.LoadAtModule("BattleUserInfo", "Battle");
            GameObject go = NGUITools.AddChild(gameObject, resource);
            BattleUserController render = go.GetComponent<BattleUserController>();
            render.Data = mModel.RewardValue;
        }
    }

    /// <summary>
    /// Plays the formation bonus before the first course. With no formation on either side it
    /// enables skip and starts the course chain at once.
    /// </summary>
    private void CreateTactics()
    {
        if (mModel.OwnerUser.campid == 0 && mModel.EnemyUser.campid == 0)
        {
            mSkip.isEnabled = mModel.Skipable;
            ExecuteNextCourse();
            return;
        }

        // Darkens the screen to 0.7 alpha over MOVE_TIME behind the formation banners (depth 94).
        CreateOverlay(94, MOVE_TIME);

        GameObject resource = AssetManager.LoadAtModule("BattleTacticsRender", "Battle");
        if (mModel.OwnerUser.campid != 0)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(mModel.OwnerUser.campid);
            Vector3 pos = sceneController.GetBottomCenerPosition();
            GameObject go = Instantiate(resource) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = pos;
            UIBattleTacticsRender render = go.GetComponent<UIBattleTacticsRender>();
            render.Data = xml;

            // Half a second after the banner, every owner card shows a "power_up" popup 70 units
            // below its position.
            UpdateManager.GetInstance().DelayCall(() =>
            {
                for (int i = 0; i < mOwnerCards.Length; i++)
                {
                    if (mOwnerCards[i] != null)
                    {
                        pos = mOwnerCards[i].GetPosition(transform);
                        pos.y -= 70f;
                        ShowText(pos, "power_up");
                    }
                }
            }, 0.5f);
        }

        if (mModel.EnemyUser.campid != 0)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(mModel.EnemyUser.campid);
            Vector3 pos = sceneController.GetTopCenterPosition();
            GameObject go = Instantiate(resource) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = pos;
            UIBattleTacticsRender render = go.GetComponent<UIBattleTacticsRender>();
            render.Data = xml;

            UpdateManager.GetInstance().DelayCall(() =>
            {
                for (int i = 0; i < mEnemyCards.Length; i++)
                {
                    if (mEnemyCards[i] != null)
                    {
                        pos = mEnemyCards[i].GetPosition(transform);
                        pos.y -= 70f;
                        ShowText(pos, "power_up");
                    }
                }
            }, 0.5f);
        }

        // Timeline: banners at 0 s, popups and overlay close at 0.5 s, and the first course at
        // 0.75 s.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            CloseOverlay(0.1f);
        }, 0.5f);

        // Skip is only enabled once courses start, so the player cannot skip during the tactics
        // intro.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            mSkip.isEnabled = mModel.Skipable;
            ExecuteNextCourse();
        }, 0.5f + 0.25f);
    }

    /// <summary>
    /// Creates each side's linkage widget once and resets both; the owner widget always exists, the
    /// enemy one only when the enemy shows linkage.
    /// </summary>
    private void CreateLinkage()
    {
        GameObject resource = AssetManager.LoadAtModule("BattleLinkage", "Battle");
        if (mOwnerLinkage == null)
        {
            GameObject go = NGUITools.AddChild(bottom.gameObject, resource);
            mOwnerLinkage = go.GetComponent<BattleLinkage>();
            mOwnerLinkage.Data = BattleDirection.Owner;
            // skill_str is split on '_' and needs at least three parts, e.g. "x_y_z" gives
            // SetSkill("x", "y", "z"). With fewer parts no skill is set.
            string[] arr = mModel.OwnerUser.skill_str.Split('_');
            if(arr.Length > 2)
                mOwnerLinkage.SetSkill(arr[0], arr[1], arr[2], false);
            // A zero show flag keeps the owner widget but locks it.
            if(mModel.OwnerUser.link_age_show == 0)
                mOwnerLinkage.Lock();
        }

        // The enemy widget is created only when the enemy's show flag is non-zero, so
        // mEnemyLinkage can stay null for the whole battle.
        if (mModel.EnemyUser.link_age_show != 0 && mEnemyLinkage == null)
        {
            GameObject go = NGUITools.AddChild(top.gameObject, resource);
            mEnemyLinkage = go.GetComponent<BattleLinkage>();
            mEnemyLinkage.Data = BattleDirection.Enemy;
            string[] arr = mModel.EnemyUser.skill_str.Split('_');
            if (arr.Length > 2)
                mEnemyLinkage.SetSkill(arr[0], arr[1], arr[2], true);
        }

        // Clears both progress bars and shows both widgets for the new wave.
        SetLinkageProgress(true);
    }

    /// <summary>
    /// 創建遮罩層
    /// </summary>
    private void CreateOverlay(int depth, float duration)
    {
        // Fades the shared overlay in to 0.7 alpha at the given depth, creating it on first use.
        // Callers pick 79, 90 or 94 depending on what must stay above it.
        if (mOverlay == null)
        {
            GameObject resource = AssetManager.LoadAtModule("BattleOverlay", "Battle");
            GameObject go = Instantiate(resource) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mOverlay = go.GetComponent<UIPanel>();
        }

        // Each call restarts from transparent, even when the overlay is already visible.
        mOverlay.alpha = 0;
        mOverlay.depth = depth;
        mOverlay.gameObject.SetActive(true);

        //重置原本註冊的TweenFinish;
        TweenAlpha tween = mOverlay.GetComponent<TweenAlpha>();
        if(tween != null)
        {
            // CloseOverlay leaves a one-shot callback that deactivates the overlay; clearing it
            // stops that callback from firing at the end of the new fade-in and hiding the
            // overlay.
            tween.onFinished.Clear();
        }
        // TweenAlpha.Begin reuses the component cleared above and fades to 0.7 over the given
        // duration.
        TweenAlpha.Begin(mOverlay.gameObject, duration, 0.7f);
    }

    private void CloseOverlay(float duration)
    {
        // Nothing to close if the overlay was never created or is already fully transparent.
        if (mOverlay == null || mOverlay.alpha == 0) return;
        TweenAlpha tween = TweenAlpha.Begin(mOverlay.gameObject, duration, 0);
        // The overlay is deactivated only when the fade-out ends; the next CreateOverlay clears
        // this callback.
        EventDelegate.Add(tween.onFinished, () => {
            mOverlay.gameObject.SetActive(false);
        }, true);
    }

    /// <summary>
    /// 創建偵錯的戰報Key
    /// </summary>
    private void CreateKey(string key)
    {
        // The report key is shown only in debug builds and only when non-empty; otherwise the
        // label is hidden.
        if (!Config.IsDebugVersion || key == string.Empty)
        {
            mKey.gameObject.SetActive(false);
            return;
        }
        mKey.text = key;
        mKey.gameObject.SetActive(true);
    }

    /// <summary>
    /// 設置所有卡牌行走動畫
    /// </summary>
    private void SetMoveAnimate(bool enable)
    {
        // Enabling starts the walk on every owner card and clears HP bar, rage and buffs before
        // the next wave; disabling only ends the walk. Enemy cards are not touched.
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                if (enable)
                {
                    mOwnerCards[i].StartWalk(mModel.TimeScale);
                    mOwnerCards[i].SetHPActive(false);
                    mOwnerCards[i].SetRage(0);
                    mOwnerCards[i].RemoveAllBuff();
                }
                else
                {
                    mOwnerCards[i].EndWalk();
                }
            }
        }
    }

    private void SetMoveAnimateSpeed(float speed)
    {
        // Applies mModel.TimeScale as the walk speed of every owner card.
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                mOwnerCards[i].SetWalkSpeed(mModel.TimeScale);
            }
        }
    }

    private void SetLinkageProgress(bool enable)
    {
        // Each widget that exists has its skill reset, its progress set to 0, and is shown or
        // hidden; null widgets are skipped.
        if (mOwnerLinkage != null)
        {
            mOwnerLinkage.ResetSkill();
            mOwnerLinkage.SetProgress(0);
            mOwnerLinkage.gameObject.SetActive(enable);
        }
        if (mEnemyLinkage != null)
        {
            mEnemyLinkage.ResetSkill();
            mEnemyLinkage.SetProgress(0);
            mEnemyLinkage.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Enters free formation. Each owner slot from 1 to 6 gets a drop surface at the card depth
    /// used in CreateCard. Each occupied slot's card becomes draggable, with ChangePosition as the
    /// swap handler.
    /// </summary>
    private void StartDesign()
    {
        //開啟設計
        for (int i = 1; i < mOwnerCards.Length; i++)
        {
            GameObject resource = AssetManager.LoadAtModule("BattleDragDropSurface", "Battle");
            GameObject go = Instantiate(resource) as GameObject;
            go.transform.parent = ownerTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = sceneController.GetBottomCardPosition(i);
            // Same depth rule as owner cards so surfaces sort with the cards: 70, 71, 70 for slots
            // 1 to 3 and 72, 73, 72 for slots 4 to 6.
            int depth = 70 + (i - 1) / 3 * 2;
            if (i == 2 || i == 5) depth++;

            UIBattleDragDropSurface surface = go.GetComponent<UIBattleDragDropSurface>();
            surface.position = i;
            surface.depth = depth;
            if (mOwnerCards[i] != null)
            {
                surface.itemRenderer = mOwnerCards[i].gameObject;
                // The collider is centred on the card root's offset and sized 150 by 170 so it
                // covers the visible half-body rather than the slot point.
                BoxCollider collider = mOwnerCards[i].gameObject.AddComponent<BoxCollider>() as BoxCollider;
                collider.center = mOwnerCards[i].root.transform.localPosition;
                collider.size = new Vector3(150, 170, 0);
                UIBattleDragDropHeroRender render = mOwnerCards[i].gameObject.AddComponent<UIBattleDragDropHeroRender>();
                render.position = i;
                render.handler = ChangePosition;
            }
        }
    }

    /// <summary>
    /// Leaves formation mode: destroys every drop surface under ownerTransform and strips the
    /// collider and drag component added to each owner card.
    /// </summary>
    private void FinishDesign()
    {
        //移除設計層
        UIBattleDragDropSurface[] surfaces = ownerTransform.GetComponentsInChildren<UIBattleDragDropSurface>();
        for (int i = 0; i < surfaces.Length; i++)
        {
            Destroy(surfaces[i].gameObject);
        }

        for (int i = 1; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                BoxCollider collider = mOwnerCards[i].GetComponent<BoxCollider>();
                UIBattleDragDropHeroRender render = mOwnerCards[i].GetComponent<UIBattleDragDropHeroRender>();
                Destroy(collider);
                Destroy(render);
            }
        }
    }

    /// <summary>
    /// Drag-drop handler. Swaps two owner slots in the renderer array and the matching army
    /// positions in the model, so the battle uses the new layout.
    /// </summary>
    private void ChangePosition(object data)
    {
        // The payload carries the two slot numbers under the keys "pos1" and "pos2".
        ASObject obj = data as ASObject;
        int pos1 = (int)obj["pos1"];
        int pos2 = (int)obj["pos2"];
        UIBattleHalfBodyRender tmp = mOwnerCards[pos1];
        mOwnerCards[pos1] = mOwnerCards[pos2];
        mOwnerCards[pos2] = tmp;

        // With pos1 2 and pos2 5, the army at 2 becomes 5 and the one at 5 becomes 2. The else-if
        // stops an army that was just moved from being matched again.
        var data2 = mModel.GetOwnerArmy();
        for (int i = 0; i < data2.Count; i++)
        {
            if (data2[i].pos == pos1)
            {
                data2[i].pos = pos2;
            }
            else if (data2[i].pos == pos2)
            {
                data2[i].pos = pos1;
            }
        }
    }

    public void RemoveCard(int pos, BattleDirection dir)
    {
        // Slot 7 and above are outside the 7-entry arrays and are ignored.
        if (pos >= 7)
            return;
        UIBattleHalfBodyRender[] renders = dir == BattleDirection.Enemy ? mEnemyCards : mOwnerCards;
        if (renders[pos] != null)
        {
            // The card fades out over 0.5 s; the one-shot callback destroys whatever renders[pos]
            // holds when the fade finishes, and the array entry is left in place.
            TweenAlpha tween = TweenAlpha.Begin(renders[pos].gameObject, 0.5f, 0);
            EventDelegate.Add(tween.onFinished, () =>
            {
                Destroy(renders[pos]);
            }, true);
        }
    }

    public void RemoveAllEnemy()
    {
        for (int i = 0; i < mEnemyCards.Length; i++)
        {
            if (mEnemyCards[i] != null)
            {
                // Every enemy card fades out over 0.5 s; the array entries are not cleared here.
                TweenAlpha tween = TweenAlpha.Begin(mEnemyCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(tween.onFinished, () =>
                {
                    // UITweener.current is the tween that just finished, so one shared lambda
                    // destroys the right card's object.
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }

    public void RemoveAllOwner(int withoutPos)
    {
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            // Same as RemoveAllEnemy for owner cards, except that slot withoutPos stays on screen.
            if (i != withoutPos && mOwnerCards[i] != null)
            {
                TweenAlpha tween = TweenAlpha.Begin(mOwnerCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(tween.onFinished, () =>
                {
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }

    /// <summary>
    /// 結束戰鬥場景
    /// </summary>
    public void FinishBattle(bool isReplay = false)
    {
        // Clears pooled damage numbers, tells the model the battle is over, hides this module (the
        // second argument is !isReplay) and stops sound.
        UIBattleNumberRenderer.Clear();
        mModel.FinishBattle();
        ModuleManager.Hide(gameObject, !isReplay);
        AudioManager.GetInstance().StopSound();
    }

    public void MoveToNext()
    {
        // Marks the walk in progress so speed changes during it reach the scene and the walking
        // cards.
        mIsMoving = true;
        SetMoveAnimate(true);
        SetLinkageProgress(false);
        // Owner cards walk while the scene scrolls; OnMoveFinished ends the walk and starts the
        // wave.
        sceneController.Move(mModel.TimeScale, OnMoveFinished);
    }

    public void ShowReward()
    {
        // The model's result is copied onto the reward value before the finish screen reads it.
        BattleRewardValue value = mModel.RewardValue;
        value.result = mModel.Result;

        GameObject resource;
        // The finish prefab depends on battle type; types not listed here get the normal finish
        // screen.
        if (mModel.Type == BattleType.Snatch || mModel.Type == BattleType.Arena)
        {
            resource = AssetManager.LoadAtModule("BattleDragFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Peento || mModel.Type == BattleType.Hell)
        {
            resource = AssetManager.LoadAtModule("BattlePeentoFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Report || mModel.Type == BattleType.Friend)
        {
            resource = AssetManager.LoadAtModule("BattleReportFinish", "Battle");
        }
        else if (mModel.Type == BattleType.BOSS)
        {
            resource = AssetManager.LoadAtModule("BattleBossFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Dragon)
        {
            resource = AssetManager.LoadAtModule("BattleDragonFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Money)
        {
            resource = AssetManager.LoadAtModule("BattleMoneyFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Diamond)
        {
            resource = AssetManager.LoadAtModule("BattleDiamondFinish", "Battle");
        }
        else
        {
            resource = AssetManager.LoadAtModule("BattleNormalFinish", "Battle");
        }
        GameObject go = Instantiate(resource) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UIItemRenderer render = go.GetComponent<UIItemRenderer>();
        // Buttons on the finish screen come back through OnRewardFinish with a type string.
        render.eventHandler = OnRewardFinish;
        render.Data = value;

        // A level-up popup takes priority. When it closes, the battle is closed only if the city
        // model's guide check returns true. Otherwise a one-time "ShowReward" observer is notified
        // when one is registered.
        if (mModel.IsLevelup)
        {
            LevelupPopup.Show(() =>
            {
                CityModel cModel = ModelManager.GetModel<CityModel>();
                if (cModel.CheckGuide())
                {
                    FinishBattle(false);
                }
            });
        }
        else if (mModel.HasOnceObserver("ShowReward"))
        {
            mModel.NotifyAnObserver("ShowReward", null);
        }
    }

    #region Event Handler

    /// <summary>
    /// Skip button handler. It ignores repeat presses and shows the skip tip while the countdown
    /// runs. Otherwise it snaps the battle to its end and calls CourseFinished after 0.8 s,
    /// unscaled.
    /// </summary>
    private void OnSkip()
    {
        if (mIsSkip) return;
        if (mSkipTime > 0)
        {
            LabelAlert.Show(mModel.SkipTips);
            return;
        }

        // The flag goes up before SkipBattle so that ExecuteNextCourse and pending damage
        // callbacks stop immediately.
        mIsSkip = true;
        SkipBattle();
        UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f);
    }

    /// <summary>
    /// Cycles speed 1 → 2 → 3 → 1 and maps it to TimeScale 1.3, 2 or 2.8. Players below level 30
    /// cannot reach step 3: from step 2 the maximum becomes 2, so the step wraps to 1 and a tip is
    /// shown.
    /// </summary>
    private void OnSpeed(GameObject go)
    {
        int max = 3;
        if(mModel.TimeStep == 2 && mGlobalModel.User.level < 30)
        {
            max = 2;
            LabelAlert.Show("等級達到30級後可開啟戰鬥3倍加速");
        }

        // Wrap-around: at step 3 with max 3, ++ gives 4, which is above the max, so the step
        // resets to 1.
        if (++mModel.TimeStep > max)
            mModel.TimeStep = 1;

        mSpeed.spriteName = "speed_x" + mModel.TimeStep;
        if (mModel.TimeStep == 1)
        {
            mModel.TimeScale = 1.3f;
        }

        else if (mModel.TimeStep == 2)
        {
            mModel.TimeScale = 2f;
        }

        else if (mModel.TimeStep == 3)
        {
            mModel.TimeScale = 2.8f;
        }
        // A walk already running keeps the speed it started with unless both the scene and the
        // walking cards are retimed here.
        if (mIsMoving)
        {
            sceneController.TimeScale = mModel.TimeScale;
            SetMoveAnimateSpeed(mModel.TimeScale);
        }
        // The chosen TimeScale is saved under "serverid_userid" so it can be restored for this
        // account on this server.
        var loginModel = ModelManager.GetModel<LoginModel>();
        var key = loginModel.Parameter.server_id + "_" + mGlobalModel.User.id;
        PlayerPrefs.SetFloat(key,mModel.TimeScale);
    }

    /// <summary>
    /// Walk finished: stops the walk animation, then runs the wave start.
    /// </summary>
    private void OnMoveFinished()
    {
        mIsMoving = false;
        SetMoveAnimate(false);
        OnStartBattle();
    }

    private void OnFadeComplete()
    {
        // Guide battles do not walk on fade-in; the guide flow drives the start instead.
        if (mModel.IsGuide) return;
        MoveToNext();
    }

    /// <summary>
    /// 開始戰鬥或是&自由佈陣
    /// </summary>
    private void OnStartBattle()
    {
        // Revival runs before the wave banner so that revived cards animate while it shows.
        bool rebirth = RebirthOwnerCard();
        //繼續原先的行走
        if (mModel.NodeName == string.Empty)
        {
            // Without a node name there is no wave banner and the start check runs at once.
            OnCheckStart(rebirth);
            return;
        }

        //顯示第幾波
        GameObject resource = AssetManager.LoadAtModule("BattleProgress", "Battle");
        // Wave banner placed a quarter of the screen height above centre.
        GameObject go = Instantiate(resource) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, Config.RealHeight / 4 , 0);
        UILabel title = UnityHelper.GetLabel(go, "Title");
        // A single-wave node shows just its name; multi-wave nodes add the wave index, e.g. wave 2
        // of 3 gives title NodeName + "2" and value "2/3".
        if (mModel.WaveMax == 1)
        {
            title.text = mModel.NodeName;
        }
        else
        {
            title.text = mModel.NodeName + mModel.WaveIndex;
        }

        UILabel value = UnityHelper.GetLabel(go, "Value");
        value.text = mModel.WaveIndex + "/" + mModel.WaveMax;
        // The banner holds for 1 / TimeScale seconds, then fades over 0.5 / TimeScale (at 2x: 0.5
        // s hold, 0.25 s fade) before it is destroyed and the start check runs.
        TweenAlpha tween = TweenAlpha.Begin(go, 0.5f / mModel.TimeScale, 0);
        tween.delay = (1f / mModel.TimeScale);
        EventDelegate.Add(tween.onFinished, () =>
        {
            Destroy(go);
            OnCheckStart(rebirth);
        }, true);
    }

    /// <summary>
    /// Chooses between free formation (automatic battle without auto start) and starting the battle
    /// straight away.
    /// </summary>
    private void OnCheckStart(bool rebirth)
    {
        if (mModel.Automatic && !mModel.AutoStart)
        {
            // When cards were revived, formation waits 1.5 / TimeScale seconds so the revive
            // animation finishes first.
            float delay = rebirth ? (1.5f / mModel.TimeScale) : 0;
            UpdateManager.GetInstance().DelayCall(() =>
            {
                StartDesign();
                mStart.gameObject.SetActive(true);
                // Start is registered one-shot on each showing, so a later wave can register it
                // again without stacking handlers.
                EventDelegate.Add(mStart.onClick, OnClickStart, true);
            }, delay);
            return;
        }
        OnAutoStart(rebirth);
    }

    /// <summary>
    /// Starts the wave without formation. Guide battles notify "MoveFinish" instead of calling
    /// DoBattle, and either path waits 1.5 / TimeScale seconds after a revive.
    /// </summary>
    private void OnAutoStart(bool rebirth)
    {
        if (mModel.IsGuide)
        {
            if (!rebirth)
            {
                mModel.NotifyAnObserver("MoveFinish", null);
            }
            else
            {
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    mModel.NotifyAnObserver("MoveFinish", null);
                }, 1.5f / mModel.TimeScale);
            }
        }
        else
        {
            if (!rebirth)
            {
                mModel.DoBattle();
            }
            else
            {
                UpdateManager.GetInstance().DelayCall(mModel.DoBattle, 1.5f / mModel.TimeScale);
            }
        }
    }

    /// <summary>
    /// Formation confirmed: removes the drag layer and hides Start before the model runs the battle
    /// with the edited positions.
    /// </summary>
    private void OnClickStart()
    {
        FinishDesign();
        mStart.gameObject.SetActive(false);
        mModel.DoBattle();
    }

    /// <summary>
    /// Model callback after DoBattle. It resets skip state, links both sides' cards and drops to
    /// the model data, then sets up key, user info, tactics and linkage. CreateTactics starts the
    /// course chain.
    /// </summary>
    private void OnBattleStart(object arg)
    {
        mIsSkip = false;
        // The key map is rebuilt from scratch for each wave, so keys from earlier waves cannot
        // match.
        mAllCards.Clear();
        RelateCard(mModel.OwnerCards, BattleDirection.Owner);
        // The enemy side is related last; it is the only call that deals drops and may restart the
        // skip countdown again.
        RelateCard(mModel.EnemyCards, BattleDirection.Enemy);
        //偵錯: 顯示戰報Key
        CreateKey(mModel.Key);
        //偵錯/劇情顯示對手資訊
        CreateUserInfo();
        //戰鬥前的勝利/失敗陣型加成
        CreateTactics();
        //戰鬥前的Linkage1初始化連結
        CreateLinkage();
    }

    private void OnBattleError(object arg)
    {
        FinishBattle();
    }

    /// <summary>
    /// Routes finish-screen buttons. Every handled type except "FinishShare" closes the battle;
    /// some then open a follow-up.
    /// </summary>
    private void OnRewardFinish(string type, object arg)
    {
        if (type == "FinishConfirm")
        {
            FinishBattle(false);
        }
        else if (type == "FinishReplay")
        {
            // The key is read first and the scene is closed as a replay before the model starts
            // the report battle with that key.
            string key = mModel.Key;
            FinishBattle(true);
            mModel.StartReportBattle(key);
        }
        else if (type == "FinishNavigation")
        {
            // Sets the audio manager's backup music to "main_bg" before leaving for the module
            // path named in arg.
            AudioManager.GetInstance().Backup = "main_bg";
            string path = arg.ToString();
            FinishBattle(false);
            ModuleManager.Show(path);
        }
        else if (type == "FinishSnatchAgain")
        {
            // Snatch retry reuses the battle parameter the model already holds.
            BattleSnatchValue value = mModel.Parameter as BattleSnatchValue;
            FinishBattle(false);
            mModel.StartBattle(value);
        }
        else if (type == "FinishCheckFormation")
        {
            var value = arg as BattleRewardValue;
            FinishBattle(false);
            // enemyID is parsed as an integer for the formation popup, so it must hold a number.
            CheckFormationPopup.Show(int.Parse(value.enemyID));
        }
        else if (type == "FinishShare")
        {
        }
    }

    #endregion

    /// <summary>
    /// Runs after the last course or a skip. With no reward controller nothing happens. Guide
    /// battles notify "CourseFinish"; a victory with another enemy wave loads that wave and walks
    /// to it; otherwise the reward screen opens.
    /// </summary>
    private void CourseFinished()
    {
        if (rewardController == null) return;
        // Reward data is set and shown first, then cleared again when another wave follows.
        rewardController.Data = mModel.RewardValue;
        rewardController.InvalidNow();
        mSkipLabel.gameObject.SetActive(false);

        if (mModel.IsGuide)
        {
            mSkip.isEnabled = false;
            rewardController.SetRound(0);
            mModel.NotifyAnObserver("CourseFinish", null);
            return;
        }

        if (mModel.Result == BattleResult.Victory)
        {
            // A non-null result means another wave exists: its cards are created and the walk
            // starts, so this battle continues through MoveToNext.
            var newEnemyArmys = mModel.GetNextEnemyArmy();
            if (newEnemyArmys != null)
            {
                rewardController.Data = null;
                mSkip.isEnabled = false;
                rewardController.SetRound(0);
                CreateListCard(newEnemyArmys, BattleDirection.Enemy);
                MoveToNext();
                return;
            }
        }
        ShowReward();
    }

    private void ExecuteNextCourse()
    {
        //如果有跳過戰鬥
        if (mIsSkip) return;
        // Takes the next course from the model; a skip returns before this, leaving the remaining
        // courses unplayed.
        BattleCourseValue value = mModel.GetNextCourse();
        if (value != null)
        {
            if (mOwnerLinkage != null)
            {
                // Each side's linkage bar uses the operator's count when that side acts and the
                // target's count when it is hit.
                if (value.operId == mModel.OwnerUser.userid)
                {
                    mOwnerLinkage.SetProgress(value.link_age_num_oper);
                }
                else if (value.targetId == mModel.OwnerUser.userid)
                {
                    mOwnerLinkage.SetProgress(value.link_age_num_target);
                }
            }

            if (mEnemyLinkage != null)
            {
                if (value.operId == mModel.EnemyUser.userid)
                {
                    mEnemyLinkage.SetProgress(value.link_age_num_oper);
                }
                else if (value.targetId == mModel.EnemyUser.userid)
                {
                    mEnemyLinkage.SetProgress(value.link_age_num_target);
                }
            }

            // Rounds in the data count from 0, so round 0 is shown as 1.
            rewardController.SetRound(value.round + 1);
            ExecuteCourse(value);
        }
        else
        {
            // No more courses: CourseFinished runs after 0.8 / TimeScale seconds, e.g. 0.4 s at
            // 2x.
            UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f / mModel.TimeScale);
        }
    }

    /// <summary>
    /// Dispatches one course by action code after filling hero_skill from the awaken skill, then
    /// the small linkage skill, when it is 0. Codes 1, 2, 7 and 13 animate a skill; 8, 9, 12 and 14
    /// have their own handlers; any other code applies results at once.
    /// </summary>
    private void ExecuteCourse(BattleCourseValue course)
    {
        #region 揹鍋, 拷貝大技能ID到技能ID

        //大招ID 被赋值到 技能ID
        if (course.hero_skill == 0)
            course.hero_skill = course.awake_skill;
        //领军技能ID 被赋值到 技能ID
        if (course.hero_skill == 0)
            course.hero_skill = course.link_age_skill_small;

        #endregion

        switch (course.action)
        {
            case 9:
                SplashInkCourse(course);
                break;
            case 8:
                StrikeBackCourse(course);
                break;
            case 1://普通攻击
            case 2://技能攻击
            case 7://援护攻击
            case 13://自己指挥
                ParseCourse(course);
                break;
            case 12:
                RebirthCourse(course);
                break;
            case 14://领军技能
                SplashLinkageCourse(course);
                break;
            default:
                ImmediateCourse(course);
                break;
        }
    }

    /// <summary>
    /// 马上执行单次卡牌结果
    /// </summary>
    private void ExecuteAction(BattleActionValue action, string userid, int skillID)
    {
        // userid here already holds the "serverid-userid" prefix passed in by ImmediateCourse, so
        // adding the hero id gives a full card key.
        string tid = userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if (render == null) return;

        // Death comes as the string "Y", not a boolean.
        bool isDie = action.isDie == "Y";
        Vector3 pos = render.GetPosition(transform);
        // 3 and 4 set rage, 5 and 6 add or remove a buff, 7 is plain damage, and 10 and 11 are
        // damage with a poison or burn popup. Other codes only show the flag popups below.
        switch (action.action)
        {
            case 3:
            case 4:
                render.ChangeRage(action.rageCur);
                break;
            case 5:
                render.AddBuff(action.buff);
                break;
            case 6:
                render.RemoveBuff(action.buff);
                break;
            case 7:
                ShowDamageNumber(pos, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, isDie);
                break;
            case 10:
                ShowText(pos, "poison", true, 1);
                ShowDamageNumber(pos, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, isDie);
                break;
            case 11:
                ShowText(pos, "burn", true, 1);
                ShowDamageNumber(pos, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, isDie);
                break;
        }

        // Flag popups: counter, critical, dodge (also plays the dodge animation) and block (also
        // plays a block effect at the card).
        if (action.isFan == "Y")
        {
            ShowText(pos, "fightback", false, 1);
        }

        if (action.isBao == "Y")
        {
            ShowText(pos, "critical", true, 1f);
        }

        if (action.isBi == "Y")
        {
            ShowText(pos, "dodge", false, 1f);
            render.Dodge(mModel.TimeScale, null);
        }

        if (action.isDang == "Y")
        {
            ShowText(pos, "block", true, 1f);
            UIMovableSpriteAnimation sa = CreateAnimation("130121");
            sa.transform.localPosition = pos;
            sa.Play();
        }

        // Any non-zero skill adds that skill's buff text near the card.
        if (skillID != 0)
        {
            XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);
            ParseBuffEffect(xml, pos);
        }
    }

    /// <summary>
    /// 立即执行所有卡牌结果
    /// </summary>
    private void ImmediateCourse(BattleCourseValue course)
    {
        // Applies all results of a course without animation, operator side first, then target
        // side, and then continues the chain.
        BattleActionValue[] killers = course.killer_update;
        BattleActionValue[] beKillers = course.be_killer_update;
        for (int i = 0; i < killers.Length; i++)
        {
            ExecuteAction(killers[i], course.operServerid + "-" + course.operId, course.hero_skill);
        }

        for (int i = 0; i < beKillers.Length; i++)
        {
            ExecuteAction(beKillers[i], course.targetServerid + "-" + course.targetId, course.hero_skill);
        }

        ExecuteNextCourse();
    }

    private void ParseCourse(BattleCourseValue course)
    {
        // The operator's acting card must exist; if it is missing the method returns here and does
        // not continue the chain.
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(tid);
        if (attacker == null) return;

        // With a skill, ParseSkillCell plays the animation and calls ExecuteNextCourse when done.
        if (course.hero_skill != 0)
        {
            try
            {
                ParseSkillCell(course, ExecuteNextCourse);
            }
            catch (System.Exception ex)
            {
                // A failure while parsing skill config is shown only in debug builds.
                if (Config.IsDebugVersion)
                    Alert.Show("戰鬥資料出錯:" + ex.Message);
            }
        }
        else
        {
            // Without a skill the course is logged by round and applied immediately.
            Logger.Log("未識別的Course->Round: " + course.round);
            ImmediateCourse(course);
        }
    }
    private void SplashInkCourse(BattleCourseValue course)
    {
        // Ink splash courses read the big-skill config; without it the results are applied at
        // once.
        XmlBaseSkill xml = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);
        if(xml == null)
        {
            ImmediateCourse(course);
            return;
        }

        // No splash effect configured: go straight to the action effect.
        if (xml.skill_effect_id == string.Empty)
        {
            ActionInkCourse(course);
        }
        else
        {
            #region 揹鍋, 如果頭像Path不為空 使用Hero的皮膚
            // When a head effect is configured, it is replaced with the attacking hero's body
            // image, or emptied if the hero config is missing.
            if (xml.head_effect_id != string.Empty)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(course.hero_id_att);
                if (hero != null)
                    xml.head_effect_id = hero.body_img;
                else
                    xml.head_effect_id = string.Empty;
            }
            #endregion

            string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
            UIBattleHalfBodyRender attacker = GetCard(tid);
            GameObject resource = AssetManager.LoadAtModule("BattleSplashInk", "Battle");
            GameObject go = Instantiate(resource) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            UIBattleSplashInk ink = go.GetComponent<UIBattleSplashInk>();
            // The splash faces the attacker's side and runs at the current speed; when it finishes
            // it is destroyed and the action effect plays.
            ink.Data = xml;
            ink.Direction = attacker.Direction;
            ink.TimeScale = mModel.TimeScale;
            ink.onFinished = () =>
            {
                Destroy(ink.gameObject);
                ActionInkCourse(course);
            };
        }
    }

    private void SplashLinkageCourse(BattleCourseValue course)
    {
        // The owner's widget is used when the owner acts, otherwise the enemy's, which can be null
        // when the enemy shows no linkage.
        var linkage = course.operId == mModel.OwnerUser.userid ? mOwnerLinkage : mEnemyLinkage;
        var xml = XmlModel.Get<XmlLinkage>(course.link_age_skill_big);
        // Without a widget or linkage config the results are applied immediately.
        if(linkage == null || xml == null)
        {
            ImmediateCourse(course);
            return;
        }

        // Orders above 1 get an extra intro: dark overlay, a title effect at (0, 50) and its
        // sound. Then comes the splash, which applies the results when it ends.
        if(course.link_age_order > 1)
        {
            CreateOverlay(94, 0.3f / mModel.TimeScale);
            UIMovableSpriteAnimation spriteAnim = CreateAnimation("140303");
            // The intro runs at 6 fps scaled by speed: (int)(6 * 1.3) = 7 at normal speed.
            spriteAnim.framerate = (int)(6 * mModel.TimeScale);
            spriteAnim.transform.localPosition = new Vector3(0, 50, 0);
            spriteAnim.onFinished = () => {
                CloseOverlay(0.1f);
                if (mSplashLinkage == null)
                {
                    GameObject resource = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");
                    GameObject go = Instantiate(resource) as GameObject;
                    go.transform.parent = effectTransform;
                    go.transform.localScale = Vector3.one;
                    mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
                }
                Vector3 position = course.operId == mModel.OwnerUser.userid ? 
                    sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();
                    mSplashLinkage.gameObject.SetActive(true);
                mSplashLinkage.Data = xml;
                // The splash uses the shaker and link order, and unless the battle was skipped it
                // hides itself and applies the course results when done.
                mSplashLinkage.Show(mModel.TimeScale, position, mShaker, course.link_age_order, () => {
                    if (mIsSkip) return;
                    mSplashLinkage.gameObject.SetActive(false);
                    ImmediateCourse(course);
                }
                );
                AudioManager.GetInstance().PlaySound("Battle", "250002", mModel.TimeScale);
            };
            spriteAnim.Play();
            AudioManager.GetInstance().PlaySound("Battle", "250003", mModel.TimeScale);
        }
        else
        {
            AudioManager.GetInstance().PlaySound("Battle", "250001", mModel.TimeScale);
        }

        // The widget plays its skill in every case; for order 1 its callback shows the splash,
        // while orders above 1 return because the intro already scheduled it.
        linkage.PlaySkill(mModel.TimeScale, course.link_age_order, () => {
            if (mIsSkip || course.link_age_order > 1) return;

            if (mSplashLinkage == null)
            {
                GameObject resource = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");
                GameObject go = Instantiate(resource) as GameObject;
                go.transform.parent = effectTransform;
                go.transform.localScale = Vector3.one;
                mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
            }
            Vector3 position = course.operId == mModel.OwnerUser.userid ? 
                sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();
            mSplashLinkage.gameObject.SetActive(true);
            mSplashLinkage.Data = xml;
            mSplashLinkage.Show(mModel.TimeScale, position, mShaker, course.link_age_order, () => {
                if (mIsSkip) return;
                mSplashLinkage.gameObject.SetActive(false);
                ImmediateCourse(course);
            }
            );
            AudioManager.GetInstance().PlaySound("Battle", "250002", mModel.TimeScale);
        });
    }

    private void ActionInkCourse(BattleCourseValue course)
    {
        // Only reached after SplashInkCourse found this config. action_effect_id is
        // "x,y,effectId": the effect plays at the attacker plus (x, y) and applies the results
        // when it finishes.
        XmlBaseSkill xml = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);
        string[] args = xml.action_effect_id.Split(new char[] { ',' });
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(tid);
        // With fewer than three fields or no attacker, results are applied at once.
        if(args.Length > 2 && attacker != null)
        {
            UIMovableSpriteAnimation spriteAnim = CreateAnimation(args[2]);
            // When the effect cannot load, the results are applied at once so the replay
            // continues.
            if (spriteAnim != null)
            {
                Vector3 apos = attacker.GetPosition(transform);
                // E.g. "10,-20,id" places the effect 10 right of and 20 below the attacker.
                apos.x += float.Parse(args[0]);
                apos.y += float.Parse(args[1]);
                spriteAnim.transform.localPosition = apos;
                spriteAnim.onFinished = () =>
                {
                    ImmediateCourse(course);
                };
                spriteAnim.Play();
            }
            else
            {
                ImmediateCourse(course);
            }
        }
        else
        {
            ImmediateCourse(course);
        }
    }
    /// <summary>
    /// Counterattack: shows "fightback" on the card, and after its centre-wave animation damages
    /// each target with a hit effect and sound, then continues the chain.
    /// </summary>
    private void StrikeBackCourse(BattleCourseValue course)
    {
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(tid);
        BattleActionValue[] beKillers = course.be_killer_update;

        // A missing card returns before any animation and does not continue the chain.
        if (attacker == null) return;
        Vector3 pos = attacker.GetPosition(transform);
        ShowText(pos, "fightback", false, 1f);
        attacker.CenterWave(mModel.TimeScale, () =>
        {
            for (int i = 0; i < beKillers.Length; i++)
            {
                // Target keys come from each action's own server and user ids, not from the
                // course's target fields.
                tid = beKillers[i].serverid + "-" + beKillers[i].userid + "-" + beKillers[i].hero_id;
                UIBattleHalfBodyRender render = GetCard(tid);
                if (render == null) continue;
                pos = render.GetPosition(transform);
                ShowDamageNumber(pos, beKillers[i].killNum, '-', beKillers[i].isBao == "Y");
                render.ChangeHP(beKillers[i].killNum, mModel.TimeScale, beKillers[i].isDie == "Y");
                render.InjureOnce(mModel.TimeScale, null);

                UIMovableSpriteAnimation spriteAnim = CreateAnimation("130002");
                spriteAnim.transform.localPosition = render.GetPosition(transform);
                spriteAnim.Play();
                AudioManager.GetInstance().PlaySound("Battle", "230002", mModel.TimeScale);
            }

            ExecuteNextCourse();
        });
    }

    /// <summary>
    /// Revives each listed card, sets its HP and rage from the data, and continues after 1.5 /
    /// TimeScale seconds so the revive can play.
    /// </summary>
    private void RebirthCourse(BattleCourseValue course)
    {
        BattleActionValue[] killers = course.killer_update;
        for (int i = 0; i < killers.Length; i++)
        {
            string tid = killers[i].serverid + "-" + killers[i].userid + "-" + killers[i].hero_id;
            UIBattleHalfBodyRender render = GetCard(tid);
            // Cards that cannot be found are skipped; the rest are still revived.
            if (render == null) continue;

            render.Rebirth(mModel.TimeScale);
            render.SetHP(killers[i].currentHp);
            render.SetRage(killers[i].currentRage);
        }
        UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1.5f / mModel.TimeScale);
    }

    /// <summary>
    /// 創建動畫效果
    /// </summary>
    private UIMovableSpriteAnimation CreateAnimation(string id)
    {
        // Loads an effect prefab by id under effectTransform and sets its framerate from
        // ANIMATE_FPS and speed. Returns null when the asset does not load.
        string url = AssetURI.GetEffectPath(id);
        GameObject resource = AssetManager.Load(url);
        if (resource != null)
        {
            GameObject go = Instantiate(resource) as GameObject;
            // Setting parent keeps world scale, so the prefab's own local scale is saved and put
            // back afterwards.
            Vector3 scale = go.transform.localScale;
            go.transform.parent = effectTransform;
            go.transform.localScale = scale;
            UIMovableSpriteAnimation sa = go.GetComponent<UIMovableSpriteAnimation>();
            // The sprite list is rebuilt before the framerate is set, so the clip starts from
            // fresh frames.
            sa.RebuildSpriteList();
            sa.framerate = (int)(ANIMATE_FPS * mModel.TimeScale);
            return sa;
        }

        return null;
    }

    /// <summary>
    /// 播放卡牌施放動畫
    /// </summary>
    private void PlayReleaseAnimation(UIBattleHalfBodyRender attacker, UIBattleHalfBodyRender defender, XmlSkillCell xml, EventDelegate.Callback onFinish)
    {
        // use_effect_id fields: [0] position mode, [1] and [2] x/y offset, [3] effect id, [4]
        // frame that calls onFinish (0 means at the end), [5] "0" mirrors for enemy attackers, [6]
        // sound id ("0" none), [7] sound delay in frames.
        string[] args = xml.use_effect_id.Split(new char[] { ',' });
        // With fewer than 8 fields, or when the effect cannot load, the overlay step for release
        // timing (2) is closed and onFinish runs at once.
        if (args.Length < 8)
        {
            HideOverlay(xml.scene_change, 2);
            if (onFinish != null) onFinish();
            return;
        }

        UIMovableSpriteAnimation spriteAnim = CreateAnimation(args[3]);

        if (spriteAnim == null)
        {
            HideOverlay(xml.scene_change, 2);
            if (onFinish != null) onFinish();
            return;
        }

        // Shake and overlay for timing 2 (release) start together with the effect.
        ShowShaker(xml.injur_id, 1);
        ShowOverlay(xml.scene_change, 2);

        Vector3 offset = new Vector3(float.Parse(args[1]), float.Parse(args[2]), 0);
        // Mirroring flips the y offset and the sprite, so effects drawn for the bottom side point
        // down from the top side.
        if (args[5] == "0" && attacker.Direction == BattleDirection.Enemy)
        {
            offset.y = -offset.y;
            spriteAnim.Invert(true);
        }
        if (args[4] != "0")
        {
            // onFinish can fire mid-clip on the configured frame; in that case the end callback
            // only closes the overlay.
            spriteAnim.AddEvent(int.Parse(args[4]), onFinish);
        }
        spriteAnim.onFinished = () =>
        {
            HideOverlay(xml.scene_change, 2);
            if (args[4] == "0")
            {
                onFinish();
            }
        };

        if (args[6] != "0")
        {
            //12為基準幀
            float delay = int.Parse(args[7]) * FRAME_TIME / mModel.TimeScale;
            // E.g. args[7] = 6 at TimeScale 2 delays the sound by 6 × 1/12 / 2 = 0.25 s.
            AudioManager.GetInstance().PlaySound("Battle", args[6], mModel.TimeScale, delay);
        }

        spriteAnim.loop = false;
        // The clip plays once and removes itself; it is positioned after Play by mode below.
        spriteAnim.destroyOnFinish = true;
        spriteAnim.Play();
        // Modes 1 and 3 place it at the attacker plus offset, 2 at the opposite side's centre, 4
        // at the screen origin and 5 at the attacker's own side centre.
        if (args[0] == "1")
        {
            Vector3 position = attacker.GetPosition(transform);
            position += offset;
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "2")
        {
            Vector3 position;
            if (attacker.Direction == BattleDirection.Owner)
                position = sceneController.GetTopCenterPosition();
            else
                position = sceneController.GetBottomCenerPosition();
            position += offset;
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "3")
        {
            Vector3 position = attacker.GetPosition(transform);
            position += offset;
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "4")
        {
            Vector3 position = Vector3.zero;
            position += offset;
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "5")
        {
            Vector3 position;
            if (attacker.Direction == BattleDirection.Owner)
                position = sceneController.GetBottomCenerPosition();
            else
                position = sceneController.GetTopCenterPosition();
            position += offset;
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "6")
        {
            // Mode 6 uses the defender's x plus the x offset, but args[2] as an absolute y.
            if (defender == null)
            {
                Logger.Log("施放特效出錯, Action:6 沒有被擊中的夥伴!!");
                return;
            }
            Vector3 position = defender.GetPosition(transform);
            position.x += float.Parse(args[1]);
            position.y = float.Parse(args[2]);
            spriteAnim.transform.localPosition = position;
        }
        else if (args[0] == "7")
        {
            if (defender == null)
            {
                Logger.Log("施放特效出錯, Action:7 沒有被擊中的夥伴!!");
                return;
            }
            // Mode 7 is the reverse: absolute x from the offset and the defender's y plus the y
            // offset.
            Vector3 position = defender.GetPosition(transform);
            position.x = offset.x;
            position.y += offset.y;
            spriteAnim.transform.localPosition = position;
        }
        else
        {
            // An unknown mode logs the effect id and leaves the clip where it was created.
            Logger.Log("未配置的釋放特效類型:" + args[3]);
        }
    }

    /// <summary>
    /// 播放卡牌飛行動畫
    /// </summary>
    private void PlayTrackAnimation(UIBattleHalfBodyRender attacker, BattleActionValue action, XmlSkillCell xml, EventHandler onFinish)
    {
        // Plays one projectile toward the target card of this action and calls onFinish with the
        // action when the movement ends.
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender defender = GetCard(tid);
        if (defender == null)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        // trajectory_effect_id fields: [0] path mode, [1] effect id, [2] "0" mirrors for enemy
        // attackers, [3] sound id, [4] sound delay in frames. With a missing target, fewer than 5
        // fields or no effect, the overlay for timing 3 (track) closes and onFinish is called at
        // once.
        string[] args = xml.trajectory_effect_id.Split(new char[] { ',' });
        if (args.Length < 5)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        UIMovableSpriteAnimation spriteAnim = CreateAnimation(args[1]);

        if (spriteAnim == null)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        // Shake and overlay for timing 3 (track).
        ShowShaker(xml.injur_id, 2);
        ShowOverlay(xml.scene_change, 3);

        if (args[2] == "0" && attacker.Direction == BattleDirection.Enemy)
        {
            spriteAnim.Invert(true);
        }

        if (args[3] != "0")
        {
            //12為基準幀
            float delay = int.Parse(args[4]) * FRAME_TIME / mModel.TimeScale;
            AudioManager.GetInstance().PlaySound("Battle", args[3], mModel.TimeScale, delay);
        }

        // The clip loops while it travels; completion comes from onMoveFinished, not from the
        // clip's end.
        spriteAnim.loop = true;
        spriteAnim.destroyOnFinish = true;

        spriteAnim.onMoveFinished = () =>
        {
            HideOverlay(xml.scene_change, 3);
            onFinish(action);
        };

        Vector3 start, end;
        // Modes 1 and 5 fly from attacker to defender.
        if (args[0] == "1")
        {
            //直線穿越
            start = attacker.GetPosition(transform);
            end = defender.GetPosition(transform);
        }
        else if (args[0] == "2")
        {
            //穿越出場景
            float screenSize = Config.RealHeight / 2;
            // Mode 2 keeps the defender as target but pushes the end past the screen edge. E.g.
            // RealHeight 1280 and clip height 200 give end.y 740 for an owner attacker and -740
            // for an enemy.
            float animateSize = spriteAnim.height / 2;
            start = attacker.GetPosition(transform);
            end = defender.GetPosition(transform);
            end.y = (attacker.Direction == BattleDirection.Owner) ? (screenSize + animateSize) : (-screenSize - animateSize);
        }
        else if (args[0] == "3")
        {
            //自己到對方
            float screenSize = Config.RealHeight / 2;
            float animateSize = spriteAnim.height / 2;
            // Mode 3 starts at the attacker's side centre and exits past the opposite edge.
            if (attacker.Direction == BattleDirection.Owner)
            {
                start = sceneController.GetBottomCenerPosition();
                end = sceneController.GetTopCenterPosition();
                end.y = screenSize + animateSize;
            }
            else
            {
                start = sceneController.GetTopCenterPosition();
                end = sceneController.GetBottomCenerPosition();
                end.y = -screenSize - animateSize;
            }
        }
        else if (args[0] == "4")
        {
            //自己到對方
            start = attacker.GetPosition(transform);
            if (attacker.Direction == BattleDirection.Owner)
            {
                end = sceneController.GetTopCenterPosition();
            }
            else
            {
                end = sceneController.GetBottomCenerPosition();
            }
        }
        else if (args[0] == "5")
        {
            //映射對面 * line
            start = attacker.GetPosition(transform);
            end = defender.GetPosition(transform);
        }
        else if (args[0] == "6")
        {
            //穿越出場景
            if (attacker.Direction == BattleDirection.Owner)
            {
                start = sceneController.GetBottomCenerPosition();
                end = sceneController.GetTopCenterPosition();
            }
            else
            {
                start = sceneController.GetTopCenterPosition();
                end = sceneController.GetBottomCenerPosition();
            }
        }
        else
        {
            //直線穿越
            start = attacker.GetPosition(transform);
            end = defender.GetPosition(transform);
            Logger.Log("未配置的軌跡特效類型:" + args[0]);
        }
        // Travel time depends on distance: speed is TRACK_SPEED × TimeScale, e.g. 4500 units per
        // second at 2x when Move reads the speed that way.
        spriteAnim.transform.localPosition = start;
        spriteAnim.Move(TRACK_SPEED * mModel.TimeScale, end);
        spriteAnim.Play();
    }

    /// <summary>
    /// Plays the hit effect on the target card of this action and calls onFinish with that action
    /// when the clip ends.
    /// </summary>
    private void PlayHittingAnimation(BattleActionValue action, XmlSkillCell xml, EventHandler onFinish)
    {
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender defender = GetCard(tid);
        // hit_effect_id fields: [0] position mode, [1] and [2] integer x/y offset, [3] effect id,
        // [4] "0" mirrors when the defender is on the owner side, [5] sound id, [6] sound delay in
        // frames.
        string[] args = xml.hit_effect_id.Split(new char[] { ',' });
        // With fewer than 7 fields or no effect, the overlay for timing 4 (hit) is closed and
        // onFinish runs at once.
        if (args.Length < 7)
        {
            HideOverlay(xml.scene_change, 4);
            if (onFinish != null) onFinish(action);
            return;
        }

        UIMovableSpriteAnimation spriteAnim = CreateAnimation(args[3]);

        if (spriteAnim == null)
        {
            HideOverlay(xml.scene_change, 4);
            if (onFinish != null) onFinish(action);
            return;
        }

        ShowShaker(xml.injur_id, 3);
        ShowOverlay(xml.scene_change, 4);

        Vector3 offset = new Vector3(int.Parse(args[1]), int.Parse(args[2]), 0);
        // Unlike release and track, mirroring here depends on the defender being the owner,
        // flipping the y offset and sprite.
        if (args[4] == "0" && defender.Direction == BattleDirection.Owner)
        {
            offset.y = -offset.y;
            spriteAnim.Invert(true);
        }

        if (args[5] != "0")
        {
            //12為基準幀
            float delay = int.Parse(args[6]) * FRAME_TIME / mModel.TimeScale;
            AudioManager.GetInstance().PlaySound("Battle", args[5], mModel.TimeScale, delay);
        }

        spriteAnim.destroyOnFinish = true;

        spriteAnim.onFinished = () =>
        {
            HideOverlay(xml.scene_change, 4);
            onFinish(action);
        };

        Vector3 position;
        // Mode 3 hits the defender side's centre, mode 2 uses the defender's y on the centre line
        // (x = 0), and any other mode uses the defender position; the offset is added to each.
        if(args[0] == "3")
        {
            if(defender.Direction == BattleDirection.Owner)
            {
                position = sceneController.GetBottomCenerPosition();
            }
            else
            {
                position = sceneController.GetTopCenterPosition();
            }
        }
        else
        {
            position = defender.GetPosition(transform);
            if (args[0] == "2")
            {
                position.x = 0;
            }
        }

        position += offset;
        spriteAnim.transform.localPosition = position;
        spriteAnim.Play();
    }

    private void ShowOverlay(string parameter, int timing)
    {
		// scene_change is "mode,showTiming,hideTiming", where timing 1 is skill start, 2 release,
		// 3 track and 4 hit. "2,2,4" darkens at release and clears at the hit.
		string[] args = parameter.Split(new char[] { ',' });
        if (args.Length < 3) return;

        if (int.Parse(args[1]) == timing)
        {
            // Mode "2" puts the overlay at depth 79, under more layers; any other mode uses 90.
            CreateOverlay(args[0] == "2" ? 79 : 90, 0.3f / mModel.TimeScale);
        }
    }

    private void HideOverlay(string parameter, int timing)
    {
        string[] args = parameter.Split(new char[] { ',' });
        if (args.Length < 3) return;

        // The overlay closes in 0.2 / TimeScale seconds when the hide timing matches.
        if (int.Parse(args[2]) == timing)
        {
            CloseOverlay(0.2f / mModel.TimeScale);
        }
    }

    /// <summary>
    /// 顯示群鳩傷害數字, 需於PlaySeriesAnimation 後執行
    /// </summary>
    private void ShowGroupDamage(BattleCourseValue value, int timing, int point)
    {
        // Schedules damage popups for every target of a course at one animation point. Timing 3 is
        // release, 2 track and 1 hit; point 1 is before the step and 2 after it.
        BattleActionValue[] killers = value.killer_update;
        BattleActionValue[] beKillers = value.be_killer_update;
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);

        /// 当傷害時間 == 時間 并且 傷害時間 == 時間點
        string[] times = xml.damage_time.Split(',');
        // damage_time is "timing,point,frame1,frame2,..."; damage_type is
        // "mode,hitCount,showTotal". Nothing happens unless the first two time fields match the
        // call, e.g. "3,2,4" fires after the release, 4 frames later.
        string[] types = xml.damage_type.Split(',');
        if (times.Length > 2 && times[0] == timing.ToString() && times[1] == point.ToString())
        {
            int globalDamage = 0;
            float delay = 0;
            // Mode 1 applies each target's full damage once after frame1, with the death check on.
            if (types[0] == "1")
            {
                delay = float.Parse(times[2]) * FRAME_TIME / mModel.TimeScale;
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    for (int i = 0; i < beKillers.Length; i++)
                    {
                        if (beKillers[i].killNum > 0)
                        {
                            globalDamage += beKillers[i].killNum;
                        }
                        ParseDamage(beKillers[i], beKillers[i].killNum, xml, true);
                    }
                    for (int i = 0; i < killers.Length; i++)
                    {
                        ParseDamage(killers[i], killers[i].killNum, xml, true);
                    }
                }, delay);
            }
            else if (types[0] == "2")
            {
                // Mode 2 splits each target's damage into hitCount hits timed by frame1 to frameN.
                for (int i = 0; i < beKillers.Length; i++)
                {
                    int count = int.Parse(types[1]);
                    // hitCount must not exceed the number of frame entries, otherwise the config
                    // is logged and nothing more is scheduled.
                    if (count > times.Length - 2)
                    {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }
                    // Each hit is rounded up: 100 damage over 3 hits gives 34 per hit.
                    float damage = Mathf.Ceil((float)beKillers[i].killNum / count);
                    if (beKillers[i].killNum > 0)
                    {
                        globalDamage += beKillers[i].killNum;
                    }
                    // For the total popup, delay ends as the last hit's frame of the last target.
                    delay = float.Parse(times[count + 1]) * FRAME_TIME / mModel.TimeScale;
                    for (int j = 0; j < count; j++)
                    {
                        float delay1 = float.Parse(times[j + 2]) * FRAME_TIME / mModel.TimeScale;

                        UpdateManager.GetInstance().DelayCall((arg) =>
                        {
                            BattleActionValue value1 = arg as BattleActionValue;
                            // All hits of one target share count: with 3 hits it goes 2, 1, 0, so
                            // only the last applies death, and the value passed is the hits still
                            // remaining.
                            ParseDamage(value1, (int)damage, xml, (--count) == 0, true, count);
                        }, delay1, beKillers[i]);
                    }
                }
                for (int i = 0; i < killers.Length; i++)
                {
                    int count = int.Parse(types[1]);
                    if (count > times.Length - 2)
                    {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }
                    float damage = Mathf.Ceil((float)killers[i].killNum / count);
                    for (int j = 0; j < count; j++)
                    {
                        float delay1 = float.Parse(times[2 + j]) * FRAME_TIME / mModel.TimeScale;

                        UpdateManager.GetInstance().DelayCall((arg) =>
                        {
                            BattleActionValue value1 = arg as BattleActionValue;
                            ParseDamage(value1, (int)damage, xml, (--count) == 0, true, count);
                        }, delay1, killers[i]);
                    }
                }
            }
            // With showTotal "1", the summed positive damage pops up at the target side's centre
            // 0.2 s after the last scheduled hit, unless skipped.
            if (types[2] == "1")
            {
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    // +0.2f 等待傷害數字結束
                    // 顯示全域傷害數字
                    if (mIsSkip) return;
                    // The total goes to the enemy side when the course targets the enemy user,
                    // otherwise to the owner side.
                    BattleDirection dir = (value.targetId == mModel.EnemyUser.userid) ? BattleDirection.Enemy : BattleDirection.Owner;
                    ShowGlobalDamageNumber(globalDamage, dir);
                }, delay + 0.2f);
            }
        }
    }

    //顯示單體傷害數字
    private void ShowSingleDamage(BattleActionValue action, int skillID, int timing, int point)
    {
        // Per-target version of ShowGroupDamage for one action at one animation point, with the
        // same damage_time and damage_type rules.
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);

        //当傷害時間 == 時間 并且 傷害時間 == 時間點
        string[] times = xml.damage_time.Split(',');
        string[] types = xml.damage_type.Split(',');
        if (times.Length > 2 && times[0] == timing.ToString() && times[1] == point.ToString())
        {
            if (types[0] == "1")
            {
                UpdateManager.GetInstance().DelayCall(() => {
                    ParseDamage(action, action.killNum, xml, true);
                }, float.Parse(times[2]) * FRAME_TIME / mModel.TimeScale);
            }
            else if (types[0] == "2")
            {
                int count = int.Parse(types[1]);
                if (count > times.Length - 2)
                {
                    Logger.Log("Damage Time配置錯誤!! skillID:" + skillID);
                    return;
                }
                for (int j = 0; j < count; j++)
                {
                    float delay1 = float.Parse(times[j + 2]) * FRAME_TIME / mModel.TimeScale;
                    // Each of the count hits shows ceil(killNum / count); the shared count makes
                    // only the last hit check for death.
                    float damage = Mathf.Ceil((float)action.killNum / count);

                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        ParseDamage(action, (int)damage, xml, (--count) == 0, true, count);
                    }, delay1);
                }
            }
        }
    }

    private void ShowShaker(string parameter, int timing)
    {
        // injur_id is "1,direction,timing,delayFrames,durationFrames", with timing 1 release, 2
        // track, 3 hit. Anything not starting with "1" means no shake.
        string[] args = parameter.Split(new char[] { ',' });
        if (args[0] == "1")
        {
            // A shake entry needs all five fields; otherwise it is logged and ignored.
            if (args.Length < 5)
            {
                Logger.Log("Shaker配置錯誤:" + parameter);
                return;
            }

            if (int.Parse(args[2]) != timing)
                return;

            BattleSceneShaker.Type type;
            // Direction "1" shakes vertically, any other value horizontally.
            if (args[1] == "1")
                type = BattleSceneShaker.Type.Vertical;
            else
                type = BattleSceneShaker.Type.Horizontal;
            // "1,1,3,6,12" at normal speed shakes vertically at the hit after 0.5 s for 1 s; at
            // 2x, after 0.25 s for 0.5 s.
            float delay = float.Parse(args[3]) * FRAME_TIME / mModel.TimeScale;
            float duration = float.Parse(args[4]) * FRAME_TIME / mModel.TimeScale;
            UpdateManager.GetInstance().DelayCall(() => {
                if (mShaker != null)
                {
                    mShaker.Shake(duration, type);
                }
            }, delay);
        }
    }

    /// <summary>
    /// Applies one damage or heal step to a card: popup, hurt animation, rage, HP, death, flag
    /// popups and skill buff text. Calls that land after a skip do nothing.
    /// </summary>
    private void ParseDamage(BattleActionValue action, int number, XmlSkillCell xml, bool checkDie, bool random = false, int times = 0)
    {
        if (mIsSkip) return;
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if (render == null) return;

        Vector3 pos = render.GetPosition(transform);
        // Actions 3 and 5 and dodged hits show no number and no hurt animation.
        if (action.action != 3 && action.action != 5 && action.isBi != "Y")
        {
            // Action 2 is shown as a green "+" heal; everything else as red "-".
            char symbol = (action.action == 2) ? '+' : '-';

            Vector3 pos2 = pos;
            // Multi-hit popups are scattered up to 20 units in x and y so they do not stack on the
            // same spot.
            if (random)
            {
                int x = NGUITools.RandomRange(-20, 20);
                int y = NGUITools.RandomRange(-20, 20);
                pos2.x += x;
                pos2.y += y;
            }
            ShowDamageNumber(pos2, number, symbol, action.isBao == "Y");
            // Multi-hit damage passes the remaining hit count to InjureMore; single hits use
            // InjureOnce.
            if(symbol == '-')
            {
                if (random)
                    render.InjureMore(times, mModel.TimeScale, null);
                else
                    render.InjureOnce(mModel.TimeScale, null);
            }
        }
        // Death is applied only when the caller allows it and the action says "Y", so the final
        // hit of a series kills rather than the first.
        bool isDie = checkDie && action.isDie == "Y";
        render.ChangeRage(action.rageCur);
        render.ChangeHP(number, mModel.TimeScale, isDie);
        if (action.isFan == "Y")
        {
            ShowText(pos, "fightback", false, 1);
        }

        if (action.isBao == "Y")
        {
            ShowText(pos, "critical", true, 1f);
        }

        if (action.isBi == "Y")
        {
            ShowText(pos, "dodge", false, 1f);
            render.Dodge(mModel.TimeScale, null);
        }

        if (action.isDang == "Y")
        {
            ShowText(pos, "block", true, 1f);
            UIMovableSpriteAnimation sa = CreateAnimation("130121");
            sa.transform.localPosition = pos;
            sa.Play();
        }
        // Skill buff text follows every damage step, offset by the skill's buff config.
        ParseBuffEffect(xml, pos);
    }

    private void ParseBuffEffect(XmlSkillCell xml, Vector3 position)
    {
        if (xml == null) return;

        // buf_effect needs at least 5 fields: [2] and [3] offset the popup and [4] names the text
        // shown at 1.5 scale.
        string[] parameters = xml.buf_effect.Split(',');
        if (parameters.Length > 4)
        {
            position.x += float.Parse(parameters[2]);
            position.y += float.Parse(parameters[3]);
            ShowText(position, parameters[4], false, 1.5f);
        }
    }

    /// <summary>
    /// 播放線性攻擊卡牌動畫
    /// </summary>
    private void PlaySeriesAnimation(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        // Runs release, then optional track, then hit effects for one skill course, scheduling
        // damage at each stage, and calls onFinish after the last hit callback. A skip returns
        // without calling it.
        if (mIsSkip) return;
        /// <summary>
        /// 打击者
        /// </summary>
        BattleActionValue[] killers = value.killer_update;
        /// <summary>
        /// 被打击者
        /// </summary>
        BattleActionValue[] beKillers = value.be_killer_update;

        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);
        // The first target stands in as defender for release modes 6 and 7.
        UIBattleHalfBodyRender attackerCard = GetCard(value.operServerid + "-" + value.operId + "-" + value.hero_id_att);
        UIBattleHalfBodyRender defenderCard = null;
        if(beKillers.Length > 0)
        {
            defenderCard = GetCard(beKillers[0].serverid + "-" + beKillers[0].userid + "-" + beKillers[0].hero_id);
        }

        // Damage points around release: (3,1) before it starts and (3,2) once it reports done.
        ShowGroupDamage(value, 3, 1);
        PlayReleaseAnimation(attackerCard, defenderCard, xml, () =>
        {
            ShowGroupDamage(value, 3, 2);
            string[] args = xml.trajectory_effect_id.Split(new char[] { ',' });
            string[] hittingArgs = xml.hit_effect_id.Split(new char[] { ',' });
            // Fewer than 3 trajectory fields means no projectile, so hits play directly. The
            // target list is the be-killers, or the killers when there are none.
            if (args.Length < 3)
            {
                //不穿越
                if (beKillers.Length > 0)
                {
                    // Hit mode "1" plays a hit on every target and counts callbacks; onFinish runs
                    // when all have reported. Other modes play one hit on the first target and
                    // rely on group damage.
                    if (hittingArgs[0] == "1")
                    {
                        //每個人顯示自己的傷害值
                        int count = 0;
                        for (int i = 0; i < beKillers.Length; i++)
                        {
                            ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(beKillers[i], xml, (arg) => {
                                BattleActionValue item = arg as BattleActionValue;
                                ShowSingleDamage(item, value.hero_skill, 1, 2);
                                if (++count == beKillers.Length)
                                {
                                    onFinish();
                                }
                            });
                        }
                    }
                    else
                    {
                        ShowGroupDamage(value, 1, 1);
                        PlayHittingAnimation(beKillers[0], xml, (arg) => {
                            BattleActionValue item = arg as BattleActionValue;
                            ShowSingleDamage(item, value.hero_skill, 1, 2);
                            onFinish();
                        });
                    }
                }
                else if (killers != null && killers.Length > 0)
                {
                    if (hittingArgs[0] == "1")
                    {
                        //每個人顯示自己的傷害值
                        int count = 0;
                        for (int i = 0; i < killers.Length; i++)
                        {
                            ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(killers[i], xml, (arg) =>
                            {
                                BattleActionValue item = arg as BattleActionValue;
                                ShowSingleDamage(item, value.hero_skill, 1, 2);
                                if (++count == killers.Length)
                                {
                                    onFinish();
                                }
                            });
                        }
                    }
                    else
                    {
                        ShowGroupDamage(value, 1, 1);
                        PlayHittingAnimation(killers[0], xml, (arg) =>
                        {
                            BattleActionValue item = arg as BattleActionValue;
                            ShowSingleDamage(item, value.hero_skill, 1, 2);
                            onFinish();
                        });
                    }
                }
                return;
            }

            // Track modes 1 and 5 fire one projectile per target, each followed by its own hit;
            // onFinish runs after the last hit callback.
            if (args[0] == "1" || args[0] == "5")
            {
                //是否有對敵人才要穿越
                if (beKillers.Length > 0)
                {
                    int count = 0;
                    for (int i = 0; i < beKillers.Length; i++)
                    {
                        ShowSingleDamage(beKillers[i], value.hero_skill, 2, 1);
                        PlayTrackAnimation(attackerCard, beKillers[i], xml, (arg1) =>
                        {
                            BattleActionValue item = arg1 as BattleActionValue;
                            ShowSingleDamage(item, value.hero_skill, 2, 2);
                            ShowSingleDamage(item, value.hero_skill, 1, 1);
                            PlayHittingAnimation(item, xml, (arg2) =>
                            {
                                BattleActionValue item2 = arg2 as BattleActionValue;
                                ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                if (++count == beKillers.Length)
                                {
                                    onFinish();
                                }
                            });
                        });
                    }
                }
                else if (killers.Length > 0)
                {
                    int count = 0;
                    for (int i = 0; i < killers.Length; i++)
                    {
                        ShowSingleDamage(killers[i], value.hero_skill, 2, 1);
                        PlayTrackAnimation(attackerCard, killers[i], xml, (arg1) =>
                        {
                            BattleActionValue item = arg1 as BattleActionValue;
                            ShowSingleDamage(item, value.hero_skill, 2, 2);
                            ShowSingleDamage(item, value.hero_skill, 1, 1);
                            PlayHittingAnimation(item, xml, (arg2) =>
                            {
                                BattleActionValue item2 = arg2 as BattleActionValue;
                                ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                if (++count == killers.Length)
                                {
                                    onFinish();
                                }
                            });
                        });
                    }
                }
            }
            else
            {
                // Other track modes fly one projectile at the first target; group damage for the
                // track stage is scheduled around it, and the hits follow.
                if (beKillers.Length > 0)
                {
                    ShowGroupDamage(value, 2, 1);
                    PlayTrackAnimation(attackerCard, beKillers[0], xml, (arg1) =>
                    {
                        ShowGroupDamage(value, 2, 2);
                        if (hittingArgs[0] == "1")
                        {
                            //每個人顯示自己的傷害值
                            int count = 0;
                            for (int i = 0; i < beKillers.Length; i++)
                            {
                                ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                                PlayHittingAnimation(beKillers[i], xml, (arg2) =>
                                {
                                    BattleActionValue item2 = arg2 as BattleActionValue;
                                    ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                    if (++count == beKillers.Length)
                                    {
                                        onFinish();
                                    }
                                });
                            }
                        }
                        else
                        {
                            ShowGroupDamage(value, 1, 1);
                            PlayHittingAnimation(beKillers[0], xml, (arg2) =>
                            {
                                BattleActionValue item2 = arg2 as BattleActionValue;
                                ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                onFinish();
                            });
                        }
                    });
                }
                else if (killers.Length > 0)
                {
                    ShowGroupDamage(value, 2, 1);
                    PlayTrackAnimation(attackerCard, killers[0], xml, (arg1) =>
                    {
                        ShowGroupDamage(value, 2, 2);
                        if (hittingArgs[0] == "1")
                        {
                            //每個人顯示自己的傷害值
                            int count = 0;
                            for (int i = 0; i < killers.Length; i++)
                            {
                                ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                                PlayHittingAnimation(killers[i], xml, (arg2) =>
                                {
                                    BattleActionValue item2 = arg2 as BattleActionValue;
                                    ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                    if (++count == killers.Length)
                                    {
                                        onFinish();
                                    }
                                });
                            }
                        }
                        else
                        {
                            ShowGroupDamage(value, 1, 1);
                            PlayHittingAnimation(killers[0], xml, (arg2) =>
                            {
                                BattleActionValue item2 = arg2 as BattleActionValue;
                                ShowSingleDamage(item2, value.hero_skill, 1, 2);
                                onFinish();
                            });
                        }
                    });
                }
            }
        });
    }

    /// <summary>
    /// 解析技能並播放卡牌動作
    /// </summary>
    private void ParseSkillCell(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        // Plays a skill course. action_id "[0],[1]": [0] selects where the attacker acts (0 no
        // animation, 1 in place, 2 beside an ally, 3 screen centre, 4 beside an ally on the centre
        // line); [1] selects the motion.
        string tid = value.operServerid + "-" + value.operId + "-" + value.hero_id_att;

        UIBattleHalfBodyRender attacker = GetCard(tid);
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);
        // An unknown skill id is logged and onFinish runs at once so the chain continues.
        if (xml == null)
        {
            Logger.Log("SkillCell.xml 不存在ID: " + value.hero_skill);
            onFinish();
            return;
        }

        string[] actionID = xml.action_id.Split(new char[] { ',' });

        // Overlay step for timing 1 (skill start); the finish callbacks below close it again.
        ShowOverlay(xml.scene_change, 1);
        /// <summary>
        /// 原地攻擊 (帥站站, 抬手打人)
        /// </summary>
        if (actionID[0] == "0")
        {
            // ImmediateCourse continues the chain itself, so onFinish is not called on this path.
            ImmediateCourse(value);
        }
        else if (actionID[0] == "1")
        {

            //原地突襲 (瞬移, 空氣切斬)
            if (actionID[1] == "6" || actionID[1] == "11")
            {
                // Motions 6 and 11 wave in place and start the series 0.3 / TimeScale seconds
                // later.
                attacker.BeTopDepth();
                attacker.Wave(mModel.TimeScale, () => {
                    attacker.ResetDepth();
                });
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    PlaySeriesAnimation(value, () =>
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.3f / mModel.TimeScale);
            }

            //原地大招 (大術士, 大術士二段)
            else if (actionID[1] == "7")
            {
                // Motion 7 zooms the attacker and starts the series after 0.5 / TimeScale seconds.
                attacker.BeTopDepth();
                attacker.Zoom(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    PlaySeriesAnimation(value, () =>
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.5f / mModel.TimeScale);
            }

            //原地遠程, 向外射出近程風
            else if (actionID[1] == "8")
            {
                // Motions 8 and 9 play the two ranged attacks and start the series after 0.25 /
                // TimeScale seconds.
                attacker.BeTopDepth();
                attacker.LongAttack1(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    PlaySeriesAnimation(value, () =>
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.25f / mModel.TimeScale);
            }
            else if (actionID[1] == "9")
            {
                attacker.BeTopDepth();
                attacker.LongAttack2(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(() =>
                {
                    PlaySeriesAnimation(value, () =>
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.25f / mModel.TimeScale);
            }

            //原地內功炮, 傻熊蓄力直接往前撞
            else if (actionID[1] == "10")
            {
                // Motion 10 darkens at depth 79, dashes to the screen centre, charges, zooms, then
                // closes the overlay before the series and returns to its slot afterwards.
                CreateOverlay(79, 0.3f / mModel.TimeScale);
                Vector3 original = attacker.transform.localPosition;
                Vector3 world = Vector3.zero;
                // World origin in the card parent's space, minus the root's own offset, so the
                // visible body rather than the card pivot lands at the centre.
                Vector3 target = attacker.transform.parent.InverseTransformPoint(world);

                float duration = MOVE_TIME / mModel.TimeScale;
                target -= attacker.root.transform.localPosition;

                attacker.BeTopDepth();
                attacker.Move(target, duration, () =>
                {
                    attacker.LongAttack3(mModel.TimeScale, () =>
                    {
                        attacker.Zoom(mModel.TimeScale, null);
                        UpdateManager.GetInstance().DelayCall(() =>
                        {
                            // A skip during the charge delay stops here and the attacker stays
                            // where it is.
                            if (mIsSkip) return;
                            CloseOverlay(0.2f / mModel.TimeScale);
                            PlaySeriesAnimation(value, () =>
                            {
                                attacker.Move(original, duration, () =>
                                {
                                    attacker.ResetDepth();
                                    onFinish();
                                }, false);
                            });
                        }, 0.5f / mModel.TimeScale);
                    });
                }, false);
            }

            //預設動畫
            else
            {
                // Any other in-place motion plays the series directly and logs the action id.
                PlaySeriesAnimation(value, () =>
                {
                    HideOverlay(xml.scene_change, 1);
                    attacker.ResetDepth();
                    onFinish();
                });
                Logger.Log("預設的ActionID: " + xml.action_id);
            }
        }
        else if (actionID[0] == "2" && value.flyHeroid != 0)
        {
            // Mode 2 needs the ally named by flyHeroid; if that card is missing the method returns
            // without calling onFinish.
            UIBattleHalfBodyRender mate = GetCard(value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid);
            if (mate == null) return;

            Vector3 original = attacker.transform.localPosition;

            //移動到的位置 = attack.parent 的世界坐標 + mate 的本地坐標 - 2 * 本地坐標
            Vector3 world = mate.root.transform.position;
            Vector3 offset = attacker.transform.parent.InverseTransformPoint(world);
            Vector3 point = attacker.root.transform.localPosition;
            Vector3 point2 = mate.root.transform.localPosition;
            // E.g. attacker root at (0, 80), ally root in the parent's space at (100, 300), ally
            // root local (0, 80): target = (100, 300) + (0, 80) - (0, 160) = (100, 220).
            Vector3 target = offset + point2 - point * 2;

            float duration = MOVE_TIME / mModel.TimeScale;

            // Motion 9 makes Move travel with the invert option.
            bool invert = actionID[1] == "9";

            //Z軸要在最上層, 在上層時當牌為2個以上時會看不到後面的卡牌
            attacker.BeTopDepth();
            // Each branch moves back to original after the series and only then closes the overlay
            // and calls onFinish.
            attacker.Move(target, duration, () =>
            {
                //援護突襲 (盧頓, 魔術師)
                if (actionID[1] == "6")
                {
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }

                //援護大招 (南華, 瘋狂飛詛), 使用之後縮小並移至左邊
                else if (actionID[1] == "7")
                {
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, () =>
                    {
                        attacker.Move(original, duration, () =>
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, invert); //穿越情況由該函數的空間控制
        }
        else if (actionID[0] == "3")
        {
            Vector3 original = attacker.transform.localPosition;

            Vector3 world = Vector3.zero;
            // Mode 3 moves the attacker's body to the screen centre the same way as motion 10,
            // then plays motion 6, 7 or the default.
            Vector3 target = attacker.transform.parent.InverseTransformPoint(world);

            float duration = MOVE_TIME / mModel.TimeScale;
            target -= attacker.root.transform.localPosition;

            attacker.BeTopDepth();
            attacker.Move(target, duration, () =>
            {
                //原地突襲 (瞬移, 空氣切斬)
                if (actionID[1] == "6")
                {
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }

                //原地大招 (大術士, 大術士二段)
                else if (actionID[1] == "7")
                {
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, () =>
                    {
                        attacker.Move(original, duration, () =>
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, false); //穿越情況由該函數的空間控制
        }
        else if (actionID[0] == "4" && value.flyHeroid != 0)
        {
            UIBattleHalfBodyRender mate = GetCard(value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid);
            if (mate == null) return;

            Vector3 original = attacker.transform.localPosition;

            //移動到的位置 = attack.parent 的世界坐標 + mate 的本地坐標 - 2 * 本地坐標
            Vector3 world = mate.root.transform.position;
            Vector3 offset = attacker.transform.parent.InverseTransformPoint(world);
            Vector3 point = attacker.root.transform.localPosition;
            Vector3 point2 = mate.root.transform.localPosition;
            Vector3 target = offset + point2 - point * 2;

            float duration = MOVE_TIME / mModel.TimeScale;

            //援護也不能穿越到中間
            target.x = 0;

            // Mode 4 uses the mode 2 ally target with x forced to 0.
            attacker.BeTopDepth();
            attacker.Move(target, duration, () =>
            {
                //援護突襲 (盧頓, 魔術師)
                if (actionID[1] == "6")
                {
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }

                //援護大招 (南華, 瘋狂飛詛), 使用之後縮小並移至左邊
                else if (actionID[1] == "7")
                {
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(() =>
                    {
                        PlaySeriesAnimation(value, () =>
                        {
                            attacker.Move(original, duration, () =>
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, () =>
                    {
                        attacker.Move(original, duration, () =>
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, false); //穿越情況由該函數的空間控制
        }
        else
        {
            // Modes 2 and 4 without an ally, and unknown modes, play the series in place.
            PlaySeriesAnimation(value, () =>
            {
                HideOverlay(xml.scene_change, 1);
                onFinish();
            });
        }
    }

    /// <summary>
    /// Linkage skills use the series animation directly, with no attacker motion.
    /// </summary>
    private void ParseLinkageCell(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        PlaySeriesAnimation(value, onFinish);
    }

    /// <summary>
    /// 顯示傷害數值
    /// </summary>
    private void ShowDamageNumber(Vector3 position, int num, char type, bool isCritical)
    {
        // Builds the popup text from the sign and the absolute value: num -50 with '-' gives
        // "-50"; '+' uses the "gre_" sprite prefix, otherwise "red_".
        string number = string.Empty;
        string color = "red_";
        string value = System.Math.Abs(num).ToString();
        number = type + value;

        if (type == '+')
        {
            color = "gre_";
        }

        // Renderers come from a shared pool under effectTransform that FinishBattle clears.
        GameObject res = UIBattleNumberRenderer.Get(effectTransform, position);
        UIBattleNumberRenderer render = res.GetComponent<UIBattleNumberRenderer>();
        render.SetPrefix(color);
        render.SetNumber(number);
        render.StartTween(mModel.TimeScale);
    }

    /// <summary>
    /// 顯示全域傷害數值
    /// </summary>
    private void ShowGlobalDamageNumber(int number, BattleDirection dir)
    {
        // The total goes to the top centre for enemy targets and the bottom centre for owner
        // targets.
        Vector3 position = dir == BattleDirection.Enemy ? 
            sceneController.GetTopCenterPosition() : sceneController.GetBottomCenerPosition();

        GameObject resource = AssetManager.LoadAtModule("BattleGlobalDamageRenderer", "Battle");
        GameObject go = Instantiate(resource) as GameObject;
        go.transform.parent = effectTransform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;
        UIBattleGlobalDamageRenderer render = go.GetComponent<UIBattleGlobalDamageRenderer>();
        render.SetNumber(number, mModel.TimeScale);
    }

    /// <summary>
    /// 秀出文字, offset 表示是否要偏移
    /// </summary>
    private void ShowText(Vector3 position, string name, bool offset = true, float scale = 1f)
    {
        // Shows a text popup by name. The object is named after it for lookup, scaled in x and y,
        // and raised by HERO_OFFSET when offset is true.
        GameObject resource = AssetManager.LoadAtModule("BattleTextRenderer", "Battle");
        GameObject go = Instantiate(resource) as GameObject;
        if (offset) position += new Vector3(0, HERO_OFFSET, 0);
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(scale, scale, 1f);
        go.transform.localPosition = position;
        // Popups go under this controller, not effectTransform, so SkipBattle's effect clean-up
        // leaves them alone.
        go.name = name;
        UIBattleTextRenderer render = go.GetComponent<UIBattleTextRenderer>();
        render.SetText(name);
        render.StartTween(mModel.TimeScale);
    }

    /// <summary>
    /// Label popup always raised by HERO_OFFSET; its tween does not take the battle's TimeScale.
    /// </summary>
    private void ShowLabel(Vector3 position, string name)
    {
        GameObject resource = AssetManager.LoadAtModule("BattleLabelRenderer", "Battle");
        GameObject go = Instantiate(resource) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position + new Vector3(0, HERO_OFFSET, 0);
        go.name = name;
        UIBattleLabelRenderer render = go.GetComponent<UIBattleLabelRenderer>();
        render.SetText(name);
        render.StartTween();
    }
}
