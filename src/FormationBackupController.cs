/*
 * Runs a selection list for a formation slot, choosing among heroes, equipment, treasures,
 * genuines or cheering partners. ChangeType fetches the matching collection from FormationModel
 * and records the type without redrawing. UpdateBackup runs on Start and on each later enable,
 * choosing the item renderer and title for that type and binding the data. For partners, a filter
 * button switches the list between all partners and backup heroes.
 */
using UnityEngine;


public class FormationBackupController : MonoBehaviour
{
    public UISprite background;
    public UILabel title;
    public UIPanel scrollPanel;
    public UIButton back;
    public TypeEventHandler Handler;

    UIListContent mListContent;
    ListCollection mDataProvider;
    FormationBackupType mType;

    UIButton mFilterPartner;
    UILabel mFilterPartnerLabel;
    /// <summary>
    /// Filter toggle: 0 lists backup heroes, 1 lists all partners.
    /// </summary>
    int state = 0;

    private void Awake()
    {
        UnityEngine.Vector4 region = scrollPanel.baseClipRegion;
        // The clip height is the real screen height minus 261. For 1136 that gives w 875 and y
        // -417.5, keeping the region's top edge fixed.
        region.w = Config.RealHeight - 120 - 105 - 36;
        region.y = -region.w / 2 + 20;
        scrollPanel.baseClipRegion = region;
    }

    void Start()
    {
        GameObject atlas = AssetManager.LoadAtCommon("Form");
        background.atlas = atlas.GetComponent<UIAtlas>();
        background.spriteName = "Bg_zijiemian";
        background.height = (int)(Config.RealHeight - 230);
        mListContent = scrollPanel.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = Handler;
        mFilterPartner = UnityHelper.GetButton(transform, "Top/FilterPartner");
        mFilterPartnerLabel = UnityHelper.GetLabel(transform, "Top/FilterPartner/Label");
        EventDelegate.Add(mFilterPartner.onClick, OnClickFilterPartner);
        UpdateBackup();
    }

    /// <summary>
    /// OnEnable fires before Start, and mListContent is still null then, so only later enables
    /// refresh the list.
    /// </summary>
    void OnEnable()
    {
        if (null != mListContent)
        {
            UpdateBackup();
        }
    }

    /// <summary>
    /// Swaps the list's data directly without touching mDataProvider. UpdateChange or the next
    /// UpdateBackup brings back the stored collection.
    /// </summary>
    void OnClickFilterPartner()
    {
        if (0 == state)
        {
            FormationModel model = ModelManager.GetModel<FormationModel>();
            mListContent.DataProvider = model.allPartnersCollection;
            mFilterPartnerLabel.text = "所有助威夥伴";
            state = 1;
        }
        else
        {
            FormationModel model = ModelManager.GetModel<FormationModel>();
            mListContent.DataProvider = model.GetBackupHeroes();
            mFilterPartnerLabel.text = "篩選助威夥伴";
            state = 0;
        }
    }

    void UpdateBackup()
    {
        // The filter button is hidden first so that only the partner type shows it again.
        if (null != mFilterPartner)
            mFilterPartner.gameObject.SetActive(false);
        if (mType == FormationBackupType.Hero)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupHeroItemRenderer", "Formation");
            title.text = "選擇夥伴";
        }
        else if (mType == FormationBackupType.Equip)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupEquipItemRenderer", "Formation");
            title.text = "選擇裝備";
        }
        else if (mType == FormationBackupType.Treasure)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupTreasureItemRenderer", "Formation");
            title.text = "選擇寶物";
        }
        else if (mType == FormationBackupType.Genuine)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupGenuineItemRenderer", "Formation");
            title.text = "選擇戰魂";
        }
        else if (mType == FormationBackupType.Parner)
        {
            // Partners reuse the hero item renderer.
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupHeroItemRenderer", "Formation");
            title.text = "選擇助威夥伴";
            if (null != mFilterPartner)
                mFilterPartner.gameObject.SetActive(true);
        }
        mListContent.DataProvider = mDataProvider;
    }

    /// <summary>
    /// hpos and minorType are used only by the types that need them. A type matching no branch
    /// keeps the previous collection but still changes mType.
    /// </summary>
    public void ChangeType(FormationBackupType type, int hpos = 0, int minorType = 0)
    {
        FormationModel model = ModelManager.GetModel<FormationModel>();
        if (type == FormationBackupType.Hero)
        {
            mDataProvider = model.GetBackupHeroes();
        }
        else if (type == FormationBackupType.Equip)
        {
            mDataProvider = model.GetBackupEquips(hpos, minorType);
        }
        else if (type == FormationBackupType.Treasure)
        {
            mDataProvider = model.GetBackupTreasure(hpos, minorType);
        }
        else if (type == FormationBackupType.Genuine)
        {
            mDataProvider = model.GetBackupGenuines(hpos);
        }
        else if (type == FormationBackupType.Parner)
        {
            mDataProvider = model.GetBackupHeroes();
        }

        mType = type;
    }

    /// <summary>
    /// Re-binds the stored collection without changing renderer or title, for example after
    /// ChangeType on an already open list.
    /// </summary>
    public void UpdateChange()
    {
        mListContent.DataProvider = mDataProvider;
    }

    /// <summary>
    /// Resets the label and state only when the filter is on; the list's current data is left
    /// unchanged.
    /// </summary>
    public void ResetPartnerButtonState()
    {
        if (mFilterPartnerLabel != null && state == 1)
        {
            mFilterPartnerLabel.text = "篩選助威夥伴";
            state = 0;
        }
    }
}
