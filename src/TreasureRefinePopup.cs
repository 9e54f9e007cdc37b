/*
 * Show builds the one instance on first use, stores the handlers and treasure, and calls
 * InvalidNow so CommitData fills both attribute columns and the cost. CommitData also leaves in
 * mTips the reason a refine is refused, and OnRefine reads it before calling Handler. Close calls
 * the close handler, then clears all state and mInstance, so the next Show loads a fresh popup.
 * Reset and Hide act only while an instance exists.
 */
using UnityEngine;
using PartTreasurePopup;

/// <summary>
/// Singleton refine popup: the treasure now and after one more refine, the silver and the spare
/// copies the refine costs. Refine hands the treasure to the handler and leaves the popup open; the
/// caller refreshes it with Reset.
/// </summary>
public class TreasureRefinePopup : UIAutoCommitBehaviour
{
    private static TreasureRefinePopup mInstance = null;

    private UITreasureBodyRender mBodyRender;
    private TreasureRefineAttribute mSourceAttribute;
    private TreasureRefineAttribute mTargetAttribute;
    private TreasureRefineMaterial mMaterial;
    private UILabel mSilverCost;

    private EventHandler Handler;
    private EventHandler mCloseHandler;
    private TreasureValue Data;

    /// <summary>
    /// Empty means the refine may go ahead; CommitData sets it and OnRefine shows it instead of
    /// refining.
    /// </summary>
    private string mTips = string.Empty;

    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    /// <summary>
    /// refine_cost and refine_item hold one '|'-separated entry per refine level, read at the
    /// current refine: the silver for the next refine, and "itemId,count" of the treasure copies it
    /// takes. For example refine 1 with refine_item "101,1|101,2" needs two spare copies of 101.
    /// </summary>
    protected override void CommitData()
    {
        if (null != Data)
        {
            XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
            // Show has already refused a treasure whose refine_cost is empty.
            string[] costs = itemTreasure.refine_cost.Split('|');
            string[] items = (itemTreasure.refine_item ?? string.Empty).Split('|');

            // A scratch treasure one refine higher, with only item_id, level and refine set, so
            // the target column can reuse GetRefineAttributeString.
            TreasureValue next = new TreasureValue();
            next.item_id = Data.item_id;
            next.level = Data.level;
            next.refine = Data.refine + 1;

            mBodyRender.Data = Data;

            mSourceAttribute.SetName(itemTreasure.name);
            mSourceAttribute.SetRefine(Data.refine);
            mSourceAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(Data));

            mTargetAttribute.SetName(itemTreasure.name);
            mTargetAttribute.SetRefine(next.refine);
            mTargetAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(next));

            // Hidden until a valid material entry is found, so a missing or short entry shows no
            // material slot.
            mMaterial.gameObject.SetActive(false);

            // Materials are checked after silver, so a material shortage is the message shown.
            mTips = string.Empty;
            // The current refine indexes both tables; once it reaches the shorter table's length
            // there is no next entry, and this is shown as fully refined. For example, with
            // refine_cost "100|200", refine 2 has no entry.
            if (Data.refine < costs.Length && Data.refine < items.Length)
            {
                int silver = int.Parse(costs[Data.refine]);
                mSilverCost.text = "消耗銀幣:   " + silver;
                if (GlobalModel.GetUser().silver < silver)
                {
                    mTips = "銀幣不足";
                }

                string[] item = items[Data.refine].Split(',');
                if (item.Length >= 2)
                {
                    int itemID = int.Parse(item[0]);
                    int needCount = int.Parse(item[1]);
                    XmlItemTreasure material = XmlModel.Get<XmlItemTreasure>(itemID);
                    // The count of spare copies of itemID, with Data.etid also passed to the
                    // lookup; it is compared with needCount below.
                    int ownCount = ModelManager.GetModel<GlobalModel>().GetBackupTreasuresByID(itemID, Data.etid).Count;
                    // Green when enough copies are owned, red otherwise, shown as "own/need".
                    Color color = ownCount >= needCount ? ColorConfig.Green : ColorConfig.Red;
                    mMaterial.SetIcon(material.head_icon, material.quality);
                    mMaterial.SetNumber(ownCount + "/" + needCount, color);
                    mMaterial.SetItem(itemID);
                    mMaterial.gameObject.SetActive(true);
                    if (ownCount < needCount)
                    {
                        mTips = "材料不足";
                    }
                }
            }
            else
            {
                mSilverCost.text = string.Empty;
                mTips = "此寶物已精煉至最高等級";
            }
        }
    }

    private void InitView()
    {
        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        // Stretches the background to the screen's real height.
        background.height = (int)Config.RealHeight;
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(this.transform, "Content");
        mBodyRender = UnityHelper.Get<UITreasureBodyRender>(content, "TreasureInfo/TreasureBodyRender");
        mSourceAttribute = UnityHelper.Get<TreasureRefineAttribute>(content, "Attribute/Source");
        mTargetAttribute = UnityHelper.Get<TreasureRefineAttribute>(content, "Attribute/Target");
        mSilverCost = UnityHelper.GetLabel(content, "Text/SilverCost");

        mMaterial = UnityHelper.Get<TreasureRefineMaterial>(content, "Material/Item");

        GameObject bottom = UnityHelper.GetObject(this.transform, "Border/Bottom");
        UIButton refine = UnityHelper.GetButton(bottom, "Refine");
        UIButton back = UnityHelper.GetButton(bottom, "Back");

        EventDelegate.Add(refine.onClick, OnRefine);
        EventDelegate.Add(back.onClick, OnBack);
    }

    private void OnRefine()
    {
        AudioManager.PlayButtonSound();
        // A refusal found by the last CommitData blocks the handler, so the tip must be current;
        // Reset refreshes it.
        if (mTips != string.Empty)
        {
            LabelAlert.Show(mTips);
            return;
        }
        if (Handler != null)
        {
            // The popup stays open after a refine; the caller is expected to call Reset with the
            // refined treasure.
            Handler(Data);
        }
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(this.gameObject, true);
    }

    public void Close()
    {
        if (mCloseHandler != null)
        {
            // The close handler gets null, and runs before the fields are cleared.
            mCloseHandler(null);
        }
        mCloseHandler = null;
        Handler = null;
        Data = null;
        // Clearing the static reference lets the next Show instantiate a new popup rather than
        // reuse this closing one.
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    public static void Show(TreasureValue value, EventHandler handler = null, EventHandler closeHandler = null)
    {
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
        // Treasures without a refine table cannot be refined, so no popup is created.
        if (string.IsNullOrEmpty(xmlTreasure.refine_cost))
        {
            LabelAlert.Show("該寶物不能精煉", null);
            return;
        }

        if (mInstance == null)
        {
            GameObject popup = AssetManager.LoadAtControls("TreasureRefinePopup");
            GameObject instance = Instantiate(popup);
            mInstance = instance.GetComponent<TreasureRefinePopup>();
            mInstance.Open();
        }

        // When an instance is already open, its handlers are replaced and the earlier close
        // handler is dropped without being called.
        mInstance.Handler = handler;
        mInstance.mCloseHandler = closeHandler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Re-reads the refined treasure only while the popup is open.
    /// </summary>
    public static void Reset(TreasureValue value)
    {
        if (mInstance != null)
        {
            // Replaces the treasure and redraws at once, which recomputes the tip and the costs.
            mInstance.Data = value;
            mInstance.InvalidNow();
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
