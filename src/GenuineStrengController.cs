/*
 * Shows one power item's upgrade popup and sends the spare items chosen to feed it. Show makes the
 * popup once under the first UIRoot, or reuses the open one, then sets the item and close handler
 * and marks the popup for a redraw. Start fetches the labels, the list and both models. CommitData
 * fills the item's details and the list of spare items from GlobalModel.Genuines, and each tap on
 * a spare item updates the exp gain. Strengthen sends the checked etids through GenuineModel, and
 * the server's "UpdateGenuine" push redraws the popup from the bag; Close calls the handler with 0
 * and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrade popup for one power item: the item with its level, exp and attribute, and the spare
/// items that can be fed to it. Tapping a spare item checks it; Strengthen sends the checked ones.
/// </summary>
public class GenuineStrengController : UIAutoCommitBehaviour
{
    /// <summary>
    /// Holds the one open popup, so a second Show reuses it; OnClickClose clears it so the next
    /// Show builds a new one.
    /// </summary>
    private static GenuineStrengController mInstance = null;

    private GenuineItemRenderer mGenuine;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mExp;
    private UILabel mAttribute;
    private UILabel mGainExp;
    private UIListContent mListContent;
    /// <summary>
    /// Holds the same objects as GlobalModel.Genuines, so the item_type, check and shop set on them
    /// here also change those bag entries.
    /// </summary>
    private ListCollection mMaterials;

    private GenuineModel mGenuineModel;
    private GlobalModel mGlobalModel;
    private GenuineValue mData;
    private CloseEventHandler mCloseHandler;

    protected override void Start()
    {
        UISprite box = UnityHelper.GetSprite(transform, "Box");
        box.height = (int)Config.RealHeight;

        GameObject body = UnityHelper.GetObject(transform, "GenuineBody");
        // One prefab serves both the large card of the upgraded item and the rows of the
        // spare-item list.
        GameObject original = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
        GameObject item = Instantiate(original);
        item.transform.parent = body.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        mGenuine = item.GetComponent<GenuineItemRenderer>();

        mName = UnityHelper.GetLabel(transform, "Info/Name");
        mLevel = UnityHelper.GetLabel(transform, "Info/Level");
        mExp = UnityHelper.GetLabel(transform, "Info/Exp");
        mAttribute = UnityHelper.GetLabel(transform, "Info/Attribute");
        mGainExp = UnityHelper.GetLabel(transform, "Bottom/GainExp");

        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = original;
        mListContent.eventHandler = OnListEvent;

        UIButton strengthen = UnityHelper.GetButton(transform, "Bottom/Strengthen");
        UIButton close = UnityHelper.GetButton(transform, "Bottom/Close");
        EventDelegate.Add(strengthen.onClick, OnClickStrengthen);
        EventDelegate.Add(close.onClick, OnClickClose);

        mGenuineModel = ModelManager.GetModel<GenuineModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateGenuine", OnUpdateGenuine);
        // base.Start comes after every field that CommitData reads has been set.
        base.Start();
    }

    void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateGenuine", OnUpdateGenuine);
            mGlobalModel = null;
        }
    }

    /// <summary>
    /// The spare items are the unworn ones other than this item, in the upgrade order of
    /// GenuineStrengValueComparer; type 1 makes a tap on them raise "check".
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(mData.item_id);
            XmlZhenqiLevelup levelup = XmlModel.Get<XmlZhenqiLevelup>(xml.levelup_id);
            mData.item_type = 0;
            mGenuine.Data = mData;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mLevel.text = "lv." + mData.level + "/" + xml.level_limit;
            // upgrade_lv is indexed by the current level, so an item at level 3 shows
            // upgrade_lv[3] as the exp it needs.
            mExp.text = "經驗: " + mData.exp + "/" + levelup.upgrade_lv[mData.level];
            mAttribute.text = xml.minor_display + "：" + GenuineAlert.SetBaseAttrl(xml.base_attrl, mData.level);

            List<GenuineValue> materials = new List<GenuineValue>();
            List<GenuineValue> genuines = mGlobalModel.Genuines;
            for (int i = 0; i < genuines.Count; i++)
            {
                // hpos 0 marks an item no hero wears. The etid test keeps the item out of its own
                // list of materials.
                if (genuines[i].hpos == 0 && genuines[i].etid != mData.etid)
                {
                    genuines[i].item_type = 1;
                    genuines[i].check = false;
                    genuines[i].shop = 0;
                    materials.Add(genuines[i]);
                }
            }
            materials.Sort(GenuineStrengValueComparer.Instance);
            mMaterials = new ListCollection(materials);
            mListContent.DataProvider = mMaterials;
            UpdateGainExp();
        }
    }

    private void OnListEvent(string type, object data)
    {
        if (type == "check")
        {
            GenuineValue value = data as GenuineValue;
            // Each tap flips the check. UpdateItem redraws that row, and the exp gain is then
            // summed again over every checked item.
            value.check = !value.check;
            mMaterials.UpdateItem(value);
            UpdateGainExp();
        }
    }

    /// <summary>
    /// A fed item gives its table exp plus the exp it has gathered.
    /// </summary>
    private int GetGainExp()
    {
        int exp = 0;
        for (int i = 0; i < mMaterials.Count; i++)
        {
            GenuineValue value = (GenuineValue)mMaterials[i];
            if (value.check)
            {
                // For example, a checked item with value_exp 100 that has gathered 40 exp adds
                // 140.
                exp += XmlModel.Get<XmlZhenqi>(value.item_id).value_exp + value.exp;
            }
        }
        return exp;
    }

    private void UpdateGainExp()
    {
        mGainExp.text = "獲得經驗: " + GetGainExp();
    }

    private void OnClickStrengthen()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(mData.item_id);
        // An item already at level_limit sends nothing, even when materials are checked.
        if (mData.level >= xml.level_limit)
        {
            LabelAlert.Show("該戰魂等級已經最高", null);
            return;
        }
        string ids = string.Empty;
        for (int i = 0; i < mMaterials.Count; i++)
        {
            GenuineValue value = (GenuineValue)mMaterials[i];
            if (value.check)
            {
                if (ids != string.Empty)
                {
                    ids += ",";
                }
                // The checked etids 12 and 15 give "12,15", with no comma before the first.
                ids += value.etid;
            }
        }
        if (ids == string.Empty)
        {
            LabelAlert.Show("請選擇作為升級材料的戰魂", null);
            return;
        }
        ASObject obj = new ASObject();
        obj["etid"] = mData.etid;
        obj["ids"] = ids;
        mGenuineModel.DoStrengthenGenuineRequest(obj);
    }

    /// <summary>
    /// The server pushes each changed item after a strengthen: the upgraded one and the fed ones,
    /// which leave the bag. The popup redraws from the bag's copy of its item.
    /// </summary>
    private void OnUpdateGenuine(object data)
    {
        if (mData != null)
        {
            // The popup swaps its copy for the bag's entry with the same etid.
            mData = mGlobalModel.GetGenuineByTID(mData.etid);
            InvalidNow();
        }
    }

    private void OnClickClose()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mCloseHandler != null)
        {
            // The handler always gets 0 here, whatever the popup did.
            mCloseHandler(0);
        }
        mCloseHandler = null;
        mData = null;
        mInstance = null;
        Destroy(gameObject);
    }

    public static void Show(GenuineValue value, CloseEventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject original = AssetManager.LoadAtModule("GenuineStreng", "Genuine");
            GameObject go = Instantiate(original);
            go.transform.parent = UIRoot.list[0].transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            mInstance = go.GetComponent<GenuineStrengController>();
        }
        // A Show while the popup is open replaces both the handler and the item before the redraw.
        mInstance.mCloseHandler = closeHandler;
        mInstance.mData = value;
        mInstance.InvalidNow();
    }
}
