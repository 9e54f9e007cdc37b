/*
 * Shows one shared popup for a dress item: its body render, name, level, computed stats and
 * description, plus up to four action buttons. Show stores the handler, flag bitmask and data on
 * the one instance, then calls InvalidNow, and CommitData reads all three. The flags decide which
 * buttons are visible. A click passes an event name and the data to the handler, then closes the
 * popup.
 */
using UnityEngine;

public class DressPopup : UIAutoCommitBehaviour
{
    private static DressPopup mInstance = null;

    /// <summary>
    /// Bit flags are combined with |, so Replace | Strengthen is 3; CommitData maps bits 0 to 3
    /// onto mButtons[0] to mButtons[3] in this order.
    /// </summary>
    public const uint Replace = 1 << 0;
    public const uint Strengthen = 1 << 1;
    public const uint Setdown = 1 << 2;
    public const uint Confirm = 1 << 3;

    private UIDressBodyRender mBodyRender;

    private UILabel mName;
    private UILabel mLevel;
    private UILabel mDescription;
    private UILabel mAttribute;
    private UIGrid mButtonGrid;
    private UIButton[] mButtons;
    private UIButton mCloseButton;

    private TypeEventHandler Handler;

    private uint mFlags = 0;

    protected override void Start()
    {
        GameObject dress = UnityHelper.GetObject(transform, "DressInfo");
        mName = UnityHelper.Get<UILabel>(dress, "Name");
        mLevel = UnityHelper.GetLabel(dress, "Level");
        mDescription = UnityHelper.Get<UILabel>(dress, "Description/Label");
        mAttribute = UnityHelper.Get<UILabel>(dress, "Attribute/Label");
        mButtonGrid = UnityHelper.Get<UIGrid>(transform, "ButtonGrid");
        // The indices below assume the grid holds at least four buttons, in the order Replace,
        // Strengthen, Setdown, Confirm; this overload returns only active children.
        mButtons = mButtonGrid.GetComponentsInChildren<UIButton>();
        mCloseButton = UnityHelper.Get<UIButton>(transform, "CloseButton");

        GameObject render = AssetManager.LoadAtControls("DressBodyRender");
        GameObject component = GameObject.Instantiate(render) as GameObject;
        component.transform.parent = transform;
        component.transform.localScale = Vector3.one;
        component.transform.localPosition = new Vector3(-135, 43, 0);
        mBodyRender = component.GetComponent<UIDressBodyRender>();

        EventDelegate.Add(mButtons[0].onClick, OnClickButton);
        EventDelegate.Add(mButtons[1].onClick, OnClickButton);
        EventDelegate.Add(mButtons[2].onClick, OnClickButton);
        EventDelegate.Add(mButtons[3].onClick, OnClickButton);
        EventDelegate.Add(mCloseButton.onClick, Close);
        base.Start();
    }

    private EquipDressValue mData;

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        XmlDress xml = XmlModel.Get<XmlDress>(mData.item_id);
        if (xml != null)
        {
            mBodyRender.Data = mData;
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mLevel.text = "+" + mData.level;
            Vector3 localPosition = mLevel.transform.localPosition;
            // Puts the level label right after the name at half the name's width plus 5, so a name
            // 120 wide gives x 65.
            localPosition.x = mName.width / 2f + 5;
            mLevel.transform.localPosition = localPosition;

            string text = string.Empty;

            // Each stat is base plus grow times level, with grow stored as text and the sum
            // truncated to int. For example base_hp 100, grow_hp "12.5" and level 3 give 137.5,
            // shown as 137. A grow value that is not a number makes float.Parse throw.
            int hp = (int)(xml.base_hp + float.Parse(xml.grow_hp) * mData.level);
            int attack = (int)(xml.base_attack + float.Parse(xml.grow_attack) * mData.level);
            int def = (int)(xml.base_physical_defend + float.Parse(xml.grow_physical_defend) * mData.level);
            int mdef = (int)(xml.base_magic_defend + float.Parse(xml.grow_magic_defend) * mData.level);
            int final_damage = (int)(xml.base_final_damage + float.Parse(xml.grow_final_damage) * mData.level);
            int final_immune = (int)(xml.base_final_immune + float.Parse(xml.grow_final_immune) * mData.level);

            // Only positive stats are listed, each on its own line.
            if (hp > 0)
            {
                text += "生命: +" + hp;
            }

            if (attack > 0)
            {
                text += "\n攻擊: +" + attack;
            }
            if (def > 0)
            {
                text += "\n物防: +" + def;
            }
            if (mdef > 0)
            {
                text += "\n法防: +" + mdef;
            }
            if (final_damage > 0)
            {
                text += "\n最終傷害: +" + final_damage;
            }
            if (final_immune > 0)
            {
                text += "\n最終免傷: +" + final_immune;
            }

            mAttribute.text = text;
            mDescription.text = xml.info;
        }

        // Button visibility follows the flags even when no XML record was found; the default
        // Confirm flag (8) leaves only the fourth button visible.
        mButtons[0].gameObject.SetActive(!((mFlags & Replace) == 0));
        mButtons[1].gameObject.SetActive(!((mFlags & Strengthen) == 0));
        mButtons[2].gameObject.SetActive(!((mFlags & Setdown) == 0));
        mButtons[3].gameObject.SetActive(!((mFlags & Confirm) == 0));
        // Strengthen can be visible yet disabled: it is enabled only when a record exists and has
        // a nonzero levelup_id.
        mButtons[1].isEnabled = mButtons[1].gameObject.activeSelf && xml != null && xml.levelup_id != 0;

        // Re-lays out the grid so the visible buttons close up after the toggling above.
        mButtonGrid.repositionNow = true;
    }

    private void OnClickButton()
    {
        AudioManager.PlayButtonSound();
        if (Handler != null)
        {
            // The handler runs before Close because Close clears Handler; any other button name,
            // such as the confirm button, only closes the popup.
            if (UIButton.current.name == "Replace")
            {
                Handler("DressReplace", mData);
            }
            else if (UIButton.current.name == "Strengthen")
            {
                Handler("DressStrengthen", mData);
            }
            else if (UIButton.current.name == "Setdown")
            {
                Handler("DressSetdown", mData);
            }
        }
        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true, true);
    }

    private void Close()
    {
        Handler = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    private EquipDressValue Data
    {
        set { mData = value; }
    }

    private uint Flags
    {
        set { mFlags = value; }
    }

    /// <summary>
    /// With no flags given only the confirm button shows; a null handler leaves the buttons
    /// clickable but reports nothing.
    /// </summary>
    public static void Show(EquipDressValue value, uint flags = Confirm, TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtControls("DressPopup");
            GameObject component = GameObject.Instantiate(obj) as GameObject;
            mInstance = component.GetComponent<DressPopup>();
            mInstance.Open();
        }
        mInstance.Handler = handler;
        mInstance.Flags = flags;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
