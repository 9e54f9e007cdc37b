/*
 * Runs the treasure evolution screen. The player picks an eligible treasure, chooses an evolution
 * mode with two check toggles that exclude each other, and sends the request through the model.
 * ChangePrice reads the stored progress value and the toggle state. From these it rebuilds the
 * price label, the button sprites and the output preview, and it stores the chosen mode in
 * mEvoluationTypeId. mOverlay is switched on while a tween or server request is pending and off
 * when the model reports success, failure or an error. After a result, ResetTreasure clears the
 * selection and re-reads the counters through OnInitSucceed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureEvoluationController : Controller
{
    private GameObject mTop;
    private GameObject mCenter;
    private GameObject mBottom;

    private GameObject mTreasure;
    private UISprite mArrow;
    private UISprite mOutput;

    private UILabel mLabelLingbao;
    private UILabel mLingbaoValue;
    private UIButton mBtnDescription;
    private UIButton mBtnShop;

    private UIListContent mListContentFailed;
    private GameObject mArrowFailed;
    protected UIToggle mCheckToggle1;
    protected UIToggle mCheckToggle2;
    private UIButton mButtonToggle2;
    private UIButton mButtonToggle1;

    private UIButton mBtnSupperEvolution;
    private UISprite mSpriteSupperEvolution;
    private UIProgressBar mProgress;
    private GameObject mProgressGo;
    private UILabel mLabelProgress;
    private UILabel mLabelDescription;
    private UILabel mLabelPrice;
    private UISprite mShine;
    private UISprite mFinger;

    private UILabel mLabelExtra1;
    private UILabel mLabelExtra2;
    private UILabel mLabelSuccessDesc;



    private UISprite mAdd;
    private UILabel mAddTips;

    private UIAnimation mEffect;
    private UISprite mOutputIcon;
    private UILabel mOutputName;

    private UIAddSpriteAtLabel mSpriteLabel;

    private ITreasureEvoluationModel mModel;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Set by CloseAddTreasureEventHandler when a treasure is chosen and cleared by ResetTreasure;
    /// OnClickEvoluation refuses to send while it is null or its etid is 0.
    /// </summary>
    private TreasureValue mSelectedTreasure;
    /// <summary>
    /// Only filled in mode 3, from the popup result in CloseSelectEventHandler; its item_id becomes
    /// the request's itemid.
    /// </summary>
    private TreasureValue mTargetTreasure;

    /// <summary>
    /// Written only by ChangePrice (1 plain, 2 and 3 from the toggles, 4 when progress is full) and
    /// read only by OnClickOutputIcon to pick the hint text.
    /// </summary>
    private int mEvoluationTypeId;

    private UIGoodsItemRenderer mGoodsItemRenderer;
    private UIGoodsItemRenderer mSuccessGoodsItemRenderer;
    private GameObject mOverlay;

    /// <summary>
    /// Progress threshold; the 100 is replaced in InitView by the third comma field of the spend
    /// string of XmlTreasureEvolved entry 4, and serves as both the progress bar denominator and
    /// the full-mode test in ChangePrice.
    /// </summary>
    private int mFullJiyuan = 100;

    /// <summary>
    /// InitView must run before InitEvent, because InitEvent attaches handlers to the widgets found
    /// there and ends by writing to its labels through OnInitSucceed.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mTop = UnityHelper.GetObject(transform, "Top");
        mCenter = UnityHelper.GetObject(transform, "Center");
        mBottom = UnityHelper.GetObject(transform, "Bottom");

        mTreasure = UnityHelper.GetObject(mCenter, "Treasure");
        mArrow = UnityHelper.GetSprite(mCenter, "Arrow");
        mOutput = UnityHelper.GetSprite(mCenter, "Output");

        // The failed marker is looked up under the arrow sprite; ChangePrice shows it only in the
        // plain mode 1.
        mArrowFailed = UnityHelper.GetObject(mArrow, "Failed");
        mLabelSuccessDesc = UnityHelper.GetLabel(mArrow, "Success/Label");

        mOverlay = UnityHelper.GetObject(transform, "BoxColider/Overlay");

        mLabelLingbao = UnityHelper.GetLabel(mTop, "Lingbao");
        mLingbaoValue = UnityHelper.GetLabel(mTop, "LingbaoValue");
        mBtnDescription = UnityHelper.GetButton(mTop, "Description");
        mBtnShop = UnityHelper.GetButton(mTop, "Shop");

        var contentFailed = UnityHelper.Get<UIPanel>(mCenter, "Output/Failed/ScrollView");
        mListContentFailed = contentFailed.GetComponentInChildren<UIListContent>();
        // The failure drop list reuses the GoodsItemRenderer prefab from the Controls module, and
        // its clicks go to OnClickItem.
        mListContentFailed.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mListContentFailed.eventHandler = OnClickItem;



        // Each toggle is fetched twice at the same path: as a UIToggle for its checked value and
        // as a UIButton so the other option can be greyed out and locked.
        mCheckToggle1 = UnityHelper.Get<UIToggle>(mBottom, "Extra/Extra1/CheckToggle");
        mCheckToggle2 = UnityHelper.Get<UIToggle>(mBottom, "Extra/Extra2/CheckToggle");
        mButtonToggle1 = UnityHelper.GetButton(mBottom, "Extra/Extra1/CheckToggle");
        mButtonToggle2 = UnityHelper.GetButton(mBottom, "Extra/Extra2/CheckToggle");
        mLabelExtra1 = UnityHelper.GetLabel(mBottom, "Extra/Extra1/Label");
        mLabelExtra2 = UnityHelper.GetLabel(mBottom, "Extra/Extra2/Label");

        mLabelExtra1.text = ColorConfig.GreenString + "必出橙寶";
        mLabelExtra2.text = ColorConfig.GreenString + "自選橙寶";

        mBtnSupperEvolution = UnityHelper.GetButton(mBottom, "SupperEvolution");
        mSpriteSupperEvolution = UnityHelper.GetSprite(mBottom, "SupperEvolution");

        mLabelPrice = UnityHelper.GetLabel(mBtnSupperEvolution, "Price");
        mSpriteLabel = mLabelPrice.GetComponentInChildren<UIAddSpriteAtLabel>();

        mProgress = UnityHelper.Get<UIProgressBar>(mBottom, "Progress/ProgressBar");
        mProgressGo = UnityHelper.GetObject(mBottom, "Progress");
        mLabelProgress = UnityHelper.GetLabel(mBottom, "Progress/Label");
        mLabelDescription = UnityHelper.GetLabel(mBottom, "Description");


        mShine = UnityHelper.GetSprite(mBottom, "Progress/Shine");
        mFinger = UnityHelper.GetSprite(mBottom, "Progress/Finger");

        // Shine and finger stay hidden until ChangePrice finds the progress full.
        mShine.gameObject.SetActive(false);
        mFinger.gameObject.SetActive(false);
        mLabelDescription.text = "機緣槽滿後，寶物進化必出成品橙寶";


        mAdd = UnityHelper.GetSprite(mCenter, "Treasure/Add");
        mAddTips = UnityHelper.GetLabel(mCenter, "Treasure/AddTips");
        mAddTips.text = "[FFFF00]請放置紫色品質寶物";

        mEffect = UnityHelper.Get<UIAnimation>(mCenter, "Treasure/Effect");
        mOutputIcon = UnityHelper.GetSprite(mCenter, "Output/Success/ScrollView/Listcontent/GoodsItemRenderer/Icon");
        mOutputName = UnityHelper.GetLabel(mCenter, "Output/Success/ScrollView/Listcontent/GoodsItemRenderer/Name");



        // A separate renderer instance is created inside the treasure slot to show the chosen
        // treasure. Its name label is hidden, and the instance stays inactive until a treasure is
        // picked.
        var prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        var go = Instantiate(prefab) as GameObject;
        // Setting transform.parent keeps the world transform, so scale and local position are
        // reset afterwards to seat the item at the slot origin.
        go.transform.parent = mTreasure.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 0, 0);
        var name = UnityHelper.GetLabel(go, "Name");
        name.gameObject.SetActive(false);
        
        mGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
        mGoodsItemRenderer.gameObject.SetActive(false);

        mSuccessGoodsItemRenderer = UnityHelper.Get<UIGoodsItemRenderer>(mCenter, "Output/Success/ScrollView/Listcontent/GoodsItemRenderer");
        mSuccessGoodsItemRenderer.eventHandler = OnClickOutputIcon;

        SubUserInfoController.Show(gameObject.transform, 25, -68);

        // For example, if the spend string of entry 4 were "x,y,150", split[2] is "150" and
        // mFullJiyuan becomes 150; fewer than three fields or a non-integer third field throws
        // here.
        var xml = XmlModel.Get<XmlTreasureEvolved>(4);
        var split = xml.spend.Split(new char[] { ',' });
        mFullJiyuan = int.Parse(split[2]);

    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel("TreasureEvoluationModel") as ITreasureEvoluationModel;
        // These observer names must match the strings the model passes to NotifyAnObserver
        // exactly, spelling included.
        mModel.AddObserver("InitSucceed", OnInitSucceed);
        mModel.AddObserver("TreasureEvoluationSuccees", OnTreasureEvoluationSucceed);
        mModel.AddObserver("TREASURE_EVOLUATION_FAILED", OnTreasureEvoluationFailed);
        mModel.AddObserver("TREASURE_EVOLUATION_TRUE_FAILED", OnTreasureEvoluationTrueFailed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        EventDelegate.Add(mCheckToggle1.onChange, OnCheckChange);
        EventDelegate.Add(mCheckToggle2.onChange, OnCheckChange); 

        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        EventDelegate.Add(mBtnSupperEvolution.onClick, OnClickEvoluation);
        EventDelegate.Add(mBtnDescription.onClick, OnClickDescription);

        UIEventListener.Get(mAdd.gameObject).onClick = OnClickOpenTreasureList;
        UIEventListener.Get(mProgressGo.gameObject).onClick = OnClickProgress;
        // Called directly so the counters and price are filled in as soon as the screen opens,
        // without waiting for a notification.
        OnInitSucceed(null);
    }

    /// <summary>
    /// Unsubscribes the same four handlers that InitEvent added, so the model no longer calls into
    /// a destroyed controller.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("InitSucceed", OnInitSucceed);
            mModel.RemoveObserver("TreasureEvoluationSuccees", OnTreasureEvoluationSucceed);
            mModel.RemoveObserver("TREASURE_EVOLUATION_FAILED", OnTreasureEvoluationFailed);
            mModel.RemoveObserver("TREASURE_EVOLUATION_TRUE_FAILED", OnTreasureEvoluationTrueFailed);
            mModel = null;
        }
    }

    private void OnInitSucceed(object data)
    {
        // Reads the player's count of direct item 12118 and the matching config name for the
        // label; a missing entry is shown as 0.
        var mLabelValueJiyuan = mGlobalModel.GetDirectByID(12118);
        var itemJiyuan = XmlModel.Get<XmlItemDirect>(12118);
        mLabelLingbao.text = "[FFFF00]當前" + itemJiyuan.name + ":[-]";
        if (mLabelValueJiyuan != null)
            mLingbaoValue.text = "[00FF00]" + mLabelValueJiyuan.num;
        else
            mLingbaoValue.text = "[00FF00]" + 0;



        var mLabelValueProgress = mGlobalModel.GetDirectByID(12119);
        var itemProgress = XmlModel.Get<XmlItemDirect>(12119);

        if (mLabelValueProgress != null)
        {
            // The float cast avoids integer division; for example num 45 with mFullJiyuan 100
            // gives 0.45 and the label text "name：45/100".
            mProgress.value = (float)mLabelValueProgress.num / mFullJiyuan;
            mLabelProgress.text = itemProgress.name + "：" + mLabelValueProgress.num + "/" + mFullJiyuan;
        }
        else
        {
            mProgress.value = 0;
            mLabelProgress.text = itemProgress.name + "：" + 0 + "/" + mFullJiyuan;
        }
        // Runs last because the progress just read decides whether ChangePrice switches to the
        // full mode.
        ChangePrice();
    }

    /// <summary>
    /// Raised when the server reports suc == 1. The overlay stays up during the effect, and the
    /// reward popup and reset run only when the animation finishes; assigning onFinished replaces
    /// any earlier callback.
    /// </summary>
    private void OnTreasureEvoluationSucceed(object data)
    {
        mEffect.gameObject.SetActive(true);
        mEffect.isPlay = true;
        mEffect.onFinished = () =>
        {
            RewardPopup.Show(data as List<ResourceValue>, null, "[FFFF00]寶物進化成功");
            ResetTreasure();
            mEffect.gameObject.SetActive(false);
            mOverlay.SetActive(false);
        };
    }

    /// <summary>
    /// Same flow as the success handler but with a different popup title; the model raises it when
    /// the action succeeded with suc other than 1, and data is again the reward list.
    /// </summary>
    private void OnTreasureEvoluationFailed(object data)
    {
        mEffect.gameObject.SetActive(true);
        mEffect.isPlay = true;
        mEffect.onFinished = () =>
        {
            RewardPopup.Show(data as List<ResourceValue>, null, "[FFFF00]寶物進化獲得道具");
            ResetTreasure();
            mEffect.gameObject.SetActive(false);
            mOverlay.SetActive(false);
        };
    }

    /// <summary>
    /// Raised when the action result check fails: it only lifts the overlay and keeps the
    /// selection, so the player can try again.
    /// </summary>
    private void OnTreasureEvoluationTrueFailed(object data)
    {
        mOverlay.SetActive(false);
    }

    /// <summary>
    /// Puts the screen back to its empty-slot state after a finished evolution.
    /// </summary>
    private void ResetTreasure()
    {
        mAddTips.gameObject.SetActive(true);
        mCheckToggle1.value = false;
        if (mGoodsItemRenderer)
        {
            mGoodsItemRenderer.gameObject.SetActive(false);
        }
        if (mTreasure)
        {
            // Undoes the tween to (-230, 0, 0) started in CloseAddTreasureEventHandler.
            mTreasure.transform.localPosition = Vector3.zero;
        }
        // Arrow and output are hidden by alpha, and EffectB fades them back to 1 when a treasure
        // is next chosen.
        mOutput.alpha = 0;
        mArrow.alpha = 0;
        mSelectedTreasure = null;
        mTargetTreasure = null;

        mCheckToggle1.value = mCheckToggle2.value = false;
        // Buttons are re-enabled before ChangePrice, which disables them again if the progress is
        // still full.
        mBtnSupperEvolution.isEnabled = mButtonToggle2.isEnabled = mButtonToggle1.isEnabled = true;

        ChangePrice();
        // Refreshes the counters, since the evolution just changed them, and runs ChangePrice
        // again with the new progress.
        OnInitSucceed(null);
    }

    private void OnClickOpenTreasureList(GameObject go)
    {
        // Shows the model's filtered treasure list; the choice comes back through
        // CloseAddTreasureEventHandler.
        CommonListPopup.Show(mModel.TreasureEvoluationListCollection, CloseAddTreasureEventHandler, gameObject.transform, "TreasureEvoluationListRenderer", "TreasureEvoluation", "選擇寶物");
    }

    /// <summary>
    /// ChangePrice disables the main button when progress is full, so in that state tapping the
    /// progress area starts the evolution instead.
    /// </summary>
    private void OnClickProgress(GameObject go)
    {
        if (mBtnSupperEvolution.isEnabled == false)
        {
            OnClickEvoluation();
        }
    }

    /// <summary>
    /// 進化產出點擊
    /// </summary>
    private void OnClickOutputIcon(string type, object data)
    {
        // Mode 3 is the one where the player picks the target treasure.
        if (mEvoluationTypeId == 3)
        {
            LabelAlert.Show("可選擇指定的目標寶物進化");
        }
        else
        {
            LabelAlert.Show("進化成功時可獲得隨機橙色寶物");
        }
    }

    protected void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    /// <summary>
    /// Only a "ChooseTreasureEvoluation" event with data is handled. The failure drop preview
    /// always comes from config 1, whatever mode is selected. The overlay stays up through the 0.4s
    /// slide and the 0.4s fade in EffectB.
    /// </summary>
    private void CloseAddTreasureEventHandler(string type, object data)
    {
        if (type == "ChooseTreasureEvoluation" && data != null)
        {
            mSelectedTreasure = (TreasureValue)data;

            mGoodsItemRenderer.gameObject.SetActive(true);
            mGoodsItemRenderer.Data = mSelectedTreasure;

            mAddTips.gameObject.SetActive(false);
            mListContentFailed.DataProvider = mModel.EvoluationFailedList(1);

            mOverlay.SetActive(true);

            var tp = TweenPosition.Begin(mTreasure.gameObject, 0.4f, new Vector3(-230, 0, 0));
            // The final true makes the callback one-shot, so repeated selections do not stack
            // EffectB calls on the tween.
            EventDelegate.Add(tp.onFinished, () =>
            {
                EffectB();
            }, true);

            ChangePrice();
        }
    }

    /// <summary>
    /// Picks the mode in priority order: full progress (4), then toggle 1 (config 2), then toggle 2
    /// (config 3), else plain (config 1). Each non-full branch lists its config's spend string as
    /// "type,id,amount" entries joined by '|'. Item types take their name from XmlItemDirect,
    /// direct resources from XmlResourceBaseCell, and other types add no text. A newline goes
    /// before each entry once the label has text, so "a|b" gives two lines.
    /// </summary>
    private void ChangePrice()
    {

        mShine.gameObject.SetActive(false);
        mFinger.gameObject.SetActive(false);

        var currentJiyuan = mGlobalModel.GetDirectByID(12119);
        mLabelPrice.text = string.Empty;
        // A missing progress entry counts as not full.
        if (currentJiyuan != null && currentJiyuan.num >= mFullJiyuan)
        {
            // Locks the main button and both toggles, so the only way to trigger mode 4 is
            // OnClickProgress.
            mBtnSupperEvolution.isEnabled = mButtonToggle2.isEnabled = mButtonToggle1.isEnabled = false;
            mLabelPrice.text = string.Empty;
            mLabelSuccessDesc.text = "[FFFF00]一定獲得";
            mShine.gameObject.SetActive(true);
            mFinger.gameObject.SetActive(true);
            mBtnSupperEvolution.normalSprite = "jinhua_normal";
            mBtnSupperEvolution.hoverSprite = "jinhua_hover";
            mBtnSupperEvolution.disabledSprite = "jinhua_disable";
            mArrowFailed.gameObject.SetActive(false);
            mOutputIcon.spriteName = "question";
            mOutputName.text = "隨機寶物";
            mEvoluationTypeId = 4;
        }
        else
        {
            if (mCheckToggle1.value)
            {
                var xml = XmlModel.Get<XmlTreasureEvolved>(2);
                var split = xml.spend.Split(new char[] { '|' });
                for (int i = 0; i < split.Length; i++)
                {
                    var item = split[i];
                    var cell = item.Split(new char[] { ',' });
                    if (mLabelPrice.text != string.Empty)
                    {
                        mLabelPrice.text += "\n";
                    }
                    if (int.Parse(cell[0]) == (int)ResourceType.ITEM)
                    {
                        var itemCell = XmlModel.Get<XmlItemDirect>(cell[1]);
                        // The head_icon value is wrapped in braces in the text;
                        // mSpriteLabel.Refresh runs at the end, once the whole label is built.
                        mLabelPrice.text += "[ffff00]" + itemCell.name + "{" + itemCell.head_icon + "}  " + cell[2];
                    }
                    else if (int.Parse(cell[0]) == (int)ResourceType.DIRECT)
                    {
                        var goldCell = XmlModel.Get<XmlResourceBaseCell>(cell[1]);
                        mLabelPrice.text += "[ffff00]" + goldCell.name + "{" + goldCell.head_icon + "}  " + cell[2];
                    }
                }
                mLabelSuccessDesc.text = "[FFFF00]一定獲得";
                mBtnSupperEvolution.normalSprite = "chaojijinhua_normal";
                mBtnSupperEvolution.hoverSprite = "chaojijinhua_hover";
                mBtnSupperEvolution.disabledSprite = string.Empty;
                mArrowFailed.gameObject.SetActive(false);
                mOutputIcon.spriteName = "question";
                mOutputName.text = "隨機寶物";
                mEvoluationTypeId = 2;
            }
            else if (mCheckToggle2.value)
            {
                var xml = XmlModel.Get<XmlTreasureEvolved>(3);
                var split = xml.spend.Split(new char[] { '|' });
                for (int i = 0; i < split.Length; i++)
                {
                    var item = split[i];
                    var cell = item.Split(new char[] { ',' });
                    if (mLabelPrice.text != string.Empty)
                    {
                        mLabelPrice.text += "\n";
                    }
                    if (int.Parse(cell[0]) == (int)ResourceType.ITEM)
                    {
                        var itemCell = XmlModel.Get<XmlItemDirect>(cell[1]);
                        mLabelPrice.text += "[ffff00]" + itemCell.name + "{" + itemCell.head_icon + "}  " + cell[2];
                    }
                    else if (int.Parse(cell[0]) == (int)ResourceType.DIRECT)
                    {
                        var goldCell = XmlModel.Get<XmlResourceBaseCell>(cell[1]);
                        mLabelPrice.text += "[ffff00]" + goldCell.name + "{" + goldCell.head_icon + "}  " + cell[2];
                    }
                }
                mLabelSuccessDesc.text = "[FFFF00]一定獲得";
                mBtnSupperEvolution.normalSprite = "chaojijinhua_normal";
                mBtnSupperEvolution.hoverSprite = "chaojijinhua_hover";
                mBtnSupperEvolution.disabledSprite = string.Empty;
                mArrowFailed.gameObject.SetActive(false);
                mOutputIcon.spriteName = "bichu";
                mOutputName.text = "自選寶物";
                mEvoluationTypeId = 3;
            }
            else
            {
                var xml = XmlModel.Get<XmlTreasureEvolved>(1);
                var split = xml.spend.Split(new char[] { '|' });
                for (int i = 0; i < split.Length; i++)
                {
                    var item = split[i];
                    var cell = item.Split(new char[] { ',' });
                    if (mLabelPrice.text != string.Empty)
                    {
                        mLabelPrice.text += "\n";
                    }
                    if (int.Parse(cell[0]) == (int)ResourceType.ITEM)
                    {
                        var itemCell = XmlModel.Get<XmlItemDirect>(cell[1]);
                        mLabelPrice.text += "[ffff00]" + itemCell.name + "{" + itemCell.head_icon + "}  " + cell[2];
                    }
                    else if (int.Parse(cell[0]) == (int)ResourceType.DIRECT)
                    {
                        var goldCell = XmlModel.Get<XmlResourceBaseCell>(cell[1]);
                        mLabelPrice.text += "[ffff00]" + goldCell.name + "{" + goldCell.head_icon + "}  " + cell[2];
                    }
                }
                mLabelSuccessDesc.text = "[FFFF00]一定機率獲得";
                mBtnSupperEvolution.normalSprite = "jinhua_normal";
                mBtnSupperEvolution.hoverSprite = "jinhua_hover";
                mBtnSupperEvolution.disabledSprite = "jinhua_disable";
                mArrowFailed.gameObject.SetActive(true);
                mOutputIcon.spriteName = "question";
                mOutputName.text = "隨機寶物";
                mEvoluationTypeId = 1;
            }
        }

        // Re-sizes the button sprite after its sprite names may have changed.
        mSpriteSupperEvolution.MakePixelPerfect();
        mSpriteLabel.Refresh();
    }

    /// <summary>
    /// Fades arrow and output in over 0.4s and lifts the overlay after the same delay, so input
    /// stays blocked until the fade ends.
    /// </summary>
    private void EffectB()
    {
        TweenAlpha.Begin(mArrow.gameObject, 0.4f, 1);
        TweenAlpha.Begin(mOutput.gameObject, 0.4f, 1);
        UpdateManager.GetInstance().DelayCall(() =>
        {
            mOverlay.SetActive(false);
        }, 0.4f);
    }

    /// <summary>
    /// Sends the request matching the current state. Mode 4 is chosen from the progress bar value,
    /// which OnInitSucceed sets to num / mFullJiyuan, so only a full bar sends id 4. Toggle 2 sends
    /// nothing here; it opens the target popup, and CloseSelectEventHandler sends id 3. Toggle 1
    /// sends id 2, otherwise id 1, each with itemid 0.
    /// </summary>
    private void OnClickEvoluation()
    {
        if (mSelectedTreasure == null || mSelectedTreasure.etid == 0)
        {
            LabelAlert.Show("請先選擇一個寶物進化");
            return;
        }
        if (mProgress.value == 1)
        {
            var data = new ASObject();
            data["etid"] = mSelectedTreasure.etid;
            data["id"] = 4;
            data["itemid"] = 0;
            mModel.DoTreasureEvoluation(data);
            // The overlay stays up until one of the three model notifications arrives.
            mOverlay.SetActive(true);
        }
        else
        {
            if (mCheckToggle2.value)
            {
                TreasureEvoluationSelectPopup.Show(mModel.EvoluationTargetListCollection, CloseSelectEventHandler, gameObject.transform);
            }
            else
            {
                if (mCheckToggle1.value)
                {
                    var data = new ASObject();
                    data["etid"] = mSelectedTreasure.etid;
                    data["id"] = 2;
                    data["itemid"] = 0;
                    mModel.DoTreasureEvoluation(data);
                    mOverlay.SetActive(true);
                }
                else
                {
                    var data = new ASObject();
                    data["etid"] = mSelectedTreasure.etid;
                    data["id"] = 1;
                    data["itemid"] = 0;
                    mModel.DoTreasureEvoluation(data);
                    mOverlay.SetActive(true);
                }
            }
        }
    }

    private void OnClickDescription()
    {
        var str = "1.放置成品未精煉未強化的紫色品質寶物可進行寶物進化。\n2.寶物進化將會獲得一定的靈寶值和機緣，有一定機率直接獲得橙色寶物成品，如進化失敗則獲得橙色寶物精華、靈寶、機緣值。\n3.當機緣槽滿後，下一次則必然是獲得橙色寶物成品。\n4.可通過勾選框進行進化增強，勾選【必出橙寶】則當次進化必出橙寶，勾選【自選橙寶】則當次進化可選擇心儀的橙寶。\n5.靈寶值可在靈寶商店中進行道具兌換。";
        ExplainPopup.Show(str);
    }

    /// <summary>
    /// 勾選框變更事件
    /// </summary>
    private void OnCheckChange()
    {
        // Keeps the two toggles mutually exclusive: checking one clears the other, locks its
        // button and greys its label, and unchecking unlocks it again. ChangePrice then updates
        // the price and preview for the new mode.
        if (mCheckToggle1.value)
        {
            mLabelExtra2.text = ColorConfig.GrayString + "自選橙寶";
            mCheckToggle2.value = false;
            mButtonToggle2.isEnabled = false;
        }
        else
        {
            mButtonToggle2.isEnabled = true;
            mLabelExtra2.text = ColorConfig.GreenString + "自選橙寶";
        }

        if (mCheckToggle2.value)
        {
            mLabelExtra1.text = ColorConfig.GrayString + "必出橙寶";
            mCheckToggle1.value = false;
            mButtonToggle1.isEnabled = false;
        }
        else
        {
            mButtonToggle1.isEnabled = true;
            mLabelExtra1.text = ColorConfig.GreenString + "必出橙寶";
            mButtonToggle1.isEnabled = true;
        }

        ChangePrice();
    }

    /// <summary>
    /// 點擊商店事件
    /// </summary>
    private void OnClickShop()
    {
        // The store prefab is added as a child of this screen's game object.
        var treasureEvoluationStore = Load("TreasureEvoluationStore");
        NGUITools.AddChild(gameObject, treasureEvoluationStore);
    }

    private void CloseSelectEventHandler(object data)
    {
        // Expects a TreasureEvoluationSelectItemValue from the popup; any other type makes the
        // as-cast null and the member access throws.
        mTargetTreasure = (data as TreasureEvoluationSelectItemValue).treasureValue;

        var data2 = new ASObject();
        data2["etid"] = mSelectedTreasure.etid;
        data2["id"] = 3;
        data2["itemid"] = mTargetTreasure.item_id;
        mModel.DoTreasureEvoluation(data2);
        mOverlay.SetActive(true);
    }
}
