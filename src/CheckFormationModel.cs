/*
 * Loads another player's lineup, collection, tactics and stone data over the socket and turns the
 * lineup reply into list collections for the formation screens. The constructor registers four
 * reply callbacks. Each Do* method pushes a request with the same message pair as one of those
 * callbacks, and the callbacks notify observers when the reply succeeds. The lineup reply is
 * stored in checkFormationValue, which nearly every query method reads, so those methods need a
 * lineup reply first. GetLineupHeroes sets selectHero and UpdateSelected changes it; the union,
 * genuine and hero-info queries read it. InitGenuineItemData and InitPartnerHeroItemData create
 * the slot collections that their Get counterparts index into, so they must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 阵型模型
/// </summary>
public class CheckFormationModel : Model
{
    #region 正常数据
    /// <summary>
    /// 主角阵型数据
    /// </summary>
    public CheckFormationValue checkFormationValue;
    /// <summary>
    /// 当前主界面显示的头像对象
    /// </summary>
    public FormationItemValue selectHero;
    #endregion

    #region 特殊数据
    /// <summary>
    /// GetLineupHeroes compares each of these unlock levels with both the main hero's level and the
    /// current user's level; the feature is locked if either is lower.
    /// </summary>
    public const int lockTacticsLevel = 42;
    public const int lockStoneLevel = 42;
    public const int lockCollectionLevel = 38;
    #endregion

    #region ListCollection
    /// <summary>
    /// GetLineupHeroes rebuilds this collection on each call, and UpdateSelected refreshes items in
    /// whichever instance was built last.
    /// </summary>
    private ListCollection mLineupHeroCollection;
    /// <summary>
    /// Created by InitPartnerHeroItemData with one slot per XmlLittleFriend row, then refilled in
    /// place by GetPartnerHerosData.
    /// </summary>
    private ListCollection mPartnerHeroCollection;
    /// <summary>
    /// Rebuilt from scratch on each call to GetLineUpHerosPartnerData.
    /// </summary>
    private ListCollection mPartnerUnionCollection;
    /// <summary>
    /// Holds the eight genuine slots built by InitGenuineItemData; GetNowLineUpHeroGenuineData
    /// fills them by position.
    /// </summary>
    private ListCollection mHeroGenuineCollection;
    private ListCollection othersCollectionCollection;
    #endregion

    /// <summary>
    /// The shared socket instance carries both the outgoing Do* requests and the replies routed to
    /// the callbacks below.
    /// </summary>
    private SocketManager mSocketManager;

    /// <summary>
    /// GetPartnerAttribute clears and refills this list, so every call returns the same list object
    /// and earlier results change with it.
    /// </summary>
    public List<HeroValue> mListPartnerAttribute;

    /// <summary>
    /// 构造函数
    /// </summary>
    public CheckFormationModel()
        : base()
    {
        mSocketManager = SocketManager.GetInstance();
        mListPartnerAttribute = new List<HeroValue>();

        // Each pair matches one Do* request below: (2,11) lineup, (36,6) collection, (31,11)
        // tactics, (31,12) stones.
        mSocketManager.RegisterCallback(2, 11, this.CheckOthersFormationCallback, true);
        mSocketManager.RegisterCallback(36, 6, this.CheckOthersCollectionCallback, true);
        mSocketManager.RegisterCallback(31, 11, this.CheckOthersTacticsCallback, true);
        mSocketManager.RegisterCallback(31, 12, this.CheckOthersStoneCallback, true);
    }

    /// <summary>
    /// 默认排序的回调函数
    /// </summary>
    public static int HPosCompare(object itemA, object itemB)
    {
        // Both items must be FormationItemValue; any other type gives null here and the comparison
        // throws.
        FormationItemValue valueA = itemA as FormationItemValue;
        FormationItemValue valueB = itemB as FormationItemValue;

        //升序
        return valueA.hpos.CompareTo(valueB.hpos);
    }

    private void CheckOthersFormationCallback(ASObject response, ASObject request)
    {
        // On a failed result nothing is stored, so checkFormationValue keeps the previous player's
        // data.
        if (ActionResult.Check(response["actionResult"], true))
        {
            // Replaces all lineup data at once. Gems are attached to treasures before observers
            // are told, so listeners always see treasures with their stones in place.
            checkFormationValue = ObjectHelper.Get<CheckFormationValue>(response);
            InsertTreasureStone();
            NotifyAnObserver("CheckOthersFormationSucceed", null);
        }
    }

    private void CheckOthersCollectionCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The collection reply is passed straight to observers and is not kept on the model.
            CheckFormationCollectionValue collection = ObjectHelper.Get<CheckFormationCollectionValue>(response["data"]);
            NotifyAnObserver("CheckOthersFormationCollectionSucceed", collection);
        }
    }

    private void CheckOthersTacticsCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<TacticsValue> tacticsList = ObjectHelper.Get<List<TacticsValue>>(response["formList"]);

            // With an empty list the player only sees an alert, and no observer is notified.
            if (tacticsList.Count <= 0)
            {
                LabelAlert.Show("該玩家沒有上陣陣法", null);
            }
            else
            {
                // Only the first entry with is_on equal to 1 is sent. If no entry has that flag,
                // observers hear nothing.
                for (int i = 0; i < tacticsList.Count; i++)
                {
                    if (tacticsList[i].is_on == 1)
                    {
                        NotifyAnObserver("CheckOthersTacticsSucceed", tacticsList[i]);
                        break;
                    }
                }
            }
        }
    }

    private void CheckOthersStoneCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The stone list is sent to observers as it is, with no filtering, and is not stored.
            List<StoneValue> stoneList = ObjectHelper.Get<List<StoneValue>>(response["stoneList"]);

            NotifyAnObserver("CheckOthersStoneSucceed", stoneList);
        }
    }

    /// <summary>
    /// 获取主角
    /// </summary>
    public HeroValue MainHero()
    {
        // The main hero is taken to be the first upform entry, and this throws if upform is empty.
        // GetLineupHeroes and GetLineUpHerosPartnerData rely on the same index 0.
        return checkFormationValue.upform[0];
    }

    /// <summary>
    /// 获取阵型英雄数据(取得指定数据)
    /// </summary>
    public List<HeroValue> GetLineupHeroesByList()
    {
        List<HeroValue> heroesValue = new List<HeroValue>();

        for (int i = 0; i < checkFormationValue.upform.Count; i++)
        {
            // Keeps only entries with is_on 1 or 2, in their upform order.
            if (checkFormationValue.upform[i].is_on == 1 || checkFormationValue.upform[i].is_on == 2)
            {
                heroesValue.Add(checkFormationValue.upform[i]);
            }
        }

        return heroesValue;
    }

    /// <summary>
    /// 获取阵型英雄数据
    /// </summary>
    public ListCollection GetLineupHeroes()
    {
        // Clears the old collection before making a new one, so items handed out earlier are no
        // longer in the live collection.
        if (mLineupHeroCollection != null)
        {
            mLineupHeroCollection.Clear();
            mLineupHeroCollection = null;
        }

        List<HeroValue> upformHeroes = checkFormationValue.upform;
        mLineupHeroCollection = new ListCollection();

        // Wraps each upform hero with its hpos. The item for index 0 is marked selected and stored
        // in selectHero before sorting, so the selection follows that object and not its position.
        for (int i = 0; i < upformHeroes.Count; i++)
        {
            FormationItemValue itemValue = new FormationItemValue();
            itemValue.hero = upformHeroes[i];
            itemValue.hpos = upformHeroes[i].hpos;
            mLineupHeroCollection.Add(itemValue);
            if (i == 0)
            {
                itemValue.isSelected = true;
                selectHero = itemValue;
            }
        }
        // Sorts ascending by hpos through HPosCompare. The three feature items are added after
        // this, so they always stay at the end.
        mLineupHeroCollection.Sort(HPosCompare);

        // Adds one feature item each for tactics, stones and collection, in that order. For
        // example, with main hero level 45 and user level 40, tactics (42) and stones (42) are
        // locked and collection (38) is open.
        for (int i = 0; i < 3; i++)
        {
            FormationItemValue itemValue = new FormationItemValue();
            if (i == 0)
            {
                if (upformHeroes[0].hero_level < lockTacticsLevel || GlobalModel.GetUser().level < lockTacticsLevel)
                {
                    itemValue.isLockTactics = true;
                }
                else
                {
                    itemValue.isLockTactics = false;
                }
                itemValue.isTactics = true;
            }
            else if (i == 1)
            {
                if (upformHeroes[0].hero_level < lockStoneLevel || GlobalModel.GetUser().level < lockStoneLevel)
                {
                    itemValue.isLockStone = true;
                }
                else
                {
                    itemValue.isLockStone = false;
                }
                itemValue.isStone = true;
            }
            else if (i == 2)
            {
                if (upformHeroes[0].hero_level < lockCollectionLevel || GlobalModel.GetUser().level < lockCollectionLevel)
                {
                    itemValue.isLockCollection = true;
                }
                else
                {
                    itemValue.isLockCollection = false;
                }
                itemValue.isCollection = true;
            }
            mLineupHeroCollection.Add(itemValue);
        }
        return mLineupHeroCollection;
    }

    /// <summary>
    /// Builds a colour-tagged string of the selected hero's union names, yellow when active and
    /// gray when not, each followed by a space.
    /// </summary>
    public string GetHeroUnion()
    {
        string strUion = string.Empty;
        XmlHero heroXml = XmlModel.Get<XmlHero>(selectHero.hero.hero_id);
        string[] unions = heroXml.union_id_group.Split(',');

        // A hero at hpos 1 uses the full union list from GetHeroUnions, which includes progression
        // and fate unions; other heroes use only the comma-separated ids in union_id_group.
        if (selectHero.hero.hpos == 1)
        {
            List<UnionValue> openUnions = GetHeroUnions(selectHero.hero, true);
            List<UnionValue> showUnions;

            // Marks an open union active if its id appears in the union_info of the heroinfo entry
            // for the selected hero's id, on top of what GetHeroUnions already set.
            for (int i = 0; i < checkFormationValue.heroinfo.Count; i++)
            {
                if (checkFormationValue.heroinfo[i].hero_id == selectHero.hero.hero_id)
                {

                    for (int j = 0; j < openUnions.Count; j++)
                    {
                        for (int k = 0; k < checkFormationValue.heroinfo[i].union_info.Count; k++)
                        {
                            if (checkFormationValue.heroinfo[i].union_info[k] == openUnions[j].id && openUnions[j].isActive == false)
                            {
                                openUnions[j].isActive = true;
                            }
                        }
                    }
                }
            }

            // With more than six unions, index i from 6 onward is paired with index i-6. The later
            // union is shown only if it has no lock message and the earlier one is inactive;
            // otherwise the earlier one is shown. For example, 8 unions give 2 entries, chosen
            // from pairs (0,6) and (1,7).
            if (openUnions.Count <= 6)
            {
                showUnions = openUnions;
            }
            else
            {
                showUnions = new List<UnionValue>();
                for (int i = 6; i < openUnions.Count; i++)
                {
                    UnionValue baseUnion = openUnions[i - 6];
                    if (string.IsNullOrEmpty(openUnions[i].msg) && !baseUnion.isActive)
                    {
                        showUnions.Add(openUnions[i]);
                    }
                    else
                    {
                        showUnions.Add(baseUnion);
                    }
                }
            }

            for (int i = 0; i < showUnions.Count; i++)
            {
                XmlUnion heroUnion = XmlModel.Get<XmlUnion>(showUnions[i].id);
                string strTColor = showUnions[i].isActive ? ColorConfig.YellowString : ColorConfig.GrayString2;
                strUion += strTColor + heroUnion.name + " ";
            }
        }
        else
        {
            // Ids with no XmlUnion entry are skipped entirely. An id is yellow if it matches, as
            // text, any union_info value of the selected hero's heroinfo, and gray otherwise.
            for (int i = 0; i < unions.Length; i++)
            {
                string strColor = string.Empty;
                XmlUnion heroUnion = XmlModel.Get<XmlUnion>(unions[i]);
                if (heroUnion != null)
                {
                    for (int j = 0; j < checkFormationValue.heroinfo.Count; j++)
                    {
                        if (checkFormationValue.heroinfo[j].hero_id == selectHero.hero.hero_id)
                        {
                            if (checkFormationValue.heroinfo[j].union_info != null)
                            {
                                for (int k = 0; k < checkFormationValue.heroinfo[j].union_info.Count; k++)
                                {
                                    if (unions[i] == checkFormationValue.heroinfo[j].union_info[k].ToString())
                                    {
                                        strColor = ColorConfig.YellowString + heroUnion.name + "[-]";
                                    }
                                }
                            }
                        }
                    }
                    if (strColor != string.Empty)
                    {
                        strUion += strColor + " ";
                    }
                    else
                    {
                        strUion += ColorConfig.GrayString2 + heroUnion.name + "[-]" + " ";
                    }
                }
            }
        }
        return strUion;
    }

    /// <summary>
    /// 刷新英雄选择状态
    /// </summary>
    public void UpdateSelected(FormationItemValue value)
    {
        // Does nothing when the same item is selected again. Otherwise it clears the old flag,
        // sets the new one and refreshes both items in mLineupHeroCollection, so GetLineupHeroes
        // must have run and value must not be null.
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
        }
    }

    /// <summary>
    /// 根据hero id 底层下标获取该英雄的装备
    /// </summary>
    public List<EquipValue> GetEquipsByHPos(int hpos)
    {
        List<EquipValue> equipsList = new List<EquipValue>();
        // An hpos of zero or less returns an empty list without scanning; otherwise every item at
        // that hpos is returned in stored order.
        if (hpos > 0)
        {
            for (int i = 0; i < checkFormationValue.item.Count; i++)
            {
                if (checkFormationValue.item[i].hpos == hpos)
                {
                    equipsList.Add(checkFormationValue.item[i]);
                }
            }
        }
        return equipsList;
    }

    /// <summary>
    /// 根据英雄hpos获取神器信息
    /// </summary>
    public List<TreasureValue> GetTreasuresByHPos(int hpos)
    {
        List<TreasureValue> treasureList = new List<TreasureValue>();
        // Same rule as GetEquipsByHPos: an hpos of zero or less gives an empty list.
        if (hpos > 0)
        {
            for (int i = 0; i < checkFormationValue.treasure.Count; i++)
            {
                if (checkFormationValue.treasure[i].hpos == hpos)
                {
                    treasureList.Add(checkFormationValue.treasure[i]);
                }
            }
        }
        return treasureList;
    }

    /// <summary>
    /// Returns the energy entries at the given hpos; an hpos of zero or less gives an empty list.
    /// </summary>
    public List<GenuineValue> GetGenuinesByHPos(int hpos)
    {
        List<GenuineValue> genuinesList = new List<GenuineValue>();
        if (hpos > 0)
        {
            for (int i = 0; i < checkFormationValue.energy.Count; i++)
            {
                if (checkFormationValue.energy[i].hpos == hpos)
                {
                    genuinesList.Add(checkFormationValue.energy[i]);
                }
            }
        }
        return genuinesList;
    }

    /// <summary>
    /// 初始化主角精元列表数据
    /// </summary>
    public void InitGenuineItemData()
    {
        // Needs a lineup reply, because the open count comes from the main hero's level through
        // OpenGenuineCount.
        int heroOpenCount = OpenGenuineCount(this.MainHero().hero_level);
        mHeroGenuineCollection = new ListCollection();
        // Builds eight slots with hpos 1 to 8. Slots at index at or above the open count are
        // locked; for example, level 55 opens 5, so indexes 5 to 7 are locked.
        for (int i = 0; i < 8; i++)
        {
            FormationGenuineItemValue genuineValue = new FormationGenuineItemValue();
            genuineValue.hpos = i + 1;
            // The unlock levels per slot are 30, 30, 40, 45, 50, 60, 70 and 80, which match the
            // thresholds in OpenGenuineCount.
            genuineValue.lockLevel = i == 0 ? 30 : i == 1 ? 30 : i == 2 ? 40 : i == 3 ? 45 : i == 4 ? 50 : i == 5 ? 60 : i == 6 ? 70 : 80;
            if (i >= heroOpenCount)
            {
                genuineValue.isLock = true;
            }
            genuineValue.isEmpty = false;
            mHeroGenuineCollection.Add(genuineValue);
        }

    }

    /// <summary>
    /// 获取当前页主角精元列表数据
    /// </summary>
    public ListCollection GetNowLineUpHeroGenuineData()
    {
        // Uses the selected hero's hpos. Each genuine goes into slot position - 1, so position
        // must be 1 to 8 and InitGenuineItemData must have built the slots.
        List<GenuineValue> genuines = GetGenuinesByHPos(this.selectHero.hpos);

        for (int i = 0; i < genuines.Count; i++)
        {
            FormationGenuineItemValue itemvalue = (FormationGenuineItemValue)mHeroGenuineCollection[genuines[i].position - 1];
            itemvalue.genuine = genuines[i];
            mHeroGenuineCollection.UpdateItem(itemvalue);
        }


        return mHeroGenuineCollection;
    }

    public List<HeroValue> GetPartnerHeroes()
    {
        List<HeroValue> partnerHeros = new List<HeroValue>();
        for (int i = 0; i < checkFormationValue.parner.Count; i++)
        {
            // A hero counts as a partner only when its is_on value is 4.
            if (checkFormationValue.parner[i].is_on == 4)
            {
                partnerHeros.Add(checkFormationValue.parner[i]);
            }
        }
        return partnerHeros;
    }

    /// <summary>
    /// 获取阵上卡牌及羁绊信息
    /// </summary>
    /// <returns>The lin up heros partner data.</returns>
    public ListCollection GetLineUpHerosPartnerData()
    {
        if (mPartnerUnionCollection != null)
        {
            mPartnerUnionCollection.Clear();
            mPartnerUnionCollection = null;
        }

        // Works only on heroes with is_on 1 or 2. The main hero is processed too, but it is left
        // out of the result at the end.
        List<HeroValue> heroValues = this.GetLineupHeroesByList();
        mPartnerUnionCollection = new ListCollection();

        for (int i = 0; i < heroValues.Count; i++)
        {
            FormationPartnerItemValue partnerItemValue = new FormationPartnerItemValue();
            List<List<ParnerHeadItemValue>> unionData = new List<List<ParnerHeadItemValue>>();
            string unions = string.Empty;
            partnerItemValue.hero = heroValues[i];

            // Union ids come from HeroHelper.GetHeroUnions, not from this class's GetHeroUnions.
            List<UnionValue> heroUnions = HeroHelper.GetHeroUnions(partnerItemValue.hero, true);
            partnerItemValue.maxUnion = heroUnions.Count;

            // Active count is the length of the matching heroinfo's union_info. It keeps its
            // default if no heroinfo matches.
            for(int j = 0;j < checkFormationValue.heroinfo.Count;j++)
			{
				if(checkFormationValue.heroinfo[j].hero_id == heroValues[i].hero_id)
				{
                    partnerItemValue.nowAcitveUnions = checkFormationValue.heroinfo[j].union_info.Count;
				}
			}

            for (int j = 0; j < heroUnions.Count; j++)
            {

                XmlUnion unionXml = XmlModel.Get<XmlUnion>(heroUnions[j].id);
                List<ParnerHeadItemValue> parnerHeadData = new List<ParnerHeadItemValue>();
                // group_heros_id is a '|'-separated list of "type,heroId" entries; an empty field
                // splits to a single empty string and is skipped.
                string[] parnerUnions = unionXml.group_heros_id.Split('|');
                if (parnerUnions[0] != string.Empty)
                {
                    string[] heroUnion = parnerUnions[0].Split(',');
                    if (heroUnion.Length > 1)
                    {
                        // When the first entry has type 1, the union id is added to a '|'-joined
                        // string; for example, unions 101 then 105 give "101|105".
                        if (int.Parse(heroUnion[0]) == 1)
                        {
                            if (unions == string.Empty)
                            {
                                unions = heroUnions[j].id.ToString();
                            }
                            else
                            {
                                unions = unions + "|" + heroUnions[j].id.ToString();
                            }
                        }
                    }
                    // Each type 1 entry becomes a head item for that partner hero. It is marked
                    // online if the hero is in the lineup (is_on 1 or 2) or among the partners
                    // (is_on 4).
                    for (int k = 0; k < parnerUnions.Length; k++)
                    {
                        string[] parnerUnion = parnerUnions[k].Split(',');
                        if (parnerUnion.Length > 1)
                        {
                            int unionType = int.Parse(parnerUnion[0]);
                            int parnerId = int.Parse(parnerUnion[1]);
                            if (unionType == 1)
                            {
                                List<HeroValue> lineupHeros = this.GetLineupHeroesByList();
                                ParnerHeadItemValue parnerHeadItemValue = new ParnerHeadItemValue();
                                parnerHeadItemValue.hero = XmlModel.Get<XmlHero>(parnerId);
                                for (int l = 0; l < lineupHeros.Count; l++)
                                {
                                    if (lineupHeros[l].hero_id == parnerId)
                                    {
                                        parnerHeadItemValue.isOnLine = true;
                                        break;
                                    }
                                }
                                List<HeroValue> hvShowHeros = this.GetPartnerHeroes();
                                for (int l = 0; l < hvShowHeros.Count; l++)
                                {
                                    if (hvShowHeros[l].hero_id == parnerId)
                                    {
                                        parnerHeadItemValue.isOnLine = true;
                                        break;
                                    }
                                }

                                parnerHeadData.Add(parnerHeadItemValue);
                            }
                        }
                    }
                    // A union with no type 1 entries adds no row to unionData.
                    if (parnerHeadData.Count > 0)
                    {
                        unionData.Add(parnerHeadData);
                    }
                }
            }

            // Skips the main hero, identified as upform[0], so the result holds only the other
            // lineup heroes.
            if (partnerItemValue.hero.hero_id != checkFormationValue.upform[0].hero_id)
            {
                partnerItemValue.parnerHeadItemData = unionData;
                partnerItemValue.unions = unions;
                mPartnerUnionCollection.Add(partnerItemValue);
            }
        }

        return mPartnerUnionCollection;
    }

    /// <summary>
    /// 初始化伙伴背包武将数据
    /// </summary>
    public void InitPartnerHeroItemData()
    {
        // Creates one empty, unlocked slot per XmlLittleFriend row. hpos starts at 7, and
        // lockLevel is copied from the row's type.
        mPartnerHeroCollection = new ListCollection();

        List<XmlLittleFriend> lfGroup = XmlModel.GetAll<XmlLittleFriend>();

        for (int i = 0; i < lfGroup.Count; i++)
        {
            FormationItemValue itemValue = new FormationItemValue();
            itemValue.hpos = i + 7;
            itemValue.lockLevel = lfGroup[i].type;
            itemValue.isLock = false;
            itemValue.isEmpty = true;
            mPartnerHeroCollection.Add(itemValue);
        }
    }

    /// <summary>
    /// 获取背包伙伴数据(刷新数据)
    /// </summary>
    public ListCollection GetPartnerHerosData()
    {
        List<HeroValue> heroList = GetPartnerHeroes();

        // First empties every slot. Slots past the partner count then stay empty after the fill
        // below.
        for (int i = 0; i < mPartnerHeroCollection.Count; i++)
        {
            FormationItemValue itemValue = (FormationItemValue)mPartnerHeroCollection[i];
            itemValue.hero = null;
            itemValue.isEmpty = true;
            mPartnerHeroCollection.UpdateItem(itemValue);
        }

        // Fills slots in partner order and takes each hero's own hpos. This assumes there are no
        // more partners than slots, or the index goes out of range.
        for (int i = 0; i < heroList.Count; i++)
        {
            FormationItemValue itemValue = (FormationItemValue)mPartnerHeroCollection[i];
            itemValue.hero = heroList[i];
            itemValue.hpos = heroList[i].hpos;
            itemValue.isEmpty = false;
            mPartnerHeroCollection.UpdateItem(itemValue);
        }

        return mPartnerHeroCollection;
    }

    /// <summary>
    /// 获取当前英雄的阵形信息
    /// </summary>
    /// <returns></returns>
    public CheckFormationHeroValue GetCheckHeroValue()
    {
        // Returns the first heroinfo entry whose hero_id matches the selected hero, or null when
        // none matches.
        for (int i = 0; i < checkFormationValue.heroinfo.Count; i++)
        {
            if (selectHero.hero.hero_id == checkFormationValue.heroinfo[i].hero_id)
            {
                CheckFormationHeroValue heroValue = checkFormationValue.heroinfo[i];
                return heroValue;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects unions in two parts: base ids from comma-separated union_id_group, then entries
    /// from '|'-separated new_union, each written as "type,id,id...". When checkUnion is false,
    /// every union is inactive and has an empty message.
    /// </summary>
    public List<UnionValue> GetHeroUnions(HeroValue hero, bool checkUnion = true)
    {
        List<UnionValue> unions = new List<UnionValue>();

        XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
        string[] unionId = heroXml.union_id_group.Split(',');
        // An empty group splits into one empty string, and this check skips it.
        if (unionId[0] != string.Empty)
        {
            for (int i = 0; i < unionId.Length; i++)
            {
                UnionValue value = new UnionValue();
                value.id = int.Parse(unionId[i]);
                value.msg = string.Empty;
                value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                unions.Add(value);
            }
        }

        string[] progressUnions = heroXml.new_union.Split('|');
        if (progressUnions[0] != string.Empty)
        {
            for (int i = 0; i < progressUnions.Length; i++)
            {
                string[] unionStr = progressUnions[i].Split(',');
                for (int j = 1; j < unionStr.Length; j++)
                {
                    // Type 1 is a progression union. It stays locked with a message until
                    // relive_level reaches 7.
                    if (unionStr[0] == "1") // progress
                    {
                        UnionValue value = new UnionValue();
                        value.id = int.Parse(unionStr[j]);
                        if (hero.relive_level < 7)
                        {
                            value.msg = checkUnion ? "進階+7解鎖" : string.Empty;
                            value.isActive = false;
                        }
                        else
                        {
                            value.msg = string.Empty;
                            value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                        }
                        unions.Add(value);
                    }
                    else // 星运
                    {

                        List<XmlFate> fateXmlList = XmlModel.GetAll<XmlFate>();
                        int fateLevel = 0;
                        int num = 0;

                        // Finds the last XmlFate row whose fate_supply_c is "80". The required
                        // fate level is that row's fate_level + 1, and the count in the message is
                        // its index + 1. For example, a match at index 4 with fate_level 9 needs
                        // level 10 and shows 5. With no match the level is 0, so the union is
                        // never locked.
                        for (int fateListNum = 0; fateListNum < fateXmlList.Count; fateListNum++)
                        { 
                            if (fateXmlList[fateListNum].fate_supply_c == "80")
                            {
                                fateLevel = fateXmlList[fateListNum].fate_level + 1;
                                num = fateListNum +1;
                            }
                        }
                        UnionValue value = new UnionValue();
                        value.id = int.Parse(unionStr[j]);
                        if (checkFormationValue.fate_level < fateLevel)
                        {
                            value.msg = checkUnion ? num + "個星運解鎖" : string.Empty;
                            value.isActive = false;
                        }
                        else
                        {
                            value.msg = string.Empty;
                            value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                        }
                        unions.Add(value);
                    }
                }
            }

        }
        return unions;
    }


    /// <summary>
    /// Returns true only if a heroinfo entry whose hero_id equals the second argument lists the
    /// union id; otherwise it returns false.
    /// </summary>
    public bool CheckUnion(int id,int hero_id)
    {
        for (int i = 0; i < checkFormationValue.heroinfo.Count; i++)
        {
            if (checkFormationValue.heroinfo[i].hero_id == hero_id)
            {
                for (int j = 0; j < checkFormationValue.heroinfo[i].union_info.Count; j++)
                {
                    if (checkFormationValue.heroinfo[i].union_info[j] == id)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 插入神器宝石
    /// </summary>
    private void InsertTreasureStone()
    {
        // Adds each gem to every treasure whose etid equals the gem's hpos. This runs once per
        // fresh lineup reply, so the stone lists start from the deserialized data.
        foreach (TreasureStoneValue tsValue in checkFormationValue.itemgem)
        {
            foreach (TreasureValue tValue in checkFormationValue.treasure)
            {
                if (tsValue.hpos == tValue.etid)
                    tValue.listStone.Add(tsValue);
            }
        }
    }

    public List<HeroValue> GetPartnerAttribute()
    {
        mListPartnerAttribute.Clear();
        List<HeroValue> heroValues = GetPartnerHeroes();
        for (int i = 0; i < heroValues.Count; i++)
        {
            // Keeps partners with hpos above 6 and qua above 3.
            if (heroValues[i].hpos > 6 && heroValues[i].qua > 3)
            {
                mListPartnerAttribute.Add(heroValues[i]);
            }
        }
        return mListPartnerAttribute;
    }

    /// <summary>
    /// 根据等级获取需要开启的羽毛背包个数
    /// </summary>
    public int OpenGenuineCount(int level)
    {
        // Maps a level to the number of open genuine slots: 80 and up give 8, 70 give 7, 60 give
        // 6, 50 give 5, 45 give 4, 40 give 3, 30 give 2, and below 30 gives 0.
        if (level >= 80)
        {
            return 8;
        }
        else if (level >= 70)
        {
            return 7;
        }
        else if (level >= 60)
        {
            return 6;
        }
        else if (level >= 50)
        {
            return 5;
        }
        else if (level >= 45)
        {
            return 4;
        }
        else if (level >= 40)
        {
            return 3;
        }
        else if (level >= 30)
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 根据等级获取需要开启的武将总数
    /// </summary>
    public int LineupPartnerCount(int level)
    {
        // Maps a level to the number of open partner slots: 25 gives 1, 30 gives 2, 40 gives 3, 50
        // gives 4, 60 gives 5 and 80 gives 6; below 25 gives 0.
        if (level >= 80)
        {
            return 6;
        }
        else if (level >= 60)
        {
            return 5;
        }
        else if (level >= 50)
        {
            return 4;
        }
        else if (level >= 40)
        {
            return 3;
        }
        else if (level >= 30)
        {
            return 2;
        }
        else if (level >= 25)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 查看他人阵法信息请求
    /// </summary>
    public void DoCheckOthersFormation(int userId)
    {
        // Each request uses its own key for the target user (check_user_id, userid or cuserid).
        // The reply arrives through the callback registered for the same message pair.
        ASObject request = new ASObject();
        request["check_user_id"] = userId;
        mSocketManager.PushMessage(2, 11, request);
    }

    /// <summary>
    /// 查看他人藏魂信息请求
    /// </summary>
    public void DoCheckOthersCollection(int userId)
    {
        ASObject request = new ASObject();
        request["userid"] = userId;
        mSocketManager.PushMessage(36, 6, request);
    }

    /// <summary>
    /// 查看他人阵法信息请求
    /// </summary>
    public void DoCheckOthersTactics(int userId)
    {
        ASObject request = new ASObject();
        request["cuserid"] = userId;
        mSocketManager.PushMessage(31, 11, request);
    }

    /// <summary>
    /// 查看他人宝石信息请求
    /// </summary>
    public void DoCheckOthersStone(int userId)
    {
        ASObject request = new ASObject();
        request["cuserid"] = userId;
        mSocketManager.PushMessage(31, 12, request);
    }


  



}
