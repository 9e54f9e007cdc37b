/*
 * Runs a scripted tutorial as a chain of numbered steps, each a public ActionN method that is
 * found by reflection from the guide model's Step counter. NextAction first records a checkpoint
 * for listed steps, then advances Step and invokes the matching method. Each step decides how the
 * following one starts: a tap on the guide's own collider, a one-shot click on a highlighted
 * widget, a model event, a timer or an animation callback. A step can also jump ahead, rerun the
 * previous step, or destroy the guide. Shared helpers measure a widget in the guide's local space
 * to place the overlay and arrow, spawn or remove battle cards, and show dialogue taken from teach
 * records. A failing step becomes an alert, and destroying the component sets Step back to 0.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AddComponentMenu("全域系統/新手指導")]
public class GuideController : Controller
{
    /// <summary>
    /// Maps a Step number to a checkpoint id that NextAction hands to DoSavePoint just before that
    /// step runs. The field is static, so every guide instance shares one table, and InitSavePoint
    /// builds it the first time it is needed.
    /// </summary>
    private static Dictionary<int, int> SavePoint;

    /// <summary>
    /// Voice player for dialogue lines. PlaySound sets its clip and HideTalker stops it.
    /// </summary>
    private AudioSource mSound;
    /// <summary>
    /// The guide's own tap catcher. Steps enable it while they wait, so stray taps go to OnClick,
    /// and disable it when the user must reach a highlighted widget underneath.
    /// </summary>
    private BoxCollider mCollider;
    private GuideOverlay mOverlay;
    private GuideArrow mArrow;
    private GuideTalker mTalker;
    private GuidePopup mPopup;
    /// <summary>
    /// Runs when the guide's collider is tapped. OnClick clears it once mEventCount reaches zero.
    /// </summary>
    private VoidEventHandler mOnClick;
    /// <summary>
    /// Runtime type, cached once so NextAction can look up "Action" plus the step number by
    /// reflection.
    /// </summary>
    private System.Type mType;
    private GuideModel mModel;
    /// <summary>
    /// Current user. Its sex chooses between the male and female text and card lists, and its
    /// nickname can replace a speaker's name.
    /// </summary>
    private UserValue mUser;
    /// <summary>
    /// Number of AddClick registrations not yet consumed by a tap. A step that registers again
    /// while the previous tap handler is still running keeps the handler alive.
    /// </summary>
    private int mEventCount;
    /// <summary>
    /// Filled lazily by GetBattleController and kept for the rest of this component's life.
    /// </summary>
    private BattleController mBattleController;
    /// <summary>
    /// Filled lazily by GetBattleModel.
    /// </summary>
    private BattleModel mBattleModel;

    protected override void Start()
    {
        mIsCorss = false;
        // Components and the overlay, arrow, talker and popup children are resolved once here.
        // Every later step uses these references.
        mSound = GetComponent<AudioSource>();
        mCollider = GetComponent<BoxCollider>();
        mOverlay = UnityHelper.Get<GuideOverlay>(transform, "Overlay");
        mArrow = UnityHelper.Get<GuideArrow>(transform, "Arrow");
        mTalker = UnityHelper.Get<GuideTalker>(transform, "Talker");
        mPopup = UnityHelper.Get<GuidePopup>(transform, "Popup");

        // Starts off, so nothing is swallowed until a step chooses to block input.
        mCollider.enabled = false;

        // The table must exist before the first NextAction below checks it.
        InitSavePoint();

        mType = GetType();
        mUser = GlobalModel.GetUser();
        mModel = ModelManager.GetModel<GuideModel>();
        // Lets the model start or resume the chain at any time by raising ExecuteAction.
        mModel.AddObserver("ExecuteAction", OnNextAction);

        // Step 0 means no guide is running. Any other value runs at once, so a step chosen before
        // this component starts begins without waiting for a notification.
        if (mModel.Step != 0)
        {
            NextAction();
        }
    }

    protected override void OnDestroy()
    {
        // mModel is still null if the object is destroyed before Start ran.
        if (mModel != null)
        {
            // Setting 0 marks the guide inactive. NextAction increments Step before it invokes, so
            // a step that destroys the guide still leaves 0 here instead of its successor.
            mModel.Step = 0;
            mModel.RemoveObserver("ExecuteAction", OnNextAction);
        }
        base.OnDestroy();
    }

    private void InitSavePoint()
    {
        // The null check makes the fill happen only once per process.
        if (SavePoint == null)
        {
            SavePoint = new Dictionary<int, int>();
            // Each key is a step number and each value is the id saved before that step. For
            // example, just before Action9005 runs, NextAction calls DoSavePoint(1002).
            SavePoint[9005] = 1002;
            SavePoint[9023] = 1003;
            SavePoint[9039] = 1004;
            SavePoint[10005] = 1005;
            SavePoint[10013] = 1006;
            SavePoint[10020] = 1007;
            SavePoint[11007] = 1008;
            SavePoint[12003] = 1009;
            SavePoint[12016] = 1010;
            SavePoint[13006] = 1011;
            SavePoint[14002] = 1012;
            SavePoint[15004] = 1013;
            SavePoint[15018] = 1014;
            SavePoint[17007] = 1015;
            SavePoint[18011] = 1016;
            SavePoint[19003] = 1017;
            SavePoint[20004] = 1018;
            SavePoint[20022] = 1019;
            SavePoint[21000] = 1020;
        }
    }

    /// <summary>
    /// 引導區塊點擊事件
    /// </summary>
    private void OnClick()
    {
        // This is NGUI's click message for the guide's collider. A tap with no handler registered
        // does nothing.
        if (mOnClick != null)
        {
            mOnClick();
            // The count goes down only after the handler runs, so a handler that registers again
            // survives. Trace: a talker registers (count 1). A tap runs NextAction, the next
            // talker calls AddClick (count 2), and the decrement leaves 1, so NextAction stays
            // registered. If the next step does not register, the count falls to 0 and the handler
            // is cleared.
            if (--mEventCount == 0)
            {
                mOnClick = null;
            }
        }
    }

    /// <summary>
    /// 引導步驟下一步
    /// </summary>
    private void OnNextAction(object data)
    {
        // Adapter with one argument for model observers and click listeners. The data is ignored.
        NextAction();
    }

    /// <summary>
    /// 跳至指定步驟
    /// </summary>
    /// <param name="step"></param>
    private void JumpAction(int step)
    {
        // Step is set to the target itself, so NextAction runs that action. For example,
        // JumpAction(11000) runs Action11000 and leaves Step at 11001.
        mModel.Step = step;
        NextAction();
    }

    /// <summary>
    /// 指定區塊啟用點擊事件
    /// </summary>
    private void AddClick(VoidEventHandler handler)
    {
        // The collider turns on so that a tap anywhere reaches OnClick. A later assignment
        // replaces the handler but adds to the count.
        mCollider.enabled = true;
        mOnClick = handler;
        mEventCount++;
    }

    /// <summary>
    /// 回退一步
    /// </summary>
    private void BackAction()
    {
        // While ActionN runs, Step already holds N+1, so subtracting 2 reruns N-1. Inside
        // Action11002, Step 11003 becomes 11001. Action11001 waits 0.1 s and then tries
        // Action11002 again, which makes a retry loop that lasts until the widget exists.
        mModel.Step -= 2;
        NextAction();
    }

    /// <summary>
    /// 下一步
    /// </summary>
    private void NextAction()
    {
        try
        {
            // The checkpoint comes before both the lookup and the increment, so it is recorded
            // even if the step then fails.
            if (SavePoint.ContainsKey(mModel.Step))
            {
                mModel.DoSavePoint(SavePoint[mModel.Step]);
            }

            // The method name is built from the number. Step 12003 looks up "Action12003" on the
            // runtime type.
            MethodInfo method = WP.Plugins.Helper.GetMethod(mType, "Action" + mModel.Step);
            // The increment happens before the call, so a step that calls NextAction, JumpAction
            // or BackAction sees the counter already pointing past itself.
            mModel.Step++;
            // The call is synchronous. A step that advances at once, such as Action23001 on
            // victory, runs the next step nested inside this try.
            method.Invoke(this, null);
        }
        catch
        {
            // In debug builds only the number is reported. Step - 1 is the invoked step when the
            // failure came after the increment.
            if (Config.IsDebugVersion)
            {
                Alert.Show("Guide step: " + (mModel.Step - 1) + " exception!");
            }
            else
            {
                // In release builds any failure is reported as a lost connection. The connect
                // alert is hidden, the socket is stopped, and closing the alert returns to login.
                ConnectAlert.Hide();
                SocketManager.GetInstance().Stop(false);
                Alert.Show(
                    "主人您的網路狀態不穩定\n網路連線已斷開，請嘗試重新連線。",
                    "提示",
                    closeHandler:
                        (detail) =>
                        {
                            GameManager.GetInstance().RetrunLogin();
                        });
            }
        }
    }

    /// <summary>
    /// 取得一個矩形, 包含指定物件本身以及所有子物件
    /// </summary>
    private static Vector3 HELPER = new Vector3();
    private static Vector3 ZERO = Vector3.zero;
    /// <summary>
    /// Builds the rectangle that the overlay and arrow use for a widget. The position is the
    /// widget's pivot in the guide's space, and the size covers the widget and all its children.
    /// </summary>
    private Rect CalculateBounds(Transform trans)
    {
        // These bounds are relative to trans itself, so only their size is used below.
        Bounds widget = NGUIMath.CalculateRelativeWidgetBounds(trans);
        // The origin is the transform's pivot, not a corner of the bounds. That is why callers
        // shift x or y by half the height or by fixed pixels to line up with the visible widget.
        Vector3 origin = GetLocalPosition(trans.position);
        return new Rect
        {
            x = origin.x,
            y = origin.y,
            width = widget.size.x,
            height = widget.size.y
        };
    }

    /// <summary>
    /// 取得model物件
    /// </summary>
    private GameObject GetModuleObject(string node)
    {
        // Looks a node up by path under the module parent, for example "Dungeon/TabElite".
        return UnityHelper.GetObject(ModuleManager.Parent, node);
    }

    /// <summary>
    /// 取得root模組物件
    /// </summary>
    private GameObject GetRootObject(string node)
    {
        // Looks a node up under the first UI root, where popups such as RewardPopup(Clone) are
        // created.
        return UnityHelper.GetObject(UIRoot.list[0].gameObject, node);
    }

    /// <summary>
    /// 將世界座標轉為本地座標
    /// </summary>
    private Vector3 GetLocalPosition(Vector3 world)
    {
        // Both the overlay and the arrow are children of this guide, so every rectangle is
        // expressed in this transform's space.
        return transform.InverseTransformPoint(world);
    }

    /// <summary>
    /// 參考指定座標系
    /// </summary>
    private Vector3 GetLocalPosition(Transform trans, Vector3 pos)
    {
        // Converts a point from trans's local space to world space, then into the guide's space.
        Vector3 world = trans.TransformPoint(pos);
        return GetLocalPosition(world);
    }

    /// <summary>
    /// 顯示引導物件
    /// </summary>
    private void ShowGuideObject(GameObject go, Vector3 direction, float distance = 0, float xOffset = 0, float yOffset = 0, float wOffset = 0, float hOffset = 0)
    {
        // Offsets are added after measuring. Action58006 passes distance 160, y +100, width -200
        // and height -200 to shrink the highlight around a large body image.
        Rect rect = CalculateBounds(go.transform);
        rect.x += xOffset;
        rect.y += yOffset;
        rect.width += wOffset;
        rect.height += hOffset;

        // The overlay and the arrow get the same adjusted rectangle, so the arrow points at the
        // highlighted area.
        mOverlay.Show(rect);
        mArrow.Show(rect, direction, distance);
        // The collider is off so that the tap reaches the highlighted widget instead of the guide.
        mCollider.enabled = false;
    }

    /// <summary>
    /// Click事件引導用
    /// </summary>
    private void ClickRender(GameObject go)
    {
        // A null object returns before any listener is touched.
        if (go == null)
        {
            return;
        }

        // Highlight helpers disable the item's drag so a tap is not taken as a scroll. Drag is
        // turned back on here.
        UIDragScrollView drag = go.GetComponent<UIDragScrollView>();
        if (drag != null)
        {
            drag.enabled = true;
        }
        // Unsubscribing first means one tap advances exactly once, even if the same object is
        // highlighted again later.
        UIEventListener.Get(go).onClick -= ClickRender;
        NextAction();
    }

    /// <summary>
    /// 延遲進入下一步
    /// </summary>
    private void DelayCallNext(float delay)
    {
        // The overlay and arrow are hidden and the collider blocks input, so nothing can be tapped
        // during the wait.
        mOverlay.Hide();
        mArrow.Hide();
        mCollider.enabled = true;
        // The timer is tied to this gameObject, and NextAction runs when it expires.
        UIDelayCall.Begin(gameObject, delay, NextAction);
    }

    /// <summary>
    /// 取得主界面戰鬥控制器
    /// </summary>
    private BattleController GetBattleController()
    {
        // Looks the controller up once under the first UI root's "Battle" node, then reuses it.
        if (mBattleController == null)
        {
            mBattleController = UnityHelper.Get<BattleController>(UIRoot.list[0].gameObject, "Battle");
        }
        return mBattleController;
    }

    /// <summary>
    /// 取得戰鬥Model
    /// </summary>
    private BattleModel GetBattleModel()
    {
        if (mBattleModel == null)
        {
            // Fetched from ModelManager on first use only.
            mBattleModel = ModelManager.GetModel<BattleModel>();
        }
        return mBattleModel;
    }

    /// <summary>
    /// 創造戰鬥卡
    /// </summary>
    private void CreateBattleCard(int teachID, bool isBoss = false)
    {
        // 取得戰鬥控制器
        BattleController control = GetBattleController();
        // Teach records drive card entry. card_join_m and card_join_fe list the cards, and
        // card_join sets the effect mode and sound.
        XmlTeach tach = XmlModel.Get<XmlTeach>(teachID);

        // 出場卡
        string[] arry;
        // && binds tighter than ||. maleorfe 0 always uses the male list. Value 1 uses the male
        // list when the user's sex is 1 and the female list otherwise. Any other value uses the
        // female list.
        if (tach.maleorfe == 0 || tach.maleorfe == 1 && mUser.sex == 1)
        {
            arry = tach.card_join_m.Split('|');
        }
        else
        {
            arry = tach.card_join_fe.Split('|');
        }

        // 卡牌效果、音效
        string[] param = tach.card_join.Split(',');
        
        // 創造卡牌
        for (int i = 0; i < arry.Length; i++)
        {
            // Fields per entry are side, position, two fields not read here, and hero id.
            // "we,2,a,b,500" gives direction 0, position 2 and hero 500. Any side other than "we"
            // gives direction 1.
            string[] detail = arry[i].Split(',');
            // Entries with fewer than five fields are skipped, such as the empty piece after a
            // trailing '|'.
            if (detail.Length < 5)
            {
                continue;
            }
            
            BattleDirection direction = (BattleDirection)(detail[0] == "we" ? 0 : 1);
            BattleArmyValue army = new BattleArmyValue();
            XmlHero db = XmlModel.Get<XmlHero>(detail[4]);
            
            army.hero_id = int.Parse(detail[4]);
            army.pos = int.Parse(detail[1]);
            // The card is shown as a boss if the hero record's show_cardbox is 1 or the caller
            // passes isBoss.
            army.isBoss = db.show_cardbox == 1 || isBoss;

            string nickname = string.Empty;
            // For these two hero ids the player's own nickname is passed as the card's name.
            if (army.hero_id == 15209 || army.hero_id == 15210)
            {
                nickname = GlobalModel.GetUser().nickname;
            }
            
            // Empty mode uses CreateCard with mode 2, mode "2" uses CreateEffectCard, and any
            // other value is parsed and passed as the mode.
            if (param[0] == string.Empty)
            {
                control.CreateCard(army, direction, 2, nickname);
            }
            else if (param[0] == "2")
            {
                control.CreateEffectCard(army, direction, nickname);
            }
            else
            {
                control.CreateCard(army, direction, int.Parse(param[0]), nickname);
            }
        }

        // The wait before the next step follows the mode: empty 0.8 s, "3" 0.5 s, "1" or "2" 1.2
        // s, and any other mode 0 s. Example: "1,hit,0.6" waits 1.2 s.
        float delay = 0;
        if (param[0] == string.Empty)
        {
            delay = 0.8f;
        }
        else if (param[0] == "3")
        {
            delay = 0.5f;
        }
        else if (param[0] == "1" || param[0] == "2")
        {
            delay = 1.2f;
        }

        // A sound needs both a name and a volume. "1,hit,0.6" plays "hit" at 0.6, while "1,hit"
        // plays nothing.
        if (param.Length > 2)
        {
            AudioManager.GetInstance().PlaySound(param[1], float.Parse(param[2]));
        }
        // The wait also hides the overlay and arrow and blocks taps until the next step.
        DelayCallNext(delay);
    }

    /// <summary>
    /// 刪除戰鬥卡
    /// </summary>
    private void DeleteBattleCard(int teachID)
    {
        // 取得戰鬥控制器
        BattleController control = GetBattleController();
        // Uses the same record and the same list choice as CreateBattleCard, so a card created
        // from a teach id can be removed with that id.
        XmlTeach tach = XmlModel.Get<XmlTeach>(teachID);

        // 出場卡
        string[] arry;
        if (tach.maleorfe == 0 || tach.maleorfe == 1 && mUser.sex == 1)
        {
            arry = tach.card_join_m.Split('|');
        }
        else
        {
            arry = tach.card_join_fe.Split('|');
        }

        // 刪除卡牌
        for (int i = 0; i < arry.Length; i++)
        {
            // Only side and position are read. The card is removed by its slot, not by its hero.
            string[] detail = arry[i].Split(',');
            if (detail.Length < 5)
            {
                continue;
            }

            BattleDirection direction = (BattleDirection)(detail[0] == "we" ? 0 : 1);
            control.RemoveCard(int.Parse(detail[1]), direction);
        }
        // Always waits 0.8 s before the next step.
        DelayCallNext(0.8f);
    }

    /// <summary>
    /// 對話框
    /// </summary>
    private void CreateTalker(int teachID)
    {
        // The dialogue field holds side,nameFlag,heroId. "L,0,300" shows type 0 with the player's
        // nickname and hero 300's portrait. "R,1,300" shows type 1 with an empty name, which
        // ShowTalker replaces with hero 300's name.
        XmlTeach data = XmlModel.Get<XmlTeach>(teachID);

        // 取得對話內容
        string[] dialogue;
        string sound;
        // The same gender rule as CreateBattleCard chooses both the header and the voice file.
        if (data.maleorfe == 0 || data.maleorfe == 1 && mUser.sex == 1)
        {
            dialogue = data.dialogue_m.Split(',');
            sound = data.dialogue_m_mp3;
        }
        else
        {
            dialogue = data.dialogue_fe.Split(',');
            sound = data.dialogue_fe_mp3;
        }

        // 講話內容
        int heroID = int.Parse(dialogue[2]);
        string name = dialogue[1] == "0" ? mUser.nickname : string.Empty;
        GuideTalker.Type type = (GuideTalker.Type)(dialogue[0] == "L" ? 0 : 1);
        // The message text comes from data.dialogue, which is the same for both genders. Only the
        // header and the voice differ.
        ShowTalker(heroID, name, data.dialogue, type, data.shake == 1, data.dark == 1);

        // 音效
        PlaySound(sound);
    }

    /// <summary>
    /// 隱藏對話框
    /// </summary>
    private void HideTalker()
    {
        // Stops the voice and hides the dialogue layer. The arrow is left as it is, which is why
        // some steps hide it separately.
        mSound.Stop();
        mTalker.Hide();
        mOverlay.Hide();
        // The collider turns off so that a widget highlighted next can be tapped.
        mCollider.enabled = false;
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    private void PlaySound(string name)
    {
        // With sound disabled the method returns without stopping a clip that is already playing.
        if (!AudioManager.GetInstance().IsSound)
        {
            return;
        }

        // An empty name stops the previous line's voice, so it does not run over a silent line.
        if (name == null || name == string.Empty)
        {
            mSound.Stop();
            return;
        }

        // Clips are loaded from the "Guide" audio folder by name.
        string path = AssetURI.GetAudioPath("Guide", name);
        AudioClip item = AssetManager.Load<AudioClip>(path);

        mSound.clip = item;
        // Playback always restarts from the beginning, even when the same clip is set again.
        mSound.time = 0f;
        mSound.Play();
    }

    /// <summary>
    /// 顯示文字
    /// </summary>
    private void ShowText(string name)
    {
        // Spawns the text prefab under the guide with unit scale and zero offset, so it sits
        // centred on the guide.
        GameObject prefab = Load(name);
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        UISprite text = go.GetComponent<UISprite>();
        // Depth 10 keeps the sprite drawn at a fixed depth relative to the guide's other widgets.
        text.depth = 10;

        // 取得動畫長度並透過延時消除使遊戲繼續執行
        Animation animation = go.GetComponent<Animation>();
        // The "GuideText" clip length is read before playing. The timer fires at that length plus
        // 0.5 s, then destroys the text and advances.
        AnimationState state = animation["GuideText"];
        UpdateManager.GetInstance().DelayCall(() =>
        {
            Destroy(go);
            NextAction();
        }, state.length + 0.5f);

        // The timer is already scheduled, so the step advances even if nothing else reacts to the
        // animation.
        animation.Play("GuideText");
        animation.enabled = true;
    }

    /// <summary>
    /// 顯示講話框
    /// </summary>
    private void ShowTalker(int heroID, string name, string msg, GuideTalker.Type type, bool shake, bool dark)
    {
        XmlHero hero = XmlModel.Get<XmlHero>(heroID);
        // An empty name means the hero record's own name is used.
        if (name == string.Empty)
        {
            name = hero.name;
        }

        mTalker.Show(hero.body_img, name, msg, type, shake, dark);
        // An empty Rect is passed, so no widget area is set for the overlay while the talker
        // shows.
        mOverlay.Show(new Rect());
        // A tap anywhere on the guide advances. Through mEventCount, a chain of talkers stays
        // registered.
        AddClick(NextAction);
    }

    /// <summary>
    /// 顯示主選單
    /// </summary>
    private void ShowNavigation(string node)
    {
        // Navigation buttons are looked up under the city module, for example
        // "AnchorBottom/Navigations/Dungeon".
        GameObject go = UnityHelper.GetObject(ModuleManager.City, node);
        Rect rect = CalculateBounds(go.transform);

        // 遮罩
        HELPER.Set(0, 0, 0);
        // HELPER is reset to zero and passed with ZERO to this overload of the overlay.
        mOverlay.Show(rect, HELPER, ZERO);

        // 箭頭
        HELPER.Set(0, -1, 0);
        // The arrow points along (0,-1,0), with the button's own height as the distance.
        mArrow.Show(rect, HELPER, rect.height);
        // The collider turns off so the navigation button itself can be tapped.
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        // Passing true makes the NGUI delegate fire once and then remove itself. The lambda blocks
        // input and clears the highlight before advancing.
        EventDelegate.Add(button.onClick, () =>
        {
            mCollider.enabled = true;
            mOverlay.Hide();
            mArrow.Hide();
            NextAction();
        }, true);
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    private void ShowDungeon(int index, float delay = 0.6f)
    {
        // Highlights the list item at the given index and advances through ClickRender when it is
        // tapped.
        GameObject go = GetModuleObject("Dungeon/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] itemRender = go.GetComponentsInChildren<UIItemRenderer>();

        VoidEventHandler highlightSprite = () =>
        {
            // Renderers are queried again when the callback runs, because the list may have been
            // rebuilt since the first query.
            itemRender = go.GetComponentsInChildren<UIItemRenderer>();

            // 遮罩
            Rect rect = CalculateBounds(itemRender[index].transform);
            UIDragScrollView drag = itemRender[index].GetComponent<UIDragScrollView>();
            // The rectangle's origin is the item's pivot. Moving y down by half the height lines
            // it up with the drawn item.
            rect.y -= rect.height / 2;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(0, 1, 0);
            // The arrow points along (0,1,0) at distance 120.
            mArrow.Show(rect, HELPER, 120);
            mCollider.enabled = false;
            // Drag is disabled so the tap counts as a click. ClickRender turns it back on.
            drag.enabled = false;
            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };

        // 沒取得列表資料，使用回呼高亮指定副本
        mCollider.enabled = true;
        // If the list already has more than index items, the highlight runs after the delay.
        // Otherwise it is armed on the list's next validation.
        if (itemRender != null && itemRender.Length > index)
        {
            UpdateManager.GetInstance().DelayCall(highlightSprite, delay);
        }
        else
        {
            content.onValidate = () =>
            {
                // The callback clears itself so that later revalidations do not highlight again.
                // Assigning onValidate also replaces any handler set earlier.
                content.onValidate = null;
                UpdateManager.GetInstance().DelayCall(highlightSprite, delay);
            };
        }
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    private void ShowDungeonNode(int index)
    {
        // Works like ShowDungeon for stage nodes on the map, but highlights without any delay.
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)");
        DungeonMapController controller = go.GetComponent<DungeonMapController>();
        CpointSprite[] itemRender = go.GetComponentsInChildren<CpointSprite>();

        VoidEventHandler highlightSprite = () =>
        {
            itemRender = go.GetComponentsInChildren<CpointSprite>();

            // 遮罩
            UIDragScrollView drag = itemRender[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(itemRender[index].transform);
            // The node rectangle gets fixed offsets and a fixed size of 165 by 160 instead of the
            // measured size.
            rect.x -= 8;
            rect.y += 10;
            rect.width = 165;
            rect.height = 160;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(1, 0, 0);
            // The arrow points along (1,0,0) at distance 100.
            mArrow.Show(rect, HELPER, 100);
            mCollider.enabled = false;
            drag.enabled = false;
            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };

        // 沒取得列表資料，使用回呼高亮指定副本
        mCollider.enabled = true;
        // The map is queried once. If it does not hold enough nodes yet, the highlight waits for
        // the controller's next onValidate.
        if (itemRender != null && itemRender.Length > index)
        {
            highlightSprite();
        }
        else
        {
            controller.onValidate = () =>
            {
                controller.onValidate = null;
                highlightSprite();
            };
        }
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    private void ShowDungeonNodeFight(int index)
    {
        // The index selects the child under NodeFightSelect. Index 0 resolves
        // ".../NodeFightSelect/0/Fight".
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonFightSelect(Clone)/NodeFightSelect/" + index + "/Fight");
        UIButton button = go.GetComponent<UIButton>();

        // 遮罩
        Rect rect = CalculateBounds(go.transform);
        // Small shifts move the rectangle from the pivot over the visible button.
        rect.x -= 4;
        rect.y -= 2;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 90);
        // The one-shot delegate advances on the first press only.
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 顯示陣型頭部列表
    /// </summary>
    private void ShowFormationHead(int index)
    {
        // Highlights the head icon at the given index in the formation list.
        GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        UIFormationHeadRenderer[] itemRender = go.GetComponentsInChildren<UIFormationHeadRenderer>();

        VoidEventHandler validate = () =>
        {
            itemRender = go.GetComponentsInChildren<UIFormationHeadRenderer>();

            // 遮罩
            UIDragScrollView drag = itemRender[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(itemRender[index].transform);
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(0, 1, 0);
            mArrow.Show(rect, HELPER, 100);
            mCollider.enabled = false;
            drag.enabled = false;
            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };

        // 沒取得列表資料，使用回呼高亮指定副本
        if (index < itemRender.Length)
        {
            validate();
        }
        else
        {
            UIListContent content = go.GetComponent<UIListContent>();
            content.onValidate = () =>
            {
                content.onValidate = null;
                validate();
            };
        }
    }

    /// <summary>
    /// 陣型Body
    /// </summary>
    private void ShowFormationBody(int index)
    {
        // If the grid has fewer than index+1 bodies, this method calls itself again every 0.1 s
        // until it has enough.
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
        UIFormationBodyRenderer[] items = go.GetComponentsInChildren<UIFormationBodyRenderer>();
        if (index < items.Length)
        {
            GameObject masterButton = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/IntensifyMaster");
            // Two attribute buttons are hidden before the body is highlighted.
            masterButton.SetActive(false);
            GameObject levelupButton = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/OneKeyIntensify");
            levelupButton.SetActive(false);

            // 箭頭遮罩
            items = go.GetComponentsInChildren<UIFormationBodyRenderer>();
            UIDragScrollView drag = items[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(items[index].transform);
            // A fixed 300 by 360 area is used instead of the measured bounds.
            rect.width = 300;
            rect.height = 360;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(1, 0, 0);
            mArrow.Show(rect, HELPER, 120);
            mCollider.enabled = false;
            drag.enabled = false;
            UIEventListener.Get(items[index].gameObject).onClick += ClickRender;
        }
        else
        {
            // Each retry is another timer on this gameObject. Timers stop when the guide is
            // destroyed.
            UIDelayCall.Begin(gameObject, 0.1f, () => ShowFormationBody(index));
        }
    }

    /// <summary>
    /// 陣型備用
    /// </summary>
    private void ShowFormationBackup(int index)
    {
        // Only arms onValidate, so the highlight depends on the backup list validating after this
        // call.
        GameObject go = GetModuleObject("Formation/Backup/ScrollPanel/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        content.onValidate = () =>
        {
            content.onValidate = null;
            UIFormationBackupHeroRenderer[] item = go.GetComponentsInChildren<UIFormationBackupHeroRenderer>();

            // 箭頭遮罩
            UIDragScrollView drag = item[index].GetComponent<UIDragScrollView>();
            // The rectangle and the click come from the item's lineup button, not from the whole
            // row.
            Rect rect = CalculateBounds(item[index].lineup.transform);
            rect.x -= 2;
            rect.y -= 2;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(1, 0, 0);
            mArrow.Show(rect, HELPER, 100);
            mCollider.enabled = false;
            drag.enabled = false;
            // Advancing goes through a one-shot delegate on the lineup button rather than
            // ClickRender, so drag stays disabled afterwards.
            EventDelegate.Add(item[index].lineup.onClick, NextAction, true);
        };
    }

    /// <summary>
    /// 顯示活動Render
    /// </summary>
    private void ShowActivityRender(string name)
    {
        // Finds the activity row whose data module equals name. If no row matches, nothing is
        // highlighted and nothing is armed.
        GameObject go = GetModuleObject("Activity/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] items = go.GetComponentsInChildren<UIItemRenderer>();

        // Row animation is cleared before measuring, so a row that is still animating is measured
        // at its resting place.
        content.ClearAnimate();
        HELPER.Set(0, -1, 0);
        for (int i = 0; i < items.Length; ++i)
        {
            ActivityValue value = items[i].Data as ActivityValue;
            if (value != null && value.module == name)
            {
                GameObject image = UnityHelper.GetObject(items[i], "Image");
                // Distance 120 with a y offset of -100 moves the highlight down onto the row's
                // image.
                ShowGuideObject(image, HELPER, 120, 0, -100);
                UIDragScrollView drag = image.GetComponent<UIDragScrollView>();
                drag.enabled = false;
                UIEventListener.Get(image).onClick += ClickRender;
                // Only the first match is used.
                break;
            }
        }
    }

    /// <summary>
    /// 顯示鍛練Render
    /// </summary>
    private void ShowTrainingRender(string name)
    {
        // Same pattern as ShowActivityRender for training rows, with distance 100 and
        // TrainningValue data.
        GameObject go = GetModuleObject("Training/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] items = go.GetComponentsInChildren<UIItemRenderer>();

        content.ClearAnimate();
        HELPER.Set(0, -1, 0);
        for (int i = 0; i < items.Length; ++i)
        {
            TrainningValue value = items[i].Data as TrainningValue;
            if (value != null && value.module == name)
            {
                GameObject image = UnityHelper.GetObject(items[i], "Image");
                ShowGuideObject(image, HELPER, 100, 0, -100);
                UIDragScrollView drag = image.GetComponent<UIDragScrollView>();
                drag.enabled = false;
                UIEventListener.Get(image).onClick += ClickRender;
                break;
            }
        }
    }

    /// <summary>
    /// 顯示全螢幕黑背景
    /// </summary>
    private void ShowBlackBackground(float time, bool invert)
    {
        // Taps are blocked while the screen is black or fading.
        mCollider.enabled = true;
        UISprite black = UnityHelper.GetSprite(gameObject, "BlackBackground");
        // The sprite is created once as a child named "BlackBackground". Later calls reuse it
        // until a fade-out destroys it.
        if (black == null)
        {
            UIAtlas atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
            GameObject go = NGUITools.AddChild(gameObject);
            go.name = "BlackBackground";
            black = go.AddComponent<UISprite>();
            black.atlas = atlas;
            black.spriteName = "black_bg";
            black.type = UIBasicSprite.Type.Sliced;
            // The sprite is four pixels larger than the screen in each dimension.
            black.width = (int)Config.RealWidth + 4;
            black.height = (int)Config.RealHeight + 4;
        }

        // Time 0 sets the alpha at once and does not advance, so the caller must move the chain on
        // by other means, as Action9000 does with ShowText.
        if (time == 0)
        {
            black.alpha = invert ? 0 : 1;
        }
        else
        {
            TweenAlpha tween;
            if (invert)
            {
                // Fading to 0 destroys the sprite when the fade finishes, so the next fade-in
                // creates a new one.
                tween = TweenAlpha.Begin(black.gameObject, time, 0);
                EventDelegate.Add(tween.onFinished, () =>
                {
                    Destroy(black.gameObject);
                    NextAction();
                }, true);
            }
            else
            {
                // A fade-in always starts from fully transparent. The sprite is kept black for a
                // later fade-out.
                black.alpha = 0;
                tween = TweenAlpha.Begin(black.gameObject, time, 1);
                EventDelegate.Add(tween.onFinished, () =>
                {
                    NextAction();
                }, true);
            }
        }
    }

    /// <summary>
    /// 戰鬥場景逃跑按鈕事件
    /// </summary>
    public void Action9000()
    {
        // Two music calls with different flags come before the black screen.
        AudioManager.GetInstance().PlayMusic("main_bg", true);
        AudioManager.GetInstance().PlayMusic("fight_bg1", false);

        // The screen goes black at once, and the text animation's timer drives the next step.
        ShowBlackBackground(0, false);
        ShowText("GuideText1");
    }

    /// <summary>
    /// 戰鬥場景提示試用逃跑按鈕
    /// </summary>
    public void Action9001()
    {
        // ShowText advances on its own once its animation ends.
        ShowText("GuideText2");
    }

    /// <summary>
    /// 初始化第一次戰鬥
    /// </summary>
    public void Action9002()
    {
        BattleModel model = GetBattleModel();
        // The observer is added before the battle starts, so an Initialized raised during the
        // start call is still caught.
        model.AddOnceObserver("Initialized", OnNextAction);
        model.StartGuideOneBattle();
    }

    /// <summary>
    /// 移動至下個目標
    /// </summary>
    public void Action9003()
    {
        BattleController control = GetBattleController();
        // Moves the battle view, then fades the black screen out over 0.5 s. The fade's finish
        // advances.
        control.MoveToNext();
        ShowBlackBackground(0.5f, true);
    }

    /// <summary>
    /// 出現關羽
    /// </summary>
    public void Action9004()
    {
        // CreateBattleCard waits according to the record's mode and then advances.
        CreateBattleCard(3);
    }

    /// <summary>
    /// 第一次戰鬥開場對話
    /// </summary>
    public void Action9005()
    {
        // Record 4's entry is a SavePoint key, so this dialogue step is a checkpoint.
        CreateTalker(4);
    }

    /// <summary>
    /// 出現第一次戰鬥怪物
    /// </summary>
    public void Action9006()
    {
        // The talker from the previous step is hidden before the enemy wave appears.
        HideTalker();

        BattleModel model = GetBattleModel();
        List<BattleArmyValue> list = model.GetNextEnemyArmy();
        BattleController control = GetBattleController();
        // The next enemy army is spawned with the effect variant, and the step advances after 0.5
        // s.
        control.CreateListEffectCard(list, BattleDirection.Enemy);

        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9007()
    {
        CreateTalker(6);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9008()
    {
        CreateTalker(7);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9009()
    {
        CreateTalker(8);
    }

    /// <summary>
    /// 關羽衝鋒陷陣
    /// </summary>
    public void Action9010()
    {
        HideTalker();
        // The talker is hidden first so the card entry is not covered.
        CreateBattleCard(9);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9011()
    {
        CreateTalker(10);
    }

    /// <summary>
    /// 云長閻行狹路相逢
    /// </summary>
    public void Action9012()
    {
        HideTalker();
        CreateBattleCard(11);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9013()
    {
        CreateTalker(12);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9014()
    {
        CreateTalker(34);
    }

    /// <summary>
    /// 劉備出場
    /// </summary>
    public void Action9015()
    {
        HideTalker();
        CreateBattleCard(13);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9016()
    {
        CreateTalker(14);
    }

    /// <summary>
    /// 關羽出場
    /// </summary>
    public void Action9017()
    {
        HideTalker();
        CreateBattleCard(15);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9018()
    {
        CreateTalker(16);
    }

    /// <summary>
    /// 張飛出場
    /// </summary>
    public void Action9019()
    {
        HideTalker();
        CreateBattleCard(17);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9020()
    {
        CreateTalker(18);
    }

    /// <summary>
    /// 戰勝閻行
    /// </summary>
    public void Action9021()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // Advances when the battle model reports CourseFinish after DoBattle.
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 閻行流血倒下
    /// </summary>
    public void Action9022()
    {
        BattleController control = GetBattleController();
        // Removes all cards of the owner passed as 2, then advances after 0.5 s.
        control.RemoveAllOwner(2);
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9023()
    {
        // Step 9023 is a SavePoint key, so reaching this dialogue records checkpoint 1003.
        CreateTalker(35);
    }

    /// <summary>
    /// 出現魯遲
    /// </summary>
    public void Action9024()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        BattleController control = GetBattleController();
        List<BattleArmyValue> list = model.GetNextEnemyArmy();

        // Subscribes before spawning and moving, so a MoveFinish raised during MoveToNext still
        // advances.
        model.AddOnceObserver("MoveFinish", OnNextAction);
        control.CreateListCard(list, BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9025()
    {
        CreateTalker(21);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9026()
    {
        CreateTalker(22);
    }

    /// <summary>
    /// 魯遲抽刀
    /// </summary>
    public void Action9027()
    {
        HideTalker();
        // Teach records 245 to 253 alternate card entries with dialogue lines from 246 to 254 in
        // the steps below.
        CreateBattleCard(245);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9028()
    {
        CreateTalker(246);
    }

    /// <summary>
    /// 關羽怒
    /// </summary>
    public void Action9029()
    {
        HideTalker();
        CreateBattleCard(247);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9030()
    {
        CreateTalker(248);
    }

    /// <summary>
    /// 劉備怒
    /// </summary>
    public void Action9031()
    {
        HideTalker();
        CreateBattleCard(249);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9032()
    {
        CreateTalker(250);
    }

    /// <summary>
    /// 張飛怒
    /// </summary>
    public void Action9033()
    {
        HideTalker();
        CreateBattleCard(251);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9034()
    {
        CreateTalker(252);
    }

    /// <summary>
    /// 三人怒
    /// </summary>
    public void Action9035()
    {
        HideTalker();
        CreateBattleCard(253);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9036()
    {
        CreateTalker(254);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9037()
    {
        CreateTalker(23);
    }

    /// <summary>
    /// 開始與魯遲戰鬥
    /// </summary>
    public void Action9038()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // Advances on BattleStart, not CourseFinish, so the next step runs as soon as the fight
        // begins.
        model.AddOnceObserver("BattleStart", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 變灰色調色盤
    /// </summary>
    public void Action9039()
    {
        BattleModel model = GetBattleModel();
        // Step 9039 is a checkpoint. The model removes a course, and the next step waits for
        // CourseFinish.
        model.RemoveCourse(1);
        model.AddOnceObserver("CourseFinish", OnNextAction);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9040()
    {
        CreateTalker(27);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action9041()
    {
        CreateTalker(28);
    }

    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action9042()
    {
        HideTalker();
        // Fades to black over 0.5 s. The fade's finish runs the cartoon step.
        ShowBlackBackground(0.5f, false);
    }

    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action9043()
    {
        // Without the story option the cartoon is skipped and the chain goes straight on.
        if (Config.IsShowStory)
        {
            Vector3 scale = Vector3.one;
            // Screens shorter than 950 shrink the cartoon by height / 960. At 768 the scale is
            // 0.8. Heights from 950 up keep scale 1.
            if (Config.RealHeight < 950)
            {
                scale *= Config.RealHeight / 960;
            }

            GameObject prefab = Load("GuideCartoon");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            go.name = "GuideCartoon";
            go.transform.localScale = scale;
            // The fixed 3.7 s wait gives the cartoon time to play. It also hides the overlay and
            // arrow and blocks taps.
            DelayCallNext(3.7f);
        }
        else
        {
            NextAction();
        }
    }

    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action9044()
    {
        if (Config.IsShowStory)
        {
            // The cartoon exists only when the story option is on, so it is destroyed only in that
            // case.
            GameObject go = UnityHelper.GetObject(transform, "GuideCartoon");
            Destroy(go);
        }
        // A 0.2 s fade-out removes the black sprite and advances.
        ShowBlackBackground(0.2f, true);
    }

    /// <summary>
    /// 獲得竟自之笑
    /// </summary>
    public void Action9045()
    {
        BattleController control = GetBattleController();
        control.RemoveAllEnemy();

        // Plays an effect under the guide at a fixed size of 640 by 957, 12 frames per second,
        // once.
        UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, depth: 99, parent: transform);
        animation.width = 640;
        animation.height = 957;
        animation.framerate = 12;
        animation.loop = false;
        animation.destroyOnFinish = true;
        // At frame 12 the battle scene switches to teach record 29's sence_set while the effect
        // covers the screen.
        animation.AddEvent(12, () =>
        {
            BattleController ctrl = GetBattleController();
            BattleSceneController scene = UnityHelper.Get<BattleSceneController>(ctrl, "Battleground/Scene");
            XmlTeach data = XmlModel.Get<XmlTeach>(29);
            scene.Change(data.sence_set);
        });
        animation.onFinished = () =>
        {
            // The effect's parent is destroyed on finish before advancing.
            Destroy(animation.transform.parent.gameObject);
            NextAction();
        };
        animation.Play();

        AudioManager.GetInstance().PlaySound("upup");
    }

    /// <summary>
    /// 曹操出現
    /// </summary>
    public void Action9046()
    {
        CreateBattleCard(31);
    }

    /// <summary>
    /// 擊退魏軍
    /// </summary>
    public void Action9047()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        // Pulls the next enemy army from the model, then starts the fight. CourseFinish advances.
        model.GetNextEnemyArmy();
        model.DoBattle();
    }

    /// <summary>
    /// 第一次戰鬥結束
    /// </summary>
    public void Action9048()
    {
        // A one-second fade to black leads into the result step.
        ShowBlackBackground(1, false);
    }

    /// <summary>
    /// 顯示第一次戰鬥結果
    /// </summary>
    public void Action9049()
    {
        BattleController control = GetBattleController();
        control.FinishBattle(false);
        // Closes the battle, then jumps straight to 10001, skipping Action10000.
        JumpAction(10001);
    }

    /// <summary>
    /// 第一次戰鬥結束
    /// </summary>
    public void Action10000()
    {
        ShowBlackBackground(2, false);
    }

    /// <summary>
    /// 顯示新手選單
    /// </summary>
    public void Action10001()
    {
        // The collider turns off so the story popup can take taps.
        mCollider.enabled = false;
        if (Config.IsShowStory)
        {
            // Popup 66001 runs NextAction when it closes. Without the story option the chain waits
            // 0.5 s instead.
            GuideStoryPopup.Show(66001, NextAction);
        }
        else
        {
            DelayCallNext(0.5f);
        }
    }

    /// <summary>
    /// 初始化第二次戰鬥
    /// </summary>
    public void Action10002()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("Initialized", OnNextAction);
        // As in Action9002, the observer is added before the start call.
        model.StartGuideTwoBattle();
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action10003()
    {
        BattleModel model = GetBattleModel();
        BattleController control = GetBattleController();
        // Owner and enemy cards are created behind the black screen, then a one-second fade-out
        // reveals them and advances.
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        ShowBlackBackground(1, true);
    }

    /// <summary>
    /// 呂布出現
    /// </summary>
    public void Action10004()
    {
        CreateBattleCard(38);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10005()
    {
        // Step 10005 is a checkpoint, one of several dialogue steps listed in SavePoint.
        CreateTalker(39);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10006()
    {
        CreateTalker(40);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10007()
    {
        CreateTalker(41);
    }

    /// <summary>
    /// 出現董卓
    /// </summary>
    public void Action10008()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // Observing before MoveToNext ensures the move's end advances the chain.
        model.AddOnceObserver("MoveFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10009()
    {
        CreateTalker(42);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10010()
    {
        CreateTalker(43);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10011()
    {
        CreateTalker(44);
    }

    /// <summary>
    /// 戰鬥開始
    /// </summary>
    public void Action10012()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10013()
    {
        CreateTalker(45);
    }

    /// <summary>
    /// 出現貂蟬
    /// </summary>
    public void Action10014()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        List<BattleArmyValue> list = model.GetNextEnemyArmy();
        BattleController control = GetBattleController();

        // New enemy cards are spawned, then the view moves to them. MoveFinish advances.
        model.AddOnceObserver("MoveFinish", OnNextAction);
        control.CreateListCard(list, BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 戰鬥開始
    /// </summary>
    public void Action10015()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 出現劉備
    /// </summary>
    public void Action10016()
    {
        BattleModel model = GetBattleModel();
        List<BattleArmyValue> list = model.GetNextEnemyArmy();
        BattleController control = GetBattleController();

        model.AddOnceObserver("MoveFinish", OnNextAction);
        control.CreateListCard(list, BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 戰鬥開始
    /// </summary>
    public void Action10017()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10018()
    {
        CreateTalker(47);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10019()
    {
        CreateTalker(48);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10020()
    {
        CreateTalker(49);
    }

    /// <summary>
    /// 顯示戰鬥結果
    /// </summary>
    public void Action10021()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // BattleFinish advances once the reward display opened by ShowReward finishes.
        model.AddOnceObserver("BattleFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action10022()
    {
        CreateTalker(66);
    }

    /// <summary>
    /// 顯示選單提示
    /// </summary>
    public void Action10023()
    {
        HideTalker();
        // Jumps to the formation lesson at 11000.
        JumpAction(11000);
    }

    /// <summary>
    /// 顯示陣型選單
    /// </summary>
    public void Action11000()
    {
        // The lesson starts at the Formation navigation button.
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 顯示陣型網格Panel
    /// </summary>
    public void Action11001()
    {
        // A short wait gives the formation panel time to open.
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 陣型列表頭部
    /// </summary>
    public void Action11002()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        // If the head list is not there yet, BackAction reruns Action11001's 0.1 s wait and then
        // tries this step again.
        if (go == null)
        {
            BackAction();
            return;
        }
        ShowFormationHead(1);
    }

    /// <summary>
    /// 提示陣型上下移動
    /// </summary>
    public void Action11003()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
        UICenterOnChild center = go.GetComponent<UICenterOnChild>();
        SpringPanel.OnFinished onFinished = null;
        // The handler is declared first so the lambda can unsubscribe itself after the first
        // centring finishes.
        onFinished = () =>
        {
            center.onFinished -= onFinished;
            NextAction();
        };
        center.onFinished += onFinished;
    }

    /// <summary>
    /// 陣型Body
    /// </summary>
    public void Action11004()
    {
        // ShowFormationBody polls on its own until the grid has a second body.
        ShowFormationBody(1);
    }

    /// <summary>
    /// 陣型備用
    /// </summary>
    public void Action11005()
    {
        // The first backup hero's lineup button advances when pressed.
        ShowFormationBackup(0);
    }

    /// <summary>
    /// 武將上陣成功
    /// </summary>
    public void Action11006()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // Taps are blocked until the formation model confirms the lineup.
        mCollider.enabled = true;
        Model model = ModelManager.GetModel<FormationModel>();
        model.AddOnceObserver("LineupHeroSucceed", OnNextAction);
    }

    /// <summary>
    /// 多武將上陣成功提示
    /// </summary>
    public void Action11007()
    {
        // Step 11007 is a checkpoint. The chain then moves to the dungeon lesson.
        JumpAction(12000);
    }

    /// <summary>
    /// 顯示副本提示
    /// </summary>
    public void Action12000()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action12001()
    {
        // Highlights list item 1 after 0.6 s.
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    public void Action12002()
    {
        // Highlights map node 1, or waits for the map to validate first.
        ShowDungeonNode(1);
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    public void Action12003()
    {
        // Step 12003 is a checkpoint. The first fight button under the node selector is
        // highlighted.
        ShowDungeonNodeFight(0);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action12004()
    {
        mOverlay.Hide();
        mArrow.Hide();

        BattleModel model = GetBattleModel();
        // Marks the coming battle as a guide battle and waits for Initialized before placing
        // cards.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action12005()
    {
        BattleModel model = GetBattleModel();
        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        // Both sides' cards are placed, then dialogue 51 starts without a camera move.
        CreateTalker(51);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12006()
    {
        CreateTalker(52);
    }

    /// <summary>
    /// 出現董卓
    /// </summary>
    public void Action12007()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12008()
    {
        CreateTalker(53);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12009()
    {
        CreateTalker(54);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12010()
    {
        CreateTalker(55);
    }

    /// <summary>
    /// 出現貂蟬
    /// </summary>
    public void Action12011()
    {
        HideTalker();
        // Record 57 brings in a card and waits for its mode's delay.
        CreateBattleCard(57);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action12012()
    {
        CreateTalker(58);
    }

    /// <summary>
    /// 出現劉備
    /// </summary>
    public void Action12013()
    {
        HideTalker();
        CreateBattleCard(59);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action12014()
    {
        CreateTalker(60);
    }

    /// <summary>
    /// 打敗董卓
    /// </summary>
    public void Action12015()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12016()
    {
        // Step 12016 is a checkpoint.
        CreateTalker(62);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12017()
    {
        CreateTalker(63);
    }

    /// <summary>
    /// 顯示戰鬥結果
    /// </summary>
    public void Action12018()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action12019()
    {
        // Shows the main module before the talker appears over it.
        ModuleManager.Show("Main");
        CreateTalker(67);
    }

    /// <summary>
    /// 提示陣型重要性
    /// </summary>
    public void Action12020()
    {
        HideTalker();
        JumpAction(13000);
    }

    /// <summary>
    /// 再次顯示陣型選單
    /// </summary>
    public void Action13000()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 提示陣型位階要點
    /// </summary>
    public void Action13001()
    {
        // Highlights body 0 in the formation grid, or keeps polling until it exists.
        ShowFormationBody(0);
    }

    /// <summary>
    /// 顯示武將強化操作
    /// </summary>
    public void Action13002()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 提示看武將屬性
    /// </summary>
    public void Action13003()
    {
        // 箭頭遮罩
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroPopup(Clone)/Border/Bottom");
        // Looks for the first button in the hero popup's bottom bar. If there is none, BackAction
        // reruns Action13002's short wait.
        UIButton button = go.GetComponentInChildren<UIButton>();
        if (button != null)
        {
            Rect rect = CalculateBounds(button.transform);
            // Moves the rectangle down by half its height onto the drawn button.
            rect.y += rect.height / 2;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(1, 0, 0);
            mArrow.Show(rect, HELPER, 120);
            mCollider.enabled = false;
            // Registered without the one-shot flag, so this delegate stays on the button after the
            // step.
            EventDelegate.Add(button.onClick, NextAction);
        }
        else
        {
            BackAction();
        }
    }

    /// <summary>
    /// 顯示復活操作
    /// </summary>
    public void Action13004()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 執行復活
    /// </summary>
    public void Action13005()
    {
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroRelivePopup(Clone)/Border/Bottom");
        UIPopupAnchor anchor = go.GetComponent<UIPopupAnchor>();
        // While the relive popup's anchor is enabled, the step backs off and retries after
        // Action13004's wait.
        if (anchor.enabled)
        {
            BackAction();
            return;
        }

        UIButton[] buttons = go.GetComponentsInChildren<UIButton>();
        // The second button in the bottom bar is used.
        Rect rect = CalculateBounds(buttons[1].transform);
        rect.y += rect.height / 2;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 120);
        mCollider.enabled = false;
        EventDelegate.Add(buttons[1].onClick, NextAction);
    }

    /// <summary>
    /// 復活成功
    /// </summary>
    public void Action13006()
    {
        // Taps are blocked until the hero model reports ReliveSucceed.
        mCollider.enabled = true;
        mOverlay.Hide();
        mArrow.Hide();

        HeroModel model = ModelManager.GetModel<HeroModel>();
        model.AddOnceObserver("ReliveSucceed", OnNextAction);
    }

    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action13007()
    {
        DelayCallNext(1.5f);
    }
    
    /// <summary>
    /// 繼續提示陣型重要性
    /// </summary>
    public void Action13008()
    {
        // Step 13006 came before this as a checkpoint, so dialogue 238 runs after it has been
        // recorded.
        CreateTalker(238);
    }

    /// <summary>
    /// 點擊提示視窗
    /// </summary>
    public void Action13009()
    {
        HideTalker();
        // HideTalker already turned the collider off. The success popup is then tapped directly.
        mCollider.enabled = false;
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroReliveSuccPopup(Clone)");
        if (go == null)
        {
            BackAction();
            return;
        }
        // A tap on the popup goes through ClickRender, which advances. The popup has no drag
        // component, so only the null check in ClickRender matters.
        UIEventListener.Get(go).onClick += ClickRender;
    }

    /// <summary>
    /// 提示重複戰鬥
    /// </summary>
    public void Action13010()
    {
        JumpAction(14000);
    }

    /// <summary>
    /// 顯示副本提示
    /// </summary>
    public void Action14000()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action14001()
    {
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    public void Action14002()
    {
        // This pass highlights node 2.
        ShowDungeonNode(2);
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    public void Action14003()
    {
        ShowDungeonNodeFight(0);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action14004()
    {
        mOverlay.Hide();
        mArrow.Hide();

        // 等待戰鬥"結束"
        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Waits for the end of the whole battle, with no scripted cards in between.
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }

    /// <summary>
    /// 戰鬥通關提示
    /// </summary>
    public void Action14005()
    {
        JumpAction(15000);
    }
    
    /// <summary>
    /// 顯示副本提示
    /// </summary>
    public void Action15000()
    {
        // If the dungeon module is already current, the navigation and list steps are skipped by
        // jumping to 15003.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Dungeon")
        {
            // 已是副本列表
            JumpAction(15003);
        }
        else
        {
            ShowNavigation("AnchorBottom/Navigations/Dungeon");
        }
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action15001()
    {
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// Reached only through the list tap in Action15001. It jumps past 15003, so 15003 runs only
    /// when Action15000 finds the dungeon already open.
    /// </summary>
    public void Action15002()
    {
        JumpAction(15004);
    }

    /// <summary>
    /// 選擇魏副本
    /// </summary>
    public void Action15003()
    {
        // One-second wait before the node highlight, used only on the already-in-dungeon path.
        DelayCallNext(1);
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    public void Action15004()
    {
        // Step 15004 is a checkpoint, and node 3 is highlighted.
        ShowDungeonNode(3);
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    public void Action15005()
    {
        ShowDungeonNodeFight(0);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action15006()
    {
        mOverlay.Hide();
        mArrow.Hide();

        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action15007()
    {
        BattleModel model = GetBattleModel();
        // Subscribes first, then places both sides and moves to the enemy. MoveFinish advances.
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 華雄出現
    /// </summary>
    public void Action15008()
    {
        CreateBattleCard(68);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15009()
    {
        CreateTalker(69);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15010()
    {
        CreateTalker(70);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15011()
    {
        CreateTalker(71);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15012()
    {
        CreateTalker(72);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15013()
    {
        CreateTalker(73);
    }

    /// <summary>
    /// 戰鬥開始
    /// </summary>
    public void Action15014()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15015()
    {
        CreateTalker(74);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15016()
    {
        CreateTalker(75);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action15017()
    {
        CreateTalker(76);
    }

    /// <summary>
    /// 顯示戰鬥勝利
    /// </summary>
    public void Action15018()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
        // Step 15018 is a checkpoint. The reward screen's finish advances.
        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 神秘來訪者
    /// </summary>
    public void Action15019()
    {
        // Shows the main module before dialogue 78.
        ModuleManager.Show("Main");
        CreateTalker(78);
    }

    /// <summary>
    /// 商店提示語
    /// </summary>
    public void Action15020()
    {
        HideTalker();
        JumpAction(16000);
    }

    /// <summary>
    /// 顯示商店提示
    /// </summary>
    public void Action16000()
    {
        // The shop lesson starts at the Shop navigation button.
        ShowNavigation("AnchorBottom/Navigations/Shop");
    }

    /// <summary>
    /// 顯示商店劍類卡撕開動作
    /// </summary>
    public void Action16001()
    {
        ShopModel model = ModelManager.GetModel<ShopModel>();
        // Advances when the shop model raises Tear_package_hero.
        model.AddOnceObserver("Tear_package_hero", OnNextAction);
    }

    /// <summary>
    /// 等待撕開過程
    /// </summary>
    public void Action16002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 撕開劍類卡
    /// </summary>
    public void Action16003()
    {
        GameObject go = GetModuleObject("Shop/PackageHeroCanvs/CenterCanvas/PackageHero1/Image");
        // The package image is highlighted with its rectangle shifted 20 px to the right.
        Rect rect = CalculateBounds(go.transform);
        rect.x += 20;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 取得劍類卡
    /// </summary>
    public void Action16004()
    {
        ShopModel model = ModelManager.GetModel<ShopModel>();
        // Advances when the shop model raises Show_hero.
        model.AddOnceObserver("Show_hero", OnNextAction);
    }

    /// <summary>
    /// 稍微等待
    /// </summary>
    public void Action16005()
    {
        DelayCallNext(1.2f);
    }

    /// <summary>
    /// 稱讚劍類卡
    /// </summary>
    public void Action16006()
    {
        GameObject go = GetModuleObject("Shop/ShopHeroShowWin(Clone)/Infomation/Close");
        // If the hero window's close button is not active yet, BackAction reruns the 1.2 s wait.
        if (!go.activeSelf)
        {
            BackAction();
            return;
        }

        UIButton button = go.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        // A fixed 120 by 70 area around the close button is used.
        rect.width = 120;
        rect.height = 70;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 100);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 轉至陣型指引
    /// </summary>
    public void Action16007()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // The highlight is cleared before the jump to the second formation lesson.
        JumpAction(17000);
    }

    /// <summary>
    /// 顯示陣型提示
    /// </summary>
    public void Action17000()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 顯示陣型網格Panel
    /// </summary>
    public void Action17001()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 陣型列表頭部
    /// </summary>
    public void Action17002()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        if (go == null)
        {
            BackAction();
            return;
        }
        // This lesson targets head icon 2.
        ShowFormationHead(2);
    }

    /// <summary>
    /// 提示陣型上下移動
    /// </summary>
    public void Action17003()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
        UICenterOnChild center = go.GetComponent<UICenterOnChild>();
        SpringPanel.OnFinished onFinished = null;
        onFinished = () =>
        {
            center.onFinished -= onFinished;
            NextAction();
        };
        center.onFinished += onFinished;
    }

    /// <summary>
    /// 陣型Body
    /// </summary>
    public void Action17004()
    {
        // Step 17007 follows as a checkpoint, after this body step leads into lineup.
        ShowFormationBody(2);
    }

    /// <summary>
    /// 陣型備用
    /// </summary>
    public void Action17005()
    {
        ShowFormationBackup(0);
    }

    /// <summary>
    /// 武將上陣成功
    /// </summary>
    public void Action17006()
    {
        mOverlay.Hide();
        mArrow.Hide();
        mCollider.enabled = true;
        Model model = ModelManager.GetModel<FormationModel>();
        model.AddOnceObserver("LineupHeroSucceed", OnNextAction);
    }

    /// <summary>
    /// 轉至武將指引
    /// </summary>
    public void Action17007()
    {
        JumpAction(18000);
    }

    /// <summary>
    /// 再次顯示陣型提示
    /// </summary>
    public void Action18000()
    {
        // If formation is already open, the jump to 18004 skips the navigation, list and centring
        // steps.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Formation")
        {
            // 已在陣型
            JumpAction(18004);
        }
        else
        {
            ShowNavigation("AnchorBottom/Navigations/Formation");
        }
    }

    /// <summary>
    /// 顯示陣型網格Panel
    /// </summary>
    public void Action18001()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 陣型列表頭部
    /// </summary>
    public void Action18002()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        if (go == null)
        {
            BackAction();
            return;
        }
        ShowFormationHead(2);
    }

    /// <summary>
    /// 提示陣型上下移動
    /// </summary>
    public void Action18003()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
        UICenterOnChild center = go.GetComponent<UICenterOnChild>();
        SpringPanel.OnFinished onFinished = null;
        onFinished = () =>
        {
            center.onFinished -= onFinished;
            NextAction();
        };
        center.onFinished += onFinished;
    }

    /// <summary>
    /// 陣型Body
    /// </summary>
    public void Action18004()
    {
        // Also reached directly by Action18000's jump.
        ShowFormationBody(2);
    }
    
    /// <summary>
    /// 顯示武將強化操作
    /// </summary>
    public void Action18005()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 進入強化
    /// </summary>
    public void Action18006()
    {
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroPopup(Clone)/Border/Bottom");
        UIButton[] button = go.GetComponentsInChildren<UIButton>();
        // Needs at least two buttons in the hero popup's bottom bar. Otherwise it jumps to 18005,
        // whose 0.1 s wait retries this step.
        if (button.Length > 1)
        {
            // 箭頭遮罩
            Rect rect = CalculateBounds(button[1].transform);
            rect.y += rect.height / 2;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(0, -1, 0);
            mArrow.Show(rect, HELPER, 70);
            mCollider.enabled = false;
            EventDelegate.Add(button[1].onClick, NextAction, true);
        }
        else
        {
            JumpAction(18005);
        }
    }

    /// <summary>
    /// 繼續陣型提示
    /// </summary>
    public void Action18007()
    {
        // The arrow is hidden while the overlay stays for dialogue 240.
        mArrow.Hide();
        CreateTalker(240);
    }

    /// <summary>
    /// 使用一鍵強化
    /// </summary>
    public void Action18008()
    {
        HideTalker();
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroStrengthenPopup(Clone)");
        // The auto-add button in the strengthen popup is highlighted. Its one-shot click advances.
        UIButton button = UnityHelper.GetButton(go, "Border/Bottom/HeroAutoAdd");

        Rect rect = CalculateBounds(button.transform);
        // The half-height shift less 3 px lines the highlight up with the drawn button.
        rect.y += rect.height / 2 - 3;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 強化武將
    /// </summary>
    public void Action18009()
    {
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "HeroStrengthenPopup(Clone)");
        UIButton button = UnityHelper.GetButton(go, "Border/Bottom/HeroStrengthen");

        Rect rect = CalculateBounds(button.transform);
        rect.y += rect.height / 2 - 3;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 一鍵強化成功
    /// </summary>
    public void Action18010()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // Taps are blocked until the hero model reports StrengthenSucceed.
        mCollider.enabled = true;

        HeroModel model = ModelManager.GetModel<HeroModel>();
        model.AddOnceObserver("StrengthenSucceed", OnNextAction);
    }

    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action18011()
    {
        // Step 18011 is a checkpoint, followed by a 2 s wait.
        DelayCallNext(2);
    }
    
    /// <summary>
    /// 轉至重複戰鬥引導
    /// </summary>
    public void Action18012()
    {
        JumpAction(19000);
    }
    
    /// <summary>
    /// 顯示副本提示
    /// </summary>
    public void Action19000()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action19001()
    {
        // Step 19003 follows as a checkpoint, when the fight button is highlighted.
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    public void Action19002()
    {
        // This pass highlights node 4.
        ShowDungeonNode(4);
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    public void Action19003()
    {
        ShowDungeonNodeFight(0);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action19004()
    {
        mOverlay.Hide();
        mArrow.Hide();

        // 等待戰鬥"結束"
        BattleModel model = ModelManager.GetModel<BattleModel>();
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }
    
    /// <summary>
    /// 主城提示
    /// </summary>
    public void Action19005()
    {
        JumpAction(20000);
    }

    /// <summary>
    /// 顯示副本提示
    /// </summary>
    public void Action20000()
    {
        // As in Action15000, an open dungeon module skips straight to 20003.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Dungeon")
        {
            // 已是副本列表
            JumpAction(20003);
        }
        else
        {
            ShowNavigation("AnchorBottom/Navigations/Dungeon");
        }
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action20001()
    {
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// Reached through the list tap. It clears the highlight and jumps to 20004, so 20003 runs only
    /// on the already-in-dungeon path.
    /// </summary>
    public void Action20002()
    {
        mOverlay.Hide();
        mArrow.Hide();
        JumpAction(20004);
    }

    /// <summary>
    /// 選擇魏副本
    /// </summary>
    public void Action20003()
    {
        DelayCallNext(0.8f);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20004()
    {
        // Step 20004 is a checkpoint, reached from both paths.
        CreateTalker(80);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action20005()
    {
        CreateTalker(81);
    }

    /// <summary>
    /// 顯示副本關卡列表
    /// </summary>
    public void Action20006()
    {
        HideTalker();
        // This pass highlights node 5.
        ShowDungeonNode(5);
    }

    /// <summary>
    /// 顯示副本關卡戰鬥按鈕
    /// </summary>
    public void Action20007()
    {
        ShowDungeonNodeFight(0);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action20008()
    {
        mOverlay.Hide();
        mArrow.Hide();

        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action20009()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20010()
    {
        CreateTalker(82);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20011()
    {
        CreateTalker(83);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20012()
    {
        CreateTalker(84);
    }

    /// <summary>
    /// 顯示文鴦
    /// </summary>
    public void Action20013()
    {
        HideTalker();
        CreateBattleCard(85);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20014()
    {
        CreateTalker(86);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20015()
    {
        CreateTalker(87);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action20016()
    {
        CreateTalker(88);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action20017()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 戰鬥結束
    /// </summary>
    public void Action20018()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.ShowReward();
    }
    
    /// <summary>
    /// 打開銅盒
    /// </summary>
    public void Action20019()
    {
        // The copper box is highlighted with a fixed 80 by 70 area.
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/CopperBox");

        // 箭頭遮罩
        Rect rect = CalculateBounds(go.transform);
        rect.width = 80;
        rect.height = 70;
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 打開星盒
    /// </summary>
    public void Action20020()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonBoxReward(Clone)/GetReward");

        // 箭頭遮罩
        Rect rect = CalculateBounds(go.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 130);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 星盒內容
    /// </summary>
    public void Action20021()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // Taps are blocked until the dungeon model reports the star reward.
        mCollider.enabled = true;

        DungeonModel model = ModelManager.GetModel<DungeonModel>();
        model.AddOnceObserver("GetDungeonStarReward", OnNextAction);
    }
    
    /// <summary>
    /// 顯示卡牌引導動畫
    /// </summary>
    public void Action20022()
    {
        // Step 20022 is a checkpoint.
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 顯示Confirm按鈕
    /// </summary>
    public void Action20023()
    {
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "RewardPopup(Clone)");
        // The confirm button of the reward popup is looked up under the first UI root.
        UIButton button = UnityHelper.GetButton(go, "Popup/Confirm");
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 100);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 顯示GoBack按鈕
    /// </summary>
    public void Action20024()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/GoBack");

        // 箭頭遮罩
        Rect rect = CalculateBounds(go.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 100);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 繼續說話
    /// </summary>
    public void Action20025()
    {
        CreateTalker(89);
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action20026()
    {
        HideTalker();
        // Delay 0 highlights the dungeon list item on the next timer tick.
        ShowDungeon(1, 0);
    }

    public void Action20027()
    {
        mOverlay.Hide();
        mArrow.Hide();
        // The highlight is cleared before the final lesson at 21000, which is a checkpoint.
        JumpAction(21000);
    }

    /// <summary>
    /// 稍等
    /// </summary>
    public void Action21000()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 繼續對話
    /// </summary>
    public void Action21001()
    {
        CreateTalker(259);
    }

    /// <summary>
    /// 點擊英雄
    /// </summary>
    public void Action21002()
    {
        HideTalker();
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/HeroIcon");

        // HELPER is passed as the last step left it, so the arrow keeps that direction.
        ShowGuideObject(go, HELPER);
        // Subscribed with the one-argument adapter. Action21003 removes it so later taps on the
        // icon do not advance.
        UIEventListener.Get(go).onClick += OnNextAction;
    }
    
    /// <summary>
    /// 點擊英雄頭像
    /// </summary>
    public void Action21003()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/HeroIcon");
        UIEventListener.Get(go).onClick -= OnNextAction;

        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(257);
    }
    
    /// <summary>
    /// 繼續對話
    /// </summary>
    public void Action21004()
    {
        HideTalker();
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 星數領獎
    /// </summary>
    public void Action21005()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonCollectStar(Clone)/Background/Close");

        ShowGuideObject(go, HELPER);
        UIButton button = go.GetComponent<UIButton>();
        // Registered without the one-shot flag, so the delegate stays on the close button after
        // this step.
        EventDelegate.Add(button.onClick, NextAction);
    }

    /// <summary>
    /// 關閉界面
    /// </summary>
    public void Action21006()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(258);
    }

    /// <summary>
    /// 關閉對話框
    /// </summary>
    public void Action21007()
    {
        // The user is marked as no longer new before the guide is destroyed. OnDestroy then sets
        // Step to 0.
        GlobalModel.GetUser().is_newer = 1;
        HideTalker();
        Destroy(gameObject);
        Logger.Log("新手指導完成!!");
    }
    
    /// <summary>
    /// 副本內容提示2
    /// </summary>
    public void Action22000()
    {
        BattleModel model = GetBattleModel();
        // Lessons from 22000 start when a battle is opened with Step already set. Each waits for
        // Initialized before placing cards.
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action22001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action22002()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22003()
    {
        CreateTalker(97);
    }
    
    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22004()
    {
        CreateTalker(98);
    }
    
    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22005()
    {
        CreateTalker(99);
    }
    
    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22006()
    {
        CreateTalker(100);
    }
    
    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22007()
    {
        CreateTalker(101);
    }
    
    /// <summary>
    /// 副本內容提示對話
    /// </summary>
    public void Action22008()
    {
        CreateTalker(102);
    }
    
    /// <summary>
    /// 副本內容提示顯示戰鬥結果
    /// </summary>
    public void Action22009()
    {
        // Destroyed immediately, so OnDestroy sets Step to 0 at once. The reward is then shown,
        // and no step follows.
        DestroyImmediate(gameObject);

        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 興奮劑提示前置戰鬥
    /// </summary>
    public void Action23000()
    {
        BattleModel model = GetBattleModel();
        // Advances only after the battle ends.
        model.AddOnceObserver("BattleFinish", OnNextAction);
    }
    
    /// <summary>
    /// 興奮劑提示繼續流程
    /// </summary>
    public void Action23001()
    {
        BattleModel model = GetBattleModel();
        // On victory the next step runs nested in this call. On any other result the guide is
        // removed.
        if (model.Result == BattleResult.Victory)
        {
            NextAction();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 興奮劑提示對話
    /// </summary>
    public void Action23002()
    {
        CreateTalker(103);
    }

    /// <summary>
    /// 興奮劑提示對話
    /// </summary>
    public void Action23003()
    {
        CreateTalker(104);
    }

    /// <summary>
    /// 興奮劑提示結束
    /// </summary>
    public void Action23004()
    {
        HideTalker();
        // The talker is hidden before the guide is destroyed.
        Destroy(gameObject);
    }

    /// <summary>
    /// 裝備課前置戰鬥
    /// </summary>
    public void Action24000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action24001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 裝備課開始戰鬥
    /// </summary>
    public void Action24002()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }
    
    /// <summary>
    /// 裝備課對話
    /// </summary>
    public void Action24003()
    {
        // Dialogue 105 to 108 run after CourseFinish.
        CreateTalker(105);
    }
    
    /// <summary>
    /// 裝備課對話
    /// </summary>
    public void Action24004()
    {
        CreateTalker(106);
    }
    
    /// <summary>
    /// 裝備課對話
    /// </summary>
    public void Action24005()
    {
        CreateTalker(107);
    }
    
    /// <summary>
    /// 裝備課對話
    /// </summary>
    public void Action24006()
    {
        CreateTalker(108);
    }
    
    /// <summary>
    /// 裝備課開始結算戰鬥結果
    /// </summary>
    public void Action24007()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.ShowReward();
    }
    
    /// <summary>
    /// 一鍵穿戴提示對話
    /// </summary>
    public void Action24008()
    {
        ModuleManager.Show("Main");
        // Shows the main module before dialogue 150.
        CreateTalker(150);
    }

    /// <summary>
    /// 一鍵穿戴提示
    /// </summary>
    public void Action24009()
    {
        HideTalker();
        // Hides the talker and highlights the Formation button in the same step.
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 顯示一鍵穿戴鈕
    /// </summary>
    public void Action24010()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 點擊一鍵穿戴
    /// </summary>
    public void Action24011()
    {
        // The auto-equip button in the hero attribute panel is highlighted. Its one-shot click
        // advances.
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/Attribute/AutoEquip");

        Rect rect = CalculateBounds(go.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 120);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 等待一鍵穿戴結果
    /// </summary>
    public void Action24012()
    {
        FormationModel model = ModelManager.GetModel<FormationModel>();
        // Advances when the formation model reports SetupItemSucceed.
        model.AddOnceObserver("SetupItemSucceed", OnNextAction);
    }

    /// <summary>
    /// 點擊裝備操作提示
    /// </summary>
    public void Action24013()
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroEquip/Equip1");

        Rect rect = CalculateBounds(go.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(-1, 0, 0);
        // The arrow points along (-1,0,0) at distance 100.
        mArrow.Show(rect, HELPER, 100);
        mCollider.enabled = false;

        UIEventListener listener = go.GetComponent<UIEventListener>();
        // Uses the listener already on Equip1, so ClickRender advances on tap.
        listener.onClick += ClickRender;
    }
    
    /// <summary>
    /// 等待裝備快捷操作面板顯示，方向鍵指示強化
    /// </summary>
    public void Action24014()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 引導使用強化
    /// </summary>
    public void Action24015()
    {
        GameObject go = UnityHelper.GetObject(UIRoot.list[0], "EquipBasePopup(Clone)/ButtonGrid");
        // The highlight is tried on the base equip popup's button grid first, then on the suit
        // popup's bottom bar. If neither exists, BackAction reruns Action24014's 0.1 s wait.
        if (go != null)
        {
            UIButton[] buttons = go.GetComponentsInChildren<UIButton>();
            // 箭頭遮罩
            Rect rect = CalculateBounds(buttons[2].transform);
            rect.y += rect.height / 2;
            mOverlay.Show(rect);

            // 箭頭
            HELPER.Set(0, -1, 0);
            mArrow.Show(rect, HELPER, 70);
            mCollider.enabled = false;
            EventDelegate.Add(buttons[2].onClick, NextAction, true);
        }
        else
        {
            go = UnityHelper.GetObject(UIRoot.list[0], "EquipSuitPopup(Clone)/Border/Bottom");
            if (go != null)
            {
                UIButton[] buttons = go.GetComponentsInChildren<UIButton>();
                // 箭頭遮罩
                Rect rect = CalculateBounds(buttons[2].transform);
                rect.y += rect.height / 2;
                mOverlay.Show(rect);

                // 箭頭
                HELPER.Set(0, -1, 0);
                mArrow.Show(rect, HELPER, 70);
                mCollider.enabled = false;
                EventDelegate.Add(buttons[2].onClick, NextAction, true);
            }
            else
            {
                BackAction();
            }
        }
    }
    
    /// <summary>
    /// 稍等
    /// </summary>
    public void Action24016()
    {
        DelayCallNext(0.15f);
    }

    /// <summary>
    /// 引導一鍵強化
    /// </summary>
    public void Action24017()
    {
        // The first button of the strengthen popup's group advances when pressed.
        GameObject go = GetModuleObject("Formation/EquipStrengthenPopup(Clone)/buttonGroup");
        UIButton[] buttons = go.GetComponentsInChildren<UIButton>();

        // 箭頭遮罩
        Rect rect = CalculateBounds(buttons[0].transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(buttons[0].onClick, NextAction, true);
    }
    
    /// <summary>
    /// 完成一鍵強化
    /// </summary>
    public void Action24018()
    {
        EquipModel model = ModelManager.GetModel<EquipModel>();
        // Advances when the equip model raises Auto_up_item_level.
        model.AddOnceObserver("Auto_up_item_level", OnNextAction);
    }
    
    /// <summary>
    /// 引導一鍵升級
    /// </summary>
    public void Action24019()
    {
        GameObject go = GetModuleObject("Formation/EquipStrengthenPopup(Clone)/buttonGroup");
        UIButton[] buttons = go.GetComponentsInChildren<UIButton>();

        // 箭頭遮罩
        Rect rect = CalculateBounds(buttons[1].transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(buttons[1].onClick, NextAction, true);
    }

    /// <summary>
    /// 轉至副本
    /// </summary>
    public void Action24020()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 顯示副本列表
    /// </summary>
    public void Action24021()
    {
        ShowDungeon(1, 0.6f);
    }

    /// <summary>
    /// Clears the highlight and ends this lesson. A tap on the dungeon list item had already
    /// advanced here.
    /// </summary>
    public void Action24022()
    {
        mOverlay.Hide();
        mArrow.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 玉璧課
    /// </summary>
    public void Action25000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action25001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action25002()
    {
        CreateTalker(109);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action25003()
    {
        CreateTalker(110);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action25004()
    {
        CreateTalker(111);
    }
    
    /// <summary>
    /// 顯示武器
    /// </summary>
    public void Action25005()
    {
        HideTalker();
        // Teach record 33 brings in a card and waits for its mode's delay.
        CreateBattleCard(33);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action25006()
    {
        CreateTalker(112);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action25007()
    {
        CreateTalker(113);
    }
    
    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action25008()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // The guide flag is turned off before the fight, and the guide is destroyed. The battle
        // itself goes on.
        model.IsGuide = false;
        model.DoBattle();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 武器課
    /// </summary>
    public void Action26000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action26001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action26002()
    {
        CreateTalker(114);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26003()
    {
        CreateTalker(115);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26004()
    {
        CreateTalker(116);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action26005()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        // The chain waits for CourseFinish before dialogue 117.
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26006()
    {
        CreateTalker(117);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26007()
    {
        CreateTalker(118);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26008()
    {
        CreateTalker(119);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26009()
    {
        CreateTalker(120);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action26010()
    {
        CreateTalker(121);
    }
    
    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action26011()
    {
        // As in Action22009, OnDestroy runs at once before the reward is shown.
        DestroyImmediate(gameObject);

        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 升星課提示
    /// </summary>
    public void Action27000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action27001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action27002()
    {
        CreateTalker(122);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action27003()
    {
        CreateTalker(123);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action27004()
    {
        CreateTalker(124);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action27005()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action27006()
    {
        CreateTalker(125);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action27007()
    {
        CreateTalker(126);
    }

    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action27008()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("BattleFinish", OnNextAction);
        BattleController control = GetBattleController();
        control.ShowReward();
    }

    /// <summary>
    /// 戰鬥結束
    /// </summary>
    public void Action27009()
    {
        BattleModel model = GetBattleModel();
        // On victory the stay prompt follows. Any other result ends the guide.
        if (model.Result == BattleResult.Victory)
        {
            NextAction();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 稍等，返回模組已經關閉
    /// </summary>
    public void Action27010()
    {
        // The short wait covers the popup that comes after the result.
        DelayCallNext(0.2f);
    }
    
    /// <summary>
    /// 提示留在本關
    /// </summary>
    public void Action27011()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonNextAlert(Clone)/StayButton");
        // If the stay button is not there yet, BackAction reruns the 0.2 s wait.
        if (go == null)
        {
            BackAction();
            return;
        }

        UIButton button = go.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 打開金盒
    /// </summary>
    public void Action27012()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonExtraReward(Clone)");
        if (go != null)
        {
            // An extra-reward popup still open on the map is destroyed so the gold box can be
            // reached.
            Destroy(go);
        }

        go = GetModuleObject("Dungeon/DungeonMap(Clone)/Reward/GoldBox");
        UIButton button = go.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 繼續流程
    /// </summary>
    public void Action27013()
    {
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(235);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action27014()
    {
        CreateTalker(236);
    }

    /// <summary>
    /// Hides the talker and highlights the close button of the box reward popup.
    /// </summary>
    public void Action27015()
    {
        HideTalker();
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonBoxReward(Clone)/Background/Close");
        UIButton button = go.GetComponent<UIButton>();
        Rect rect = CalculateBounds(button.transform);
        mOverlay.Show(rect);

        // 箭頭
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, 70);
        mCollider.enabled = false;
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 校正位置
    /// </summary>
    public void Action27016()
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/Map");
        UIPanel panel = go.GetComponent<UIPanel>();
        // Moves the map panel and its clip offset by opposite amounts, which scrolls the view. At
        // height 960 the panel goes to y 480 and the clip offset to -480.
        panel.transform.localPosition = new Vector3(0, 1440 - Config.RealHeight);
        panel.clipOffset = new Vector2(0, -(1440 - Config.RealHeight));

        // Node 0 is highlighted after the scroll.
        ShowDungeonNode(0);
    }

    /// <summary>
    /// Clears the node highlight before dialogue 237.
    /// </summary>
    public void Action27017()
    {
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(237);
    }

    /// <summary>
    /// Highlights fight button 1 under the node selector.
    /// </summary>
    public void Action27018()
    {
        HideTalker();
        ShowDungeonNodeFight(1);
    }

    /// <summary>
    /// Ends the lesson after the fight button is pressed.
    /// </summary>
    public void Action27019()
    {
        mOverlay.Hide();
        mArrow.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 貂蟬課
    /// </summary>
    public void Action28000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action28001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action28002()
    {
        CreateTalker(127);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action28003()
    {
        CreateTalker(128);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action28004()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // The guide flag is turned off before DoBattle, so the battle runs unscripted after the
        // guide is destroyed.
        model.IsGuide = false;
        model.DoBattle();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 小喬課
    /// </summary>
    public void Action29000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action29001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29002()
    {
        CreateTalker(129);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29003()
    {
        CreateTalker(130);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29004()
    {
        CreateTalker(131);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29005()
    {
        CreateTalker(132);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29006()
    {
        CreateTalker(133);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action29007()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        model.DoBattle();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29008()
    {
        CreateTalker(134);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action29009()
    {
        CreateTalker(135);
    }

    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action29010()
    {
        // As in the other immediate-destroy endings, Step resets before the reward is shown.
        DestroyImmediate(gameObject);
        
        BattleController control = GetBattleController();
        control.ShowReward();
    }
    
    /// <summary>
    /// 張春華課
    /// </summary>
    public void Action30000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action30001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action30002()
    {
        CreateTalker(136);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action30003()
    {
        CreateTalker(137);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action30004()
    {
        CreateTalker(138);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action30005()
    {
        CreateTalker(139);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action30006()
    {
        CreateTalker(140);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action30007()
    {
        CreateTalker(141);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action30008()
    {
        // Dialogue 128 is reused here.
        CreateTalker(128);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action30009()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        // Same ending as the other short lessons: the guide flag goes off, the fight starts and
        // the guide is destroyed.
        model.IsGuide = false;
        model.DoBattle();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 劉皇叔課
    /// </summary>
    public void Action31000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action31001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action31002()
    {
        CreateTalker(168);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action31003()
    {
        CreateTalker(169);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action31004()
    {
        CreateTalker(170);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action31005()
    {
        CreateTalker(171);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action31006()
    {
        CreateTalker(172);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action31007()
    {
        CreateTalker(173);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action31008()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 甄姬課
    /// </summary>
    public void Action32000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action32001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32002()
    {
        CreateTalker(174);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32003()
    {
        CreateTalker(175);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32004()
    {
        CreateTalker(176);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32005()
    {
        CreateTalker(177);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32006()
    {
        CreateTalker(178);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action32007()
    {
        CreateTalker(179);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action32008()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 曹操課
    /// </summary>
    public void Action33000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action33001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action33002()
    {
        CreateTalker(180);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action33003()
    {
        CreateTalker(181);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action33004()
    {
        CreateTalker(182);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action33005()
    {
        CreateTalker(183);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action33006()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 呂布課
    /// </summary>
    public void Action34000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action34001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34002()
    {
        CreateTalker(184);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34003()
    {
        CreateTalker(185);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34004()
    {
        CreateTalker(186);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34005()
    {
        CreateTalker(187);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34006()
    {
        CreateTalker(188);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34007()
    {
        CreateTalker(189);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34008()
    {
        CreateTalker(190);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34009()
    {
        CreateTalker(191);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action34010()
    {
        CreateTalker(192);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action34011()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 孫尚香課
    /// </summary>
    public void Action35000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action35001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35002()
    {
        CreateTalker(193);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35003()
    {
        CreateTalker(194);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35004()
    {
        CreateTalker(195);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action35005()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        // CourseFinish advances to dialogue 196.
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35006()
    {
        CreateTalker(196);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35007()
    {
        CreateTalker(197);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35008()
    {
        CreateTalker(198);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action35009()
    {
        CreateTalker(199);
    }
    
    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action35010()
    {
        DestroyImmediate(gameObject);
        
        BattleController control = GetBattleController();
        // The reward is shown after the immediate destroy.
        control.ShowReward();
    }
    
    /// <summary>
    /// 大鳥課
    /// </summary>
    public void Action36000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action36001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36002()
    {
        CreateTalker(200);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36003()
    {
        CreateTalker(201);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36004()
    {
        CreateTalker(202);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36005()
    {
        CreateTalker(203);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36006()
    {
        CreateTalker(204);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36007()
    {
        CreateTalker(205);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36008()
    {
        CreateTalker(206);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36009()
    {
        CreateTalker(207);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36010()
    {
        CreateTalker(208);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action36011()
    {
        CreateTalker(209);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action36012()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 陸抗課
    /// </summary>
    public void Action37000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action37001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37002()
    {
        CreateTalker(210);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37003()
    {
        CreateTalker(211);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37004()
    {
        CreateTalker(212);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37005()
    {
        CreateTalker(213);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37006()
    {
        CreateTalker(214);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37007()
    {
        CreateTalker(215);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37008()
    {
        CreateTalker(216);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action37009()
    {
        CreateTalker(217);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action37010()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.IsGuide = false;
        model.DoBattle();
        // The guide is destroyed after DoBattle.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 司馬師課
    /// </summary>
    public void Action38000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }
    
    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action38001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38002()
    {
        CreateTalker(218);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38003()
    {
        CreateTalker(219);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38004()
    {
        CreateTalker(220);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38005()
    {
        CreateTalker(221);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action38006()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        // CourseFinish advances to dialogue 222.
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38007()
    {
        CreateTalker(222);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38008()
    {
        CreateTalker(223);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action38009()
    {
        CreateTalker(224);
    }
    
    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action38010()
    {
        DestroyImmediate(gameObject);
        
        BattleController control = GetBattleController();
        // The reward is shown after the immediate destroy.
        control.ShowReward();
    }

    /// <summary>
    /// 司馬師課
    /// </summary>
    public void Action39000()
    {
        BattleModel model = GetBattleModel();
        model.IsGuide = true;
        model.AddOnceObserver("Initialized", OnNextAction);
    }

    /// <summary>
    /// 變動戰鬥畫面
    /// </summary>
    public void Action39001()
    {
        BattleModel model = GetBattleModel();
        model.AddOnceObserver("MoveFinish", OnNextAction);

        BattleController control = GetBattleController();
        control.CreateListCard(model.GetOwnerArmy(), BattleDirection.Owner);
        control.CreateListCard(model.GetNextEnemyArmy(), BattleDirection.Enemy);
        control.MoveToNext();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39002()
    {
        CreateTalker(225);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39003()
    {
        CreateTalker(226);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39004()
    {
        CreateTalker(227);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39005()
    {
        CreateTalker(228);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39006()
    {
        CreateTalker(229);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39007()
    {
        CreateTalker(230);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39008()
    {
        CreateTalker(231);
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public void Action39009()
    {
        HideTalker();

        BattleModel model = GetBattleModel();
        model.AddOnceObserver("CourseFinish", OnNextAction);
        // CourseFinish advances to dialogue 232.
        model.DoBattle();
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39010()
    {
        CreateTalker(232);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39011()
    {
        CreateTalker(233);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action39012()
    {
        CreateTalker(234);
    }

    /// <summary>
    /// 開始結算戰鬥結果
    /// </summary>
    public void Action39013()
    {
        DestroyImmediate(gameObject);

        BattleController control = GetBattleController();
        // The reward is shown after the immediate destroy.
        control.ShowReward();
    }

    /// <summary>
    /// 奪寶新手指引第0步
    /// </summary>
    public void Action50000()
    {
        // Feature lessons from 50000 start by giving the popup the model's Open value. Closing the
        // popup runs the next step.
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示活動
    /// </summary>
    public void Action50001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// 等待活動顯示
    /// </summary>
    public void Action50002()
    {
        DelayCallNext(0.6f);
    }

    /// <summary>
    /// 介紹抽碎片
    /// </summary>
    public void Action50003()
    {
        // Highlights the activity row whose module is "SnatchTreasure".
        ShowActivityRender("SnatchTreasure");
    }
    
    /// <summary>
    /// 抽碎片成功
    /// </summary>
    public void Action50004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
        // Advances when the fragment list arrives.
        model.AddOnceObserver("get_fragment_list_succeed", OnNextAction);
    }
    
    /// <summary>
    /// 指向碎片合成
    /// </summary>
    public void Action50005()
    {
        GameObject go = GetModuleObject("SnatchTreasure/Treasure/TreasureBody/Grid/Body0");
        UIItemRenderer render = go.GetComponent<UIItemRenderer>();
        // The renderer's next validation advances. Action50006 clears the hook so later
        // validations do not advance again.
        render.onValidate = NextAction;
    }
    
    /// <summary>
    /// 合成龍魂
    /// </summary>
    public void Action50006()
    {
        GameObject go = GetModuleObject("SnatchTreasure/Treasure/TreasureBody/Grid/Body0");
        UIItemRenderer render = go.GetComponent<UIItemRenderer>();
        // The validation hook is cleared before anything else in this step.
        render.onValidate = null;

        GameObject item = UnityHelper.GetObject(go, "frag2");
        HELPER.Set(0, -1, 0);

        // The "frag2" child of the first body is highlighted. ClickRender turns its drag back on
        // after the tap.
        ShowGuideObject(item, HELPER, 80);
        UIDragScrollView drag = item.GetComponent<UIDragScrollView>();
        drag.enabled = false;
        UIEventListener.Get(item).onClick += ClickRender;
    }

    /// <summary>
    /// 夜探
    /// </summary>
    public void Action50007()
    {
        mOverlay.Hide();
        mArrow.Hide();
        SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
        // Advances when the enemy list arrives.
        model.AddOnceObserver("get_indiana_list_succeed", OnNextAction);
    }
    
    /// <summary>
    /// 等待解鎖
    /// </summary>
    public void Action50008()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 提示奪寶龍魂
    /// </summary>
    public void Action50009()
    {
        string node = "SnatchTreasure/Enemy/ScrollView/ListContent";
        // The path is built in two parts. It resolves the first enemy row's Snatch button.
        node += "/SnatchTreasureEnemyItemRenderer(Clone)/Snatch";
        GameObject go = GetModuleObject(node);

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 75);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 等待戰鬥
    /// </summary>
    public void Action50010()
    {
        mOverlay.Hide();
        mArrow.Hide();
        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Waits for the battle model's ShowReward before the reward selection step.
        model.AddOnceObserver("ShowReward", OnNextAction);
    }
    
    /// <summary>
    /// 選擇勝利獎品
    /// </summary>
    public void Action50011()
    {
        GameObject go = GetRootObject("Battle/BattleDragFinish(Clone)/Victory/Items");
        // The second drawable item on the victory screen is highlighted.
        UIBattleDrawItemRender[] items = go.GetComponentsInChildren<UIBattleDrawItemRender>();

        HELPER.Set(0, -1, 0);
        ShowGuideObject(items[1].gameObject, HELPER, 110);
        UIEventListener.Get(items[1].gameObject).onClick += ClickRender;
    }

    /// <summary>
    /// 結算勝利
    /// </summary>
    public void Action50012()
    {
        // The confirm button on the victory screen advances once when pressed.
        GameObject go = GetRootObject("Battle/BattleDragFinish(Clone)/Button/Confirm");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 60);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 提示奪寶魂玉
    /// </summary>
    public void Action50013()
    {
        GameObject go = GetModuleObject("SnatchTreasure/Treasure/Bottom/Compose");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 75);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// Clears the highlight and waits for the synthesis success event.
    /// </summary>
    public void Action50014()
    {
        mOverlay.Hide();
        mArrow.Hide();
        SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
        model.AddOnceObserver("fragment_synthesis_succeed", OnNextAction);
    }

    /// <summary>
    /// A 2.5 s wait lets the synthesis result show before its popup button is highlighted.
    /// </summary>
    public void Action50015()
    {
        DelayCallNext(2.5f);
    }

    /// <summary>
    /// The popup button is highlighted with a y offset of 35.
    /// </summary>
    public void Action50016()
    {
        string node = "TreasureUnionPopup(Clone)/Border/Bottom/PopupBtnItemRenderer(Clone)/Button";
        GameObject go = GetRootObject(node);

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 70, 0f, 35f);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action50017()
    {
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(144);
    }
    
    /// <summary>
    /// 結束指導
    /// </summary>
    public void Action50018()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 每日登陸新手指導第0步
    /// </summary>
    public void Action51000()
    {
        // Same opening as the other feature lessons: the popup's close runs the next step.
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示活動
    /// </summary>
    public void Action51001()
    {
        // 將預設顯示改為簽到模組
        MoreActivityModel moreActivity = ModelManager.GetModel<MoreActivityModel>();
        // The default module is set before navigating, so the activity panel opens on "Sign".
        moreActivity.defaultModule = "Sign";
        ShowNavigation("AnchorTop/SubNavigations/MoreActivity");
    }

    /// <summary>
    /// 等待更多活動板面開啟
    /// </summary>
    public void Action51002()
    {
        Model model = ModelManager.GetModel<SignModel>();
        // Advances on SinginInfoResult from the sign model.
        model.AddOnceObserver("SinginInfoResult", OnNextAction);
    }

    /// <summary>
    /// 指出簽到獎勵
    /// </summary>
    public void Action51003()
    {
        string node = "MoreActivity/Sign/LevelGiftModule(Clone)/Popup/ScrollView/ListContent"
            + "/LevleGiftItemRenderer(Clone)";
        GameObject go = GetModuleObject(node);
        GameObject button = UnityHelper.GetObject(go, "BtnReward");
        // Drag is disabled on the row itself, and the reward button inside the row is highlighted.
        UIDragScrollView drag = go.GetComponent<UIDragScrollView>();

        HELPER.Set(0, -1, 0);
        ShowGuideObject(button, HELPER, 75);
        drag.enabled = false;

        UIButton event1 = button.GetComponent<UIButton>();
        // One-shot click on the reward button advances.
        EventDelegate.Add(event1.onClick, NextAction, true);
    }

    /// <summary>
    /// 等待領取
    /// </summary>
    public void Action51004()
    {
        mOverlay.Hide();
        mArrow.Hide();

        SignModel model = ModelManager.GetModel<SignModel>();
        // Advances on SigninAwardResult.
        model.AddOnceObserver("SigninAwardResult", OnNextAction);
    }

    /// <summary>
    /// 等待對話
    /// </summary>
    public void Action51005()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 繼續領取
    /// </summary>
    public void Action51006()
    {
        GameObject go = GetRootObject("RewardPopup(Clone)/Popup/Confirm");

        HELPER.Set(1, 0, 0);
        // The reward popup's confirm button is highlighted with the arrow along (1,0,0).
        ShowGuideObject(go, HELPER, 110);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 完成簽到，提示明日再來
    /// </summary>
    public void Action51007()
    {
        mOverlay.Hide();
        mArrow.Hide();
        CreateTalker(151);
    }

    /// <summary>
    /// 完成
    /// </summary>
    public void Action51008()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 論劍大會提示第0步
    /// </summary>
    public void Action52000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示競技場
    /// </summary>
    public void Action52001()
    {
        // Highlights the Arena sub-navigation, then dialogue 145 follows.
        ShowNavigation("AnchorTop/SubNavigations/Arena");
    }

    /// <summary>
    /// 介紹競技場
    /// </summary>
    public void Action52002()
    {
        CreateTalker(145);
    }

    /// <summary>
    /// 完成
    /// </summary>
    public void Action52003()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 精英副本戰提示級數
    /// </summary>
    public void Action53000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示副本
    /// </summary>
    public void Action53001()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 等待滾動
    /// </summary>
    public void Action53002()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 提示精英副本
    /// </summary>
    public void Action53003()
    {
        GameObject go = GetModuleObject("Dungeon/TabElite");

        HELPER.Set(0, -1, 0);
        // The elite tab is a toggle. Its one-shot onChange advances when it is switched.
        ShowGuideObject(go, HELPER, 65);
        UIToggle button = go.GetComponent<UIToggle>();
        EventDelegate.Add(button.onChange, NextAction, true);
    }

    /// <summary>
    /// 選擇精英副本
    /// </summary>
    public void Action53004()
    {
        DungeonModel model = ModelManager.GetModel<DungeonModel>();
        // If elite dungeons are already loaded, the chain advances at once. Otherwise it waits for
        // EliteDungeonResult.
        if (model.mEliteDungeonList.Count > 0)
        {
            NextAction();
        }
        else
        {
            model.AddOnceObserver("EliteDungeonResult", OnNextAction);
        }
    }

    /// <summary>
    /// 等待滾動
    /// </summary>
    public void Action53005()
    {
        DelayCallNext(0.3f);
    }
    
    /// <summary>
    /// 提示列表
    /// </summary>
    public void Action53006()
    {
        // Highlights list item 1 after 0.3 s.
        ShowDungeon(1, 0.3f);
    }

    /// <summary>
    /// 等待遮罩關閉
    /// </summary>
    public void Action53007()
    {
        mOverlay.Hide();
        mArrow.Hide();
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 顯示副本戰鬥選擇
    /// </summary>
    public void Action53008()
    {
        // The elite fight button is highlighted, and its press advances to the final step.
        GameObject go = GetModuleObject("Dungeon/DungeonEliteFight(Clone)/Fight");

        HELPER.Set(1, 0, 0);
        ShowGuideObject(go, HELPER, 130);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 結束指導
    /// </summary>
    public void Action53009()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 龍魂提示強化指導第0步
    /// </summary>
    public void Action54000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示龍獸列表
    /// </summary>
    public void Action54001()
    {
        // The Dragon sub-navigation is under AnchorBottom.
        ShowNavigation("AnchorBottom/SubNavigations/Dragon");
    }

    /// <summary>
    /// 等待場景顯示
    /// </summary>
    public void Action54002()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action54003()
    {
        CreateTalker(146);
    }

    /// <summary>
    /// 介紹龍魂強化
    /// </summary>
    public void Action54004()
    {
        HideTalker();
        GameObject go = GetModuleObject("Dragon/DragonSmelt/Border/BtnShop");

        HELPER.Set(1, 0, 0);
        // The shop button of the dragon smelt border is highlighted. Its one-shot click advances.
        ShowGuideObject(go, HELPER, 80);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action54005()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(147);
    }

    /// <summary>
    /// 結束指導
    /// </summary>
    public void Action54006()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 南華老仙指引第0步
    /// </summary>
    public void Action55000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action55001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action55002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 顯示道行
    /// </summary>
    public void Action55003()
    {
        // Highlights the training row whose module is "DaoHeng".
        ShowTrainingRender("DaoHeng");
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action55004()
    {
        mArrow.Hide();
        // The overlay from the row highlight stays while dialogue 152 plays. Only the arrow is
        // hidden.
        CreateTalker(152);
    }

    /// <summary>
    /// 結束指導
    /// </summary>
    public void Action55005()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 緣分提示指引第0步
    /// </summary>
    public void Action56000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action56001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action56002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 顯示緣分
    /// </summary>
    public void Action56003()
    {
        ShowTrainingRender("Fate");
    }
    
    /// <summary>
    /// 提示緣分升級
    /// </summary>
    public void Action56004()
    {
        mArrow.Hide();
        FateModel model = ModelManager.GetModel<FateModel>();
        // Advances when the fate list arrives.
        model.AddOnceObserver("get_fate_list_succeed", OnNextAction);
    }

    /// <summary>
    /// 提醒選擇黑武將
    /// </summary>
    public void Action56005()
    {
        DelayCallNext(0.1f);
    }
    
    /// <summary>
    /// 提醒選擇黑武將
    /// </summary>
    public void Action56006()
    {
        string node = "Fate/FatePanel/FateMain/FateBall";
        GameObject go = GetModuleObject(node);
        UIFateBallItemRenderer[] items = go.GetComponentsInChildren<UIFateBallItemRenderer>();

        HELPER.Set(0, -1, 0);
        // The fourth fate ball is highlighted. ClickRender advances when it is tapped.
        ShowGuideObject(items[3].gameObject, HELPER, 130);
        UIEventListener.Get(items[3].gameObject).onClick += ClickRender;
    }

    /// <summary>
    /// 顯示升級按鈕
    /// </summary>
    public void Action56007()
    {
        mArrow.Hide();
        mOverlay.Hide();
        FateModel model = ModelManager.GetModel<FateModel>();
        // Waits for the level-up success after the highlight is cleared.
        model.AddOnceObserver("up_fate_level_succeed", OnNextAction);
    }

    /// <summary>
    /// 升級成功
    /// </summary>
    public void Action56008()
    {
        GameObject go = GetModuleObject("Fate/Attribute/Background");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 120);
        // AddClick comes after ShowGuideObject. ShowGuideObject turns the collider off, and
        // AddClick turns it back on, so a tap anywhere advances.
        AddClick(NextAction);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action56009()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(148);
    }

    /// <summary>
    /// 關閉
    /// </summary>
    public void Action56010()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 活動副本提示
    /// </summary>
    public void Action57000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示副本
    /// </summary>
    public void Action57001()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 等待滾動
    /// </summary>
    public void Action57002()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 提示活動副本
    /// </summary>
    public void Action57003()
    {
        GameObject go = GetModuleObject("Dungeon/TabActivity");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 65);
        UIToggle button = go.GetComponent<UIToggle>();
        // The activity tab is a toggle. Its one-shot onChange advances.
        EventDelegate.Add(button.onChange, NextAction, true);
    }

    /// <summary>
    /// 選擇活動副本
    /// </summary>
    public void Action57004()
    {
        DungeonModel model = ModelManager.GetModel<DungeonModel>();
        // Advances at once if activity dungeons are already loaded. Otherwise it waits for
        // ActivityDungeonResult.
        if (model.mActivityDungeonList.Count > 0)
        {
            NextAction();
        }
        else
        {
            model.AddOnceObserver("ActivityDungeonResult", OnNextAction);
        }
    }

    /// <summary>
    /// 等待滾動
    /// </summary>
    public void Action57005()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 提示列表
    /// </summary>
    public void Action57006()
    {
        // 3 個副本才有滾動效果，小手機看不到最後一個
        if (Config.RealHeight < 931)
        {
            // 本來沒有滾動也要滾回，不然位置會不正確
            float height = 931 - Config.RealHeight;
            // On screens shorter than 931 the list scrolls by the difference. At 800 it moves 131
            // up so the third item is visible.
            GameObject go = GetModuleObject("Dungeon/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        // Item 2 is highlighted after 0.3 s.
        ShowDungeon(2, 0.3f);
    }

    /// <summary>
    /// 等待遮罩關閉
    /// </summary>
    public void Action57007()
    {
        mOverlay.Hide();
        mArrow.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 限時魔塔戰指引第0步
    /// </summary>
    public void Action58000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示活動列表
    /// </summary>
    public void Action58001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// 等待活動顯示
    /// </summary>
    public void Action58002()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 介紹魔塔
    /// </summary>
    public void Action58003()
    {
        // Highlights the activity row whose module is "LockDemonTower".
        ShowActivityRender("LockDemonTower");
    }

    /// <summary>
    /// 等待魔塔資訊返回
    /// </summary>
    public void Action58004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        LockDemonTowerModel model = ModelManager.GetModel<LockDemonTowerModel>();
        // Advances when the tower list arrives.
        model.AddOnceObserver("GetTowerList", OnNextAction);
    }

    /// <summary>
    /// 等待畫面開始
    /// </summary>
    public void Action58005()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 介紹魔塔Boss
    /// </summary>
    public void Action58006()
    {
        string node = "LockDemonTower/Background/TowerTiEffect/BossHalfBodyRender/Body";
        GameObject go = GetModuleObject(node);
        
        HELPER.Set(0, -1, 0);
        // The boss body is highlighted with offsets and a shrunk area, and its one-shot click
        // advances.
        ShowGuideObject(go, HELPER, 160, 0, 100, -200, -200);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 結束指引
    /// </summary>
    public void Action58007()
    {
        mArrow.Hide();
        mOverlay.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 軍團戰第0步
    /// </summary>
    public void Action59000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示活動列表
    /// </summary>
    public void Action59001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// 等待活動顯示
    /// </summary>
    public void Action59002()
    {
        // 9 個活動才有滾動效果，小手機看不到最後一個
        DelayCallNext(1);
    }

    /// <summary>
    /// 介紹軍團
    /// </summary>
    public void Action59003()
    {
        // Screens shorter than 1035 scroll by the difference after clearing row animation. At 900
        // the shift is 135.
        if (Config.RealHeight < 1035)
        {
            // 本來沒有滾動也要滾回，不然位置會不正確
            float height = 1035 - Config.RealHeight;
            GameObject go = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        // Highlights the "MatchMagical" row after the optional scroll.
        ShowActivityRender("MatchMagical");
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action59004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(153);
    }
    
    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action59005()
    {
        HideTalker();
        // Bag sort type is set to 1 before the main navigation is highlighted.
        BagModel.SortType = 1;
        ShowNavigation("AnchorBottom/Navigations/Main");
    }
    
    /// <summary>
    /// 成長基金
    /// </summary>
    public void Action59006()
    {
        // The Bag sub-navigation is highlighted next.
        ShowNavigation("AnchorBottom/SubNavigations/Bag");
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action59007()
    {
        CreateTalker(255);
    }
    
    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action59008()
    {
        HideTalker();
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// Highlights the use button of the first bag item with HELPER as left by earlier steps. When
    /// the list is empty, no highlight or delegate is set up.
    /// </summary>
    public void Action59009()
    {
        GameObject go = GetModuleObject("Bag/ListPanel/ListContent");
        UIItemRenderer[] items = go.GetComponentsInChildren<UIItemRenderer>();
        if (items.Length > 0)
        {
            UIButton button = UnityHelper.GetButton(items[0], "ButtonUse");
            ShowGuideObject(button.gameObject, HELPER);
            // Registered without the one-shot flag.
            EventDelegate.Add(button.onClick, NextAction);
        }
    }

    /// <summary>
    /// Clears the highlight before dialogue 256.
    /// </summary>
    public void Action59010()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(256);
    }

    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action59011()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 幽冥第0步
    /// </summary>
    public void Action60000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action60001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action60002()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 介紹幽冥
    /// </summary>
    public void Action60003()
    {
        // Highlights the "Ghost" training row.
        ShowTrainingRender("Ghost");
    }

    /// <summary>
    /// 點選幽冥
    /// </summary>
    public void Action60004()
    {
        mArrow.Hide();
        // The overlay stays, the arrow hides, and a 0.1 s wait follows before the reward button is
        // shown.
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 提示獎勵
    /// </summary>
    public void Action60005()
    {
        string node = "Ghost/GhostChoose/BottomInfo/Reward";
        GameObject go = GetModuleObject(node);

        HELPER.Set(0, -1, 0);
        // The reward button of the ghost chooser advances once when pressed.
        ShowGuideObject(go, HELPER, 73);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action60006()
    {
        mArrow.Hide();
        CreateTalker(149);
    }

    /// <summary>
    /// 結束指導
    /// </summary>
    public void Action60007()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 元寶抽卡第0步
    /// </summary>
    public void Action61000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示元寶
    /// </summary>
    public void Action61001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Genuine");
    }

    /// <summary>
    /// 等待元寶顯示
    /// </summary>
    public void Action61002()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 選擇一次
    /// </summary>
    public void Action61003()
    {
        string node = "Genuine/GenuineGet/GenuineCtrl/BtnGenuine";
        GameObject go = GetModuleObject(node);

        HELPER.Set(0, -1, 0);
        // The single-draw button advances once when pressed.
        ShowGuideObject(go, HELPER, 73);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 執行結果
    /// </summary>
    public void Action61004()
    {
        GenuineModel model = ModelManager.GetModel<GenuineModel>();
        // Advances on startGenuineResult.
        model.AddOnceObserver("startGenuineResult", OnNextAction);
    }

    /// <summary>
    /// 提示陣型
    /// </summary>
    public void Action61005()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 等待陣型網格Panel展開
    /// </summary>
    public void Action61006()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 提醒修行
    /// </summary>
    public void Action61007()
    {
        string node = "Formation/Lineup/HeroPanel/HeroAttribute/Attribute/Genuine";
        GameObject go = GetModuleObject(node);

        HELPER.Set(0, -1, 0);
        // The button is highlighted with a y offset of 32.
        ShowGuideObject(go, HELPER, 64, 0, 32);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Action61008()
    {
        mArrow.Hide();
        mOverlay.Hide();
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 提醒修行
    /// </summary>
    public void Action61009()
    {
        string node = "Formation/Lineup/HeroPanel/HeroGenuine";
        GameObject go = GetModuleObject(node);

        UIFormationGenuineItemRenderer[] items = go.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
        HELPER.Set(-1, 0, 0);
        // The arrow points along (-1,0,0) at the first genuine slot. ClickRender advances when it
        // is tapped.
        ShowGuideObject(items[0].gameObject, HELPER, 70);
        UIEventListener.Get(items[0].gameObject).onClick += ClickRender;
    }

    /// <summary>
    /// 顯示武將備用面板
    /// </summary>
    public void Action61010()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// 提醒上陣
    /// </summary>
    public void Action61011()
    {
        string node = "Formation/Backup/ScrollPanel/ListContent";
        GameObject go = GetModuleObject(node);

        // Passing false skips inactive rows. The "Setup" child of the first active row is used.
        UIDragScrollView[] drags = go.GetComponentsInChildren<UIDragScrollView>(false);
        GameObject button = UnityHelper.GetObject(drags[0], "Setup");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(button, HELPER, 63);
        UIButton event1 = button.GetComponent<UIButton>();
        EventDelegate.Add(event1.onClick, NextAction, true);
    }

    /// <summary>
    /// 提醒說話
    /// </summary>
    public void Action61012()
    {
        mArrow.Hide();
        CreateTalker(154);
    }

    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action61013()
    {
        HideTalker();

        Destroy(gameObject);
    }
    
    /// <summary>
    /// 強化指引
    /// </summary>
    public void Action62000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示裝備
    /// </summary>
    public void Action62001()
    {
        // The Equip sub-navigation is highlighted next.
        ShowNavigation("AnchorBottom/SubNavigations/Equip");
    }

    /// <summary>
    /// 等待裝備顯示
    /// </summary>
    public void Action62002()
    {
        DelayCallNext(0.3f);
    }

    /// <summary>
    /// 點選強化
    /// </summary>
    public void Action62003()
    {
        string node = "Equip/ScrollView/EquipListContent";
        GameObject go = GetModuleObject(node);

        // The refine button of the first active equip row is highlighted.
        UIDragScrollView[] drags = go.GetComponentsInChildren<UIDragScrollView>(false);
        GameObject buttonObj = UnityHelper.GetObject(drags[0].gameObject, "ButtonRefine");

        HELPER.Set(1, 0, 0);
        ShowGuideObject(buttonObj, HELPER, 80);
        UIButton button = buttonObj.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 強化旁白
    /// </summary>
    public void Action62004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(156);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action62005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the activity-dungeon reminder lesson with the same popup pattern.
    /// </summary>
    public void Action63000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示副本
    /// </summary>
    public void Action63001()
    {
        ShowNavigation("AnchorBottom/Navigations/Dungeon");
    }

    /// <summary>
    /// 等待滑動
    /// </summary>
    public void Action63002()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// The activity tab's one-shot onChange ends the lesson through the next step.
    /// </summary>
    public void Action63003()
    {
        GameObject go = GetModuleObject("Dungeon/TabActivity");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 65);
        UIToggle button = go.GetComponent<UIToggle>();
        EventDelegate.Add(button.onChange, NextAction, true);
    }

    /// <summary>
    /// 關閉遮罩
    /// </summary>
    public void Action63004()
    {
        mOverlay.Hide();
        mArrow.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 編組方案
    /// </summary>
    public void Action64000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示方案
    /// </summary>
    public void Action64001()
    {
        // The ArmyGroup sub-navigation is highlighted, then dialogue 155 follows.
        ShowNavigation("AnchorBottom/SubNavigations/ArmyGroup");
    }

    /// <summary>
    /// 說明對話
    /// </summary>
    public void Action64002()
    {
        CreateTalker(155);
    }

    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action64003()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 開啟開宗
    /// </summary>
    public void Action65000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示活動列表
    /// </summary>
    public void Action65001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// 等待活動顯示
    /// </summary>
    public void Action65002()
    {
        // 銅盒活動才有滾動效果，小手機看不到銅盒
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 介紹銅盒
    /// </summary>
    public void Action65003()
    {
        // Screens shorter than 920 scroll by the difference after clearing row animation.
        if (Config.RealHeight < 920)
        {
            // 本來沒有滾動也要滾回，不然位置會不正確
            float height = 920 - Config.RealHeight;
            GameObject go = GetModuleObject("Activity/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        // Highlights the "Copper" row after the optional scroll.
        ShowActivityRender("Copper");
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action65004()
    {
        mArrow.Hide();
        CreateTalker(158);
    }
    
    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action65005()
    {
        HideTalker();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// 登頂指引
    /// </summary>
    public void Action66000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action66001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action66002()
    {
        // 鬥劍活動才有滾動效果，小手機看不到鬥劍
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 介紹鬥劍
    /// </summary>
    public void Action66003()
    {
        // Screens shorter than 1056 scroll the training list by the difference. Row animation is
        // not cleared here.
        if (Config.RealHeight < 1056)
        {
            // 本來沒有滾動也要滾回，不然位置會不正確
            float height = 1056 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }

        ShowTrainingRender("Fighting");
    }

    /// <summary>
    /// 展開介紹
    /// </summary>
    public void Action66004()
    {
        // The fight button of the first background is highlighted. Its one-shot click advances.
        string node = "Fighting/BackgroundOne/FightButton";
        GameObject go = GetModuleObject(node);

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 120);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action66005()
    {
        mArrow.Hide();
        CreateTalker(162);
    }
    
    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action66006()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the hero buff lesson with the same popup pattern.
    /// </summary>
    public void Action67000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Highlights the Hero sub-navigation.
    /// </summary>
    public void Action67001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Hero");
    }

    /// <summary>
    /// Adds a toggle listener without the one-shot flag and shows nothing. The tab's next change
    /// runs Action67003, and the change after that runs Action67004.
    /// </summary>
    public void Action67002()
    {
        GameObject go = GetModuleObject("Hero/Menu/TabBuff");
        UIToggle toggle = go.GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, NextAction);
    }
    
    /// <summary>
    /// 做效果
    /// </summary>
    public void Action67003()
    {
        // Highlights the buff tab. The listener from Action67002 is still attached and advances on
        // the next change.
        GameObject go = GetModuleObject("Hero/Menu/TabBuff");

        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 70);
    }

    /// <summary>
    /// Removes the listener added in Action67002 before dialogue 163.
    /// </summary>
    public void Action67004()
    {
        GameObject go = GetModuleObject("Hero/Menu/TabBuff");
        UIToggle toggle = go.GetComponent<UIToggle>();
        EventDelegate.Remove(toggle.onChange, NextAction);

        mArrow.Hide();
        CreateTalker(163);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action67005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the tactics lesson with the same popup pattern.
    /// </summary>
    public void Action68000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Highlights the Tactics sub-navigation.
    /// </summary>
    public void Action68001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Tactics");
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 159.
    /// </summary>
    public void Action68002()
    {
        mArrow.Hide();
        CreateTalker(159);
    }

    /// <summary>
    /// Hides the talker, then highlights the compose button. Its one-shot click advances.
    /// </summary>
    public void Action68003()
    {
        HideTalker();

        GameObject go = GetModuleObject("Tactics/Check/Top/Compose");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 60);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// Waits for ComposeSucceed with the highlight cleared.
    /// </summary>
    public void Action68004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        TacticsModel model = ModelManager.GetModel<TacticsModel>();
        model.AddOnceObserver("ComposeSucceed", OnNextAction);
    }

    /// <summary>
    /// The strengthen tab is highlighted with the arrow along (0,1,0). Its one-shot onChange
    /// advances.
    /// </summary>
    public void Action68005()
    {
        GameObject go = GetModuleObject("Tactics/Menu/TabStrengthen");
        HELPER.Set(0, 1, 0);
        ShowGuideObject(go, HELPER, 70);
        UIToggle button = go.GetComponent<UIToggle>();
        EventDelegate.Add(button.onChange, NextAction, true);
    }

    /// <summary>
    /// A short wait gives the strengthen view time to open.
    /// </summary>
    public void Action68006()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// The fragment confirm button advances once when pressed.
    /// </summary>
    public void Action68007()
    {
        GameObject item = GetModuleObject("Tactics/Strengthen/Bottom/Fragment/Confirm");
        HELPER.Set(0, -1, 0);
        ShowGuideObject(item, HELPER, 60);
        UIButton button = item.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// A short wait gives the fragment popup time to appear.
    /// </summary>
    public void Action68008()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// The confirm button in the fragment-use popup advances once when pressed.
    /// </summary>
    public void Action68009()
    {
        string node = "Tactics/Strengthen/Center/TacticsUseFragmentPopup(Clone)/Confirm";
        GameObject item = GetModuleObject(node);
        HELPER.Set(0, -1, 0);
        ShowGuideObject(item, HELPER, 80);
        UIButton button = item.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// Waits for StrengthenSucceed with the highlight cleared.
    /// </summary>
    public void Action68010()
    {
        mArrow.Hide();
        mOverlay.Hide();
        TacticsModel model = ModelManager.GetModel<TacticsModel>();
        model.AddOnceObserver("StrengthenSucceed", OnNextAction);
    }

    public void Action68011()
    {
        CreateTalker(160);
    }

    /// <summary>
    /// Hides the current module before the Stone sub-navigation is highlighted.
    /// </summary>
    public void Action68012()
    {
        HideTalker();
        ModuleManager.Hide();
        ShowNavigation("AnchorBottom/SubNavigations/Stone");
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 161.
    /// </summary>
    public void Action68013()
    {
        mArrow.Hide();
        CreateTalker(161);
    }

    /// <summary>
    /// Hides the talker and highlights the Activity navigation.
    /// </summary>
    public void Action68014()
    {
        HideTalker();
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// Half-second wait for the activity list.
    /// </summary>
    public void Action68015()
    {
        DelayCallNext(0.5f);
    }

    public void Action68016()
    {
        // The scroll is applied with no height check. The shift is 1140 minus the screen height,
        // whatever its sign.
        float height = 1140 - Config.RealHeight;
        GameObject go = GetModuleObject("Activity/ScrollView");
        UIScrollView scrollView = go.GetComponent<UIScrollView>();
        UIListContent content = go.GetComponentInChildren<UIListContent>();
        content.ClearAnimate();
        scrollView.MoveRelative(new Vector3(0, height, 0));
        ShowActivityRender("Explore");
    }

    /// <summary>
    /// Waits for the explore model's InitSucceed with the highlight cleared.
    /// </summary>
    public void Action68017()
    {
        mArrow.Hide();
        mOverlay.Hide();
        ExploreModel model = ModelManager.GetModel<ExploreModel>();
        model.AddOnceObserver("InitSucceed", OnNextAction);
    }

    public void Action68018()
    {
        string node = "Explore/Content/ScrollView/Layout";
        GameObject go = GetModuleObject(node);

        UIDragScrollView[] drags = go.GetComponentsInChildren<UIDragScrollView>();
        HELPER.Set(0, -1, 0);
        // The second drag row is highlighted with a y offset of -85. Its drag is disabled until
        // ClickRender runs.
        ShowGuideObject(drags[1].gameObject, HELPER, 120, 0, -85);
        drags[1].enabled = false;
        UIEventListener.Get(drags[1].gameObject).onClick += ClickRender;
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 164.
    /// </summary>
    public void Action68019()
    {
        mArrow.Hide();
        CreateTalker(164);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action68020()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the collect lesson with the same popup pattern.
    /// </summary>
    public void Action69000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Highlights the Training navigation.
    /// </summary>
    public void Action69001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// Half-second wait for the training list.
    /// </summary>
    public void Action69002()
    {
        DelayCallNext(0.5f);
    }

    public void Action69003()
    {
        // Screens shorter than 900 scroll by the difference before the row is highlighted.
        if (Config.RealHeight < 900)
        {
            float height = 900 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        ShowTrainingRender("CollectActivity");
    }

    /// <summary>
    /// Hides the arrow and waits 0.5 s.
    /// </summary>
    public void Action69004()
    {
        mArrow.Hide();
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// If the tab grid has no toggles yet, BackAction reruns Action69004's wait. Otherwise toggle 1
    /// is highlighted.
    /// </summary>
    public void Action69005()
    {
        GameObject go = GetModuleObject("CollectActivity/TopCanvas/Tab/Grid");
        UIToggle[] buttons = go.GetComponentsInChildren<UIToggle>();
        if (buttons.Length == 0)
        {
            BackAction();
            return;
        }

        HELPER.Set(0, -1, 0);
        ShowGuideObject(buttons[1].gameObject, HELPER);
        EventDelegate.Add(buttons[1].onChange, NextAction, true);
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 165.
    /// </summary>
    public void Action69006()
    {
        mArrow.Hide();
        CreateTalker(165);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action69007()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the HellBattle lesson with the same popup pattern.
    /// </summary>
    public void Action70000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Highlights the Training navigation.
    /// </summary>
    public void Action70001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// Half-second wait for the training list.
    /// </summary>
    public void Action70002()
    {
        DelayCallNext(0.5f);
    }

    public void Action70003()
    {
        // Screens shorter than 1020 scroll by the difference before "HellBattle" is highlighted.
        if (Config.RealHeight < 1020)
        {
            float height = 1020 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        ShowTrainingRender("HellBattle");
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 166.
    /// </summary>
    public void Action70004()
    {
        mArrow.Hide();
        CreateTalker(166);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action70005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// Same opening and scroll as the 69000 lesson. The difference is the toggle chosen later.
    /// </summary>
    public void Action71000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// Highlights the Training navigation.
    /// </summary>
    public void Action71001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// Half-second wait for the training list.
    /// </summary>
    public void Action71002()
    {
        DelayCallNext(0.5f);
    }

    public void Action71003()
    {
        // The same 900 threshold as Action69003 is used.
        if (Config.RealHeight < 900)
        {
            float height = 900 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        ShowTrainingRender("CollectActivity");
    }

    /// <summary>
    /// Hides the arrow and waits 0.5 s.
    /// </summary>
    public void Action71004()
    {
        mArrow.Hide();
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// Uses toggle 2 instead of toggle 1. An empty grid reruns Action71004's wait.
    /// </summary>
    public void Action71005()
    {
        GameObject go = GetModuleObject("CollectActivity/TopCanvas/Tab/Grid");
        UIToggle[] buttons = go.GetComponentsInChildren<UIToggle>();
        if (buttons.Length == 0)
        {
            BackAction();
            return;
        }

        HELPER.Set(0, -1, 0);
        ShowGuideObject(buttons[2].gameObject, HELPER);
        EventDelegate.Add(buttons[2].onChange, NextAction, true);
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 167.
    /// </summary>
    public void Action71006()
    {
        mArrow.Hide();
        CreateTalker(167);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action71007()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 探寻活動
    /// </summary>
    public void Action72000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action72001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action72002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// Screens shorter than 1140 scroll by the difference before "Expedition" is highlighted.
    /// </summary>
    public void Action72003()
    {
        if (Config.RealHeight < 1140)
        {
            float height = 1140 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }
        ShowTrainingRender("Expedition");
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 244.
    /// </summary>
    public void Action72004()
    {
        mArrow.Hide();
        CreateTalker(244);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action72005()
    {
        HideTalker();
        Destroy(gameObject);
    }

    /// <summary>
    /// 連攜陣型指引
    /// </summary>
    public void Action73000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示連攜
    /// </summary>
    public void Action73001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Linkage");
    }

    /// <summary>
    /// 等待連攜
    /// </summary>
    public void Action73002()
    {
        LinkageModel linkage = ModelManager.GetModel<LinkageModel>();
        // Advances on the linkage model's InitSucced.
        linkage.AddOnceObserver("InitSucced", OnNextAction);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action73003()
    {
        CreateTalker(241);
    }

    /// <summary>
    /// Hides the talker, then highlights the strengthen tab with HELPER as left by earlier steps.
    /// Its one-shot onChange advances.
    /// </summary>
    public void Action73004()
    {
        HideTalker();

        GameObject go = GetModuleObject("Linkage/Top/Style1/TabStrengthen");
        ShowGuideObject(go, HELPER);
        UIToggle toggle = go.GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, NextAction, true);
    }

    /// <summary>
    /// A short wait gives the strengthen list time to fill.
    /// </summary>
    public void Action73005()
    {
        DelayCallNext(0.1f);
    }

    /// <summary>
    /// With no strengthen rows yet, BackAction reruns Action73005's wait. Otherwise the first row's
    /// button is used.
    /// </summary>
    public void Action73006()
    {
        string node = "Linkage/ScrollView/Layout";
        GameObject go = GetModuleObject(node);
        UILinkageStrengthenRender[] tops = go.GetComponentsInChildren<UILinkageStrengthenRender>();
        if (tops.Length == 0)
        {
            BackAction();
            return;
        }

        UIButton button = UnityHelper.GetButton(tops[0], "Button");
        ShowGuideObject(button.gameObject, HELPER);
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 242.
    /// </summary>
    public void Action73007()
    {
        mArrow.Hide();
        CreateTalker(242);
    }

    /// <summary>
    /// The popup's close button advances once when pressed.
    /// </summary>
    public void Action73008()
    {
        HideTalker();

        GameObject go = GetModuleObject("Linkage/LinkageStrengthenPopup(Clone)/Close");
        ShowGuideObject(go, HELPER);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// The second row's Tips node is highlighted with 100 added to the height. AddClick comes after
    /// ShowGuideObject, so a tap anywhere advances.
    /// </summary>
    public void Action73009()
    {
        string node = "Linkage/ScrollView/Layout";
        GameObject go = GetModuleObject(node);
        UILinkageStrengthenRender[] tops = go.GetComponentsInChildren<UILinkageStrengthenRender>();

        GameObject button = UnityHelper.GetObject(tops[1], "Tips");
        ShowGuideObject(button, HELPER, 0, 0, 0, 0, 100);
        AddClick(NextAction);
    }

    /// <summary>
    /// Hides the arrow and shows dialogue 243.
    /// </summary>
    public void Action73010()
    {
        mArrow.Hide();
        CreateTalker(243);
    }

    /// <summary>
    /// Hides the talker and ends the lesson.
    /// </summary>
    public void Action73011()
    {
        HideTalker();

        Destroy(gameObject);
    }

    /// <summary>
    /// 龍獸鍛造指引
    /// </summary>
    public void Action74000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 龍獸進入界面
    /// </summary>
    public void Action74001()
    {
        ShowNavigation("AnchorBottom/SubNavigations/Dragon");
    }

    /// <summary>
    /// 等待龍獸
    /// </summary>
    public void Action74002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 龍獸引導
    /// </summary>
    public void Action74003()
    {
        GameObject go = GetModuleObject("Dragon/Border/BtnForge");
        ShowGuideObject(go, HELPER);
        UIButton button = go.GetComponent<UIButton>();
        // Registered without the one-shot flag, so the forge button keeps this delegate.
        EventDelegate.Add(button.onClick, NextAction);
    }

    /// <summary>
    /// Clears the highlight before dialogue 260.
    /// </summary>
    public void Action74004()
    {
        mArrow.Hide();
        mOverlay.Hide();
        CreateTalker(260);
    }

    /// <summary>
    /// 關閉對話
    /// </summary>
    public void Action74005()
    {
        HideTalker();

        Destroy(gameObject);
    }

    /// <summary>
    /// 突破提示指引
    /// </summary>
    public void Action76000()
    {
        // 無法再突破時退出提示
        if (!Config.Awaken)
        {
            // Without Config.Awaken the intro is skipped. The jump to 76004 destroys the guide.
            JumpAction(76004);
            return;
        }

        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 修練步驟
    /// </summary>
    public void Action76001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }
    
    /// <summary>
    /// 修練
    /// </summary>
    public void Action76002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 突破
    /// </summary>
    public void Action76003()
    {
        // The training list always scrolls by 1380 minus the screen height before "Awake" is
        // highlighted.
        float height = 1380 - Config.RealHeight;
        GameObject go = GetModuleObject("Training/ScrollView");
        UIScrollView scrollView = go.GetComponent<UIScrollView>();
        UIListContent content = go.GetComponentInChildren<UIListContent>();
        content.ClearAnimate();
        scrollView.MoveRelative(new Vector3(0, height, 0));
        ShowTrainingRender("Awake");
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void Action76004()
    {
        mArrow.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// 天命玉器指引
    /// </summary>
    public void Action77000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 活動步驟
    /// </summary>
    public void Action77001()
    {
        ShowNavigation("AnchorBottom/Navigations/Activity");
    }

    /// <summary>
    /// 等待活動
    /// </summary>
    public void Action77002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 天命
    /// </summary>
    public void Action77003()
    {
        // The activity list always scrolls by 1260 minus the screen height before
        // "TreasureEvoluation" is highlighted.
        float height = 1260 - Config.RealHeight;
        GameObject go = GetModuleObject("Activity/ScrollView");
        UIScrollView scrollView = go.GetComponent<UIScrollView>();
        UIListContent content = go.GetComponentInChildren<UIListContent>();
        content.ClearAnimate();
        scrollView.MoveRelative(new Vector3(0, height, 0));
        ShowActivityRender("TreasureEvoluation");
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action77004()
    {
        mArrow.Hide();
        CreateTalker(261);
    }

    /// <summary>
    /// 關閉對話
    /// </summary>
    public void Action77005()
    {
        HideTalker();

        Destroy(gameObject);
    }

    /// <summary>
    /// 天命提示指引
    /// </summary>
    public void Action78000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示天命
    /// </summary>
    public void Action78001()
    {
        ShowNavigation("AnchorBottom/Navigations/Formation");
    }

    /// <summary>
    /// 等待天命
    /// </summary>
    public void Action78002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 武將界面伙伴關係
    /// </summary>
    public void Action78003()
    {
        string node = "Formation/Lineup/HeadPanel/Partner";
        GameObject go = GetModuleObject(node);
        
        // The partner button is highlighted with the arrow along (0,1,0).
        HELPER.Set(0, 1, 0);
        ShowGuideObject(go, HELPER, 64);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }
    
    /// <summary>
    /// 顯示伙伴網格
    /// </summary>
    public void Action78004()
    {
        DelayCallNext(0.5f);
    }
    
    /// <summary>
    /// 點面板關閉
    /// </summary>
    public void Action78005()
    {
        // The ToAttribute button of the partner panel advances once when pressed.
        string node = "Formation/Lineup/FormationPartner/Buttons/ToAttribute";
        GameObject go = GetModuleObject(node);
        
        HELPER.Set(0, -1, 0);
        ShowGuideObject(go, HELPER, 64);
        UIButton button = go.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action78006()
    {
        mArrow.Hide();
        CreateTalker(262);
    }

    /// <summary>
    /// 關閉對話
    /// </summary>
    public void Action78007()
    {
        HideTalker();

        Destroy(gameObject);
    }

    /// <summary>
    /// 聚魂提示指引
    /// </summary>
    public void Action79000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action79001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練
    /// </summary>
    public void Action79002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 聚魂展示
    /// </summary>
    public void Action79003()
    {
        // The training list always scrolls by 1500 minus the screen height before "TreasureStone"
        // is highlighted.
        float height = 1500 - Config.RealHeight;
        GameObject go = GetModuleObject("Training/ScrollView");
        UIScrollView scrollView = go.GetComponent<UIScrollView>();
        UIListContent content = go.GetComponentInChildren<UIListContent>();
        content.ClearAnimate();
        scrollView.MoveRelative(new Vector3(0, height, 0));
        ShowTrainingRender("TreasureStone");
    }
    
    /// <summary>
    /// 對話
    /// </summary>
    public void Action79004()
    {
        mArrow.Hide();
        CreateTalker(264);
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action79005()
    {
        HideTalker();

        // A second intro in the same lesson. The popup gets the "AttributeGame" open conditions
        // instead of the model's Open value, and closing it continues.
        mPopup.Data = XmlModel.Get<XmlOpenConditions>("AttributeGame");
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action79006()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練
    /// </summary>
    public void Action79007()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 比拼
    /// </summary>
    public void Action79008()
    {
        // The training list always scrolls by 1260 minus the screen height before "AttributeGame"
        // is highlighted.
        float height = 1260 - Config.RealHeight;
        GameObject go = GetModuleObject("Training/ScrollView");
        UIScrollView scrollView = go.GetComponent<UIScrollView>();
        UIListContent content = go.GetComponentInChildren<UIListContent>();
        content.ClearAnimate();
        scrollView.MoveRelative(new Vector3(0, height, 0));
        ShowTrainingRender("AttributeGame");
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action79009()
    {
        mArrow.Hide();
        CreateTalker(263);
    }

    /// <summary>
    /// 關閉對話
    /// </summary>
    public void Action79010()
    {
        HideTalker();

        Destroy(gameObject);
    }
    
    /// <summary>
    /// 神兵指引
    /// </summary>
    public void Action81000()
    {
        mPopup.Data = mModel.Open;
        mPopup.onClose = NextAction;
    }

    /// <summary>
    /// 提示修練
    /// </summary>
    public void Action81001()
    {
        ShowNavigation("AnchorBottom/Navigations/Training");
    }

    /// <summary>
    /// 等待修練顯示
    /// </summary>
    public void Action81002()
    {
        DelayCallNext(0.5f);
    }

    /// <summary>
    /// 介紹神兵
    /// </summary>
    public void Action81003()
    {
        // Screens shorter than 900 scroll by the difference, as in the other CollectActivity
        // lessons.
        if (Config.RealHeight < 900)
        {
            // 本來沒有滾動也要滾回，不然位置會不正確
            float height = 900 - Config.RealHeight;
            GameObject go = GetModuleObject("Training/ScrollView");
            UIScrollView scrollView = go.GetComponent<UIScrollView>();
            UIListContent content = go.GetComponentInChildren<UIListContent>();
            content.ClearAnimate();
            scrollView.MoveRelative(new Vector3(0, height, 0));
        }

        // Highlights the "CollectActivity" row.
        ShowTrainingRender("CollectActivity");
    }

    /// <summary>
    /// 對話
    /// </summary>
    public void Action81004()
    {
        mArrow.Hide();
        // Hides the arrow and shows dialogue 265.
        CreateTalker(265);
    }
    
    /// <summary>
    /// 結束對話
    /// </summary>
    public void Action81005()
    {
        HideTalker();
        // The talker is hidden before the guide is destroyed, which ends this lesson.
        Destroy(gameObject);
    }
}
