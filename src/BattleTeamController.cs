/*
 * Runs the team battle screen. Start builds up to three hero cards per side from BattleTeamModel
 * and waits for the intro TweenAlpha to finish. OnStartBattle then slides the cards to their
 * battle lines, and OnMoveFinish starts the ExecuteNextCourse loop. Each pass of that loop takes
 * one course per row (channels 0 to 2), lets CheckOrder and CheckDelay decide which cards may move
 * and how long to wait, and plays the rows through ExecuteCourse. The loop ends when the model
 * runs out of courses or a step throws; then CreateReward shows the result panel, whose button
 * events return to OnFinishBattle. Cards are found through mAllCards, keyed "userid-heroid", and
 * removing a dead card from it is what later brings in a replacement.
 */
using UnityEngine;
using System.Collections.Generic;

//多人战斗界面
public class BattleTeamController : UIScriptBehaviour {

    private Transform mCardSurface;
    private Transform mEffectSurface;
    private BattleSceneShaker mShaker;

    private UILabel mRound;

    private UIBattleTeamHeroRender[] mOwnerCards;
    private UIBattleTeamHeroRender[] mEnemyCards;

    /// <summary>
    /// Key is userid + "-" + hero_id, for example "u7-1002". GetCard, RemoveCard and CreateCard
    /// must all build the key the same way.
    /// </summary>
    private Dictionary<string, UIBattleTeamHeroRender> mAllCards;

    /// <summary>
    /// Counts calls to ExecuteNextCourse that found at least one course, and is shown in mRound.
    /// </summary>
    private int mRoundNumber;

    /// <summary>
    /// Set when a scheduled ExecuteCourse batch throws. It stops the already scheduled next
    /// ExecuteNextCourse from running again.
    /// </summary>
    private bool mBattleAborted;

    private BattleTeamModel mModel;

    protected override void Start() {
        mCardSurface = transform.Find("Battleground/CardSurface");
        mEffectSurface = transform.Find("EffectSurface");
        mRound = UnityHelper.GetLabel(transform, "Foreground/Top/Round");
        mShaker = UnityHelper.Get<BattleSceneShaker>(transform, "Battleground");

        mOwnerCards = new UIBattleTeamHeroRender[3];
        mEnemyCards = new UIBattleTeamHeroRender[3];

        mModel = ModelManager.GetModel<BattleTeamModel>();
        mAllCards = new Dictionary<string, UIBattleTeamHeroRender>();

        string sceneRenderPath = "Battleground/Background";
        BattleTeamSceneController scene = UnityHelper.Get<BattleTeamSceneController>(transform, sceneRenderPath);

        // The background controller is fetched only to pass it the scene data.
        scene.Data = mModel.SceneValue;

        //创建双方出战卡片
        CreateListCard(BattleDirection.Owner);
        CreateListCard(BattleDirection.Enemy);

        //添加过场动画完成事件
        TweenAlpha alpha = GetComponent<TweenAlpha>();
        // The final true makes the callback fire once, so the battle starts a single time when the
        // fade-in ends.
        EventDelegate.Add(alpha.onFinished, OnStartBattle, true);
        base.Start();
    }

    //创建一列卡牌
    private void CreateListCard(BattleDirection dir) {
        CreateCard(dir, 0);
        CreateCard(dir, 1);
        CreateCard(dir, 2);
    }

    //创建卡牌
    private void CreateCard(BattleDirection dir, int channel) {
        // Does nothing when the model has no card for this row and side, or no user for that card.
        // The row then stays empty (null) in the side's array.
        BattleCardValue card = mModel.GetCard(channel, dir);
        if (card == null) {
            return;
        }

        BattleTeamUserValue user = mModel.GetUser(card.userid, dir);
        if (user == null) {
            return;
        }

        GameObject template = AssetManager.LoadAtModule("BattleTeamHeroRender", "BattleTeam");
        GameObject wrap = Instantiate(template) as GameObject;

        wrap.transform.parent = mCardSurface;
        wrap.transform.localScale = Vector3.one;

        Vector3 pos = new Vector3();

        // Rows are 180 units apart: channel 0 at x = -180, 1 at 0, 2 at 180.
        pos.x = -180.0f + (channel % 3) * 180.0f;
        // Top edge minus 148. With RealHeight 640 this gives y = 172, which is enemy cards' start;
        // owner cards use -172.
        pos.y = Config.RealHeight / 2.0f - 148.0f;

        UIBattleTeamHeroRender render = wrap.GetComponent<UIBattleTeamHeroRender>();

        render.Nickname = user.nickName;
        render.Direction = dir;
        render.Channel = channel;
        render.Data = card;

        if (dir == BattleDirection.Owner) {
            pos.y = -pos.y; //如果是自己，位置应该在屏幕下方
            render.transform.localPosition = pos;

            // The win streak display is enabled for Dungeon and TreasureMap battles only.
            render.SetWinStreak(mModel.Type == BattleTeamType.Dungeon || mModel.Type == BattleTeamType.TreasureMap);
            mOwnerCards[channel] = render;
        }
        else {
            render.transform.localPosition = pos;
            mEnemyCards[channel] = render;
        }

        // Called after localPosition is final, so the saved position is this starting slot.
        render.SavePosition();

        string key = card.userid + "-" + card.hero_id;
        // A card with an existing key replaces the previous entry in the dictionary.
        mAllCards[key] = render;
    }

    //创建伤害数字
    //isCritical: 暴击
    private void CreateNumber(Vector3 pos, int num, char type, bool isCritical) {
        string number = string.Empty;
        string prefix = "red_";
        // The sign comes from type, so only the magnitude is used. For example, num -50 with '+'
        // shows "+50" with the "gre_" prefix, and 120 with '-' shows "-120" with "red_".
        string abs = Mathf.Abs(num).ToString();

        number = "" + type + abs;
        prefix = type == '+' ? "gre_" : "red_";

        GameObject wrap = UIBattleNumberRenderer.Get(mEffectSurface, pos);
        UIBattleNumberRenderer render = wrap.GetComponent<UIBattleNumberRenderer>();

        render.SetPrefix(prefix);
        render.SetNumber(number);
        render.StartTween(1.0f);
    }

    //创建战斗结算界面
    private void CreateReward() {
        // Dragon battles get the normal finish panel. Dungeon and TreasureMap get the dungeon
        // panel. Any other type shows no panel.
        if (mModel.Type == BattleTeamType.Dragon) {
            CreateDragonFinish();
        }
        else if (mModel.Type == BattleTeamType.Dungeon ||
            mModel.Type == BattleTeamType.TreasureMap) {
            CreateDungeonFinish();
        }
    }
    private void CreateDragonFinish() {
        GameObject template = AssetManager.LoadAtModule("BattleTeamNormalFinish", "BattleTeam");
        GameObject wrap = Instantiate(template) as GameObject;

        wrap.transform.parent = transform;
        wrap.transform.localScale = Vector3.one;
        wrap.transform.localPosition = Vector3.zero;

        BattleTeamRewardValue value = mModel.RewardValue;
        UIItemRenderer render = wrap.GetComponent<UIItemRenderer>();

        render.eventHandler = OnFinishBattle;
        render.Data = value;

        // On victory a second prefab, the dragon reward, is layered on top of the finish panel and
        // given the model's dragon data.
        if (value.result == BattleResult.Victory) {
            template = AssetManager.LoadAtModule("BattleTeamDragonReward", "BattleTeam");
            wrap = Instantiate(template) as GameObject;

            wrap.transform.parent = transform;
            wrap.transform.localScale = Vector3.one;
            wrap.transform.localPosition = Vector3.zero;

            UIScriptBehaviour reward = wrap.GetComponent<UIScriptBehaviour>();
            reward.Data = mModel.GetDragon();
        }
    }
    private void CreateDungeonFinish() {
        GameObject template = AssetManager.LoadAtModule("BattleTeamDungeonFinish", "BattleTeam");
        GameObject wrap = Instantiate(template) as GameObject;

        wrap.transform.parent = transform;
        wrap.transform.localScale = Vector3.one;
        wrap.transform.localPosition = Vector3.zero;

        BattleTeamRewardValue value = mModel.RewardValue;
        UIItemRenderer render = wrap.GetComponent<UIItemRenderer>();

        render.eventHandler = OnFinishBattle;
        render.Data = value;
    }

    //创建动画
    private UIMovableSpriteAnimation CreateAnimation(string id) {
        string path = AssetURI.GetEffectPath(id);
        GameObject asset = AssetManager.Load(path);
        if (asset != null) {
            GameObject animation = Instantiate(asset) as GameObject;
            Vector3 scale = animation.transform.localScale;

            // Setting parent in Unity keeps the world scale and changes localScale. Restoring the
            // saved value keeps the prefab's own local scale. Returns null when the effect asset
            // does not load.
            animation.transform.parent = mEffectSurface;
            animation.transform.localScale = scale;

            UIMovableSpriteAnimation render = animation.GetComponent<UIMovableSpriteAnimation>();
            render.RebuildSpriteList();
            render.framerate = 12;
            return render;
        }

        return null;
    }

    //获取一个指定玩家UID指定英雄ID的卡片对象
    private UIBattleTeamHeroRender GetCard(string userid, int heroid) {
        string key = userid + "-" + heroid;
        if (mAllCards.ContainsKey(key)) {
            return mAllCards[key];
        }
        return null;
    }

    //移除卡片
    private void RemoveCard(string userid, int heroid) {
        string key = userid + "-" + heroid;
        if (mAllCards.ContainsKey(key)) {
            mAllCards.Remove(key);
        }
    }

    //关闭战斗界面
    private void CloseBattle() {
        UIBattleNumberRenderer.Clear();
        mModel.Clear();
        ModuleManager.Hide(gameObject, true);
        AudioManager.GetInstance().StopSound();
    }

    //检测行动顺序
    private int CheckOrder(BattleCourseValue course, int channel) {
        // Returns 99 whenever the row has no cross-row move to make. ExecuteNextCourse takes the
        // minimum of the three results, so any real order from the model that is below 99 wins.
        if (course == null) {
            return 99;
        }

        if (course.killer_update.Length == 0) {
            return 99;
        }

        if (course.be_killer_update.Length == 0) {
            return 99;
        }

        BattleActionValue killer = course.killer_update[0];
        BattleActionValue bekiller = course.be_killer_update[0];

        UIBattleTeamHeroRender killerCard = GetCard(killer.userid, killer.hero_id);
        UIBattleTeamHeroRender bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);

        if (killerCard == null || bekillerCard == null) {
            return 99;
        }

        //如果两个对象的行列不同
        if (killerCard.Channel != bekillerCard.Channel) {
            //只需要判断当前行列的状态就好了
            UIBattleTeamHeroRender render = killerCard.Channel != channel ? killerCard : bekillerCard;
            if (render.Idle) {
                return mModel.GetBattleOrder(killer.userid, bekiller.userid);
            }
        }

        return 99;
    }

    //检测延迟时间
    private float CheckDelay(BattleCourseValue course, int channel, bool move) {
        if (course == null) {
            return 0.0f;
        }

        // Exits one card per call. The owner card in this row is checked first, and the enemy card
        // is moved only when no live owner card is present. The returned MoveTime becomes this
        // row's delay.
        if (course.action == -1) { //为-1时，该动作Action代表角色死亡，需要把这行冲出界面
            UIBattleTeamHeroRender hero = mOwnerCards[channel]; //如果是自己出界面
            if (hero != null && !hero.IsDead) {
                Vector3 lp = hero.transform.localPosition;
                // 140 units past the bottom edge puts the card off screen. Enemies go the same
                // distance past the top.
                lp.y = -Config.RealHeight / 2.0f - 140.0f;
                hero.MoveTo(lp);
                hero.ShowExit();
                return hero.MoveTime;
            }

            hero = mEnemyCards[channel];
            if (hero != null && !hero.IsDead) {
                Vector3 lp = hero.transform.localPosition;
                lp.y = Config.RealHeight / 2.0f + 140.0f;
                hero.MoveTo(lp);
                hero.ShowExit();
                return hero.MoveTime;
            }
        }

        if (course.killer_update.Length == 0) {
            return 0.0f;
        }

        if (course.be_killer_update.Length == 0) {
            return 0.0f;
        }

        BattleActionValue killer = course.killer_update[0];
        BattleActionValue bekiller = course.be_killer_update[0];

        UIBattleTeamHeroRender killerCard = GetCard(killer.userid, killer.hero_id);
        UIBattleTeamHeroRender bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);

        // A missing card means it died earlier and was removed from mAllCards. A new card is
        // created for this row, placed off screen, and slid in to y = ±200, the same battle line
        // OnStartBattle uses.
        if (killerCard == null || bekillerCard == null) {
            BattleDirection dir;
            UIBattleTeamHeroRender newcard;

            if (killerCard == null) {
                dir = mModel.GetDirection(killer.userid);
                CreateCard(dir, channel);
                newcard = GetCard(killer.userid, killer.hero_id);
            }
            else {
                dir = mModel.GetDirection(bekiller.userid);
                CreateCard(dir, channel);
                newcard = GetCard(bekiller.userid, bekiller.hero_id);
            }

            Vector3 position = newcard.transform.localPosition;
            if (dir == BattleDirection.Owner) {
                position.y = -Config.RealHeight / 2.0f - 140.0f;
                newcard.transform.localPosition = position;

                position.y = -200.0f;
            }
            else {
                position.y = Config.RealHeight / 2.0f + 140.0f;
                newcard.transform.localPosition = position;

                position.y = +200.0f;
            }

            newcard.MoveTo(position);
            return newcard.MoveTime;
        }

        //如果两个对象的行列不同
        if (killerCard.Channel != bekillerCard.Channel) {
            //为了处理该情况，要求Admin端获取BattelModel数据时必须每一队的杀手排在对手的前面
            UIBattleTeamHeroRender render = killerCard.Channel != channel ? killerCard : bekillerCard;
            if (render.Idle && move) { //如果是空闲状态就移动
                render.MoveToChannel(channel);
                return 0.3f;
            }
        }


        return 0.0f;
    }

    //执行下一个动作
    private void ExecuteNextCourse() {
        // Also stops the self-rescheduling loop after a failed batch.
        if (mBattleAborted) {
            return;
        }
        BattleCourseValue course0 = mModel.GetNextCourse(0);
        BattleCourseValue course1 = mModel.GetNextCourse(1);
        BattleCourseValue course2 = mModel.GetNextCourse(2);

        //如果没有下一组动作则显示结算页面
        if (course0 == null && course1 == null && course2 == null) {
            // The battle ends only when all three rows have no course left. A single empty row
            // just skips its turn.
            CreateReward();
            return;
        }

        mRoundNumber += 1; //回合数累加
        mRound.text = "回合:   " + mRoundNumber;

        //寻找优先队伍中的行动顺序
        int order0 = CheckOrder(course0, 0);
        int order1 = CheckOrder(course1, 1);
        int order2 = CheckOrder(course2, 2);

        //取出优先队伍的最小序号
        int minOrder = Mathf.Min(order0, Mathf.Min(order1, order2));

        //寻找每个队列的需要等待的时间
        float delay0 = CheckDelay(course0, 0, minOrder == order0);
        float delay1 = CheckDelay(course1, 1, minOrder == order1);
        float delay2 = CheckDelay(course2, 2, minOrder == order2);

        //选取最大等待时间
        float delay = Mathf.Max(delay0, Mathf.Max(delay1, delay2));

        UpdateManager.GetInstance().DelayCall(delegate(){
            // A failure in any row abandons the battle and shows the result panel at once.
            try {
                //真正执行动作执行动作，正常执行
                ExecuteCourse(course0, 0);
                ExecuteCourse(course1, 1);
                ExecuteCourse(course2, 2);
            }
            catch { //如果发生错误, 提前结束输出报表界面
                if (Config.IsDebugVersion) {
                    Alert.Show("戰鬥出錯, 提前結束戰鬥...");
                }
                mBattleAborted = true;
                CreateReward();
            }
        }, delay);

        //继续执行下一列动作
        UIDelayCall.Begin(gameObject, 1.0f + delay, new EventDelegate.Callback(ExecuteNextCourse));
    }

    //执行一行动作
    //course: 一行动作数据
    private void ExecuteCourse(BattleCourseValue course, int channel) {
        if (course == null) {
            return;
        }

        if (course.killer_update.Length == 0) {
            return;
        }

        if (course.be_killer_update.Length == 0) {
            return;
        }

        BattleActionValue killer = course.killer_update[0];
        BattleActionValue bekiller = course.be_killer_update[0];

        UIBattleTeamHeroRender killerCard = GetCard(killer.userid, killer.hero_id);
        UIBattleTeamHeroRender bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);

        //如果两个对象的行列不同
        if (killerCard.Channel != bekillerCard.Channel) {
            //为了处理该情况，要求Admin端获取BattelModel数据时必须每一队的杀手排在对手的前面
            UIBattleTeamHeroRender render = killerCard.Channel != channel ? killerCard : bekillerCard;
            if (render.Idle) { //如果是空闲状态就移动
                render.Idle = false;
                render.Channel = channel;
            }
            else { //如果不是空闲状态表示上方动作未完成，必需推迟执行
                mModel.AddBackupCourse(channel, course);
                return;
            }
        }

        killerCard.MoveToCenter(null);
        // The impact effect starts when the defender reaches the center. It is placed at the
        // attacker's x, and the screen shakes for 0.3 seconds.
        bekillerCard.MoveToCenter(delegate() {
            UIMovableSpriteAnimation anim1 = CreateAnimation("130112"); //播放组队战斗冲击动画
            Vector3 pos = anim1.transform.localPosition;
            pos.x = killerCard.transform.localPosition.x;

            anim1.transform.localPosition = pos;
            anim1.Play();
            mShaker.Shake(0.3f);
        });

        // Damage numbers and HP are applied at 0.3 seconds, during the clash.
        UpdateManager.GetInstance().DelayCall(delegate() {
            //播放伤害数字
            char type = killer.killNum < 0 ? '+' : '-'; //如果是负数加号, 反之减号
            Vector3 pos = killerCard.GetPosition(mEffectSurface);
            CreateNumber(pos, killer.killNum, type, false);
            killerCard.SetHP(killer.currentHp);

            type = bekiller.killNum < 0 ? '+' : '-'; //如果是负数加号, 反之减号
            pos = bekillerCard.GetPosition(mEffectSurface);
            CreateNumber(pos, bekiller.killNum, type, false);
            bekillerCard.SetHP(bekiller.currentHp);

            //检测生死，死亡的需要从列表移除，注意这里不能做任何移位操作，因为一组动作可能存在多个执行者，在其后执行动作的执行者将要死亡
            if (killer.isDie == "Y") { //如果杀手的下一个状态是死亡
                // Removing the card from mAllCards makes a later CheckDelay create a replacement
                // for its slot. The survivor is marked idle so another row may pull it across, and
                // its streak is updated.
                RemoveCard(killer.userid, killer.hero_id);
                killerCard.MoveToDead();
                bekillerCard.Idle = true;
                bekillerCard.Streak();
            }

            if (bekiller.isDie == "Y") { //如果被杀手的下一个状态是死亡
                RemoveCard(bekiller.userid, bekiller.hero_id);
                bekillerCard.MoveToDead();
                killerCard.Idle = true;
                killerCard.Streak();
            }
        }, 0.3f);

        // At 0.35 seconds survivors head back to the slot saved by SavePosition. Dead cards are
        // left to MoveToDead.
        UpdateManager.GetInstance().DelayCall(delegate() {
            if (killer.isDie != "Y") { //如果杀手没有死亡
                killerCard.MoveToOriginal();
            }

            if (bekiller.isDie != "Y") {
                bekillerCard.MoveToOriginal();
            }
        }, 0.35f);

    }

    //战斗开始动画完成回调事件
    private void OnStartBattle() {
        UIBattleTeamHeroRender last = null;
        // Owner cards rise to y = -200 and enemy cards drop to y = +200.
        for (int i = 0; i < mOwnerCards.Length; i++) { //友军上移动画
            if (mOwnerCards[i] != null) {
                Vector3 position = mOwnerCards[i].transform.localPosition;
                position.y = -200.0f;
                mOwnerCards[i].MoveTo(position);
                last = mOwnerCards[i];
            }
        }

        for (int i = 0; i < mEnemyCards.Length; i++) { //敌军下移动画
            if (mEnemyCards[i] != null) {
                Vector3 position = mEnemyCards[i].transform.localPosition;
                position.y = +200.0f;
                mEnemyCards[i].MoveTo(position);
                last = mEnemyCards[i];
            }
        }

        //添加出场动作完成回调
        if (last == null) {
            OnMoveFinish();
        }
        else {
            last.onMoveFinish = OnMoveFinish;
        }
    }

    //角色移动动画完成
    private void OnMoveFinish() {
        // A 0.5 second pause follows the entry animation before the first pass.
        UIDelayCall.Begin(gameObject, 0.5f, new EventDelegate.Callback(ExecuteNextCourse));
    }

    //战斗结束, 点击确定时回调函数
    private void OnFinishBattle(string type, object arg) {
        // The three event types come from the finish panel's buttons.
        if (type == BattleTeamEventType.FINISH_CONFIRM) {
            CloseBattle();
        }
        else if (type == BattleTeamEventType.FINISH_REPORT) { //显示战斗报告
            // The report popup gets all rounds from the model before CloseBattle clears it.
            GameObject prefab = AssetManager.LoadAtModule("BattleTeamReport", "BattleTeam");
            GameObject wrap = Instantiate(prefab) as GameObject;

            PopupManager.AddPopup(wrap);

            UIBattleTeamReport report = wrap.GetComponent<UIBattleTeamReport>();
            report.Data = new ListCollection(mModel.Rounds);

            CloseBattle();
        }
        else if (type == BattleTeamEventType.FINISH_NAVIGATION) { //显示导航
            // For navigation, arg is the module name to open. Background music is set to "main_bg"
            // before the battle closes and that module is shown.
            AudioManager.GetInstance().Backup = "main_bg";
            string module = arg.ToString();
            CloseBattle();
            ModuleManager.Show(module);
        }
    }

}
