/*
 * Shows a magic-battle tournament bracket as four NGUI grids placed side by side, one per round,
 * which the player pages between with a UICenterOnChild scroller. Start sizes the clip panel and
 * the grid cells from Config.RealHeight and subscribes to the model's "cheerBattleResult"
 * notification. The owner then assigns LeftTime and Data, and CommitData rebuilds one item
 * renderer per battle, wires each to OnCheer and starts a countdown timer. OnCheer either opens
 * the shared MatchMagicCheerPopup or requests a battle report. A successful cheer comes back
 * through OnCheerBattleResult, which clears the sup flag on every rendered battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicBattleRevise : UIAutoCommitBehaviour
{
    /// <summary>
    /// Scroller whose children include objects named Grid2, Grid4, Grid8 and Grid16; OnMoveFinish
    /// matches its centered child by those names.
    /// </summary>
    public UICenterOnChild Grid;

    private UIPanel mPnlRevise;

    private Transform mGridRevise;

    private UIGrid mLst2;

    private UIGrid mLst4;

    private UIGrid mLst8;

    private UIGrid mLst16;

    /// <summary>
    /// Items that CommitData creates under each round's grid. OnCheerBattleResult and clearGameObj
    /// walk only these lists, so every item parented to a grid must also be added to the matching
    /// list.
    /// </summary>
    private IList<GameObject> mGame2;

    private IList<GameObject> mGame4;

    private IList<GameObject> mGame8;

    private IList<GameObject> mGame16;

    private UILabel mLblLeftTime;

    private UILabel mLblRun;

    private MatchMagicCheerPopup mMatchMagicCheerPopup;

    private MatchMagicalModel mMatchMagicalModel;

    private IList<MagicBattleReviseVO> mData;

    /// <summary>
    /// Countdown value that SetLeftTime formats as hours, minutes and seconds. TimeHandler
    /// subtracts one per tick, and a value of zero or less shows the finished text instead of a
    /// countdown.
    /// </summary>
    private int mLeftTime;

    protected override void Start()
    {
        // Visible height of the revise panel: screen height less 343 units of fixed layout. For a
        // RealHeight of 960 this is 617.
        int num = (int)Config.RealHeight - 50 - 100 - 43 - 150;
        this.mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
        this.mMatchMagicalModel.AddObserver("cheerBattleResult", new NotificationObserver(this.OnCheerBattleResult));
        UITexture uITexture = UnityHelper.Get<UITexture>(base.transform, "Background");
        // Centres the background half a screen below this object's origin; the grid is later
        // aligned to the same y.
        uITexture.transform.localPosition = new Vector3(0f, (float)(-(int)Config.RealHeight / 2));
        this.mPnlRevise = UnityHelper.Get<UIPanel>(base.transform, "RevisePnl");
        Vector4 baseClipRegion = this.mPnlRevise.baseClipRegion;
        // The clip height becomes num and its centre moves down by half of it, so the clipped area
        // starts at the panel origin and extends downward; with num 617 the centre y is -308.5.
        baseClipRegion.w = (float)num;
        baseClipRegion.y = -baseClipRegion.w / 2f;
        this.mPnlRevise.baseClipRegion = baseClipRegion;
        this.mPnlRevise.transform.localPosition = new Vector3(0f, 0f, 0f);
        this.mGridRevise = UnityHelper.Get<Transform>(this.mPnlRevise, "Grid");
        this.mGridRevise.transform.localPosition = new Vector3(0f, uITexture.transform.localPosition.y, 0f);
        // num already contains -(int)RealHeight - 343, so this always works out to 607 before the
        // clamp. num2 is therefore the smaller of 607 and num: 607 at RealHeight 960, and 457 at
        // RealHeight 800.
        int num2 = num - (int)Config.RealHeight + 950;
        num2 = ((num2 <= num) ? num2 : num);
        this.mLst2 = UnityHelper.Get<UIGrid>(this.Grid, "Grid2");
        this.mLst2.pivot = UIWidget.Pivot.Center;
        // Two cells per column height, using integer division: 607 gives 303.
        this.mLst2.cellHeight = (float)(num2 / 2);
        // Each grid's BoxCollider is 610 wide and as tall as the whole visible column, so the full
        // column area has a collider and not only its items.
        this.mLst2.GetComponent<BoxCollider>().size = new Vector2(610f, (float)num);
        this.mLst2.transform.localPosition = new Vector3(0f, 100f);
        this.mLst4 = UnityHelper.Get<UIGrid>(this.Grid, "Grid4");
        this.mLst4.arrangement = UIGrid.Arrangement.Vertical;
        this.mLst4.pivot = UIWidget.Pivot.Center;
        this.mLst4.cellHeight = (float)(num2 / 2);
        this.mLst4.GetComponent<BoxCollider>().size = new Vector2(610f, (float)num);
        this.mLst4.transform.localPosition = new Vector3(640f, 80f);
        this.mLst8 = UnityHelper.Get<UIGrid>(this.Grid, "Grid8");
        this.mLst8.pivot = UIWidget.Pivot.Center;
        // A quarter of the height plus 15, with a floor of 169. For 607 this gives 151 + 15 = 166,
        // so the floor 169 is used.
        this.mLst8.cellHeight = (float)((num2 / 4 + 15 < 169) ? 169 : (num2 / 4 + 15));
        this.mLst8.GetComponent<BoxCollider>().size = new Vector2(610f, (float)num);
        this.mLst16 = UnityHelper.Get<UIGrid>(this.Grid, "Grid16");
        this.mLst16.pivot = UIWidget.Pivot.Center;
        // Same rule with an offset of 12 and a floor of 159. For 607 this gives 163; for 457 it
        // gives 126, so 159 is used.
        this.mLst16.cellHeight = (float)((num2 / 4 + 12 < 159) ? 159 : (num2 / 4 + 12));
        if (Config.RealHeight < 960f)
        {
            // cellWidth is in grid units before scaling, so 350 at a scale of 0.85 spans about
            // 297.5 on screen, close to the 300 used at full scale.
            this.mLst16.cellWidth = 350f;
            this.mLst16.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        }
        else
        {
            this.mLst16.cellWidth = 300f;
            this.mLst16.transform.localScale = Vector3.one;
        }
        this.mLst16.GetComponent<BoxCollider>().size = new Vector2(610f, (float)num);
        this.mLst16.transform.localPosition = new Vector3(2048f, 3f);
        this.mGame2 = new List<GameObject>();
        this.mGame4 = new List<GameObject>();
        this.mGame8 = new List<GameObject>();
        this.mGame16 = new List<GameObject>();
        this.mLblRun = UnityHelper.Get<UILabel>(base.transform, "LabelPnl/LabelRun");
        this.mLblRun.transform.localPosition = new Vector3(0f, -210f, 0f);
        // The popup sits half a screen down and stays hidden until OnCheer receives "cheercheck".
        this.mMatchMagicCheerPopup = UnityHelper.Get<MatchMagicCheerPopup>(base.transform, "CheerPopup");
        this.mMatchMagicCheerPopup.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);
        this.mMatchMagicCheerPopup.gameObject.SetActive(false);
        // OnMoveFinish runs each time the scroller centres a child, which keeps the round title in
        // step with the visible page.
        this.Grid.onCenter = new UICenterOnChild.OnCenterCallback(this.OnMoveFinish);
        this.mLblLeftTime = UnityHelper.Get<UILabel>(base.transform, "LabelPnl/LabelLeftTime");
        this.mLblLeftTime.text = string.Empty;
        this.mLblLeftTime.transform.localPosition = new Vector3(305f, -210f, 0f);
        Transform transform = UnityHelper.Get<Transform>(base.transform, "LabelPnl");
        transform.localPosition = new Vector3(0f, 20f);
        // Every field used by CommitData, OnMoveFinish and TimeHandler is assigned above, before
        // base.Start() is called.
        base.Start();
    }

    private void OnDestroy()
    {
        // The null check skips removal when Start never assigned the model. Nulling the field
        // keeps a repeated call from removing the observer again.
        if (this.mMatchMagicalModel != null)
        {
            this.mMatchMagicalModel.RemoveObserver("cheerBattleResult", new NotificationObserver(this.OnCheerBattleResult));
            this.mMatchMagicalModel = null;
        }
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
    }

    private void OnCheerBattleResult(object data)
    {
        // Builds the success message from the Name, Sliver and MoneyBack values that
        // MatchMagicCheerPopup wrote into the model when the player picked a side and a bet.
        LabelAlert.Show(string.Concat(new object[]
        {
            "成功對",
            this.mMatchMagicalModel.Name,
            "助威",
            this.mMatchMagicalModel.Sliver,
            "銀幣，獲勝後可獲得",
            this.mMatchMagicalModel.MoneyBack,
            "金判的分紅獎勵"
        }), null);
        this.mMatchMagicCheerPopup.gameObject.SetActive(false);
        // Every battle in all four rounds gets sup set to 0 and its data reassigned.
        // MatchBattleItemRenderer.CommitData turns sup 0 into a disabled cheer button. The
        // component type fetched here must match the prefab that CommitData used for that round:
        // head items for mGame16 and mGame8, card items for mGame4 and mGame2.
        for (int i = 0; i < this.mGame16.Count; i++)
        {
            MatchBattleItemRenderer component = this.mGame16[i].GetComponent<MatchBattleItemRenderer>();
            MagicBattleInfo magicBattleInfo = (MagicBattleInfo)component.Data;
            magicBattleInfo.sup = 0;
            component.Data = magicBattleInfo;
        }
        for (int j = 0; j < this.mGame8.Count; j++)
        {
            MatchBattleItemRenderer component2 = this.mGame8[j].GetComponent<MatchBattleItemRenderer>();
            MagicBattleInfo magicBattleInfo2 = (MagicBattleInfo)component2.Data;
            magicBattleInfo2.sup = 0;
            component2.Data = magicBattleInfo2;
        }
        for (int k = 0; k < this.mGame4.Count; k++)
        {
            MatchMagicalBattleCardItemRenderer component3 = this.mGame4[k].GetComponent<MatchMagicalBattleCardItemRenderer>();
            MagicBattleInfo magicBattleInfo3 = (MagicBattleInfo)component3.Data;
            magicBattleInfo3.sup = 0;
            component3.Data = magicBattleInfo3;
        }
        for (int l = 0; l < this.mGame2.Count; l++)
        {
            MatchMagicalBattleCardItemRenderer component4 = this.mGame2[l].GetComponent<MatchMagicalBattleCardItemRenderer>();
            MagicBattleInfo magicBattleInfo4 = (MagicBattleInfo)component4.Data;
            magicBattleInfo4.sup = 0;
            component4.Data = magicBattleInfo4;
        }
    }

    private void OnMoveFinish(GameObject go)
    {
        // Picks the round title from XmlDuelRule by the centered grid's name, using the same round
        // ids that CommitData matches: Grid2 777705, Grid4 777704, Grid8 777703, Grid16 777702.
        // Any other name leaves the label unchanged.
        GameObject centeredObject = this.Grid.centeredObject;
        if (centeredObject.name == "Grid2")
        {
            this.mLblRun.text = XmlModel.Get<XmlDuelRule>(777705).duel_round;
        }
        if (centeredObject.name == "Grid4")
        {
            this.mLblRun.text = XmlModel.Get<XmlDuelRule>(777704).duel_round;
        }
        if (centeredObject.name == "Grid8")
        {
            this.mLblRun.text = XmlModel.Get<XmlDuelRule>(777703).duel_round;
        }
        if (centeredObject.name == "Grid16")
        {
            this.mLblRun.text = XmlModel.Get<XmlDuelRule>(777702).duel_round;
        }
        this.mLblRun.MakePixelPerfect();
        // Keeps the scroller's x but pins its y 20 units below half the screen height; for
        // RealHeight 960 that is -500.
        this.Grid.transform.localPosition = new Vector3(this.Grid.transform.localPosition.x, -Config.RealHeight / 2f - 20f);
    }

    /// <summary>
    /// Destroys every item, empties the lists and then hides all four grids. CommitData reactivates
    /// only the grids whose round appears in the new data, so rounds missing from it stay hidden.
    /// </summary>
    private void clearGameObj()
    {
        for (int i = 0; i < this.mGame16.Count; i++)
        {
            UnityEngine.Object.Destroy(this.mGame16[i].gameObject);
        }
        this.mGame16.Clear();
        for (int j = 0; j < this.mGame8.Count; j++)
        {
            UnityEngine.Object.Destroy(this.mGame8[j].gameObject);
        }
        this.mGame8.Clear();
        for (int k = 0; k < this.mGame4.Count; k++)
        {
            UnityEngine.Object.Destroy(this.mGame4[k].gameObject);
        }
        this.mGame4.Clear();
        for (int l = 0; l < this.mGame2.Count; l++)
        {
            UnityEngine.Object.Destroy(this.mGame2[l].gameObject);
        }
        this.mGame2.Clear();
        this.mLst2.gameObject.SetActive(false);
        this.mLst4.gameObject.SetActive(false);
        this.mLst8.gameObject.SetActive(false);
        this.mLst16.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the panel to the first page (offset 0, the Grid2 position) and stops the countdown;
    /// nothing happens before Start has found the panel. Because mLeftTime becomes 0, a later
    /// commit without a new LeftTime shows the finished text.
    /// </summary>
    public void ResetPnlPos()
    {
        if (this.mPnlRevise != null)
        {
            this.mPnlRevise.clipOffset = new Vector2(0f, 0f);
            this.mPnlRevise.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.mLeftTime = 0;
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
        }
    }

    /// <summary>
    /// Handles events from the item renderers. "cheercheck" hands the battle to the popup and shows
    /// it; "play" asks ReportModel for the report keyed by the battle's battle_key. Any other type
    /// is ignored.
    /// </summary>
    private void OnCheer(string type, object data)
    {
        if (type == "cheercheck")
        {
            this.mMatchMagicCheerPopup.gameObject.SetActive(true);
            this.mMatchMagicCheerPopup.Data = data;
            this.mMatchMagicCheerPopup.InvalidNow();
        }
        if (type == "play")
        {
            ReportModel model = ModelManager.GetModel<ReportModel>();
            MagicBattleInfo magicBattleInfo = (MagicBattleInfo)data;
            model.DoReport(magicBattleInfo.battle_key);
        }
    }

    /// <summary>
    /// Formats a count as HH:MM:SS, padding each part to two digits: 3725 becomes 01:02:05. Hours
    /// do not wrap, so 90000 gives 25:00:00.
    /// </summary>
    private string SetLeftTime(int time)
    {
        int num = time / 3600;
        int num2 = time / 60 % 60;
        int num3 = time % 60;
        string text = string.Empty;
        if (num < 10)
        {
            text += "0";
        }
        text = text + num + ":";
        if (num2 < 10)
        {
            text += "0";
        }
        text = text + num2 + ":";
        if (num3 < 10)
        {
            text += "0";
        }
        return text + num3;
    }

    private void TimeHandler()
    {
        // The decrement comes before formatting, so the label on this tick already shows the new
        // value. When the value reaches 0, the countdown text is replaced and the handler
        // unregisters itself.
        this.mLeftTime--;
        this.mLblLeftTime.text = "開戰時間:\n" + this.SetLeftTime(this.mLeftTime);
        this.mLblLeftTime.MakePixelPerfect();
        if (this.mLeftTime <= 0)
        {
            this.mLblLeftTime.text = "上屆";
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
        }
    }

    public object Data
    {
        set
        {
            // The as cast accepts only a List<MagicBattleReviseVO>. Any other value, including
            // null or another IList type, leaves mData null, and CommitData then changes nothing.
            this.mData = (value as List<MagicBattleReviseVO>);
        }
    }

    /// <summary>
    /// Entries are matched by round id. For each battle, an item is instantiated under that round's
    /// grid, given the round's support and round values, and wired to OnCheer. The panel offset is
    /// set inside each round branch, so the last matching entry in mData decides which page shows:
    /// 1920 for 777702 down to 0 for 777705.
    /// </summary>
    protected override void CommitData()
    {
        if (this.mData != null)
        {
            this.clearGameObj();
            for (int i = 0; i < this.mData.Count; i++)
            {
                if (this.mData[i].round == 777702)
                {
                    this.mLst16.gameObject.SetActive(true);
                    for (int j = 0; j < this.mData[i].battle_info.Count; j++)
                    {
                        GameObject gameObject = AssetManager.LoadAtModule("MatchBattleHeadItemRenderer", "MatchMagical");
                        GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
                        gameObject2.transform.parent = this.mLst16.transform;
                        gameObject2.transform.localScale = Vector3.one;
                        gameObject2.transform.localPosition = Vector3.zero;
                        MatchBattleItemRenderer component = gameObject2.GetComponent<MatchBattleItemRenderer>();
                        // Copying support and round onto each battle lets the cheer popup list the
                        // bet options and send round_id without the parent entry.
                        this.mData[i].battle_info[j].support = this.mData[i].support;
                        this.mData[i].battle_info[j].round = this.mData[i].round;
                        component.Data = this.mData[i].battle_info[j];
                        component.eventHandler = new TypeEventHandler(this.OnCheer);
                        this.mGame16.Add(gameObject2);
                    }
                    // repositionNow makes UIGrid lay out the new children on its next update.
                    this.mLst16.repositionNow = true;
                    this.mPnlRevise.clipOffset = new Vector2(1920f, 0f);
                    this.mPnlRevise.transform.localPosition = new Vector3(-1920f, 0f, 0f);
                }
                if (this.mData[i].round == 777703)
                {
                    this.mLst8.gameObject.SetActive(true);
                    for (int k = 0; k < this.mData[i].battle_info.Count; k++)
                    {
                        GameObject gameObject3 = AssetManager.LoadAtModule("MatchBattleHeadItemRenderer", "MatchMagical");
                        GameObject gameObject4 = UnityEngine.Object.Instantiate(gameObject3) as GameObject;
                        gameObject4.transform.parent = this.mLst8.transform;
                        gameObject4.transform.localScale = Vector3.one;
                        gameObject4.transform.localPosition = Vector3.zero;
                        MatchBattleItemRenderer component2 = gameObject4.GetComponent<MatchBattleItemRenderer>();
                        this.mData[i].battle_info[k].support = this.mData[i].support;
                        this.mData[i].battle_info[k].round = this.mData[i].round;
                        component2.Data = this.mData[i].battle_info[k];
                        component2.eventHandler = new TypeEventHandler(this.OnCheer);
                        this.mGame8.Add(gameObject4);
                    }
                    this.mLst8.repositionNow = true;
                    this.mPnlRevise.clipOffset = new Vector2(1280f, 0f);
                    this.mPnlRevise.transform.localPosition = new Vector3(-1280f, 0f, 0f);
                }
                if (this.mData[i].round == 777704)
                {
                    this.mLst4.gameObject.SetActive(true);
                    for (int l = 0; l < this.mData[i].battle_info.Count; l++)
                    {
                        GameObject gameObject5 = AssetManager.LoadAtModule("MatchMagicalBattleCardItemRenderer", "MatchMagical");
                        GameObject gameObject6 = UnityEngine.Object.Instantiate(gameObject5) as GameObject;
                        gameObject6.transform.parent = this.mLst4.transform;
                        gameObject6.transform.localScale = Vector3.one;
                        gameObject6.transform.localPosition = Vector3.zero;
                        MatchMagicalBattleCardItemRenderer component3 = gameObject6.GetComponent<MatchMagicalBattleCardItemRenderer>();
                        this.mData[i].battle_info[l].support = this.mData[i].support;
                        this.mData[i].battle_info[l].round = this.mData[i].round;
                        component3.Data = this.mData[i].battle_info[l];
                        component3.eventHandler = new TypeEventHandler(this.OnCheer);
                        this.mGame4.Add(gameObject6);
                    }
                    this.mLst4.repositionNow = true;
                    this.mPnlRevise.clipOffset = new Vector2(640f, 0f);
                    this.mPnlRevise.transform.localPosition = new Vector3(-640f, 0f, 0f);
                }
                if (this.mData[i].round == 777705)
                {
                    this.mLst2.gameObject.SetActive(true);
                    for (int m = 0; m < this.mData[i].battle_info.Count; m++)
                    {
                        GameObject gameObject7 = AssetManager.LoadAtModule("MatchMagicalBattleCardItemRenderer", "MatchMagical");
                        GameObject gameObject8 = UnityEngine.Object.Instantiate(gameObject7) as GameObject;
                        gameObject8.transform.parent = this.mLst2.transform;
                        gameObject8.transform.localScale = Vector3.one;
                        gameObject8.transform.localPosition = Vector3.zero;
                        MatchMagicalBattleCardItemRenderer component4 = gameObject8.GetComponent<MatchMagicalBattleCardItemRenderer>();
                        this.mData[i].battle_info[m].support = this.mData[i].support;
                        this.mData[i].battle_info[m].round = this.mData[i].round;
                        component4.Data = this.mData[i].battle_info[m];
                        component4.eventHandler = new TypeEventHandler(this.OnCheer);
                        this.mGame2.Add(gameObject8);
                    }
                    this.mLst2.repositionNow = true;
                    this.mPnlRevise.clipOffset = new Vector2(0f, 0f);
                    this.mPnlRevise.transform.localPosition = new Vector3(0f, 0f, 0f);
                }
            }
            // Recenter makes the scroller snap to a page after the layout change, which in turn
            // calls OnMoveFinish to set the round title.
            this.Grid.Recenter();
            this.mLblLeftTime.gameObject.SetActive(true);
            // mLeftTime is read here, so LeftTime has to be set before this commit runs.
            this.mLblLeftTime.text = "開戰時間:\n" + this.SetLeftTime(this.mLeftTime);
            this.mLblLeftTime.MakePixelPerfect();
            // Any earlier registration is removed first so a rebuild does not stack a second
            // countdown. A value of zero or less shows the finished text instead of starting a
            // countdown.
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
            if (this.mLeftTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.TimeHandler), 1f, -1);
            }
            else
            {
                this.mLblLeftTime.text = "上屆";
            }
        }
    }

    /// <summary>
    /// Setting this only stores the value; the countdown starts at the next CommitData.
    /// </summary>
    public int LeftTime
    {
        get
        {
            return this.mLeftTime;
        }
        set
        {
            this.mLeftTime = value;
        }
    }
}
