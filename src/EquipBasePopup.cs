/*
 * Shows one shared popup for an equipment item: body render, name, description, a level line, base
 * and forge attributes, and a row of action buttons built from a '|'-separated flag string. Show
 * writes the handler, flags, type and data into the instance's fields, then calls InvalidNow. Each
 * CommitData destroys the previous buttons and creates one PopupBtnItemRenderer per flag. A click
 * maps the flag to an event name for the handler and then closes. Close destroys the object and
 * clears the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipBasePopup : UIAutoCommitBehaviour
{
    private static EquipBasePopup mInstance = null;

    private UIEquipBodyRender mBodyRender;

    private UILabel mName;
    private UILabel mDescription;
    private UILabel mAttribute;
    private UILabel mAttributeGrow;
    private UIGrid mButtonGrid;
    /// <summary>
    /// Holds the button objects made by the last CommitData, so the next one can destroy them
    /// before building new ones.
    /// </summary>
    private List<GameObject> mButtons;
    private UIButton mCloseButton;

    private TypeEventHandler mHandler;

    private EquipValue mData;
    /// <summary>
    /// With Owner the level is shown against its cap; with Other only the bare level is shown.
    /// </summary>
    private EquipPopup.Type mType;
    private string mFlags = string.Empty;

    protected override void Start()
    {
        GameObject equip = UnityHelper.GetObject(transform, "EquipInfo");
        mName = UnityHelper.GetLabel(equip, "Name");
        mDescription = UnityHelper.GetLabel(equip, "Description/Label");
        mAttribute = UnityHelper.GetLabel(equip, "Attribute/Label");
        mAttributeGrow = UnityHelper.GetLabel(equip, "AttributeGrow/Label");

        mButtonGrid = UnityHelper.Get<UIGrid>(transform, "ButtonGrid");
        mButtons = new List<GameObject>();
        mCloseButton = UnityHelper.Get<UIButton>(transform, "CloseButton");

        GameObject render = AssetManager.LoadAtControls("EquipBodyRender");
        GameObject component = GameObject.Instantiate(render) as GameObject;
        component.transform.parent = transform;
        component.transform.localScale = Vector3.one;
        component.transform.localPosition = new Vector3(-135, 43, 0);
        mBodyRender = component.GetComponent<UIEquipBodyRender>();

        EventDelegate.Add(mCloseButton.onClick, Close);

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        XmlItemArm xml = XmlModel.Get<XmlItemArm>(mData.item_id);
        if (xml != null)
        {
            mBodyRender.Data = mData;
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mDescription.text = xml.info;
            mAttributeGrow.text = EquipHelper.GetGrowAttributeString(xml);

            string text = string.Empty;
            if (mType == EquipPopup.Type.Other)
            {
                // The bracketed hex prefix is an NGUI colour tag that applies to the text after
                // it.
                text = "[8c4628]等級: " + mData.level + "\n";
            }
            else
            {
                // The cap is twice the user's level, so user level 30 and item level 12 show
                // "12/60".
                text = "[8c4628]等級: " + mData.level + "/" + GlobalModel.GetUser().level * 2 + "\n";
            }

            // 基础属性
            text += EquipHelper.GetBaseAttributeString(EquipHelper.CalculateCurrentAttribute(mData));
            // 锻造属性
            text += "[1e64c8]\n";
            text += EquipHelper.GetForgeAttributeString(mData);

            mAttribute.text = text;
        }

        for (int i = 0; i < mButtons.Count; ++i)
        {
            // Destroy takes effect only at the end of the frame; the list is cleared at once, so
            // it tracks only the new buttons.
            Destroy(mButtons[i].gameObject);
        }
        mButtons.Clear();

        // An empty flag string still yields one empty entry, and so one button with an empty type;
        // EquipPopup.All yields four.
        string[] array = mFlags.Split('|');
        GlobalModel model = ModelManager.GetModel<GlobalModel>() as GlobalModel;
        for (int i = 0; i < array.Length; ++i)
        {
            ASObject data = new ASObject();
            data["type"] = array[i]; 
            
            // The red dot is set only for equipment with a nonzero etid, taken from the isWash
            // state of the matching equip in GlobalModel.
            if(mData.etid != 0)
            {
                data["reddot"] = model.GetEquipByTID(mData.etid).isWash; 
            }

            GameObject element = AssetManager.LoadAtControls("PopupBtnItemRenderer");
            GameObject component = GameObject.Instantiate(element) as GameObject;
            component.transform.parent = mButtonGrid.transform;
            component.transform.localScale = Vector3.one;
            component.transform.localPosition = Vector3.zero;
            PopupBtnItemRendererController controller = component.GetComponent<PopupBtnItemRendererController>();
            controller.Data = data;
            controller.eventHandler = OnClickButton;
            mButtons.Add(component);
        }
        // Three or fewer buttons get 200-wide cells and four or more get 150, so EquipPopup.All
        // uses 150.
        if (array.Length <= 3)
        {
            mButtonGrid.cellWidth = 200;
        }
        else
        {
            mButtonGrid.cellWidth = 150;
        }
        mButtonGrid.repositionNow = true;
    }

    private void HandlerClick(string type)
    {
        if (mHandler != null)
        {
            mHandler(type, mData);
        }        
    }

    /// <summary>
    /// Called by each button renderer. Flags not matched below, such as EquipPopup.None ("Back"),
    /// only close the popup, and Forge is reported as "EquipForce".
    /// </summary>
    public void OnClickButton(string type, object data)
    {
        if (type == "ClickPopupBtn")
        {
            ASObject asData = (ASObject)data;
            string flag = (string)asData["type"];
            if (flag == EquipPopup.Replace)
            {
                HandlerClick("EquipReplace");
            }
            else if(flag == EquipPopup.Setdown)
            {
                HandlerClick("EquipSetdown");
            }
            else if (flag == EquipPopup.Strengthen)
            {
                HandlerClick("EquipStrengthen");
            }
            else if (flag == EquipPopup.Forge)
            {
                HandlerClick("EquipForce");
            }else if(flag == EquipPopup.DropSearch)
            {
                HandlerClick("DropSearch");
            }
            Close();
        }
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true, true);
    }

    /// <summary>
    /// Open registers the popup through PopupManager.AddPopup, but closing destroys the object
    /// directly, after clearing the handler, data and static instance.
    /// </summary>
    public void Close()
    {
        mHandler = null;
        mData = null;
        mInstance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// An open instance is reused, and only its fields are replaced.
    /// </summary>
    public static void Show(EquipValue value, string flags, TypeEventHandler handler, EquipPopup.Type type)
    {
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtControls("EquipBasePopup");
            GameObject component = GameObject.Instantiate(obj) as GameObject;
            mInstance = component.GetComponent<EquipBasePopup>();
            mInstance.Open();
        }
        mInstance.mHandler = handler;
        mInstance.mFlags = flags;
        mInstance.mType = type;
        mInstance.mData = value;        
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
