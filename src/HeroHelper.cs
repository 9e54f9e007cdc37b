/*
 * Computes a hero's combat attributes by adding contributions from many game systems into one map
 * of attribute IDs, then turning that map into hp, damage and two defence values. Each
 * Calculate...Attribute contributor reads the hero record, config tables from XmlModel and player
 * state from a lazily fetched GlobalModel, and only adds into the shared map. CalculateAttribute
 * caches its result per htid. InvalidateAttributeCache drops an entry and schedules one delayed
 * power update on the model. The file also holds level and experience arithmetic, union and
 * awake-skill unlock checks, and the test for whether a hero can advance its relive level.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroHelper
{
  /// <summary>
  /// Filled on first use by GetGlobalModel and cleared by InvalidateCache, so the next access after
  /// invalidation fetches the model again.
  /// </summary>
  private static GlobalModel mGlobalModel;

  /// <summary>
  /// Results of CalculateAttribute keyed by htid. An entry stays until InvalidateAttributeCache or
  /// InvalidateCache removes it, so any change that affects a hero's stats must be followed by an
  /// invalidation, or the old values keep being returned.
  /// </summary>
  private static Dictionary<int, AttributeValue> mAttributeCache = new Dictionary<int, AttributeValue>();

  /// <summary>
  /// True while a delayed DoUpdatePower call is pending, so a burst of invalidations schedules only
  /// one update.
  /// </summary>
  private static bool mUpdating = false;

  private static GlobalModel GetGlobalModel()
  {
    // The model is looked up once and reused until InvalidateCache clears the field.
    if (mGlobalModel == null)
    {
      mGlobalModel = ModelManager.GetModel<GlobalModel>();
    }

    return mGlobalModel;
  }

  public static void InvalidateCache()
  {
    // Resetting the flag lets the next invalidation schedule a new delayed update.
    mUpdating = false;
    mGlobalModel = null;
    mAttributeCache.Clear();
  }

  public static void InvalidateAttributeCache(int htid)
  {
    // The first invalidation in a burst schedules the update 0.5 seconds later. Later calls in
    // that window only remove cache entries, and the pending update runs after all of them.
    if (!mUpdating)
    {
      mUpdating = true;
      UpdateManager.GetInstance().DelayCall(() =>
      {
        // The flag is cleared before the update runs, so an invalidation made during or after it
        // schedules another one.
        mUpdating = false;
        GetGlobalModel().DoUpdatePower();
      }, 0.5f);
    }

    if (mAttributeCache.ContainsKey(htid))
    {
      mAttributeCache.Remove(htid);
    }
  }

  public static void InvalidateLineupHeroAttrbuteCache()
  {
    // Drops the cached attributes of every lineup hero, for changes that reach the whole lineup at
    // once.
    var heroList = GetGlobalModel().GetLineupHeroes();
    for (int i = 0; i < heroList.Count; i++)
    {
      HeroHelper.InvalidateAttributeCache(heroList[i].htid);
    }
  }

  public static int CalculateExperience(HeroValue hero)
  {
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    // A hero whose config has no level table reports value_exp alone, without adding hero.exp.
    if (xml.level_exp == 0)
    {
      return xml.value_exp;
    }

    XmlHeroLevelUp xml2 = XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);
    int exp = hero.exp + xml.value_exp;
    // lv[i - 2] is the cost of reaching level i, so a level 3 hero adds lv[0] and lv[1]. Example:
    // value_exp 50, exp 30 and lv [100, 200] give 30 + 50 + 100 + 200 = 380.
    for (int i = 2; i <= hero.hero_level; i++)
    {
      exp += xml2.lv[i - 2];
    }

    return exp;
  }

  /// <summary>
  /// Counts how many levels exp would add. nextLevelExp builds up the cost of each step from the
  /// current level, stopping at the end of the table.
  /// </summary>
  public static int CalculateLevelIncrease(HeroValue hero, int exp)
  {
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    XmlHeroLevelUp xml2 = XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);

    // hero.exp is treated as progress within the current level, so it joins the gained experience
    // before the threshold comparison.
    int currentExp = hero.exp + exp;
    int nextLevelExp = xml2.lv[hero.hero_level - 1];
    int levelIncrease = 0;

    while (currentExp >= nextLevelExp)
    {
      levelIncrease++;
      // Example: lv [100, 200, 300], hero_level 1, hero.exp 0, exp 350. The thresholds are 100,
      // then 300, then 600, so the loop stops at 600 and returns 2. Once the table has no further
      // entry, the loop exits with the last level already counted.
      if (hero.hero_level + levelIncrease - 1 >= xml2.lv.Length)
      {
        break;
      }
      nextLevelExp += xml2.lv[hero.hero_level + levelIncrease - 1];
    }

    return levelIncrease;
  }

  public static AttributeValue CalculateAttribute(HeroValue hero)
  {
    // A cache hit returns the stored value without recomputing. A hero with htid 0 never hits,
    // because such results are never stored.
    if (mAttributeCache.ContainsKey(hero.htid))
    {
      return mAttributeCache[hero.htid];
    }

    // Only these keys accumulate. Most contributors test ContainsKey, so config entries with any
    // other attribute ID are dropped. A new attribute needs its key added here and in the two
    // sibling methods.
    Dictionary<int, float> numericMap = new Dictionary<int, float>();
    numericMap.Add(1, 0.0f);    // hp
    numericMap.Add(2, 0.0f);    // damage
    numericMap.Add(5, 0.0f);    // defend
    numericMap.Add(6, 0.0f);    // 物理防御
    numericMap.Add(7, 0.0f);    // 魔法防御
    numericMap.Add(11, 0.0f);   // hp%
    numericMap.Add(12, 0.0f);   // damage%
    numericMap.Add(15, 0.0f);   // defend%
    numericMap.Add(16, 0.0f);   // phyDefend%
    numericMap.Add(17, 0.0f);   // magDefend%

    // Every contributor below only adds into numericMap, so their order does not change the sums.
    // Only the conversion after them must come last.
    AttributeValue value = new AttributeValue();
    //hero's base attribute
    CalculateBaseAttribute(hero, numericMap);
    //entry's attribute
    CalculateEquipAttribute(hero, numericMap);
    //equip suit's attribute
    CalculateEquipSuitAttribute(hero, numericMap);
    //dress's attribute
    CalculateDressAttribute(hero, numericMap);
    //treasure's attribute
    CalculateTreasureAttribute(hero, numericMap);
    //union's attribute
    CalculateUnionAttribute(hero, numericMap);
    //partener's attribute
    CalculatePartnerAttribute(hero, numericMap);
    //awake skill's attribute
    CalculateAwakeSkillAttribute(hero, hero.relive_level, numericMap);
    //fate's attibute
    CalculateFateAttribute(hero, numericMap);
    //genuine's attribute
    CalculateGenuineAttribute(hero, numericMap);
    //daoHeng attribute
    CalculateDaohengAttribute(hero, numericMap);
    //tactics attribute
    CalculateTacticsAttribute(hero, numericMap);
    //stone attribute
    CalculateStoneAttribute(hero, numericMap);
    //hero collect attribute
    CalculateHeroCollectAttribute(hero, numericMap);
    //equip collect attribute
    CalculateEquipCollectAttribute(hero, numericMap);
    //treasure collect attribute
    CalculateTreasureCollectAttribute(hero, numericMap);
    //strengthen attribute
    CalculateStrengthenAttribute(hero, numericMap);
    //awaken attribute
    CalculateAwakenAttribute(hero, numericMap);
    //handbook attribute
    CalculateHandbookAttribute(hero, numericMap);

    // Flat totals are applied first and percentages after. Key 5 adds to both defences and key 15
    // raises both. Example: flat hp 1000 with key 11 at 20 gives 1000 × 1.2 = 1200. Keys 5 + 6 at
    // 300 with keys 15 and 16 at 10 and 5 give phyDefend 300 × 1.15 = 345.
    value.hp = value.hp + numericMap[1];
    value.damage = value.damage + numericMap[2];
    value.phyDefend = value.phyDefend + numericMap[5] + numericMap[6];
    value.magDefend = value.magDefend + numericMap[5] + numericMap[7];
    value.hp = value.hp * (1.0f + numericMap[11] / 100.0f);
    value.damage = value.damage * (1.0f + numericMap[12] / 100.0f);
    value.phyDefend = value.phyDefend * (1.0f + (numericMap[15] + numericMap[16]) / 100.0f);
    value.magDefend = value.magDefend * (1.0f + (numericMap[15] + numericMap[17]) / 100.0f);
    // Results for htid 0 are returned but not cached, so each such call recomputes.
    if (hero.htid != 0)
    {
      mAttributeCache.Add(hero.htid, value);
    }

    return value;
  }

  /// <summary>
  /// Runs the same pipeline as CalculateAttribute, but with reliveLevel in place of
  /// hero.relive_level for the base stats and awake skills. The cache is neither read nor written.
  /// </summary>
  public static AttributeValue CalculateAwakeAttribute(HeroValue hero, int reliveLevel)
  {
    Dictionary<int, float> numericMap = new Dictionary<int, float>();
    numericMap.Add(1, 0.0f);    // hp
    numericMap.Add(2, 0.0f);    // damage
    numericMap.Add(5, 0.0f);    // defend
    numericMap.Add(6, 0.0f);    // 物理防御
    numericMap.Add(7, 0.0f);    // 魔法防御
    numericMap.Add(11, 0.0f);   // hp%
    numericMap.Add(12, 0.0f);   // damage%
    numericMap.Add(15, 0.0f);   // defend%
    numericMap.Add(16, 0.0f);   // phyDefend%
    numericMap.Add(17, 0.0f);   // magDefend%

    AttributeValue value = new AttributeValue();
    //awake hero's base attribute
    CalculateAwakeBaseAttribute(hero, reliveLevel, numericMap);

    //entry's attribute
    CalculateEquipAttribute(hero, numericMap);
    //equip suit's attribute
    CalculateEquipSuitAttribute(hero, numericMap);
    //dress's attribute
    CalculateDressAttribute(hero, numericMap);
    //treasure's attribute
    CalculateTreasureAttribute(hero, numericMap);
    //union's attribute
    CalculateUnionAttribute(hero, numericMap);
    //partener's attribute
    CalculatePartnerAttribute(hero, numericMap);
    //awake skill's attribute
    CalculateAwakeSkillAttribute(hero, reliveLevel, numericMap);
    //fate's attibute
    CalculateFateAttribute(hero, numericMap);
    //genuine's attribute
    CalculateGenuineAttribute(hero, numericMap);
    //daoHeng attribute
    CalculateDaohengAttribute(hero, numericMap);
    //tactics attribute
    CalculateTacticsAttribute(hero, numericMap);
    //stone attribute
    CalculateStoneAttribute(hero, numericMap);
    //hero collect attribute
    CalculateHeroCollectAttribute(hero, numericMap);
    //equip collect attribute
    CalculateEquipCollectAttribute(hero, numericMap);
    //treasure collect attribute
    CalculateTreasureCollectAttribute(hero, numericMap);
    //strengthen attribute
    CalculateStrengthenAttribute(hero, numericMap);
    //awaken attribute
    CalculateAwakenAttribute(hero, numericMap);
    //handbook attribute
    CalculateHandbookAttribute(hero, numericMap);

    value.hp = value.hp + numericMap[1];
    value.damage = value.damage + numericMap[2];
    value.phyDefend = value.phyDefend + numericMap[5] + numericMap[6];
    value.magDefend = value.magDefend + numericMap[5] + numericMap[7];
    value.hp = value.hp * (1.0f + numericMap[11] / 100.0f);
    value.damage = value.damage * (1.0f + numericMap[12] / 100.0f);
    value.phyDefend = value.phyDefend * (1.0f + (numericMap[15] + numericMap[16]) / 100.0f);
    value.magDefend = value.magDefend * (1.0f + (numericMap[15] + numericMap[17]) / 100.0f);

    return value;
  }

  /// <summary>
  /// Runs the same pipeline with level in place of hero_level, but only in the base stat growth.
  /// All other contributors use the hero's current state, and the result is not cached.
  /// </summary>
  public static AttributeValue CalculateLevelupAttribute(HeroValue hero, int level)
  {
    Dictionary<int, float> numericMap = new Dictionary<int, float>();
    numericMap.Add(1, 0.0f);    // hp
    numericMap.Add(2, 0.0f);    // damage
    numericMap.Add(5, 0.0f);    // defend
    numericMap.Add(6, 0.0f);    // 物理防御
    numericMap.Add(7, 0.0f);    // 魔法防御
    numericMap.Add(11, 0.0f);   // hp%
    numericMap.Add(12, 0.0f);   // damage%
    numericMap.Add(15, 0.0f);   // defend%
    numericMap.Add(16, 0.0f);   // phyDefend%
    numericMap.Add(17, 0.0f);   // magDefend%

    AttributeValue value = new AttributeValue();
    //Levelup hero's base attribute
    CalculateLevelupBaseAttribute(hero, level, numericMap);

    //entry's attribute
    CalculateEquipAttribute(hero, numericMap);
    //equip suit's attribute
    CalculateEquipSuitAttribute(hero, numericMap);
    //dress's attribute
    CalculateDressAttribute(hero, numericMap);
    //treasure's attribute
    CalculateTreasureAttribute(hero, numericMap);
    //union's attribute
    CalculateUnionAttribute(hero, numericMap);
    //partner's attribute
    CalculatePartnerAttribute(hero, numericMap);
    //awake skill's attribute
    CalculateAwakeSkillAttribute(hero, hero.relive_level, numericMap);
    //fate's attibute
    CalculateFateAttribute(hero, numericMap);
    //genuine's attribute
    CalculateGenuineAttribute(hero, numericMap);
    //daoHeng attribute
    CalculateDaohengAttribute(hero, numericMap);
    //tactics attribute
    CalculateTacticsAttribute(hero, numericMap);
    //stone attribute
    CalculateStoneAttribute(hero, numericMap);
    //hero collect attribute
    CalculateHeroCollectAttribute(hero, numericMap);
    //equip collect attribute
    CalculateEquipCollectAttribute(hero, numericMap);
    //treasure collect attribute
    CalculateTreasureCollectAttribute(hero, numericMap);
    //strengthen attribute
    CalculateStrengthenAttribute(hero, numericMap);
    //awaken attribute
    CalculateAwakenAttribute(hero, numericMap);
    //handbook attribute
    CalculateHandbookAttribute(hero, numericMap);

    value.hp += numericMap[1];
    value.damage += numericMap[2];
    value.phyDefend = value.phyDefend + numericMap[5] + numericMap[6];
    value.magDefend = value.magDefend + numericMap[5] + numericMap[7];
    value.hp = value.hp * (1.0f + numericMap[11] / 100.0f);
    value.damage = value.damage * (1.0f + numericMap[12] / 100.0f);
    value.phyDefend = value.phyDefend * (1.0f + (numericMap[15] + numericMap[16]) / 100.0f);
    value.magDefend = value.magDefend * (1.0f + (numericMap[15] + numericMap[17]) / 100.0f);
    return value;
  }

  /// <summary>
  /// Each base stat is base + grow / 100 per level above 1, plus grow × relive_level / 100 × 28.
  /// Example: base_hp 500, grow_hp 200, level 11 and relive 2 give 500 + 2 × 10 = 520, plus 200 × 2
  /// / 100 × 28 = 112, for 632.
  /// </summary>
  public static void CalculateBaseAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    numericMap[1] += xml.base_hp + xml.grow_hp / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[1] += xml.grow_hp * hero.relive_level / 100f * 28f;

    // physical plus physical_add goes into hp% offset by 50. A sum of 50 adds nothing, 60 + 5 adds
    // 15%, and a sum below 50 lowers hp.
    numericMap[11] += (xml.physical + hero.physical_add - 50);
    numericMap[2] += xml.base_attack + xml.grow_attack / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[2] += xml.grow_attack * hero.relive_level / 100f * 28f;

    numericMap[6] += xml.base_physical_defend + xml.grow_physical_defend / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[6] += xml.grow_physical_defend * hero.relive_level / 100f * 28f;

    numericMap[7] += xml.base_magic_defend + xml.grow_magic_defend / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[7] += xml.grow_magic_defend * hero.relive_level / 100f * 28f;
  }

  /// <summary>
  /// Same formula as CalculateBaseAttribute, except the relive terms use the reliveLevel argument.
  /// </summary>
  public static void CalculateAwakeBaseAttribute(HeroValue hero, int reliveLevel, Dictionary<int, float> numericMap)
  {
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    numericMap[1] += xml.base_hp + xml.grow_hp / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[1] += xml.grow_hp * reliveLevel / 100f * 28f;

    numericMap[11] += (xml.physical + hero.physical_add - 50);
    numericMap[2] += xml.base_attack + xml.grow_attack / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[2] += xml.grow_attack * reliveLevel / 100f * 28f;

    numericMap[6] += xml.base_physical_defend + xml.grow_physical_defend / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[6] += xml.grow_physical_defend * reliveLevel / 100f * 28f;

    numericMap[7] += xml.base_magic_defend + xml.grow_magic_defend / 100f * (hero.hero_level - 1);
    //统帅进阶
    numericMap[7] += xml.grow_magic_defend * reliveLevel / 100f * 28f;
  }

  /// <summary>
  /// Same formula as CalculateBaseAttribute, except the per-level growth uses the level argument.
  /// Relive terms still use hero.relive_level.
  /// </summary>
  public static void CalculateLevelupBaseAttribute(HeroValue hero, int level, Dictionary<int, float> numericMap)
  {
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    numericMap[1] += xml.base_hp + xml.grow_hp / 100f * (level - 1);
    //统帅进阶
    numericMap[1] += xml.grow_hp * hero.relive_level / 100f * 28f;

    numericMap[11] += (xml.physical + hero.physical_add - 50);
    numericMap[2] += xml.base_attack + xml.grow_attack / 100f * (level - 1);
    //统帅进阶
    numericMap[2] += xml.grow_attack * hero.relive_level / 100f * 28f;

    numericMap[6] += xml.base_physical_defend + xml.grow_physical_defend / 100f * (level - 1);
    //统帅进阶
    numericMap[6] += xml.grow_physical_defend * hero.relive_level / 100f * 28f;

    numericMap[7] += xml.base_magic_defend + xml.grow_magic_defend / 100f * (level - 1);
    //统帅进阶
    numericMap[7] += xml.grow_magic_defend * hero.relive_level / 100f * 28f;
  }

  /// <summary>
  /// Adds EquipHelper's values for each equip at the hero's position. It writes keys 1, 2, 6 and 7
  /// directly, which every numericMap built in the three pipelines contains.
  /// </summary>
  public static void CalculateEquipAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
    for (int j = 0; j < equips.Count; j++)
    {
      AttributeValue equipAttr = EquipHelper.CalculateAttribute(equips[j]);
      numericMap[1] += equipAttr.hp;
      numericMap[2] += equipAttr.damage;
      numericMap[6] += equipAttr.phyDefend;
      numericMap[7] += equipAttr.magDefend;
    }
  }

  public static void CalculateEquipSuitAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
    // Counts pieces per suit. Items with no config or with suit 0 are not counted.
    Dictionary<int, int> suitMap = new Dictionary<int, int>();
    for (int i = 0; i < equips.Count; i++)
    {
      XmlItemArm xml = XmlModel.Get<XmlItemArm>(equips[i].item_id);
      if (xml != null && xml.suit != 0)
      {
        if (!suitMap.ContainsKey(xml.suit))
        {
          suitMap.Add(xml.suit, 1);
        }
        else
        {
          suitMap[xml.suit]++;
        }
      }
    }

    foreach (var item in suitMap)
    {
      XmlSuit xmlSuit = XmlModel.Get<XmlSuit>(item.Key);

      if (xmlSuit == null)
      {
        continue;
      }

      // The thresholds add up: four pieces apply all three bonuses, three pieces the first two,
      // and a single piece none.
      if (item.Value >= 2)
      {
        EquipHelper.GetParameterAttribute(xmlSuit.ast_attr1, numericMap);
      }

      if (item.Value >= 3)
      {
        EquipHelper.GetParameterAttribute(xmlSuit.ast_attr2, numericMap);
      }

      if (item.Value >= 4)
      {
        EquipHelper.GetParameterAttribute(xmlSuit.ast_attr3, numericMap);
      }
    }
  }

  public static void CalculateDressAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // 将领彩装属性
    if (hero.is_on == 1)
    {
      // The worn-dress bonus applies only when hero.is_on is 1. Its grow values are strings parsed
      // as float and multiplied by the dress level.
      EquipDressValue vo = GetGlobalModel().GetSetupDress();
      if (vo != null)
      {
        XmlDress dressXml = XmlModel.Get<XmlDress>(vo.item_id);

        if (dressXml == null)
        {
          // This return leaves the whole method, so a worn dress without config also skips the
          // collection bonus below.
          return;
        }

        // Example: base_hp 100, grow_hp "12.5" and dress level 4 add 100 + 50 = 150 hp.
        numericMap[1] += dressXml.base_hp + float.Parse(dressXml.grow_hp) * vo.level;
        numericMap[2] += dressXml.base_attack + float.Parse(dressXml.grow_attack) * vo.level;
        numericMap[6] += dressXml.base_physical_defend + float.Parse(dressXml.grow_physical_defend) * vo.level;
        numericMap[7] += dressXml.base_magic_defend + float.Parse(dressXml.grow_magic_defend) * vo.level;
      }
    }

    // 图鉴属性
    if (hero.hpos != 0)
    {
      // The collection bonus goes to any hero with a non-zero hpos. Each collected dress id counts
      // once even if listed more than once, and its collect_give holds "id,value" pairs separated
      // by '|'.
      List<int> dressArray = GetGlobalModel().User.collection;
      Dictionary<int, bool> dressMap = new Dictionary<int, bool>();
      for (int i = 0; i < dressArray.Count; i++)
      {
        if (!dressMap.ContainsKey(dressArray[i]))
        {
          dressMap.Add(dressArray[i], true);
          XmlDress itemXml = XmlModel.Get<XmlDress>(dressArray[i]);
          string[] attrArray = itemXml.collect_give.Split('|');
          for (int j = 0; j < attrArray.Length; j++)
          {
            string[] attrParam = attrArray[j].Split(',');
            //0:属性ID,1:属性值
            if (attrParam.Length < 2)
            {
              // A pair without a value field is skipped rather than parsed.
              continue;
            }

            int attrId = int.Parse(attrParam[0]);
            float attrValue = float.Parse(attrParam[1]);
            if (numericMap.ContainsKey(attrId))
            {
              numericMap[attrId] += attrValue;
            }
          }
        }
      }
    }
  }

  public static void CalculateTreasureAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Merges each treasure's attribute map from TreasureHelper. IDs missing from numericMap are
    // dropped.
    List<TreasureValue> backupTreasures = GetGlobalModel().GetTreasuresByHPos(hero.hpos);
    for (int j = 0; j < backupTreasures.Count; j++)
    {
      Dictionary<int, float> treasureMap = TreasureHelper.CalculateAttribute(backupTreasures[j]);
      foreach (var item in treasureMap)
      {
        if (numericMap.ContainsKey(item.Key))
        {
          numericMap[item.Key] += item.Value;
        }
      }
    }
  }

  public static void CalculateUnionAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Active unions come from GetHeroUnions with membership checks on. Each union's attribute_type
    // is "id,value|id,value" with integer values.
    List<UnionValue> unionArray = HeroHelper.GetHeroUnions(hero, true);
    for (int i = 0; i < unionArray.Count; i++)
    {
      if (unionArray[i].isActive)
      {
        XmlUnion unionXml = XmlModel.Get<XmlUnion>(unionArray[i].id);
        string[] attrArray = unionXml.attribute_type.Split('|');
        for (int j = 0; j < attrArray.Length; j++)
        {
          string[] attrParam = attrArray[j].Split(',');
          //0:属性ID,1:属性值
          int attrId = int.Parse(attrParam[0]);
          if (numericMap.ContainsKey(attrId))
          {
            numericMap[attrId] += int.Parse(attrParam[1]);
          }
        }
      }
    }
  }

  public static void CalculateAwakeSkillAttribute(HeroValue hero, int reliveLevel, Dictionary<int, float> numericMap)
  {
    // Awake skills are active by reliveLevel, so the preview pipeline can pass a level other than
    // the hero's own.
    List<AwakeSkillValue> skillArray = GetHeroAwakeSkills(hero.hero_id, reliveLevel);
    for (int i = 0; i < skillArray.Count; i++)
    {
      if (skillArray[i].isActive)
      {
        XmlAwakeSkill awakeSkillXml = XmlModel.Get<XmlAwakeSkill>(skillArray[i].id);
        // attribute_type lists IDs split by ',', and attribute_value lists entries split by '|'.
        // The j-th ID pairs with the second field of the j-th value entry, so both lists must have
        // the same length and order.
        string[] attrArray = awakeSkillXml.attribute_value.Split('|');
        string[] types = awakeSkillXml.attribute_type.Split(',');
        // An empty value string splits into one empty entry, which this check skips.
        if (attrArray[0] != string.Empty)
        {
          for (int j = 0; j < attrArray.Length; j++)
          {
            string[] attrParam = attrArray[j].Split(',');
            //0:属性ID,1:属性值
            int type = int.Parse(types[j]);
            if (numericMap.ContainsKey(type))
            {
              numericMap[type] += int.Parse(attrParam[1]);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Loops XmlFate ids from 6101 up to, but not including, User.fate_lv. Example: fate_lv 6104
  /// applies 6101, 6102 and 6103, and any fate_lv at or below 6101 applies nothing. Ids with no
  /// config are skipped.
  /// </summary>
  public static void CalculateFateAttribute(Dictionary<int, float> numericMap)
  {
    int fateLv = GetGlobalModel().User.fate_lv;
    for (int i = 6101; i < fateLv; i++)
    {
      XmlFate fateXml = XmlModel.Get<XmlFate>(i);
      if (fateXml != null)
      {
        string[] attrArray = fateXml.fate_supply_c.Split('|');
        for (int j = 0; j < attrArray.Length; j++)
        {
          string[] attrParam = attrArray[j].Split(',');
          //0:属性ID,1:属性值
          if (attrParam.Length > 1)
          {
            int attrId = int.Parse(attrParam[0]);
            if (numericMap.ContainsKey(attrId))
            {
              numericMap[attrId] += int.Parse(attrParam[1]);
            }
          }
        }
      }
    }
  }

  public static void CalculateFateAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Only heroes with is_on equal to 1 get the fate bonus.
    if (hero.is_on != 1)
    {
      return;
    }

    CalculateFateAttribute(numericMap);
  }

  public static void CalculateGenuineAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Each genuine at the hero's position adds its values through GenuineHelper.
    List<GenuineValue> genuines = GetGlobalModel().GetGenuinesByHPos(hero.hpos);
    for (int i = 0; i < genuines.Count; i++)
    {
      GenuineHelper.CalculateBaseAttribute(genuines[i], numericMap);
    }
  }

  public static void CalculateDaohengAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Nothing is added when the hero config has no improvement id, the improvement config is
    // missing, or the player has no daoheng record for this hero.
    XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
    if (xmlHero.improvement == 0)
    {
      return;
    }

    XmlImprovement xml = XmlModel.Get<XmlImprovement>(xmlHero.improvement);
    if (xml == null)
    {
      return;
    }

    DaoHengHeroValue daohengHero = GetGlobalModel().GetDaohengHeroByID(hero.hero_id);
    if (daohengHero == null)
    {
      return;
    }

    // get_attribute is "level,id_value;id_value|...". The loop stops at the first level above
    // daoheng_lv, so entries must be in ascending level order. Example: daoheng_lv 3 with entry
    // levels 1, 3 and 5 applies the first two.
    string[] attrs = xml.get_attribute.Split('|');
    for (int i = 0; i < attrs.Length; i++)
    {
      string[] param = attrs[i].Split(',');
      if (daohengHero.daoheng_lv >= int.Parse(param[0]))
      {
        string[] attrParam = param[1].Split(';');
        for (int j = 0; j < attrParam.Length; j++)
        {
          string[] attrArr = attrParam[j].Split('_');
          //0:属性ID,1:属性值
          int attType = int.Parse(attrArr[0]);
          if (numericMap.ContainsKey(attType))
          {
            numericMap[attType] += int.Parse(attrArr[1]);
          }
        }
      }
      else
      {
        break;
      }
    }
  }

  public static void CalculateTacticsAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    // Tactics, stone, hero, equip and treasure collection, strengthen, partner and handbook
    // bonuses all return early for a hero with hpos 0.
    if (hero.hpos == 0)
    {
      return;
    }

    // Only the active tactics counts, and every positioned hero receives the same bonus from it.
    TacticsValue tactics = GetGlobalModel().GetTacticsByActive();
    if (tactics == null)
    {
      return;
    }

    Dictionary<int, float> attributes = TacticsHelper.CalculateAttribute(tactics);
    foreach (var pair in attributes)
    {
      if (numericMap.ContainsKey(pair.Key))
      {
        numericMap[pair.Key] += pair.Value;
      }
    }
  }

  public static void CalculateStoneAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    // StoneHelper takes no hero input, so every positioned hero gets identical stone bonuses.
    Dictionary<int, float> attrs = StoneHelper.CalculateAttribute();
    foreach (var pair in attrs)
    {
      if (numericMap.ContainsKey(pair.Key))
      {
        numericMap[pair.Key] += pair.Value;
      }
    }
  }

  public static void CalculateHeroCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    // Each record with activate 1 contributes the first "id,value" pair of its config's
    // list_attribute, taken before the first ':'.
    List<DaoHengHeroValue> heroes = GetGlobalModel().DaohengHeroes;
    for (int i = 0; i < heroes.Count; i++)
    {
      if (heroes[i].activate != 1)
      {
        continue;
      }

      XmlHero xml = XmlModel.Get<XmlHero>(heroes[i].hero_id);
      if (xml == null)
      {
        continue;
      }

      string[] attributes = xml.list_attribute.Split(':');
      string[] attribute = attributes[0].Split(',');
      if (attribute.Length < 2)
      {
        continue;
      }

      int attrId = int.Parse(attribute[0]);
      float attrVal = float.Parse(attribute[1]);
      if (numericMap.ContainsKey(attrId))
      {
        numericMap[attrId] += attrVal;
      }
    }
  }

  static void CalculateEquipCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    List<CollectInfoVO> equips = GetGlobalModel().EquipCollect;
    for (int i = 0; i < equips.Count; i++)
    {
      // Equip collection entries count only with activate 2, and their value scales with entry
      // level. Example: "2,15" at level 3 adds 45 to key 2.
      if (equips[i].activate != 2)
      {
        continue;
      }

      XmlItemArm xml = XmlModel.Get<XmlItemArm>(equips[i].id);
      if (xml == null)
      {
        continue;
      }

      string[] attribute = xml.list_attribute3.Split(',');
      if (attribute.Length < 2)
      {
        continue;
      }

      int attrId = int.Parse(attribute[0]);
      float attrVal = float.Parse(attribute[1]) * equips[i].level;
      if (numericMap.ContainsKey(attrId))
      {
        numericMap[attrId] += attrVal;
      }
    }
  }

  static void CalculateTreasureCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    List<CollectInfoVO> treasures = GetGlobalModel().TreasuresCollect;
    for (int i = 0; i < treasures.Count; i++)
    {
      if (treasures[i].activate != 2)
      {
        continue;
      }

      XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasures[i].id);
      if (xml == null)
      {
        continue;
      }

      // Adds the flat pair from list_attribute1, then add_attribute once per level above 1.
      // Example: add_attribute "1,10" at level 3 adds 20 to key 1.
      string[] attribute = xml.list_attribute1.Split(',');
      if (attribute.Length >= 2)
      {
        int attrId = int.Parse(attribute[0]);
        float attrVal = float.Parse(attribute[1]);
        if (numericMap.ContainsKey(attrId))
        {
          numericMap[attrId] += attrVal;
        }
      }

      string[] addAttr = xml.add_attribute.Split(',');
      if (addAttr.Length >= 2)
      {
        int attrId = int.Parse(addAttr[0]);
        float attrVal = (treasures[i].level - 1) * float.Parse(addAttr[1]);
        if (numericMap.ContainsKey(attrId))
        {
          numericMap[attrId] += attrVal;
        }
      }
    }
  }

  static void CalculateStrengthenAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    GlobalModel globalModel = GetGlobalModel();
    List<EquipValue> equips = globalModel.GetEquipsByHPos(hero.hpos);
    // Needs at least four equips. The master level is the lowest equip level / 10, and each
    // XmlMaster id from 1 up to it with reach_target "1" applies. Example: equip levels 35, 42, 28
    // and 50 give 3, 4, 2 and 5, so ids 1 and 2 apply.
    if (equips.Count >= 4)
    {
      // 99 is the starting value of the minimum, so at most ids 1 to 99 are visited.
      int level = 99;
      for (int i = 0; i < equips.Count; i++)
      {
        level = Mathf.Min((int)(equips[i].level / 10), level);
      }

      for (int i = 1; i <= level; i++)
      {
        XmlMaster xml = XmlModel.Get<XmlMaster>(i);
        if (xml == null || xml.reach_target != "1")
        {
          continue;
        }

        string[] result = xml.level_point.Split('|');
        for (int j = 0; j < result.Length; j++)
        {
          string[] attribute = result[j].Split(',');
          if (attribute.Length < 2)
          {
            continue;
          }
          int attrId = int.Parse(attribute[0]);
          float attrVal = float.Parse(attribute[1]);
          if (numericMap.ContainsKey(attrId))
          {
            numericMap[attrId] += attrVal;
          }
        }
      }
    }

    List<TreasureValue> treasures = globalModel.GetTreasuresByHPos(hero.hpos);
    // Needs at least two treasures. Their levels are divided by 5, and ids are offset by 20 with
    // reach_target "2". Example: treasure levels 12 and 17 give 2 and 3, so ids 21 and 22 are
    // checked.
    if (treasures.Count >= 2)
    {
      int level = 99;
      for (int i = 0; i < treasures.Count; ++i)
      {
        level = Mathf.Min((int)(treasures[i].level / 5), level);
      }

      for (int i = 1; i <= level; ++i)
      {
        XmlMaster xml = XmlModel.Get<XmlMaster>(i + 20);
        if (xml == null || xml.reach_target != "2")
        {
          continue;
        }

        string[] result = xml.level_point.Split('|');
        for (int j = 0; j < result.Length; ++j)
        {
          string[] attribute = result[j].Split(',');
          if (attribute.Length < 2)
          {
            continue;
          }

          int id = int.Parse(attribute[0]);
          float value = float.Parse(attribute[1]);
          if (numericMap.ContainsKey(id))
          {
            numericMap[id] += value;
          }
        }
      }
    }
  }

  /// <summary>
  /// Invalidates the cached attributes of each lineup hero that has a union whose group_heros_id
  /// text contains value's hero_id, since that union's activity can depend on it.
  /// </summary>
  public static void CheckUnionHero(HeroValue value)
  {
    XmlHero temp = XmlModel.Get<XmlHero>(value.hero_id);
    if (temp == null)
    {
      return;
    }

    List<HeroValue> heroes = GetGlobalModel().GetLineupHeroes();
    for (int i = 0; i < heroes.Count; i++)
    {
      XmlHero xml = XmlModel.Get<XmlHero>(heroes[i].hero_id);
      if (xml == null)
      {
        continue;
      }

      string[] result = xml.union_id_group.Split(',');
      for (int j = 0; j < result.Length; j++)
      {
        XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(result[j]);
        if (xmlUnion == null)
        {
          continue;
        }

        if (xmlUnion.group_heros_id.IndexOf(value.hero_id.ToString()) != -1)
        {
          InvalidateAttributeCache(heroes[i].htid);
          // One matching union is enough; the hero's remaining unions are not checked.
          break;
        }
      }
    }
  }

  /// <summary>
  /// A union is active only when every '|'-separated "type,id" requirement is matched. Type 1 is
  /// matched by a hero in the lineup or among partners, type 2 by a treasure at hpos, and type 3 by
  /// an equip at hpos. An hpos of 0 gives false.
  /// </summary>
  public static bool CheckUnion(int id, int hpos = 0)
  {
    XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(id);
    if (hpos == 0 || xmlUnion.group_heros_id == null)
    {
      return false;
    }

    string[] heroArray = xmlUnion.group_heros_id.Split('|');
    if (heroArray[0] != string.Empty)
    {
      int count = 0;
      for (int i = 0; i < heroArray.Length; i++)
      {
        string[] heroId = heroArray[i].Split(',');
        if (heroId.Length > 1)
        {
          int type = int.Parse(heroId[0]);
          int value = int.Parse(heroId[1]);
          if (type == 1)
          {
            // The lineup and partner lists are scanned separately, and a match in either raises
            // count.
            var list = GetGlobalModel().GetLineupHeroes();
            for (int j = 0; j < list.Count; j++)
            {
              if (list[j].hero_id == value)
              {
                count++;
                break;
              }
            }

            var list2 = GetGlobalModel().GetPartnerHeroes();
            for (int j = 0; j < list2.Count; j++)
            {
              if (list2[j].hero_id == value)
              {
                count++;
                break;
              }
            }
          }
          else if (type == 2)
          {
            List<TreasureValue> treasures = GetGlobalModel().GetTreasuresByHPos(hpos);
            for (int j = 0; j < treasures.Count; j++)
            {
              if (treasures[j].item_id == value)
              {
                count++;
                break;
              }
            }
          }
          else if (type == 3)
          {
            List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hpos);
            for (int j = 0; j < equips.Count; j++)
            {
              if (equips[j].item_id == value)
              {
                count++;
                break;
              }
            }
          }
        }
      }

      // Example: a group of three requirements needs count to reach exactly 3.
      return count == heroArray.Length;
    }

    return false;
  }

  public static List<UnionValue> GetHeroUnions(HeroValue hero, bool checkUnion = true)
  {
    List<UnionValue> result = new List<UnionValue>();
    XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
    // union_id_group holds comma-separated union ids. An empty string splits into one empty entry,
    // which is skipped.
    string[] unionArray = xml.union_id_group.Split(',');
    if (unionArray[0] != string.Empty)
    {
      for (int i = 0; i < unionArray.Length; i++)
      {
        UnionValue union = new UnionValue();
        union.id = int.Parse(unionArray[i]);
        union.msg = string.Empty;
        // With checkUnion false, every union is reported inactive and no message is set.
        union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;

        result.Add(union);
      }
    }

    // new_union is "kind,id,id|...". The first field picks the unlock rule, and each later field
    // is a union id under that rule.
    string[] selfAwakeArray = xml.new_union.Split('|');
    if (selfAwakeArray[0] != string.Empty)
    {
      for (int i = 0; i < selfAwakeArray.Length; i++)
      {
        string[] paramArray = selfAwakeArray[i].Split(',');
        for (int j = 1; j < paramArray.Length; j++)
        {
          if (paramArray[0] == "1")
          {
            //统帅进阶解锁
            HeroValue heroValue = GetGlobalModel().GetMainHero();
            UnionValue union = new UnionValue();
            union.id = int.Parse(paramArray[j]);
            // The gate reads the main hero's relive_level, not this hero's. Below 7 the union is
            // locked.
            if (heroValue.relive_level < 7)
            {
              union.msg = checkUnion ? "進階+7解鎖" : string.Empty;
              union.isActive = false;
            }
            else
            {
              union.msg = string.Empty;
              union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;
            }
            result.Add(union);
          }
          else
          {
            //星运解锁
            List<XmlFate> fateArray = XmlModel.GetAll<XmlFate>();
            int lv = 0;
            int currentCount = 0;
            // Finds the last fate config whose fate_supply_c equals "80". The unlock needs fate_lv
            // of at least its fate_level + 1, and the message uses its position in the list. If
            // none match, lv stays 0, so only a negative fate_lv would lock the union.
            for (int k = 0; k < fateArray.Count; k++)
            {
              if (fateArray[k].fate_supply_c == "80")
              {
                lv = fateArray[k].fate_level + 1;
                currentCount = k + 1;
              }
            }

            UserValue user = GetGlobalModel().User;
            UnionValue union = new UnionValue();
            union.id = int.Parse(paramArray[j]);
            if (user.fate_lv < lv)
            {
              union.msg = checkUnion ? currentCount + "個星運解鎖" : string.Empty;
              union.isActive = false;
            }
            else
            {
              union.msg = string.Empty;
              union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;
            }
            result.Add(union);
          }
        }
      }
    }
    return result;
  }

  /// <summary>
  /// awakeskill_id_group is "openLevel,skillId|...". Each skill is active once reliveLevel reaches
  /// its open level; for example, "3,501" is active at relive level 3 and above.
  /// </summary>
  public static List<AwakeSkillValue> GetHeroAwakeSkills(int heroID, int reliveLevel)
  {
    List<AwakeSkillValue> result = new List<AwakeSkillValue>();
    XmlHero xml = XmlModel.Get<XmlHero>(heroID);
    string[] awakeSkillArray = xml.awakeskill_id_group.Split('|');
    if (awakeSkillArray[0] != string.Empty)
    {
      for (int i = 0; i < awakeSkillArray.Length; i++)
      {
        string[] param = awakeSkillArray[i].Split(',');
        int openLv = int.Parse(param[0]);
        AwakeSkillValue awakeSkill = new AwakeSkillValue();
        awakeSkill.id = int.Parse(param[1]);
        awakeSkill.open_lv = openLv;
        awakeSkill.isActive = reliveLevel >= openLv;
        result.Add(awakeSkill);
      }
    }
    return result;
  }

  /// <summary>
  /// Returns the fate bonus alone, with no is_on gate. Only keys 1, 2, 6 and 7 exist here, so fate
  /// entries with other IDs, including percentages, are dropped.
  /// </summary>
  public static AttributeValue GetFateAttribute()
  {
    AttributeValue result = new AttributeValue();
    Dictionary<int, float> numericMap = new Dictionary<int, float>();
    numericMap.Add(1, 0.0f);    // hp
    numericMap.Add(2, 0.0f);    // damage
    numericMap.Add(6, 0.0f);    // 物理防御
    numericMap.Add(7, 0.0f);    // 魔法防御

    CalculateFateAttribute(numericMap);
    result.hp = numericMap[1];
    result.damage = numericMap[2];
    result.phyDefend = numericMap[6];
    result.magDefend = numericMap[7];
    return result;
  }

  /// <summary>
  /// Returns true when the hero can advance one relive level. The config must have awake_consume,
  /// hero_level must reach the limit for the next level, the listed resources must be held, and the
  /// material count must be met.
  /// </summary>
  public static bool GetRevivable(HeroValue hero)
  {
    XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
    if (xmlHero.awake_consume == 0)
    {
      return false;
    }

    XmlAwakeLevelUp xmlAwakeLevel = XmlModel.Get<XmlAwakeLevelUp>(xmlHero.awake_consume);

    // Capped at 7, so a hero already at 7 gets a next level equal to its current one and the
    // method returns false.
    int nextAwakeLevel = Mathf.Min(hero.relive_level + 1, 7);
    if (hero.relive_level == nextAwakeLevel)
    {
      return false;
    }

    //检查当前等级是否满足进阶条件
    int levelLimitLv = xmlAwakeLevel.level_limit_lv[nextAwakeLevel - 1];
    // The tables are indexed by next level minus 1. Example: relive 2 gives next level 3 and index
    // 2.
    if (hero.hero_level < levelLimitLv)
    {
      return false;
    }

    GlobalModel globalModel = GetGlobalModel();
    string spendResourceLv = xmlAwakeLevel.spend_resouce_lv[nextAwakeLevel - 1];
    string awakeMaterialLv = xmlAwakeLevel.spend_oneself_lv[nextAwakeLevel - 1];
    // Resources are "kind,id,count|...". Kind 9 is compared with User.silver, kind 3 with backup
    // treasures of that id, and kind 6 with the direct item's num. Other kinds and entries with
    // fewer than three fields are ignored.
    string[] sprendResouce = spendResourceLv.Split('|');
    //检查资源条件（例如金币/铜钱）是否满足进阶条件
    for (int i = 0; i < sprendResouce.Length; i++)
    {
      if (sprendResouce[i] != string.Empty)
      {
        string[] param = sprendResouce[i].Split(',');
        if (param.Length < 3)
        {
          continue;
        }
        int value = int.Parse(param[1]);
        int num = int.Parse(param[2]);
        if (param[0] == "9")
        {
          //铜钱
          if (globalModel.User.silver < num)
          {
            return false;
          }
        }
        else if (param[0] == "3")
        {
          //宝石
          if (globalModel.GetBackupTreasuresByID(value).Count < num)
          {
            return false;
          }
        }
        else if (param[0] == "6") 
        {
          DirectValue direction = globalModel.GetDirectByID(value);
          if (direction == null || direction.num < num)
          {
            return false;
          }
        }
      }
    }

    //检查进阶素材条件是否满足
    string[] awakeMaterial = awakeMaterialLv.Split(',');
    // A material string "1,count" requires GetHeroesCountByID(hero_id, htid) to reach count. Any
    // other form adds no requirement.
    if (awakeMaterial.Length > 1 && awakeMaterial[0] == "1")
    {
      int count = globalModel.GetHeroesCountByID(hero.hero_id, hero.htid);
      int value = int.Parse(awakeMaterial[1]);
      if (count < value)
      {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Everything below, including the equip and skill bonuses, needs the hero's awaken_line config
  /// to exist.
  /// </summary>
  public static void CalculateAwakenAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
    XmlHeroAwaken awakenXml = XmlModel.Get<XmlHeroAwaken>(xmlHero.awaken_line);
    if (awakenXml != null)
    {
      // awaken_spend is "level_a:id,a:id|...". Each stage whose level is at or below awaken_lv
      // applies, and the loop does not stop at the first unmet stage. The second field of each ':'
      // pair is an XmlHeroAwakenDirect id.
      string[] spends = awakenXml.awaken_spend.Split('|');
      for (int i = 0; i < spends.Length; i++)
      {
        string[] param = spends[i].Split('_');
        if (hero.awaken_lv >= int.Parse(param[0]))
        {
          string[] level = param[1].Split(',');
          for (int j = 0; j < level.Length; j++)
          {
            string[] temp = level[j].Split(':');
            // 苏醒装备
            XmlHeroAwakenDirect temp2 = XmlModel.Get<XmlHeroAwakenDirect>(int.Parse(temp[1]));
            SetAwakenEquipData(temp2, numericMap);
          }
        }
      }

      // 觉醒装备
      if (hero.awaken_equip != null)
      {
        // All four slots are read. A slot whose config is missing gives null, which
        // SetAwakenEquipData ignores.
        XmlHeroAwakenDirect awakenEquip1 = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip1);
        XmlHeroAwakenDirect awakenEquip2 = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip2);
        XmlHeroAwakenDirect awakenEquip3 = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip3);
        XmlHeroAwakenDirect awakenEquip4 = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip4);
        SetAwakenEquipData(awakenEquip1, numericMap);
        SetAwakenEquipData(awakenEquip2, numericMap);
        SetAwakenEquipData(awakenEquip3, numericMap);
        SetAwakenEquipData(awakenEquip4, numericMap);
      }

      // 觉醒技能属性加成
      if (hero.awaken_skill != null)
      {
        for (int i = 0; i < hero.awaken_skill.Count; i++)
        {
          XmlHeroAwakenSkill xmlAwakenSkill = XmlModel.Get<XmlHeroAwakenSkill>(hero.awaken_skill[i].id);
          if(xmlAwakenSkill != null) 
          {
            // add_attribute is "id,value|..." and entries without a value are skipped.
            string[] result = xmlAwakenSkill.add_attribute.Split('|');
            for (int j = 0; j < result.Length; j++) 
            {
              string[] attribute = result[j].Split(',');
              if(attribute.Length < 2) 
              {
                continue;
              }
              int attrId = int.Parse(attribute[0]);
              float attrVal = float.Parse(attribute[1]);
              if (numericMap.ContainsKey(attrId))
              {
                numericMap[attrId] += attrVal;
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Each partner at level 5 or above, or with any relive level, contributes through the first
  /// XmlLittleFriendAdd whose qualifications equal its config's. A partner with no matching row
  /// adds nothing.
  /// </summary>
  public static void CalculatePartnerAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    List<HeroValue> heroes = GetGlobalModel().GetPartnerHeroes();
    for (int i = 0; i < heroes.Count; i++)
    {
      if (heroes[i].hero_level >= 5 || heroes[i].relive_level > 0)
      {
        XmlHero xml = XmlModel.Get<XmlHero>(heroes[i].hero_id);
        List<XmlLittleFriendAdd> friends = XmlModel.GetAll<XmlLittleFriendAdd>();
        XmlLittleFriendAdd xmlFriend = null;
        for (int j = 0; j < friends.Count; j++)
        {
          if (friends[j].qualifications == xml.qualifications)
          {
            xmlFriend = friends[j];
            break;
          }
        }

        if (xmlFriend != null)
        {
          // advanced is "reliveLevel:id,value;id,value|...". It stops at the first unmet relive
          // level, so entries must be in ascending order.
          string[] advancedAttribute = xmlFriend.advanced.Split('|');
          for (int j = 0; j < advancedAttribute.Length; j++)
          {
            string[] needLvAttr = advancedAttribute[j].Split(':');
            if (heroes[i].relive_level >= int.Parse(needLvAttr[0]))
            {
              string[] attributes = needLvAttr[1].Split(';');
              for (int k = 0; k < attributes.Length; k++)
              {
                string[] attribute = attributes[k].Split(',');
                // 0:属性ID，1:属性值
                if (attribute.Length < 2)
                {
                  continue;
                }
                int attrId = int.Parse(attribute[0]);
                float attrVal = float.Parse(attribute[1]);
                if (numericMap.ContainsKey(attrId))
                {
                  numericMap[attrId] += attrVal;
                }
              }
            }
            else
            {
              break;
            }
          }

          // strengthen has the same format keyed by hero_level. An empty entry, including an empty
          // string, ends the list.
          string[] strengthenAttributes = xmlFriend.strengthen.Split('|');
          for (int j = 0; j < strengthenAttributes.Length; j++)
          {
            if (strengthenAttributes[j] == string.Empty)
            {
              break;
            }
            string[] needLvAttr = strengthenAttributes[j].Split(':');
            if (heroes[i].hero_level >= int.Parse(needLvAttr[0]))
            {
              string[] attributes = needLvAttr[1].Split(';');
              for (int k = 0; k < attributes.Length; k++)
              {
                string[] attribute = attributes[k].Split(',');
                // 0:属性ID，1:属性值
                if (attribute.Length < 2)
                {
                  continue;
                }
                int attrId = int.Parse(attribute[0]);
                float attrVal = float.Parse(attribute[1]);
                if (numericMap.ContainsKey(attrId))
                {
                  numericMap[attrId] += attrVal;
                }
              }
            }
            else
            {
              break;
            }
          }
        }
      }
    }
  }

  public static void CalculateHandbookAttribute(HeroValue hero, Dictionary<int, float> numericMap)
  {
    if (hero.hpos == 0)
    {
      return;
    }

    // Adds every listed type and value pair, so each positioned hero gets the same handbook bonus.
    List<HandbookAttributesDataValue> collects = GetGlobalModel().HandbookAttributes;
    for (int i = 0; i < collects.Count; i++)
    {
      for (int j = 0; j < collects[i].list.Count; j++)
      {
        int attrType = collects[i].list[j].type;
        int attrValue = collects[i].list[j].value;
        if (numericMap.ContainsKey(attrType))
        {
          numericMap[attrType] += attrValue;
        }
      }
    }
  }

  /// <summary>
  /// Shared by awaken stages and awaken equip slots. It skips a null config and parses
  /// add_attribute as "id,value|...".
  /// </summary>
  private static void SetAwakenEquipData(XmlHeroAwakenDirect xml, Dictionary<int, float> numericMap)
  {
    if (xml != null)
    {
      string[] attributes = xml.add_attribute.Split('|');
      for (int k = 0; k < attributes.Length; k++)
      {
        string[] attribute = attributes[k].Split(',');
        // 0:属性ID，1:属性值
        if (attribute.Length < 2)
        {
          continue;
        }
        int attrId = int.Parse(attribute[0]);
        float attrVal = float.Parse(attribute[1]);
        if (numericMap.ContainsKey(attrId))
        {
          numericMap[attrId] += attrVal;
        }
      }
    }
  }
}
