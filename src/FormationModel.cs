/*
 * Keeps the client-side state of the formation screen: lineup slots, partner slots, genuine slots
 * and partner-union summaries, all built from the heroes, equips, treasures and genuines held by
 * GlobalModel. Public Do* methods send requests through SocketManager. The constructor registers
 * callbacks for the replies, and each callback writes the returned values back into GlobalModel,
 * patches the matching collection slot and raises a named notification for observers. Some calls
 * depend on an order: InitPartnerHeroItemData reads the partner position states from the
 * position-state reply, GetNowLineUpHeroGenuineData fills slots made by InitGenuineItemData, and
 * several callbacks and readers expect selectHero or the slot collections to be built already.
 */
using System;
using System.Collections.Generic;

public class FormationModel : Model
{
    /// <summary>
    /// Command ids are only unique within a module, so the same number can mean different commands:
    /// 8 is the partner position change under the partner module and genuine setup under the
    /// function module.
    /// </summary>
    private const int MODULE_PARTNER = 2;
    private const int MODULE_ITEM = 3;
    private const int MODULE_FUNC = 6;

    private const int GET_PARTNER_POS_COMMAND = 4;
    private const int LINEUP_HERO_COMMAND = 5;
    private const int PARNER_UPFORM_COMMAND = 6;
    private const int PARNER_DOWNFORM_COMMAND = 7;
    private const int PARNER_CHANGE_POSITION_COMMAND = 8;
    private const int BUY_PARTNERPOS_COMMAND = 20;

    private const int SETUP_ITEM_COMMAND = 17;
    private const int SETDOWN_ITEM_COMMAND = 18;
    private const int SETUP_ITEM_ONE_KEY_COMMAND = 19;
    private const int ITEM_ONE_KEY_INTENSIFY_COMMAND = 23;

    private const int SETUP_GENUINE_COMMAND = 8;
    private const int SETUP_GENUINE_ONE_KEY_COMMAND = 9;
    private const int SETDOWN_GENUINE_COMMAND = 10;

	public static int openType = 0;
    /// <summary>
    /// The lineup slot currently selected; set by GetLineupHeroes for the slot at hpos 1 and by
    /// UpdateSelected, and read by the attribute-change builder and the genuine-slot reader.
    /// </summary>
    public FormationItemValue selectHero;
    public int intensifyType = (int)IntensifyType.NORMAL;

    /// <summary>
    /// Per-slot partner position states from the last position-state reply, indexed in step with
    /// the XmlLittleFriend rows in InitPartnerHeroItemData; a slot whose value is 0 is shown
    /// locked.
    /// </summary>
    private List<FormationStatusValue> mListPartnersPos;
    /// <summary>
    /// Slot collections for the views: lineup slots hold positions 1 to 6, partner slots start at
    /// position 7, genuine slots are positions 1 to 8 of the selected hero, and the union
    /// collection holds one summary per lineup hero other than the user's own.
    /// </summary>
    private ListCollection mLineupHeroCollection;
    private ListCollection mPartnerHeroCollection;
    private ListCollection mPartnerUnionCollection;
    private ListCollection mHeroGenuineCollection;

    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;

    public string changeAttribute;
    public AttributeByHtidValue nowAttribute;
    public AttributeByHtidValue newAttribute;
    public bool isShowAttributeChange;
    public bool isAfterOneKeyIntensify;
    public bool isNewPartner;
    /// <summary>
    /// Genuine slot position taken off by the last setdown request; set in DoSetdownGenuine and
    /// cleared to 0 on every genuine reply, success or not.
    /// </summary>
    public int setdownPosition;
    public bool isNeedShowIntensifyAttribute;
    /// <summary>
    /// Backup heroes named as partner members in any union shown in the union collection, each hero
    /// added once; rebuilt by GetAllPartners.
    /// </summary>
    public ListCollection allPartnersCollection;

    /// <summary>
    /// One list is reused by every GetPartnerAttribute call and cleared at its start, so a list
    /// returned earlier changes when the method is called again.
    /// </summary>
    public List<HeroValue> mListPartnerAttribute;

    /// <summary>
    /// GlobalModel must already be available from ModelManager, because the callbacks and readers
    /// here all go through it.
    /// </summary>
    public FormationModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        nowAttribute = new AttributeByHtidValue();
        newAttribute = new AttributeByHtidValue();
        mListPartnerAttribute = new List<HeroValue>();

        mSocketManager.RegisterCallback(MODULE_PARTNER, GET_PARTNER_POS_COMMAND, GetHeroFromListCallback, true);
        mSocketManager.RegisterCallback(MODULE_PARTNER, LINEUP_HERO_COMMAND, LineupHeroCallback, true);
        mSocketManager.RegisterCallback(MODULE_PARTNER, PARNER_UPFORM_COMMAND, ParnerUpFormCallback, true);
        // Upform and downform replies share one handler, which tells a removal apart by a returned
        // hero whose position became 0.
        mSocketManager.RegisterCallback(MODULE_PARTNER, PARNER_DOWNFORM_COMMAND, ParnerUpFormCallback, true);
        mSocketManager.RegisterCallback(MODULE_PARTNER, PARNER_CHANGE_POSITION_COMMAND, ChangePositionCallback, true);

        mSocketManager.RegisterCallback(MODULE_ITEM, SETUP_ITEM_COMMAND, SetupItemCallback, true);
        // Setup, setdown and one-key setup of items all share SetupItemCallback, so its
        // notifications do not say which request caused them.
        mSocketManager.RegisterCallback(MODULE_ITEM, SETDOWN_ITEM_COMMAND, SetupItemCallback, true);
        mSocketManager.RegisterCallback(MODULE_ITEM, SETUP_ITEM_ONE_KEY_COMMAND, SetupItemCallback, true);

        mSocketManager.RegisterCallback(MODULE_FUNC, SETUP_GENUINE_COMMAND, SetupGenuineCallback, true);
        mSocketManager.RegisterCallback(MODULE_FUNC, SETUP_GENUINE_ONE_KEY_COMMAND, SetupGenuineCallback, true);
        mSocketManager.RegisterCallback(MODULE_FUNC, SETDOWN_GENUINE_COMMAND, SetupGenuineCallback, true);

        mSocketManager.RegisterCallback(MODULE_ITEM, ITEM_ONE_KEY_INTENSIFY_COMMAND, OneKeyIntensifyCallback, true);
        mSocketManager.RegisterCallback(MODULE_PARTNER, BUY_PARTNERPOS_COMMAND, OnBuyPartnerPosCallback, true);
    }

    /// <summary>
    /// Orders slots by ascending hpos for ListCollection.Sort; both arguments must be
    /// FormationItemValue, because the as-casts give null otherwise and reading hpos then throws.
    /// </summary>
    public static int HPosCompare(object itemA, object itemB)
    {
        FormationItemValue a = itemA as FormationItemValue;
        FormationItemValue b = itemB as FormationItemValue;
        return a.hpos.CompareTo(b.hpos);
    }

    /// <summary>
    /// Stores the partner position states; InitPartnerHeroItemData can only run after this has
    /// succeeded at least once.
    /// </summary>
    private void GetHeroFromListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            mListPartnersPos = ObjectHelper.Get<List<FormationStatusValue>>(response["parnerpos"]);
            NotifyAnObserver("GET_HERO_FROM_LIST_SUCCEED", null);
        }
    }

    /// <summary>
    /// Updates every returned hero in GlobalModel and refreshes the lineup slot of each one that
    /// sits at a position above 0.
    /// </summary>
    private void LineupHeroCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            List<HeroValue> heroes = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
            for (int i = 0; i < heroes.Count; i++)
            {
                HeroValue value = mGlobalModel.UpdateHero(heroes[i]);
                // A returned hero at position 0 is not in the lineup, so no lineup slot is touched
                // for it.
                if (value != null && value.hpos > 0)
                {
                    UpdateLineupHero(value);
                }
            }
            // A reply holding exactly one hero clears the new-partner flag and removes the
            // "Formation" navigation flag, whether or not that flag was set.
            if (heroes.Count == 1)
            {
                isNewPartner = false;
                NavigationHelper.RemoveFlag("Formation");
            }
            NotifyAnObserver("LineupHeroSucceed", null);
        }
    }

    /// <summary>
    /// Copies only form_id onto heroes already known by template id; returned heroes that
    /// GlobalModel does not know are ignored, and no notification is raised.
    /// </summary>
    private void ChangePositionCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            List<HeroValue> heroes = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
            for (int i = 0; i < heroes.Count; i++)
            {
                HeroValue hero = mGlobalModel.GetHeroByTID(heroes[i].htid);
                if (hero != null)
                {
                    hero.form_id = heroes[i].form_id;
                }
            }
        }
    }

    /// <summary>
    /// Shared reply handler for item setup, setdown and one-key setup; on success it stores each
    /// returned equip and treasure in GlobalModel and notifies per item, then reports the outcome
    /// as a bool in every case.
    /// </summary>
    private void SetupItemCallback(ASObject response, ASObject request)
    {
        // The result is read before the check so that the outcome and the message are reported
        // even on failure. Check runs with alert false because LabelAlert shows the
        // message below instead.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, alert: false))
        {
            List<EquipValue> equipValues = ObjectHelper.Get<List<EquipValue>>(response["itemvo"]);
            for (int i = 0; i < equipValues.Count; i++)
            {
                EquipValue equip = mGlobalModel.UpdateEquip(equipValues[i]);
                if (equip != null)
                {
                    NotifyAnObserver("UpdateSetupEquip", equip);
                }
            }
            List<TreasureValue> treasureValues = ObjectHelper.Get<List<TreasureValue>>(response["treasurevo"]);
            for (int i = 0; i < treasureValues.Count; i++)
            {
                TreasureValue treasure = mGlobalModel.UpdateTreasure(treasureValues[i]);
                if (treasure != null)
                {
                    NotifyAnObserver("UpdateSetupTreasure", treasure);
                }
            }
            // Both flags are set only when the check passes; on failure they keep their previous
            // values.
            isShowAttributeChange = true;
            isAfterOneKeyIntensify = true;
        }
        // Observers get true only when the result code is exactly 1, so any other code counts as
        // failure even after the notification.
        NotifyAnObserver("SetupItemSucceed", actionResult.result == 1);
        LabelAlert.Show(actionResult.msg);
    }

    /// <summary>
    /// Builds a markup string of attribute deltas for the selected hero. Items at position 0 (not
    /// worn) subtract their values and items at the selected hero's position add them; items at any
    /// other position are skipped. Treasure attributes are looked up by key in XmlNumericBaseCell:
    /// num_type 1 with ids 1, 2, 6, 7 feeds the flat totals, num_type 2 with ids 11, 12, 16, 17
    /// feeds the percent totals, and other ids are ignored. Example: a removed equip with hp 100
    /// plus a worn one with hp 150 gives hp 50 and one line with a plus sign. selectHero must not
    /// be null.
    /// </summary>
    private string GetChangeAttributeByEquip(List<EquipValue> equips, List<TreasureValue> treasures)
    {
        string result = string.Empty;
        float hp = 0;
        float damage = 0;
        float physicalDefend = 0;
        float magicDefend = 0;
        float hpPercent = 0;
        float damagePercent = 0;
        float physicalDefendPercent = 0;
        float magicDefendPercent = 0;
        for (int i = 0; i < equips.Count; i++)
        {
            AttributeValue value = EquipHelper.CalculateCurrentAttribute(equips[i]);
            // The position 0 test comes first, so an unworn item subtracts even when
            // selectHero.hpos is also 0.
            if (equips[i].hpos == 0)
            {
                hp -= value.hp;
                damage -= value.damage;
                physicalDefend -= value.phyDefend;
                magicDefend -= value.magDefend;
            }
            else if (equips[i].hpos == selectHero.hpos)
            {
                hp += value.hp;
                damage += value.damage;
                physicalDefend += value.phyDefend;
                magicDefend += value.magDefend;
            }
        }
        for (int j = 0; j < treasures.Count; j++)
        {
            Dictionary<int, float> dictionary = TreasureHelper.CalculateAttribute(treasures[j]);
            foreach (KeyValuePair<int, float> pair in dictionary)
            {
                // The position check sits inside the pair loop, so the treasure's position decides
                // the sign once for each of its attributes.
                if (treasures[j].hpos == 0)
                {
                    XmlNumericBaseCell numericBaseCell = XmlModel.Get<XmlNumericBaseCell>(pair.Key);
                    if (numericBaseCell.num_type == 1)
                    {
                        switch (numericBaseCell.id)
                        {
                            case 1:
                                hp -= pair.Value;
                                break;
                            case 2:
                                damage -= pair.Value;
                                break;
                            case 6:
                                physicalDefend -= pair.Value;
                                break;
                            // The subtract branch and the add branch map id 7 to the same
                            // total.
                            case 7:
                                magicDefend -= pair.Value;
                                break;
                        }
                    }
                    else if (numericBaseCell.num_type == 2)
                    {
                        switch (numericBaseCell.id)
                        {
                            case 11:
                                hpPercent -= pair.Value;
                                break;
                            case 12:
                                damagePercent -= pair.Value;
                                break;
                            case 16:
                                physicalDefendPercent -= pair.Value;
                                break;
                            case 17:
                                magicDefendPercent -= pair.Value;
                                break;
                        }
                    }
                }
                else if (treasures[j].hpos == selectHero.hpos)
                {
                    XmlNumericBaseCell numericBaseCell = XmlModel.Get<XmlNumericBaseCell>(pair.Key);
                    if (numericBaseCell.num_type == 1)
                    {
                        switch (numericBaseCell.id)
                        {
                            case 1:
                                hp += pair.Value;
                                break;
                            case 2:
                                damage += pair.Value;
                                break;
                            case 6:
                                physicalDefend += pair.Value;
                                break;
                            case 7:
                                magicDefend += pair.Value;
                                break;
                        }
                    }
                    else if (numericBaseCell.num_type == 2)
                    {
                        switch (numericBaseCell.id)
                        {
                            case 11:
                                hpPercent += pair.Value;
                                break;
                            case 12:
                                damagePercent += pair.Value;
                                break;
                            case 16:
                                physicalDefendPercent += pair.Value;
                                break;
                            case 17:
                                magicDefendPercent += pair.Value;
                                break;
                        }
                    }
                }
            }
        }
        // Each total gives at most one line: positive totals get one colour tag and an explicit "+
        // ", negative ones another colour and keep their minus sign, and a total of exactly zero
        // is left out. The percent lines add "%".
        if(hp > 0)
        {
            result += "[00FF00]生命: + " + hp + "[-]\n";
        }
        else if(hp < 0)
        {
            result += "[FF0000]生命: " + hp + "[-]\n";
        }
        if(damage > 0)
        {
            result += "[00FF00]攻擊: + " + damage + "[-]\n";
        }
        else if(damage < 0)
        {
            result += "[FF0000]攻擊: " + damage + "[-]\n";
        }
        if(physicalDefend > 0)
        {
            result += "[00FF00]物防: + " + physicalDefend + "[-]\n";
        }
        else if(physicalDefend < 0)
        {
            result += "[FF0000]物防: " + physicalDefend + "[-]\n";
        }
        if(magicDefend > 0)
        {
            result += "[00FF00]法防: + " + magicDefend + "[-]\n";
        }
        else if(magicDefend < 0)
        {
            result += "[FF0000]法防: " + magicDefend + "[-]\n";
        }
        if(hpPercent > 0)
        {
            result += "[00FF00]生命: + " + hpPercent + "%[-]\n";
        }
        else if(hpPercent < 0)
        {
            result += "[FF0000]生命: " + hpPercent + "%[-]\n";
        }
        if(damagePercent > 0)
        {
            result += "[00FF00]攻擊: + " + damagePercent + "%[-]\n";
        }
        else if(damagePercent < 0)
        {
            result += "[FF0000]攻擊: " + damagePercent + "%[-]\n";
        }
        if(physicalDefendPercent > 0)
        {
            result += "[00FF00]物防: + " + physicalDefendPercent + "%[-]\n";
        }
        else if(physicalDefendPercent < 0)
        {
            result += "[FF0000]物防: " + physicalDefendPercent + "%[-]\n";
        }
        if(magicDefendPercent > 0)
        {
            result += "[00FF00]法防: + " + magicDefendPercent + "%[-]\n";
        }
        else if(magicDefendPercent < 0)
        {
            result += "[FF0000]法防: " + magicDefendPercent + "%[-]\n";
        }
        return result;
    }

    /// <summary>
    /// Shared reply handler for genuine setup, one-key setup and setdown: it stores each returned
    /// genuine in GlobalModel and notifies per value before the overall success notice.
    /// </summary>
    private void SetupGenuineCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            List<GenuineValue> genuineValues = ObjectHelper.Get<List<GenuineValue>>(response["listvo"]);
            for (int i = 0; i < genuineValues.Count; i++)
            {
                GenuineValue value = mGlobalModel.UpdateGenuine(genuineValues[i]);
                if (value != null)
                {
                    NotifyAnObserver("UpdateSetupGenuine", value);
                }
            }
            isShowAttributeChange = true;
            NotifyAnObserver("SetupGenuineSucceed", null);
        }
        // Runs after both outcomes so that the position recorded by DoSetdownGenuine never
        // outlives its reply.
        setdownPosition = 0;
    }

    /// <summary>
    /// Handles both upform and downform replies. A returned hero still at a position above 0
    /// refreshes its lineup slot, and a hero at position 0 marks the reply as a removal.
    /// </summary>
    private void ParnerUpFormCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            bool isRemovePartner = false;
            List<HeroValue> heroes = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
            for (int i = 0; i < heroes.Count; i++)
            {
                HeroValue value = mGlobalModel.UpdateHero(heroes[i]);
                if (value != null && value.hpos > 0)
                {
                    UpdateLineupHero(value);
                }
                else if (value != null && value.hpos == 0)
                {
                    isRemovePartner = true;
                }
            }
            // The new-partner flag is cleared only by a single-hero reply that placed a partner
            // while the flag was set; a removal never clears it.
            if (isNewPartner && !isRemovePartner && heroes.Count == 1)
            {
                isNewPartner = false;
                NavigationHelper.RemoveFlag("Formation");
            }
            NotifyAnObserver("lineupPartnerSucceed", isRemovePartner);
        }
    }

    /// <summary>
    /// Uses the label form of the result check. On success it stores the strengthened equips,
    /// notifies per equip and resets intensifyType to NORMAL.
    /// </summary>
    private void OneKeyIntensifyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<EquipValue> equipValues = ObjectHelper.Get<List<EquipValue>>(response["itemvo"]);
            for (int i = 0; i < equipValues.Count; i++)
            {
                EquipValue equip = mGlobalModel.UpdateEquip(equipValues[i]);
                if (equip != null)
                {
                    NotifyAnObserver("UpdateSetupEquip", equip);
                }
            }
            isShowAttributeChange = true;
            isAfterOneKeyIntensify = true;
            intensifyType = (int)IntensifyType.NORMAL;
            // The flag tells observers whether any equip came back, for example false when the
            // reply list is empty.
            NotifyAnObserver("ShowIntensifyMasterLevelUp", equipValues.Count > 0);
            LabelAlert.Show("一鍵強化成功");
        }
    }

    /// <summary>
    /// Unlocks the bought partner slot locally once the server confirms the purchase.
    /// </summary>
    private void OnBuyPartnerPosCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            LabelAlert.Show(actionResult.msg);
            int pos = (int)request["pos"];
            // Partner slots start at position 7, so request position 8 maps to index 1.
            // mPartnerHeroCollection must already be built by InitPartnerHeroItemData.
            FormationItemValue value = (FormationItemValue)mPartnerHeroCollection[pos - 7];
            value.isLock = false;
            NotifyAnObserver("BUY_PARTNER_POS_SUCCESS", value);
        }
    }

    /// <summary>
    /// Finds the first lineup slot with the hero's position, fills it, pushes it to the collection
    /// and notifies; if no slot has that position nothing happens.
    /// </summary>
    private void UpdateLineupHero(HeroValue value)
    {
        for (int i = 0; i < mLineupHeroCollection.Count; i++)
        {
            FormationItemValue item = mLineupHeroCollection[i] as FormationItemValue;
            if (item.hpos == value.hpos)
            {
                item.hero = value;
                item.isEmpty = false;
                mLineupHeroCollection.UpdateItem(item);

                NotifyAnObserver("UpdateLineupHero", item);
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the lineup slots from scratch each call: one empty slot per open position, filled
    /// from GlobalModel's lineup heroes, sorted by position, plus one locked preview slot while
    /// fewer than 6 are open.
    /// </summary>
    public ListCollection GetLineupHeroes()
    {
        if (mLineupHeroCollection != null)
        {
            // The old collection is cleared before it is replaced, so views still bound to it end
            // up empty instead of holding old slots.
            mLineupHeroCollection.Clear();
            mLineupHeroCollection = null;
        }
        List<HeroValue> heroes = mGlobalModel.GetLineupHeroes();
        mLineupHeroCollection = new ListCollection();
        int openCount = mGlobalModel.User.GetLineupHeroCount();
        for (int i = 0; i < openCount; i++)
        {
            FormationItemValue value = new FormationItemValue();
            value.isEmpty = true;
            value.hpos = i + 1;
            mLineupHeroCollection.Add(value);
        }
        for (int i = 0; i < heroes.Count; i++)
        {
            // Slot index is hpos - 1, so each lineup hero's position must lie between 1 and the
            // open count, or the index is out of range.
            FormationItemValue value = mLineupHeroCollection[heroes[i].hpos - 1] as FormationItemValue;
            value.hero = heroes[i];
            value.hpos = heroes[i].hpos;
            value.isEmpty = false;
            // The hero at position 1 becomes the selection on every rebuild, and observers are
            // told at once; isSelected on other slots starts false because the slots are new.
            if (value.hpos == 1)
            {
                value.isSelected = true;
                selectHero = value;
                NotifyAnObserver("UpdateSeletedHero", null);
            }
            mLineupHeroCollection.UpdateItem(value);
        }
        mLineupHeroCollection.Sort(HPosCompare);
        if (openCount < 6)
        {
            FormationItemValue value = new FormationItemValue();
            value.isLock = true;
            // Lock level for the next position: 2 open gives 5, 3 gives 12, 4 gives 18, any other
            // count below 6 gives 22. For example, 3 open adds a locked slot at position 4 with
            // level 12.
            value.lockLevel = openCount == 2 ? 5 : (openCount == 3 ? 12 : (openCount == 4 ? 18 : 22));
            value.hpos = openCount + 1;
            mLineupHeroCollection.Add(value);
        }
        return mLineupHeroCollection;
    }

    /// <summary>
    /// Builds one partner slot per XmlLittleFriend row, at positions 7, 8, 9 and so on, with the
    /// row's type as lock level. All slots start empty; GetPartnerHerosData fills them.
    /// </summary>
    public void InitPartnerHeroItemData()
    {
        mPartnerHeroCollection = new ListCollection();
        List<XmlLittleFriend> parnerNumCells = XmlModel.GetAll<XmlLittleFriend>();
        for (int i = 0; i < parnerNumCells.Count; i++)
        {
            FormationItemValue value = new FormationItemValue();
            value.hpos = i + 7;
            value.lockLevel = parnerNumCells[i].type;
            // mListPartnersPos must hold at least as many entries as there are rows, so the
            // position-state reply has to arrive before this runs.
            if (mListPartnersPos[i].value == 0)
            {
                value.isLock = true;
            }
            value.isEmpty = true;
            mPartnerHeroCollection.Add(value);
        }
    }

    /// <summary>
    /// Builds the 8 genuine slots at positions 1 to 8 with fixed lock levels 35, 35, 40, 45, 50,
    /// 60, 70 and 80. Slots at index openCount and above are locked; with 3 open, positions 4 to 8
    /// are locked.
    /// </summary>
    public void InitGenuineItemData()
    {
        int openCount = mGlobalModel.User.OpenGenuineCount;
        mHeroGenuineCollection = new ListCollection();
        for (int i = 0; i < 8; i++)
        {
            FormationGenuineItemValue value = new FormationGenuineItemValue();
            value.hpos = i + 1;
            value.lockLevel = i == 0 ? 35 : (i == 1 ? 35 : (i == 2 ? 40 : (i == 3 ? 45 : (i == 4 ? 50 : (i == 5 ? 60 : (i == 6 ? 70 : 80))))));
            if (i >= openCount)
            {
                value.isLock = true;
            }
            value.isEmpty = true;
            mHeroGenuineCollection.Add(value);
        }
    }

    /// <summary>
    /// Fills genuine slots for the selected hero by each genuine's position minus 1; only slots
    /// that receive a genuine are written here. Needs InitGenuineItemData and a non-null selectHero
    /// first.
    /// </summary>
    public ListCollection GetNowLineUpHeroGenuineData()
    {
        List<GenuineValue> genes = mGlobalModel.GetGenuinesByHPos(selectHero.hpos);
        for (int i = 0; i < genes.Count; i++)
        {
            FormationGenuineItemValue value = (FormationGenuineItemValue)mHeroGenuineCollection[genes[i].position - 1];
            value.genuine = genes[i];
            value.isEmpty = false;
            mHeroGenuineCollection.UpdateItem(value);
        }
        return mHeroGenuineCollection;
    }

    /// <summary>
    /// Clears every partner slot, then places each partner hero at index hpos - 7, so a hero at
    /// position 9 lands in index 2; positions must fall within the slots built by
    /// InitPartnerHeroItemData.
    /// </summary>
    public ListCollection GetPartnerHerosData()
    {
        List<HeroValue> heroValues = mGlobalModel.GetPartnerHeroes();
        for (int i = 0; i < mPartnerHeroCollection.Count; i++)
        {
            FormationItemValue value = (FormationItemValue)mPartnerHeroCollection[i];
            value.hero = null;
            value.isEmpty = true;
            mPartnerHeroCollection.UpdateItem(value);
        }
        for (int i = 0; i < heroValues.Count; i++)
        {
            FormationItemValue value = (FormationItemValue)mPartnerHeroCollection[heroValues[i].hpos - 7];
            value.hero = heroValues[i];
            value.hpos = heroValues[i].hpos;
            value.isEmpty = false;
            mPartnerHeroCollection.UpdateItem(value);
        }
        return mPartnerHeroCollection;
    }

    /// <summary>
    /// Builds one union summary per lineup hero: how many of the hero's unions are active, the ids
    /// of unions whose first group is a partner type joined with '|', and the partner heads grouped
    /// per union. The user's own hero is computed but left out. It then rebuilds
    /// allPartnersCollection from the result.
    /// </summary>
    public ListCollection GetLineUpHerosPartnerData()
    {
        if (mPartnerUnionCollection != null)
        {
            mPartnerUnionCollection.Clear();
            mPartnerUnionCollection = null;
        }
        List<HeroValue> heroValues = mGlobalModel.GetLineupHeroes();
        mPartnerUnionCollection = new ListCollection();
        for (int i = 0; i < heroValues.Count; i++)
        {
            FormationPartnerItemValue value = new FormationPartnerItemValue();
            List<List<ParnerHeadItemValue>> itemData = new List<List<ParnerHeadItemValue>>();
            string unions = string.Empty;
            value.hero = heroValues[i];
            // group_heros_id is read below as '|'-separated groups of "type,templateId"; only
            // groups with both parts are used.
            List<UnionValue> unionValues = HeroHelper.GetHeroUnions(value.hero, checkUnion: true);
            int nowActiveUnions = 0;
            value.maxUnion = unionValues.Count;
            for (int j = 0; j < unionValues.Count; j++)
            {
                XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(unionValues[j].id);
                List<ParnerHeadItemValue> pData = new List<ParnerHeadItemValue>();

                string[] unionItems = xmlUnion.group_heros_id.Split(new char[] { '|' });
                // A union whose first group is empty is skipped entirely: it is neither counted as
                // active nor given heads, though maxUnion above still counts it.
                if (unionItems[0] != string.Empty)
                {
                    string[] groupValue = unionItems[0].Split(new char[] { ',' });
                    if (unionValues[j].isActive)
                    {
                        nowActiveUnions++;
                    }
                    // Only the first group decides whether the union id joins the unions string.
                    // Two such unions give a value like "101|205".
                    if (groupValue.Length > 1 && int.Parse(groupValue[0]) == (int)FormationUnionModel.UnionType.PARTNER)
                    {
                        if (unions == string.Empty)
                        {
                            unions = unionValues[j].id.ToString();
                        }
                        else
                        {
                            unions = unions + "|" + unionValues[j].id.ToString();
                        }
                    }
                    // Every group of partner type becomes a head; it is shown as on line when its
                    // template id matches a lineup hero or a partner hero.
                    for (int k = 0; k < unionItems.Length; k++)
                    {
                        string[] data = unionItems[k].Split(new char[] { ',' });
                        if (data.Length > 1)
                        {
                            int type = int.Parse(data[0]);
                            int unionValueTid = int.Parse(data[1]);
                            if (type == (int)FormationUnionModel.UnionType.PARTNER)
                            {
                                List<HeroValue> lineupValues = mGlobalModel.GetLineupHeroes();
                                ParnerHeadItemValue pHeadValue = new ParnerHeadItemValue();
                                pHeadValue.hero = XmlModel.Get<XmlHero>(unionValueTid);
                                for (int l = 0; l < lineupValues.Count; l++)
                                {
                                    if (lineupValues[l].hero_id == unionValueTid)
                                    {
                                        pHeadValue.isOnLine = true;
                                        break;
                                    }
                                }
                                List<HeroValue> partnerValues = mGlobalModel.GetPartnerHeroes();
                                for (int l = 0; l < partnerValues.Count; l++)
                                {
                                    if (partnerValues[l].hero_id == unionValueTid)
                                    {
                                        pHeadValue.isOnLine = true;
                                        break;
                                    }
                                }
                                pData.Add(pHeadValue);
                            }
                        }
                    }
                    if (pData.Count > 0)
                    {
                        itemData.Add(pData);
                    }
                }
            }
            value.nowAcitveUnions = nowActiveUnions;
            // The comparison is by hero_id against the user's own hero, so the user's entry is
            // dropped while all other lineup heroes are added.
            if (value.hero.hero_id != GlobalModel.GetUser().hero_id)
            {
                value.parnerHeadItemData = itemData;
                value.unions = unions;
                mPartnerUnionCollection.Add(value);
            }
        }
        // Must run after the union collection is complete, because GetAllPartners reads it.
        GetAllPartners();
        return mPartnerUnionCollection;
    }

    /// <summary>
    /// Returns the backup heroes in a new collection sorted by HeroComparer.
    /// </summary>
    public ListCollection GetBackupHeroes()
    {
        List<HeroValue> heroes = mGlobalModel.GetBackupHeroes();
        ListCollection list = new ListCollection(heroes);
        list.Sort(HeroComparer.Instance);
        return list;
    }

    /// <summary>
    /// Lists equips of the minor type that are not at the given position, so items already on that
    /// hero are excluded, sorted by EquipComparer. GetBackupTreasure below does the same for
    /// treasures.
    /// </summary>
    public ListCollection GetBackupEquips(int hpos, int minorType)
    {
        List<EquipValue> nowEquips = mGlobalModel.GetEquipsByMinorType(minorType);
        ListCollection list = new ListCollection();
        for (int i = 0; i < nowEquips.Count; i++)
        {
            if (nowEquips[i].hpos != hpos)
            {
                list.Add(nowEquips[i]);
            }
        }
        list.Sort(EquipComparer.Instance);
        return list;
    }

    public ListCollection GetBackupTreasure(int hpos, int minorType)
    {
        List<TreasureValue> nowTreasure = mGlobalModel.GetTreasuresByMinorType(minorType);
        ListCollection list = new ListCollection();
        for (int i = 0; i < nowTreasure.Count; i++)
        {
            if (nowTreasure[i].hpos != hpos)
            {
                list.Add(nowTreasure[i]);
            }
        }
        list.Sort(TreasureComparer.Instance);
        return list;
    }

    /// <summary>
    /// Walks every union summary's head groups in order and adds each backup hero that matches a
    /// head, keeping the first occurrence; mPartnerUnionCollection must be built, as
    /// GetLineUpHerosPartnerData does before calling this.
    /// </summary>
    public void GetAllPartners()
    {
        if (allPartnersCollection != null)
        {
            allPartnersCollection.Clear();
            allPartnersCollection = null;
        }
        allPartnersCollection = new ListCollection();
        for (int i = 0; i < mPartnerUnionCollection.Count; i++)
        {
            FormationPartnerItemValue partnerItem = (FormationPartnerItemValue)mPartnerUnionCollection[i];
            for (int j = 0; j < partnerItem.parnerHeadItemData.Count; j++)
            {
                List<ParnerHeadItemValue> parnerHeadItems = partnerItem.parnerHeadItemData[j];
                for (int k = 0; k < parnerHeadItems.Count; k++)
                {
                    ParnerHeadItemValue value = parnerHeadItems[k];
                    if (value.hero != null)
                    {
                        HeroValue heroValue = CheckHavePartnerAtBackupHero(value, allPartnersCollection);
                        if (heroValue != null)
                        {
                            allPartnersCollection.Add(heroValue);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first backup hero whose hero_id equals the head's template id, or null when no
    /// backup hero matches or that hero_id is already collected.
    /// </summary>
    private HeroValue CheckHavePartnerAtBackupHero(ParnerHeadItemValue data, ListCollection allPartnersCollection)
    {
        List<HeroValue> backupHeroes = mGlobalModel.GetBackupHeroes();
        for (int i = 0; i < backupHeroes.Count; i++)
        {
            if (backupHeroes[i].hero_id == data.hero.id)
            {
                for (int j = 0; j < allPartnersCollection.Count; j++)
                {
                    HeroValue value = (HeroValue)allPartnersCollection[j];
                    if (backupHeroes[i].hero_id == value.hero_id)
                    {
                        return null;
                    }
                }
                return backupHeroes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Backup genuines for the position as GlobalModel returns them, sorted by
    /// GenuineReverseComparer.
    /// </summary>
    public ListCollection GetBackupGenuines(int hpos)
    {
        List<GenuineValue> backupGenuines = mGlobalModel.GetBackupGenuinesExceptExp(hpos);
        ListCollection list = new ListCollection(backupGenuines);
        list.Sort(GenuineReverseComparer.Instance);
        return list;
    }

    /// <summary>
    /// Selection changes only when a different object is passed: the old slot is deselected and
    /// refreshed, the new one selected and refreshed, and observers notified. Passing the current
    /// selection does nothing; mLineupHeroCollection must exist.
    /// </summary>
    public void UpdateSelected(FormationItemValue value)
    {
        if (selectHero != value)
        {
            if (selectHero != null)
            {
                selectHero.isSelected = false;
                mLineupHeroCollection.UpdateItem(selectHero);
            }
            selectHero = value;
            selectHero.isSelected = true;
            mLineupHeroCollection.UpdateItem(selectHero);
            NotifyAnObserver("UpdateSeletedHero", null);
        }
    }

    public List<HeroValue> GetPartnerAttribute()
    {
        mListPartnerAttribute.Clear();
        List<HeroValue> partners = mGlobalModel.GetPartnerHeroes();
        for (int i = 0; i < partners.Count; i++)
        {
            // Keeps partners at positions above 6 whose quality is above BLUE.
            if (partners[i].hpos > 6 && partners[i].qua > (int)QualityType.BLUE)
            {
                mListPartnerAttribute.Add(partners[i]);
            }
        }
        return mListPartnerAttribute;
    }

    /// <summary>
    /// Positions above 6 are partner slots and go out as the partner upform command; positions 1 to
    /// 6 use the lineup command. Both replies update slots through their callbacks.
    /// </summary>
    public void DoLineupHero(int hpos, int tid)
    {
        ASObject request = new ASObject();
        request["pos"] = hpos;
        request["htid"] = tid;
        if (hpos > 6)
        {
            mSocketManager.PushMessage(MODULE_PARTNER, PARNER_UPFORM_COMMAND, request);
        }
        else
        {
            mSocketManager.PushMessage(MODULE_PARTNER, LINEUP_HERO_COMMAND, request);
        }

    }

    /// <summary>
    /// Downform replies arrive in ParnerUpFormCallback, where a hero at position 0 marks the
    /// removal.
    /// </summary>
    public void DoLineDownParner(int hpos, int tid)
    {
        ASObject request = new ASObject();
        request["pos"] = hpos;
        request["htid"] = tid;
        mSocketManager.PushMessage(MODULE_PARTNER, PARNER_DOWNFORM_COMMAND, request);
    }

    /// <summary>
    /// The caller builds the whole request; the reply only updates form ids in GlobalModel.
    /// </summary>
    public void DoChangePosition(ASObject args)
    {
        mSocketManager.PushMessage(MODULE_PARTNER, PARNER_CHANGE_POSITION_COMMAND, args);
    }

    /// <summary>
    /// Item setup and setdown send the same fields and differ only in command; both replies go to
    /// SetupItemCallback.
    /// </summary>
    public void DoSetupItem(int hpos, int tid, int minorType)
    {
        ASObject request = new ASObject();
        request["pos"] = hpos;
        request["etid"] = tid;
        request["minor_type"] = minorType;
        mSocketManager.PushMessage(MODULE_ITEM, SETUP_ITEM_COMMAND, request);
    }

    public void DoSetdownItem(int hpos, int tid, int minorType)
    {
        ASObject request = new ASObject();
        request["pos"] = hpos;
        request["etid"] = tid;
        request["minor_type"] = minorType;
        mSocketManager.PushMessage(MODULE_ITEM, SETDOWN_ITEM_COMMAND, request);
    }

    /// <summary>
    /// One-key setup sends only the hero position.
    /// </summary>
    public void DoOneSetEquip(int hpos)
    {
        ASObject request = new ASObject();
        request["pos"] = hpos;
        mSocketManager.PushMessage(MODULE_ITEM, SETUP_ITEM_ONE_KEY_COMMAND, request);
    }

    /// <summary>
    /// Genuine requests name the position "hpos" and send the slot as "position"; the minorType
    /// argument carries that slot number.
    /// </summary>
    public void DoSetupGenuine(int hpos, int tid, int minorType)
    {
        ASObject request = new ASObject();
        request["hpos"] = hpos;
        request["etid"] = tid;
        request["position"] = minorType;
        mSocketManager.PushMessage(MODULE_FUNC, SETUP_GENUINE_COMMAND, request);
    }

    public void DoOneSetGenuine(int hpos)
    {
        ASObject request = new ASObject();
        request["hpos"] = hpos;
        mSocketManager.PushMessage(MODULE_FUNC, SETUP_GENUINE_ONE_KEY_COMMAND, request);
    }

    /// <summary>
    /// The slot is recorded before sending so views can read it until SetupGenuineCallback resets
    /// it.
    /// </summary>
    public void DoSetdownGenuine(int hpos, int tid, int minorType)
    {
        setdownPosition = minorType;
        ASObject request = new ASObject();
        request["hpos"] = hpos;
        request["etid"] = tid;
        request["position"] = minorType;
        mSocketManager.PushMessage(MODULE_FUNC, SETDOWN_GENUINE_COMMAND, request);
    }

    /// <summary>
    /// The reply is handled by OneKeyIntensifyCallback, which resets intensifyType afterward.
    /// </summary>
    public void DoOneKeyIntensify(int pos)
    {
        ASObject request = new ASObject();
        request["pos"] = pos;
        mSocketManager.PushMessage(MODULE_ITEM, ITEM_ONE_KEY_INTENSIFY_COMMAND, request);
    }

    /// <summary>
    /// Sends an empty request; the reply fills mListPartnersPos, which InitPartnerHeroItemData
    /// needs.
    /// </summary>
    public void DoGetPartnerPosState()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(MODULE_PARTNER, GET_PARTNER_POS_COMMAND, request);
    }

    /// <summary>
    /// The same pos is read back from the request in OnBuyPartnerPosCallback to find the slot to
    /// unlock.
    /// </summary>
    public void DoBuyPartnerPos(int pos)
    {
        ASObject request = new ASObject();
        request["pos"] = pos;
        mSocketManager.PushMessage(MODULE_PARTNER, BUY_PARTNERPOS_COMMAND, request);
    }
}
