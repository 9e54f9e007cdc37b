/*
 * Shows a modal list of treasures after an evolution and lets the player tick one entry to hand
 * back. A horse tab and a book tab filter the list. Show instantiates the prefab and stores the
 * data and close callback. CommitData rebuilds the visible list from the full data for whichever
 * tab is on. Item renderers report checkbox changes as SELECT_REWARD, and OnChange turns each one
 * into a single selection across all the data, not only the visible tab. Confirm passes the chosen
 * value to the callback and destroys the popup.
 */
using UnityEngine;
using System;
/**
 * @brief 升阶后重新选择阶位橙色宝物弹窗
 * * */
public class TreasureEvoluationSelectPopup : UIAutoCommitBehaviour {
    private static TreasureEvoluationSelectPopup mInstance = null;
    private UIButton mConfirm;
    private UIButton mCancel;
	private UISprite mBackground;
    private UIToggle mTabHorse;
    private UIToggle mTabBook;
    /// <summary>
    /// The entry last checked. It can stay set after being unchecked, so OnConfirm also tests its
    /// isSelected flag.
    /// </summary>
    private TreasureEvoluationSelectItemValue mSelectedReward;
    /// <summary>
    /// The full unfiltered list given to Show. Its entries are shared with the renderers, which
    /// write isSelected into them.
    /// </summary>
    private ListCollection mData;
    private UIListLayoutTiled mListContent;
    /// <summary>
    /// The filtered subset bound to the list view, rebuilt on every commit.
    /// </summary>
    private ListCollection mListCollection;
    protected EventHandler CloseHandler;

    // Use this for initialization
    protected override void Start () {
        InitView();
        InitEvent();

        base.Start();
    }

    private void InitView() {
        mConfirm = UnityHelper.GetButton(transform, "Background/Confirm");
        mCancel = UnityHelper.GetButton(transform, "Background/Cancel");
		mBackground = UnityHelper.GetSprite (transform, "Background");
        mTabHorse = UnityHelper.Get<UIToggle>(transform, "Background/TabHorse");
        mTabBook = UnityHelper.Get<UIToggle>(transform, "Background/TabBook");

        var mScrollView = UnityHelper.Get<UIPanel>(transform, "Background/ScrollView");
        mListContent = UnityHelper.Get<UIListLayoutTiled>(mScrollView, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("TreasureEvoluationSelectItemRenderer", "TreasureEvoluation");
        mListContent.EventHandler = OnChange;

        // Overrides the prefab's layout with a fixed height and fixed positions for the background
        // and the confirm button.
        mBackground.height = 550;
        mBackground.transform.localPosition = new Vector3(-2, 265, 0);
        mConfirm.gameObject.transform.localPosition = new Vector3(140, -486, 0);
    }
    private void InitEvent() {
        mListCollection = new ListCollection(); ;

        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCancel.onClick, OnCancel);
        EventDelegate.Add(mTabBook.onChange, OnTabChange);
        EventDelegate.Add(mTabHorse.onChange, OnTabChange);
    }

    /// <summary>
    /// Does nothing until Show has supplied data. Each entry's treasure is looked up in the
    /// treasure table and kept only if its minor type matches the active tab. The horse tab wins if
    /// both read as on, and with neither on the list is left empty.
    /// </summary>
    protected override void CommitData() {
        if (mData != null) {
            mListCollection.Clear();
            if (mTabHorse.value) {
                for (int i = 0; i < mData.Count; i++) {
                    var itemBID = (mData[i] as TreasureEvoluationSelectItemValue).treasureValue.item_id;
                    var item = XmlModel.Get<XmlItemTreasure>(itemBID);
                    if (item.minor_type == (int)TreasureType.HORSE) {
                        mListCollection.Add(mData[i]);
                    }
                }
            }
            else if (mTabBook.value) {
                for (int i = 0; i < mData.Count; i++) {
                    var itemBID = (mData[i] as TreasureEvoluationSelectItemValue).treasureValue.item_id;
                    var item = XmlModel.Get<XmlItemTreasure>(itemBID);
                    if (item.minor_type == (int)TreasureType.BOOK) {
                        mListCollection.Add(mData[i]);
                    }
                }
            }
            mListContent.DataProvider = mListCollection;
        }
    }

    private void OnTabChange() {
        CommitData();
    }

    /// <summary>
    /// Only a checked entry acts: every entry in the full data with the same item_id is marked
    /// selected and all others are cleared, giving one choice across both tabs. Unchecking returns
    /// early, leaving mSelectedReward on an entry whose flag is now false. If two entries share an
    /// item_id, both end up checked and mSelectedReward is the later one.
    /// </summary>
    private void OnChange(string type, object data) {
        if (type == "SELECT_REWARD") {
            var item = data as TreasureEvoluationSelectItemValue;
            if (item == null) { return; }
            if (!item.isSelected) { return; }
            for (int i = 0; i < mData.Count; i++) {
                TreasureEvoluationSelectItemValue p = mData[i] as TreasureEvoluationSelectItemValue;
                if (item.treasureValue.item_id == p.treasureValue.item_id) {
                    p.isSelected = true;
                    if (mSelectedReward == null) {
                        mSelectedReward = new TreasureEvoluationSelectItemValue();
                    }
                    mSelectedReward = p;
                }
                else {
                    p.isSelected = false;
                }
                mListCollection.UpdateItem(p);
            }
        }
    }


    //提示确认升阶选择之应选对应颜色
    private void OnConfirm() {
        // Rejects both an empty pick and a pick that was later unchecked.
        if (mSelectedReward == null || !mSelectedReward.isSelected) {
            LabelAlert.Show("請勾選橙色寶物");
            return;
        }
        // The popup closes here only when a callback was supplied; Cancel closes it in every case.
        if (CloseHandler != null) {
            CloseHandler(mSelectedReward);
            OnClose();
        }
    }

    private void OnCancel() {
        OnClose();
    }

    /// <summary>
    /// Clears the selection and the filtered list before destroying; the shared data entries keep
    /// their isSelected flags.
    /// </summary>
    private void OnClose() {
        mSelectedReward = null;
        mListCollection.Clear();
        Destroy(gameObject);
    }

    /// <summary>
    /// Builds the popup only when no live instance exists. On a repeat call while one is open, the
    /// new data and callback are not applied and the existing popup is only invalidated.
    /// </summary>
    public static void Show(ListCollection data, EventHandler closeHandler = null, Transform parent = null) {
        if (mInstance == null) {
            var prefab = AssetManager.LoadAtModule("TreasureEvoluationSelectPopup", "TreasureEvoluation");
            var go = Instantiate(prefab) as GameObject;
            go.name = "TreasureEvoluationSelectPopup";
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            mInstance = go.GetComponent<TreasureEvoluationSelectPopup>();
            mInstance.mData = data;
            mInstance.CloseHandler = closeHandler;

        }
        mInstance.InvalidNow();
    }
}
