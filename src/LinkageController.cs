/*
 * Drives the combo-skill screen, which has two tabs. The setup tab shows three slots; the
 * strengthen tab shows a list of all skills. Start sizes both scroll areas to the screen height,
 * loads the render prefabs, wires the tabs and the back button, subscribes to the model and asks
 * it to initialize. The model's notifications refresh slot renders, the list and the strengthen
 * popup. Renders and the popup report clicks through OnTrigger, which switches views or sends
 * setup and strengthen requests to the model. The mStrengthen scroll area is shared: it holds the
 * strengthen list on that tab and the replacement picker after a slot's replace click.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinkageController : Controller

{
    private GameObject      mTop1;

    private GameObject      mTop2;

    private GameObject      mSetting;

    private GameObject      mStrengthen;

    private UIScrollView    mSettingView;

    private UIListLayoutVertical mStrengthenLayout;

    /// <summary>
    /// Created once, when the first initialization succeeds. It holds one render per slot, each
    /// with a LinkageCellValue whose pos is between 1 and 3.
    /// </summary>
    private List<UIScriptBehaviour> mSettingRenders;

    private UIToggle mTabSetting;

    private UIToggle mTabStrengthen;

    private GameObject mSelectorRender;

    private GameObject mStrengthenRender;

    /// <summary>
    /// Built on first use and then reused for every skill. Its Data holds the LinkageValue being
    /// upgraded.
    /// </summary>
    private UIScriptBehaviour mStrengthenPopup;

    /// <summary>
    /// Slot picked by the last replace click. DoSetup sends it together with the chosen skill id.
    /// </summary>
    private int mReplacePos;

    private ILinkageModel   mModel;

    protected override void Start()
    {
        mTop1 = UnityHelper.GetObject(transform, "Top/Style1");
        mTop2 = UnityHelper.GetObject(transform, "Top/Style2");
        mSetting = UnityHelper.GetObject(transform, "Setting");
        mStrengthen = UnityHelper.GetObject(transform, "ScrollView");
        mSettingView = UnityHelper.Get<UIScrollView>(mSetting, "ScrollView");
        mStrengthenLayout = UnityHelper.Get<UIListLayoutVertical>(mStrengthen, "Layout");

        UIPanel pc = mSettingView.GetComponent<UIPanel>();
        Vector4 rect = pc.baseClipRegion;
        // The clip heights follow the screen height, and y is set to minus half the height, so the
        // visible area hangs down from the panel origin. With RealHeight 1136, the setting view
        // gets height 760 and y -380, and the strengthen view gets height 840 and y -420.
        rect.w = Config.RealHeight - 376;
        rect.y = -rect.w / 2;
        pc.baseClipRegion = rect;

        pc = mStrengthen.GetComponent<UIPanel>();
        rect = pc.baseClipRegion;
        rect.w = Config.RealHeight - 296;
        rect.y = -rect.w / 2;
        pc.baseClipRegion = rect;

        CreatePrefab();
        CreateEvent();

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("InitSucced", OnInitSucceed);
            mModel.RemoveObserver("SetupSucceed", OnSetupSucceed);
            mModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
            mModel = null;
        }
    }
    
    private void CreatePrefab()
	{
        GameObject w = LoadAtModule("SubUserInfoBattle", "Controls");
        GameObject o = NGUITools.AddChild(mTop1, w);
        o.transform.localPosition = new Vector3(0, -67, 0);

        mSelectorRender = Load("LinkageSelectorRender");
        mStrengthenRender = Load("LinkageStrengthenRender");
	}

    private void CreateEvent()
    {
        mTabSetting = UnityHelper.Get<UIToggle>(mTop1, "TabSetting");
        mTabStrengthen = UnityHelper.Get<UIToggle>(mTop1, "TabStrengthen");
        UIButton mBack = UnityHelper.GetButton(mTop2, "Back");
        EventDelegate.Add(mTabSetting.onChange, OnChangeSetting);
        EventDelegate.Add(mTabStrengthen.onChange, OnChangeStrengthen);
        EventDelegate.Add(mBack.onClick, OnClickBack);

        mStrengthenLayout.EventHandler = OnTrigger;

        mModel = ModelManager.GetModel("LinkageModel") as ILinkageModel;
        mModel.AddObserver("InitSucced", OnInitSucceed);
        mModel.AddObserver("SetupSucceed", OnSetupSucceed);
        mModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
        // The observers are added before this request, so the InitSucced reply reaches
        // OnInitSucceed. The event names must match the model's exactly.
        mModel.DoInitialize();
    }

    private void CreateSettingRender()
    {
        GameObject w = Load("LinkageSettingRender");
        mSettingRenders = new List<UIScriptBehaviour>();
        for (int i = 0; i < 3; i++)
        {
            GameObject o = NGUITools.AddChild(mSettingView.gameObject, w);
            // The slots are stacked 190 units apart, at y values 0, -190 and -380.
            o.transform.localPosition = new Vector3(0, -190 * i, 0);
            UIScriptBehaviour script = ScriptManager.AddScript(o, "UILinkageSettingRender");
            script.onTrigger = OnTrigger;
            mSettingRenders.Add(script);
        }
    }

    private void ShowStrengthenPopup(LinkageValue data) 
    {
        XmlLinkage xml = XmlModel.Get<XmlLinkage>(data.id);
        // A skill at or above its configured level limit gets a message, and the popup is not
        // opened.
        if (data.lv >= xml.level_limit)
        {
            LabelAlert.Show("當前技能已達到滿級", null);
            return;
        }
        if (mStrengthenPopup == null)
        {
            GameObject w = Load("LinkageStrengthenPopup");
            GameObject o = NGUITools.AddChild(this.gameObject, w);
            mStrengthenPopup = ScriptManager.AddScript(o, "UILinkageStrengthenPopup");
            mStrengthenPopup.onTrigger = OnTrigger;
        }
        mStrengthenPopup.Data = data;
        mStrengthenPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Linear search by slot number over the slot renders. Returns null if no render carries that
    /// pos or the renders have not been created yet.
    /// </summary>
    private UIScriptBehaviour GetSettingRender(int pos) 
    {
        if (mSettingRenders == null)
        {
            return null;
        }
        for (int i = 0; i < mSettingRenders.Count; i++)
        {
            LinkageCellValue data = mSettingRenders[i].Data as LinkageCellValue;
            if (data != null && data.pos == pos)
            {
                return mSettingRenders[i];
            }
        }
        return null;
    }

    private void OnInitSucceed(object data)
    {
        if (mSettingRenders == null)
        {
            CreateSettingRender();
        }
        for (int i = 0; i < mSettingRenders.Count; i++)
        {
            // Slot renders are numbered from 1, so index 0 shows the model's cell for pos 1.
            mSettingRenders[i].Data = mModel.GetLinkageCell(i + 1);
        }
    }

    private void OnSetupSucceed(object data)
    {
        List<LinkageValue> list = data as List<LinkageValue>;
        for (int i = 0; i < list.Count; i++)
        {
            // Only skills placed in a slot (pos > 0) refresh a slot render. The new value is set
            // on the existing cell before the render redraws.
            if (list[i].pos > 0)
            {
                UIScriptBehaviour item = GetSettingRender(list[i].pos);
                if (item == null)
                {
                    continue;
                }
                LinkageCellValue cell = item.Data as LinkageCellValue;
                cell.item = list[i];
                item.InvalidNow();
            }
        }
        // After a successful setup, the screen leaves the picker and returns to the slot view.
        OnClickBack();
    }

    private void OnStrengthenSucceed(object data)
    {
        List<LinkageValue> list = data as List<LinkageValue>;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].pos > 0)
            {
                UIScriptBehaviour item = GetSettingRender(list[i].pos);
                if (item == null)
                {
                    continue;
                }
                LinkageCellValue cell = item.Data as LinkageCellValue;
                cell.item = list[i];
                item.InvalidNow();
            }
            // If the popup shows the same skill, the popup is updated. At the level limit it is
            // hidden, and an alert names any skill unlocked through open_limit, in its quality
            // color. Below the limit it takes the new data and plays its effect.
            LinkageValue local = mStrengthenPopup.Data as LinkageValue;
            if (local.id == list[i].id)
            {
                XmlLinkage xml = XmlModel.Get<XmlLinkage>(list[i].id);
                if (list[i].lv >= xml.level_limit)
                {
                    string desc = "升級成功，該技能已達滿級！";
                    if (xml.open_limit != 0)
                    {
                        XmlLinkage p2 = XmlModel.Get<XmlLinkage>(xml.open_limit);
                        string color = ColorConfig.GetColorStr(p2.quality);
                        desc += "\n同時解鎖新的技能" + color + p2.name + "[-]！";
                    }
                    mStrengthenPopup.gameObject.SetActive(false);
                    Alert.Show(desc, string.Empty, 1u, null, null);
                }
				else 
				{
	                LabelAlert.Show("升級成功", null);
	                mStrengthenPopup.Data = list[i];
	                mStrengthenPopup.Call("PlayEffect");
				}
            }
        }
        if (mStrengthen.activeSelf)
        {
            // A single changed skill is patched in place in the visible list, matched by id.
            // Anything else, or no match, rebuilds the whole list from the model.
            if (list.Count == 1)
            {
                ListCollection p1 = mStrengthenLayout.DataProvider;
                for (int i = 0; i < p1.Count; i++)
                {
                    LinkageStrengthenValue datax = p1[i] as LinkageStrengthenValue;
                    if (datax.item.id == list[0].id)
                    {
                        datax.item = list[0];
                        p1.UpdateItem(datax);
                        return;
                    }
                }
            }
            mStrengthenLayout.DataProvider = mModel.GetStrengthenLinkages();
        }
    }

    private void OnChangeSetting()
    {
        if (mTabSetting.value)
        {
            mStrengthen.SetActive(false);
            mSetting.SetActive(true);
        }
    }

    private void OnChangeStrengthen()
    {
        if (mTabStrengthen.value)
        {
            mStrengthen.SetActive(true);
            mSetting.SetActive(false);
            // The strengthen tab uses 160-high rows of strengthen renders. The replace view reuses
            // the same layout with 170-high selector rows.
            mStrengthenLayout.cellHeight = 160;
            mStrengthenLayout.ScriptName = "UILinkageStrengthenRender";
            mStrengthenLayout.ItemRenderer = mStrengthenRender;
            mStrengthenLayout.DataProvider = mModel.GetStrengthenLinkages();
        }
    }

    /// <summary>
    /// Resets the screen to the slot view with the normal top bar. This undoes the picker mode that
    /// was set on a replace click.
    /// </summary>
    private void OnClickBack()
    {
        mTop1.SetActive(true);
        mTop2.SetActive(false);
        mStrengthen.SetActive(false);
        mSetting.SetActive(true);
    }

    private void OnTrigger(string type, object data)
    {
        if (type == "ClickReplace") 
        {
            LinkageCellValue item = data as LinkageCellValue;
            // A slot above 1 can only be replaced once the slot before it holds a skill. For
            // example, replacing slot 3 while slot 2 is empty shows a message and stops.
            if (item.pos > 1)
            {
                UIScriptBehaviour render = GetSettingRender(item.pos - 1);
                LinkageCellValue cell = render.Data as LinkageCellValue;
                if (cell != null && cell.item == null)
                {
                    LabelAlert.Show("技能" + (item.pos - 1) + "不能為空\n請習得更多怒技後再嘗試", null);
                    return;
                }
            }
            
            mReplacePos = item.pos;
            mTop1.SetActive(false);
            mTop2.SetActive(true);
            mStrengthen.SetActive(true);
            mSetting.SetActive(false);
            mStrengthenLayout.cellHeight = 170;
            mStrengthenLayout.ScriptName = "UILinkageSelectorRender";
            mStrengthenLayout.ItemRenderer = mSelectorRender;
            // The picker lists only skills whose st is above 0, in the model's sort order.
            mStrengthenLayout.DataProvider = mModel.GetBackupLinkages();
        }
        else if (type == "ClickStrengthen") 
        {
            ShowStrengthenPopup(data as LinkageValue);
        }
        else if (type == "DoSetup") 
        {
            LinkageValue item = data as LinkageValue;
            mModel.DoSetup(item.id, mReplacePos);
        }
        else if (type == "DoStrengthen") 
        {
            LinkageValue item = data as LinkageValue;
            mModel.DoStrengthen(item.id);
        }
    }
}
