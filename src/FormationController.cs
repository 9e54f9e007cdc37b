/*
 * Coordinates the formation screen: it routes clicks from the lineup view and the backup list into
 * popups or requests on the formation, bag and hero models, and refreshes the views when those
 * models report success through named observer events. The click handlers write the selection
 * fields (type, hero slot, minor slot, chosen genuine) first, because OnShowBackup and the backup
 * actions read them later to know which list to show and which slot to change. Only one of the
 * lineup and backup views is active at a time, switched by OnShowLineup and OnShowBackup. The
 * intensify-master panel is built once in Start and refreshed after item, hero-selection and
 * strengthening changes.
 */
using UnityEngine;
using System;
using System.Collections;

public class FormationController : Controller
{
    public FormationLineupController lineupController;
    public FormationBackupController backupController;

    private FormationModel mFormationModel;
    private BagModel mBagModel;
    private HeroModel mHeroModel;

    /// <summary>
    /// Selection state shared by the click handlers and the backup flow: the type picks which list
    /// the backup view shows, mSelectedHPos is the hero slot, and mSelectedMinorType is the equip,
    /// treasure or genuine slot inside that hero.
    /// </summary>
    private FormationBackupType mSelectedType;
    private int mSelectedMinorType;
    private int mSelectedHPos;
    /// <summary>
    /// Genuine picked in OnClickHeroGenuine, handed to the genuine strengthen screen when OnChange
    /// receives "yes".
    /// </summary>
    private GenuineValue mSelectedGenuine;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Built once in Start as a hidden child of this object; several handlers assume it exists.
    /// </summary>
    private UIScriptBehaviour mFormationIntensifyMasterPanel;
    /// <summary>
    /// True when the hero popup was opened from the partner view, so relive and strengthen close
    /// that view first and later refresh partner attributes instead.
    /// </summary>
    private bool mIsStrengthenPartner;

    public FormationController()
    {

    }

    /// <summary>
    /// Each observer added here must be removed with the same name and handler in OnDestroy, or the
    /// models keep calling into a destroyed controller.
    /// </summary>
    protected override void Start()
    {
        mFormationModel = ModelManager.GetModel<FormationModel>();
        // Event names are matched as exact strings, including their casing and spelling.
        mFormationModel.AddObserver("LineupHeroSucceed", OnLineupHeroSucceed);
        mFormationModel.AddObserver("SetupItemSucceed", OnSetupItemSucceed);
        mFormationModel.AddObserver("lineupPartnerSucceed", OnLineupPartnerSucceed);
        mFormationModel.AddObserver("SetupGenuineSucceed", OnSetupGenuineSucceed);
        mFormationModel.AddObserver("UpdateSeletedHero", OnUpdateSelecetedHero);
        mFormationModel.AddObserver("ShowIntensifyMasterLevelUp", OnShowIntensifyMasterLevelUp);

        mBagModel = ModelManager.GetModel<BagModel>();
        // The bag and hero models both publish "StrengthenSucceed"; each registration belongs to
        // its own model, so treasure and hero strengthening reach different handlers.
        mBagModel.AddObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);
        mBagModel.AddObserver("RefineSucceed", OnRefineTreasureSucceed);

        mHeroModel = ModelManager.GetModel<HeroModel>();
        mHeroModel.AddObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
        mHeroModel.AddObserver("ReliveSucceed", OnReliveHeroSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        // The lineup view owns no logic of its own for these clicks; every one is forwarded here.
        lineupController.onClickBody = OnClickBody;
        lineupController.onClickCell = OnClickCell;
        lineupController.onClickPartnerHead = OnClickPartnerHead;
        lineupController.onClickHeroGenuine = OnClickHeroGenuine;
        lineupController.onClickIntensifyMaster = OnClickIntensifyMaster;
        lineupController.OnPartnerEventType = OnPartnerEventType;

        backupController.Handler = OnOpeateBackup;

        if (mFormationIntensifyMasterPanel == null)
        {
            GameObject prefab = Load("FormationIntensifyMasterPanel");
            GameObject obj = NGUITools.AddChild(gameObject, prefab);
            obj.SetActive(false);
            // Wider aspect ratios lift the panel further from the bottom edge: with RealHeight
            // 1280 the y position is -640 + 70 = -570, otherwise -620.
            if (Config.Aspect > 0.7f)
            {
                obj.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 70f, 0f);
            }
            else
            {
                obj.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 20f, 0f);
            }
            mFormationIntensifyMasterPanel = ScriptManager.AddScript(obj, "UIFormationIntensifyMasterPanel");
            mFormationIntensifyMasterPanel.onTrigger = OnIntensifyMasterTrigger;
            // onTrigger is assigned before InitEvent so any event the panel raises reaches
            // OnIntensifyMasterTrigger.
            mFormationIntensifyMasterPanel.Call("InitEvent");
        }

        base.Start();
    }

    /// <summary>
    /// The null checks cover a controller destroyed before Start ran, when no observers were
    /// registered.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mFormationModel != null)
        {
            mFormationModel.RemoveObserver("LineupHeroSucceed", OnLineupHeroSucceed);
            mFormationModel.RemoveObserver("SetupItemSucceed", OnSetupItemSucceed);
            mFormationModel.RemoveObserver("lineupPartnerSucceed", OnLineupPartnerSucceed);
            mFormationModel.RemoveObserver("SetupGenuineSucceed", OnSetupGenuineSucceed);
            mFormationModel.RemoveObserver("UpdateSeletedHero", OnUpdateSelecetedHero);
            mFormationModel.RemoveObserver("ShowIntensifyMasterLevelUp", OnShowIntensifyMasterLevelUp);
        }

        if (mBagModel != null)
        {
            mBagModel.RemoveObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);
            mBagModel.RemoveObserver("RefineSucceed", OnRefineTreasureSucceed);
        }

        if (mHeroModel != null)
        {
            mHeroModel.RemoveObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
            mHeroModel.RemoveObserver("ReliveSucceed", OnReliveHeroSucceed);
        }
    }

    /// <summary>
    /// Handles a click on an item in the intensify-master panel. Equipment may be strengthened
    /// while its level is below twice the user's level (user level 30 allows up to 59 and blocks at
    /// 60); treasures stop at level 40. At the cap an alert is shown instead of the popup.
    /// </summary>
    private void OnIntensifyMasterTrigger(string type, object data)
    {
        if (type == "ClickIntensifyShowItem")
        {
            if (data is EquipValue)
            {
                if ((data as EquipValue).level < GlobalModel.GetUser().level * 2)
                {
                    EquipStrengthenPopup.Show(data as EquipValue, transform, UpdateHeroEquip);
                }
                else
                {
                    LabelAlert.Show("強化等級已達上限！");
                }
            }
            else if(data is TreasureValue)
            {
                if ((data as TreasureValue).level < 40)
                {
                    TreasureStrengthenPopup.Show(data as TreasureValue, OnStrengthenTreasure, UpdateHeroEquip);
                }
                else
                {
                    LabelAlert.Show("強化等級已達上限！");
                }
            }
        }
    }

    private void OnLineupHeroSucceed(object data)
    {
        lineupController.UpdateAttribute();
        OnShowLineup();
    }

    private void OnLineupPartnerSucceed(object data)
    {
        OnShowLineup();
        lineupController.UpdatePartnerHead();
        lineupController.UpdatePartnerUnion();
    }

    /// <summary>
    /// data is a bool; on false nothing is refreshed.
    /// </summary>
    private void OnSetupItemSucceed(object data)
    {
        bool succeed = (bool)data;
        if (succeed)
        {
            mFormationModel.isNeedShowIntensifyAttribute = true;
            // Data is set before UpdateItems so the panel reads the selected hero's slot.
            mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
            mFormationIntensifyMasterPanel.Call("UpdateItems");
            lineupController.UpdateAttribute();
            OnShowLineup();
        }
    }

    private void OnSetupGenuineSucceed(object data)
    {
        lineupController.UpdateAttribute();
        OnShowLineup();
    }

    /// <summary>
    /// Attributes are recomputed first; the popup is reset with the new treasure only after the
    /// effect finishes.
    /// </summary>
    private void OnStrengthenTreasureSucceed(object data)
    {
        lineupController.UpdateAttribute();
        TreasureStrengthenPopup.ShowEffect(() =>
        {
            TreasureStrengthenPopup.Reset(data as TreasureValue);
        });
    }

    private void OnRefineTreasureSucceed(object data)
    {
        lineupController.UpdateAttribute();
        // The treasure is cast once outside the closure so the delayed callback uses the same
        // value.
        TreasureValue value = data as TreasureValue;
        TreasureRefineSuccPopup.ShowEffect(() =>
        {
            TreasureRefineSuccPopup.Show(value);
            TreasureRefinePopup.Reset(value);
        });
    }

    private void OnReliveHeroSucceed(object data)
    {
        lineupController.UpdateAttribute();
        HeroValue value = data as HeroValue;
        HeroReliveSuccPopup.ShowEffect(()=> {
            HeroReliveSuccPopup.Show(value, "Hero");
            HeroRelivePopup.Reset(value);
        }, null);
    }

    /// <summary>
    /// Switching heroes sets intensify type 3, which neither the equipment nor the treasure count
    /// check in UpdateHeroEquip applies to.
    /// </summary>
    private void OnUpdateSelecetedHero(object data)
    {
        mFormationModel.isNeedShowIntensifyAttribute = false;
        mFormationModel.intensifyType = 3;
        mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
        mFormationIntensifyMasterPanel.Call("UpdateItems");
    }

    private void OnStrengthenHeroSucceed(object data)
    {
        // The payload carries the effect kind under "type" and the updated hero under "hero".
        ASObject args = data as ASObject;
        lineupController.UpdateAttribute();
        HeroStrengthenPopup.ShowEffect((int)args["type"], ()=> {
            HeroStrengthenPopup.Reset(args["hero"] as HeroValue);
        });
    }

    /// <summary>
    /// Selection is recorded before the popup or backup view opens, because both later act on
    /// mSelectedHPos.
    /// </summary>
    private void OnClickBody(GameObject go)
    {
        UIFormationBodyRenderer comp = go.GetComponent<UIFormationBodyRenderer>();
        FormationItemValue value = comp.Data as FormationItemValue;
        mSelectedType = FormationBackupType.Hero;
        mSelectedHPos = value.hpos;
        if (value.hero != null)
        {
            // Heroes whose is_on is 1 only offer Relive; every other hero also offers Replace and
            // Strengthen.
            string type = value.hero.is_on != 1 ? "Replace|Strengthen|Relive" : "Relive";
            mIsStrengthenPartner = false;
            HeroPopup.Show(value.hero, type, OnOperateLineupHero, HeroPopup.Type.Owner);
        }
        else
        {
            OnShowBackup();
        }
    }

    private void OnClickPartnerHead(string type, object data)
    {
        FormationItemValue value = data as FormationItemValue;
        if (type == "BUY_PARTNER_POS")
        {
            // The config row key is the slot minus 6, so slot 7 reads row 1.
            XmlLittleFriend friend = XmlModel.Get<XmlLittleFriend>(value.hpos-6);
            // The spend field is comma-separated and its third entry is shown as the price; fewer
            // than three entries throw an index error.
            string[] costs = friend.spend.Split(',');
            string msg = "是否花費金判{daoju_05}  " + costs[2] + "\n提前開啟額外小夥伴格位";
            BuyConfirmPopup.Show(value, msg, OnBuyHandler);
        }
        else if (type == "ClickHead")
        {
            // Locked partner cells ignore head clicks; unlocking goes through the BUY_PARTNER_POS
            // path.
            if (value.isLock)
            {
                return;
            }
            mSelectedType = FormationBackupType.Parner;
            mSelectedHPos = value.hpos;
            if (value.hero != null)
            {
                string side = "Replace|Setdown";
                mIsStrengthenPartner = false;
                HeroPopup.Show(value.hero, side, OnOperateLineupHero, HeroPopup.Type.Owner);
            }
            else
            {
                OnShowBackup();
            }
        }
    }

    /// <summary>
    /// The confirm popup passes back the same FormationItemValue given to BuyConfirmPopup.Show.
    /// </summary>
    private void OnBuyHandler(object data)
    {
        FormationItemValue value = data as FormationItemValue;
        mFormationModel.DoBuyPartnerPos(value.hpos);
    }

    private void OnPartnerEventType(string type, object data)
    {
        if (type == "ON_CLOSE_PARTNER")
        {
            lineupController.OnClickOutPantner();
        }
        else if (type == "SHOW_HERO_FROM_PARTNER")
        {
            HeroValue value = data as HeroValue;
            string side = "Back|Strengthen|Relive";
            mIsStrengthenPartner = true;
            HeroPopup.Show(value, side, OnOperateLineupHero, HeroPopup.Type.Owner);
        }
    }

    /// <summary>
    /// The intensify master opens only when the selected hero wears exactly four equips; otherwise
    /// an alert is shown.
    /// </summary>
    private void OnClickIntensifyMaster(GameObject go)
    {
        AudioManager.PlayButtonSound();
        if (mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count == 4)
        {
            mFormationModel.isNeedShowIntensifyAttribute = false;
            mFormationIntensifyMasterPanel.Call("Show");
            mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
        }
        else
        {
            LabelAlert.Show("穿戴滿四件裝備即可開啟強化大師!");
        }
    }

    /// <summary>
    /// Requires a hero in the selected slot; the genuine slot index comes from the clicked
    /// renderer's value.
    /// </summary>
    private void OnClickHeroGenuine(GameObject go)
    {
        if (mFormationModel.selectHero.hero == null)
        {
            LabelAlert.Show("請先上陣夥伴");
            return;
        }
        UIFormationGenuineItemRenderer comp = go.GetComponent<UIFormationGenuineItemRenderer>();
        FormationGenuineItemValue value = comp.Data as FormationGenuineItemValue;
        mSelectedHPos = mFormationModel.selectHero.hpos;
        mSelectedType = FormationBackupType.Genuine;
        mSelectedMinorType = value.hpos;
        if (value.isLock)
        {
            return;
        }
        if (value.genuine != null)
        {
            mSelectedGenuine = value.genuine;
            GenuineAlert.Show(value.genuine, OnChange, "升級", "更換", true, "卸下");
        }
        else
        {
            OnShowBackup();
        }
    }

    /// <summary>
    /// The three checks are independent ifs; "more" takes the genuine from data rather than
    /// mSelectedGenuine.
    /// </summary>
    private void OnChange(string type, object data)
    {
        if (type == "yes")
        {
            GenuineStrengController.Show(mSelectedGenuine, OnCloseGenuineStreng);
        }

        if (type == "no")
        {
            OnShowBackup();
        }

        if (type == "more")
        {
            GenuineValue value = data as GenuineValue;
            mFormationModel.DoSetdownGenuine(mSelectedHPos, value.etid, mSelectedMinorType);          
        }
    }

    /// <summary>
    /// Closing the genuine strengthen screen reopens the Formation module; flags are ignored.
    /// </summary>
    private void OnCloseGenuineStreng(uint flags)
    {
        ModuleManager.Show("Formation");
    }

    /// <summary>
    /// Only e == 1 refreshes; the attribute cache for the hero is invalidated before
    /// UpdateAttribute so recomputed values replace stale ones.
    /// </summary>
    private void UpdateGenuine(uint e)
    {
        if (e == 1)
        {
            lineupController.UpdateGenuineCellRender();
            HeroHelper.InvalidateAttributeCache(mFormationModel.selectHero.hero.htid);
            lineupController.UpdateAttribute();
        }
    }

    private void OnClickCell(GameObject go)
    {
        if (mFormationModel.selectHero.hero == null)
        {
            LabelAlert.Show("請先上陣夥伴");
            return;
        }
        UIFormationBaseCellRenderer comp = go.GetComponent<UIFormationBaseCellRenderer>();
        mSelectedHPos = mFormationModel.selectHero.hpos;
        // The slot index is parsed from the cell's object name with "Equip" removed, so "Equip3"
        // gives 3; a name that leaves non-digits makes int.Parse throw.
        mSelectedMinorType = int.Parse(comp.name.Replace("Equip", string.Empty));
        if (comp is UIFormationEquipCellRenderer)
        {
            mSelectedType = FormationBackupType.Equip;
            EquipValue value = comp.Data as EquipValue;
            if (value != null)
            {
                EquipPopup.Show(value, "Replace|Setdown|Strengthen|Forge", OnOperateLineupEquip, EquipPopup.Type.Owner);
            }
            else
            {
                OnShowBackup();
            }
        }
        else if(comp is UIFormationTreasureCellRenderer)
        {
            mSelectedType = FormationBackupType.Treasure;
            TreasureValue value = comp.Data as TreasureValue;
            if (value != null)
            {
                TreasurePopup.Show(value, "Replace|Setdown|Strengthen|Refine", OnOperateLineupTreasure);
            }
            else
            {
                OnShowBackup();
            }
        }
    }

    /// <summary>
    /// intensifyType 1 marks equipment work, so UpdateHeroEquip later applies the four-equip check.
    /// </summary>
    private void OnOperateLineupEquip(string type, object data)
    {
        EquipValue value = data as EquipValue;
        if (type == "EquipReplace")
        {
            mFormationModel.intensifyType = 1;
            OnShowBackup();
        }
        else if (type == "EquipSetdown")
        {
            mFormationModel.DoSetdownItem(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "EquipStrengthen")
        {
            mFormationModel.intensifyType = 1;
            EquipStrengthenPopup.Show(value, transform, UpdateHeroEquip);
        }
        else if (type == "EquipForce")
        {
            ModelManager.GetModel<EquipModel>().ShowSuccinct(value, true);
        }
    }

    /// <summary>
    /// intensifyType 2 marks treasure work, so UpdateHeroEquip later applies the two-treasure
    /// check.
    /// </summary>
    private void OnOperateLineupTreasure(string type, object data)
    {
        TreasureValue value = data as TreasureValue;
        if (type == "TreasureReplace")
        {
            mFormationModel.intensifyType = 2;
            OnShowBackup();
        }
        else if (type == "TreasureSetdown")
        {
            mFormationModel.intensifyType = 2;
            mFormationModel.DoSetdownItem(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "TreasureStrengthen")
        {
            mFormationModel.intensifyType = 2;
            TreasureStrengthenPopup.Show(data as TreasureValue, OnStrengthenTreasure, UpdateHeroEquip);
        }
        else if (type == "TreasureRefine")
        {
            TreasureRefinePopup.Show(data as TreasureValue, OnRefineTreasure, UpdateHeroEquip);
        }
    }

    /// <summary>
    /// Joins the material treasures' etids with commas, so materials 11, 12, 13 become "11,12,13";
    /// an empty list throws on dataObjs[0].
    /// </summary>
    private void OnStrengthenTreasure(object sender, object data)
    {
        TreasureValue value = sender as TreasureValue;
        ArrayList dataObjs = data as ArrayList;
        string play = (dataObjs[0] as TreasureValue).etid.ToString();
        for (int i = 1; i < dataObjs.Count; i++)
        {
            play += "," + (dataObjs[i] as TreasureValue).etid;
        }
        mBagModel.DoStrengthen(value.etid, play);
    }

    private void OnRefineTreasure(object data)
    {
        TreasureValue value = data as TreasureValue;
        mBagModel.DoRefine(value.etid);
    }

    private void OnOperateLineupHero(string type, object data)
    {
        if (type == "HeroReplace")
        {
            OnShowBackup();
        }
        else if (type == "HeroRelive")
        {
            // When opened from the partner view, that view is closed before the relive popup
            // appears.
            if (mIsStrengthenPartner)
            {
                lineupController.OnClickOutPantner();
            }
            HeroRelivePopup.Show(data as HeroValue, OnReliveHero);
        }
        else if (type == "HeroStrengthen")
        {
            if (mIsStrengthenPartner)
            {
                lineupController.OnClickOutPantner();
            }
            HeroStrengthenPopup.Show(data as HeroValue, OnStrengthenHero);
        }
        else if (type == "HeroSetdown")
        {
            mFormationModel.DoLineDownParner(mSelectedHPos, (data as HeroValue).htid);
        }
    }

    /// <summary>
    /// Null data means the relive popup closed without a relive; only the partner attributes are
    /// refreshed then.
    /// </summary>
    private void OnReliveHero(object data)
    {
        if (data == null)
        {
            if (mIsStrengthenPartner)
            {
                lineupController.UpdatePartnerAttribute();
            }
            return;
        }
        HeroValue value = data as HeroValue;
        mHeroModel.DoRelive(value.htid);
    }

    /// <summary>
    /// Four requests: material strengthening with a comma-joined htid list, soul strengthening in
    /// mode 1 with a times count from data, mode 5 with a count of 0, and closing, which refreshes
    /// partner attributes when opened from the partner view.
    /// </summary>
    private void OnStrengthenHero(string type, object sender, object data)
    {
        if (type == "DoHeroStrengthen")
        {
            HeroValue value = sender as HeroValue;
            ArrayList dataObjs = data as ArrayList;
            string play = (dataObjs[0] as HeroValue).htid.ToString();
            for (int i = 1; i < dataObjs.Count; i++)
            {
                play += "," + (dataObjs[i] as HeroValue).htid;
            }
            mHeroModel.DoStrengthen(value.htid, play);
        }
        else if (type == "DoHeroStrengthenSoul")
        {
            HeroValue value = sender as HeroValue;
            int times = (int)data;
            mHeroModel.DoSoulStrengthen(value.htid, 1, times);
        }
        else if (type == "DoHeroStrengthenSoulFive")
        {
            HeroValue value = sender as HeroValue;
            mHeroModel.DoSoulStrengthen(value.htid, 5, 0);
        }
        else if (type == "CloseHeroStrengthen")
        {
            if (mIsStrengthenPartner)
            {
                lineupController.UpdatePartnerAttribute();
            }
        }
    }

    /// <summary>
    /// Every backup action applies to the slot and minor slot stored by the last click handler.
    /// </summary>
    private void OnOpeateBackup(string type, object data)
    {
        if (type == "LineupHero")
        {
            HeroValue value = data as HeroValue;
            mFormationModel.DoLineupHero(mSelectedHPos, value.htid);
        }
        else if (type == "CheckHero")
        {
            HeroValue value = data as HeroValue;
            HeroPopup.Show(value, "Back");
        }
        else if (type == "SetupEquip")
        {
            EquipValue value = data as EquipValue;
            mFormationModel.intensifyType = 1;
            mFormationModel.DoSetupItem(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "SetupTreasure")
        {
            TreasureValue value = data as TreasureValue;
            mFormationModel.intensifyType = 2;
            mFormationModel.DoSetupItem(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "SetupGenuine")
        {
            GenuineValue value = data as GenuineValue;
            mFormationModel.DoSetupGenuine(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "SetdownGenuine")
        {
            GenuineValue value = data as GenuineValue;
            mFormationModel.DoSetdownGenuine(mSelectedHPos, value.etid, mSelectedMinorType);
        }
        else if (type == "updateBackupGenuine")
        {
            // Rebuilds the backup list from the current selection without switching views.
            backupController.ChangeType(mSelectedType, mSelectedHPos, mSelectedMinorType);
            backupController.UpdateChange();
        }
    }

    public void OnShowLineup()
    {
        // The backup view's partner button state is reset before it is hidden so the next
        // OnShowBackup starts clean.
        backupController.ResetPartnerButtonState();
        backupController.gameObject.SetActive(false);
        lineupController.gameObject.SetActive(true);
        lineupController.UpdateAttribute();
    }

    public void OnShowBackup()
    {
        // ChangeType runs before activation so the list is filled for the current selection when
        // it becomes visible.
        backupController.ChangeType(mSelectedType, mSelectedHPos, mSelectedMinorType);
        backupController.gameObject.SetActive(true);
        lineupController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes cells and attributes, then the intensify-master panel only if the slot is full for
    /// the current intensify type: four equips for type 1, two treasures for type 2. Type 3 passes
    /// both checks; type 2 with one treasure returns early.
    /// </summary>
    private void UpdateHeroEquip(object obj)
    {
        lineupController.UpdateEquipCellRender();
        lineupController.UpdateTreasureCellRender();
        lineupController.UpdateAttribute();

        if (mFormationModel.intensifyType == 1 && mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count < 4)
        {
            return;
        }
        if (mFormationModel.intensifyType == 2 && mGlobalModel.GetTreasuresByHPos(mFormationModel.selectHero.hpos).Count < 2)
        {
            return;
        }
        if (mFormationIntensifyMasterPanel != null)
        {
            mFormationModel.isNeedShowIntensifyAttribute = true;
            mFormationModel.isAfterOneKeyIntensify = false;
            mFormationIntensifyMasterPanel.Call("UpdateItems");
        }
    }

    /// <summary>
    /// Runs on a level-up notice; with true it returns to the lineup and then applies the same
    /// fullness checks as UpdateHeroEquip before refreshing the panel.
    /// </summary>
    private void OnShowIntensifyMasterLevelUp(object data)
    {
        if ((bool)data)
        {
            lineupController.UpdateAttribute();
            OnShowLineup();
            if (mFormationModel.intensifyType == 1 && mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count < 4)
            {
                return;
            }
            if (mFormationModel.intensifyType == 2 && mGlobalModel.GetTreasuresByHPos(mFormationModel.selectHero.hpos).Count < 2)
            {
                return;
            }
            mFormationModel.isNeedShowIntensifyAttribute = true;
            mFormationIntensifyMasterPanel.Call("UpdateItems");
        }
    }
}
