/*
 * Raises and clears the indicator flags that CityModel keeps per category, such as "Hero",
 * "Equip", "Bag", "Tactics" and "Training". The decisions come from the player's collections in
 * GlobalModel and from config tables read through XmlModel. Per-item Check methods test one value
 * and either mark it new or raise its category flag, and the parameterless overloads run the same
 * test over a whole collection. Remove methods reset the per-item isNew or isRevivable marks, and
 * the last four methods read or clear a flag by name. Every check except CheckTreasureStone only
 * ever sets flags to true, so clearing relies on the Remove calls.
 */
using System.Collections.Generic;
public class NavigationHelper
{
    /// <summary>
    /// Only heroes whose config quality is above 3 are marked, and a hero id missing from the
    /// config leaves the value unchanged. The hero's isNew and the "Hero" new-flag are set
    /// together, but RemoveHeroNew clears only the per-hero part.
    /// </summary>
    public static void CheckHero(HeroValue value)
    {
        XmlHero xmlItem = XmlModel.Get<XmlHero>(value.hero_id);
        if (xmlItem != null)
        {
            if (xmlItem.quality > 3)
            {
                value.isNew = true;
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateNewFlag("Hero", true);
            }
        }
    }

    /// <summary>
    /// Marks the hero and raises the "Hero" flag when HeroHelper reports it revivable. A false
    /// result leaves both as they were, so an earlier true stays until RemoveHeroRelive or
    /// RemoveFlag runs.
    /// </summary>
    public static void CheckHeroRelive(HeroValue value)
    {
        bool rt = HeroHelper.GetRevivable(value);
        if (rt)
        {
            value.isRevivable = true;
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            cityModel.UpdateFlag("Hero", true, 0);
        }
    }

    /// <summary>
    /// Runs the per-hero revive check over every hero without stopping at the first hit, so each
    /// revivable hero gets its own isRevivable set.
    /// </summary>
    public static void CheckHeroRelive()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroValue> list = globalModel.Heroes;
        for (int i = 0; i < list.Count; i++)
        {
            CheckHeroRelive(list[i]);
        }
    }

    /// <summary>
    /// Clears only the per-hero isNew marks; the "Hero" new-flag in CityModel needs
    /// RemoveNew("Hero") separately.
    /// </summary>
    public static void RemoveHeroNew()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroValue> list = globalModel.Heroes;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].isNew = false;
        }
    }

    /// <summary>
    /// Clears the per-hero revive marks only; the "Hero" flag itself is cleared through RemoveFlag.
    /// </summary>
    public static void RemoveHeroRelive()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroValue> list = globalModel.Heroes;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].isRevivable = false;
        }
    }

    /// <summary>
    /// Raises the "Hero" flag once the held fragment count reaches the config's compose_num: 30
    /// fragments against compose_num 30 qualifies, 29 does not. Fragments with no config entry are
    /// ignored.
    /// </summary>
    public static void CheckHeroDebris(HeroDebrisValue value)
    {
        XmlHerosDebris xmlItem = XmlModel.Get<XmlHerosDebris>(value.id);
        if (xmlItem != null && value.num >= xmlItem.compose_num)
        {
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            cityModel.UpdateFlag("Hero", true, 0);
        }
    }

    /// <summary>
    /// Applies the single-fragment test to all held fragments and breaks after the first that
    /// qualifies, because the flag is per category, not per item.
    /// </summary>
    public static void CheckHeroDebris()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroDebrisValue> list = globalModel.HeroDebris;
        for (int i = 0; i < list.Count; i++)
        {
            XmlHerosDebris xmlItem = XmlModel.Get<XmlHerosDebris>(list[i].id);
            if (xmlItem != null && list[i].num >= xmlItem.compose_num)
            {
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateFlag("Hero", true, 0);
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same quality-above-3 rule as CheckHero, applied to the arm config and the "Equip"
    /// new-flag.
    /// </summary>
    public static void CheckEquip(EquipValue value)
    {
        XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(value.item_id);
        if (xmlItem != null)
        {
            if (xmlItem.quality > 3)
            {
                value.isNew = true;
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateNewFlag("Equip", true);
            }
        }
    }

    /// <summary>
    /// Raises the "Equip" flag once num reaches need_part; no per-item field is set, so nothing on
    /// the value records the result.
    /// </summary>
    public static void CheckEquipFragment(EquipFragmentValue value)
    {
        XmlItemFragment xmlItem = XmlModel.Get<XmlItemFragment>(value.item_id);
        if (xmlItem != null)
        {
            if (value.num >= xmlItem.need_part)
            {
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateFlag("Equip", true, 0);
            }
        }
    }

    /// <summary>
    /// Applies the single-fragment rule to every held equip fragment and stops at the first one
    /// that qualifies.
    /// </summary>
    public static void CheckEquipFragment()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<EquipFragmentValue> list = globalModel.EquipFragments;
        for (int i = 0; i < list.Count; i++)
        {
            XmlItemFragment xmlItem = XmlModel.Get<XmlItemFragment>(list[i].item_id);
            if (xmlItem != null)
            {
                if (list[i].num >= xmlItem.need_part)
                {
                    CityModel cityModel = ModelManager.GetModel<CityModel>();
                    cityModel.UpdateFlag("Equip", true, 0);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears per-equip isNew only; the "Equip" new-flag is cleared through RemoveNew.
    /// </summary>
    public static void RemoveEquipNew()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<EquipValue> list = globalModel.Equips;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].isNew = false;
        }
    }

    /// <summary>
    /// Every direct item passed in is marked new and raises the "Bag" new-flag, with no quality
    /// test, unlike CheckEquip and CheckTreasure.
    /// </summary>
    public static void CheckDirect(DirectValue value)
    {
        value.isNew = true;
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        cityModel.UpdateNewFlag("Bag", true);
    }

    /// <summary>
    /// Only item id 12071 triggers a rescan of every hero's revive state; any other id does
    /// nothing.
    /// </summary>
    public static void CheckDirectRelive(DirectValue value)
    {
        if (value.item_id == 12071)
        {
            CheckHeroRelive();
        }
    }

    public static void RemoveDirectNew()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<DirectValue> list = globalModel.Direct;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].isNew = false;
        }
    }

    /// <summary>
    /// Treasures share the "Bag" new-flag with direct items, so RemoveNew("Bag") clears the
    /// indicator for both.
    /// </summary>
    public static void CheckTreasure(TreasureValue value)
    {
        XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(value.item_id);
        if (xmlItem != null)
        {
            if (xmlItem.quality > 3)
            {
                value.isNew = true;
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateNewFlag("Bag", true);
            }
        }
    }

    public static void RemoveTreasureNew()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<TreasureValue> list = globalModel.Treasures;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].isNew = false;
        }
    }

    /// <summary>
    /// Raises the "Tactics" flag when the fragment's formation is already held with combine 0 and
    /// num reaches the formation's fragment_nums. The level gate applies only when the "Tactics"
    /// open condition exists; without that config entry the check goes ahead ungated.
    /// </summary>
    public static void CheckTactics(TacticsFragmentValue value)
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("Tactics");
        if (openConditions != null)
        {
            if (globalModel.User.level < openConditions.open_point)
            {
                return;
            }
        }

        XmlFormationFragment XmlFormationFragment = XmlModel.Get<XmlFormationFragment>(value.item_id);
        if (XmlFormationFragment == null)
        {
            return;
        }
        XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(XmlFormationFragment.formation_id);
        if (xmlFormation == null)
        {
            return;
        }
        // A formation absent from the player's tactics list never raises the flag, whatever the
        // fragment count.
        TacticsValue tacticsValue = globalModel.GetTacticsByID(XmlFormationFragment.formation_id);
        if (tacticsValue != null)
        {
            if (tacticsValue.combine == 0)
            {
                if (value.num >= xmlFormation.fragment_nums)
                {
                    CityModel cityModel = ModelManager.GetModel<CityModel>();
                    cityModel.UpdateFlag("Tactics", true, 0);
                }
            }
        }
    }

    /// <summary>
    /// Applies the level gate once, then the per-fragment rule to each fragment until the flag is
    /// raised.
    /// </summary>
    public static void CheckTactics()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("Tactics");
        if (openConditions != null)
        {
            if (globalModel.User.level < openConditions.open_point)
            {
                return;
            }
        }

        List<TacticsFragmentValue> list = globalModel.TacticsFragmenets;
        for (int i = 0; i < list.Count; i++)
        {
            XmlFormationFragment XmlFormationFragment = XmlModel.Get<XmlFormationFragment>(list[i].item_id);
            if (XmlFormationFragment == null)
            {
                break;
            }
            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(XmlFormationFragment.formation_id);
            if (xmlFormation == null)
            {
                break;
            }
            TacticsValue tacticsValue = globalModel.GetTacticsByID(XmlFormationFragment.formation_id);
            if (tacticsValue != null)
            {
                if (tacticsValue.combine == 0)
                {
                    if (list[i].num >= xmlFormation.fragment_nums)
                    {
                        CityModel cityModel = ModelManager.GetModel<CityModel>();
                        cityModel.UpdateFlag("Tactics", true, 0);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Evaluates three collection sections for item 12093, each gated by its own open condition and
    /// a minimum held quantity of 10, 8 and 580. Unlike CheckTactics, a missing open-condition
    /// entry skips that section. Each section that finds a qualifying entry raises the "Training"
    /// flag and adds one to flag, so the stored count ends between 0 and 3.
    /// </summary>
    public static void CheckCollect(DirectValue value)
    {
        if (value == null)
        {
            return;
        }
        if (value.item_id != 12093)
        {
            return;
        }
        int flag = 0;
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        if (openConditions != null)
        {
            if (globalModel.User.level >= openConditions.open_point)
            {
                if (value.num >= 10)
                {
                    List<DaoHengHeroValue> list = globalModel.DaohengHeroes;
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The hero section qualifies on an entry that is owned (is_have 1) but not
                        // yet activated.
                        if (list[i].is_have == 1 && list[i].activate != 1)
                        {
                            flag++;
                            CityModel cityModel = ModelManager.GetModel<CityModel>();
                            cityModel.UpdateFlag("Training", true, 0);
                            break;
                        }
                    }
                }
            }
        }

        openConditions = XmlModel.Get<XmlOpenConditions>("EquipCollect");
        if (openConditions != null)
        {
            if (globalModel.User.level >= openConditions.open_point)
            {
                if (value.num >= 8)
                {
                    List<CollectInfoVO> list = globalModel.EquipCollect;
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The equip and treasure sections both qualify on any entry whose activate
                        // or redDot equals 1.
                        if (list[i].activate == 1 || list[i].redDot == 1)
                        {
                            flag++;
                            CityModel cityModel = ModelManager.GetModel<CityModel>();
                            cityModel.UpdateFlag("Training", true, 0);
                            break;
                        }
                    }
                }
            }
        }

        openConditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
        if (openConditions != null)
        {
            if (globalModel.User.level >= openConditions.open_point)
            {
                if (value.num >= 580)
                {
                    List<CollectInfoVO> list = globalModel.TreasuresCollect;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].activate == 1 || list[i].redDot == 1)
                        {
                            flag++;
                            CityModel cityModel = ModelManager.GetModel<CityModel>();
                            cityModel.UpdateFlag("Training", true, 0);
                            break;
                        }
                    }
                }
            }
        }

        // Overwritten on every call with item 12093, including with 0. A null value or another
        // item id returns earlier, so collectFlag keeps its previous value.
        GlobalModel.GetUser().collectFlag = flag;
    }

    /// <summary>
    /// Sets the "Bag" flag to true or false from scratch, the only check here that can clear a
    /// flag. A treasure qualifies when its config quality is at least 4, its minor_type is 5 or 6,
    /// a spare treasure stone exists, and fewer stones are set than TreasureStoneHelper.openCount
    /// allows. For example, 1 stone set with 2 open slots qualifies. Below the open level the
    /// method returns before touching the flag.
    /// </summary>
    public static void CheckTreasureStone()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        if (openConditions != null)
        {
            if (globalModel.User.level < openConditions.open_point)
            {
                return;
            }
        }

        List<TreasureValue> list = globalModel.Treasures;
        bool hasFlag = false;
        // Read once outside the loop. Without a spare stone no treasure can qualify, and the flag
        // ends false.
        bool hasLeisureStone = globalModel.isHasLeisureTreasureStone();
        for (int i = 0; i < list.Count; i++)
        {
            XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(list[i].item_id);
            if (xmlItem == null) continue;
            if (xmlItem.quality < 4) continue;
            if (xmlItem.minor_type != 5 && xmlItem.minor_type != 6) continue;
            if (hasLeisureStone && list[i].listStone.Count < TreasureStoneHelper.openCount(list[i]))
            {
                hasFlag = true;
                break;
            }
        }

        CityModel cityModel = ModelManager.GetModel<CityModel>();
        if (hasFlag)
        {
            cityModel.UpdateFlag("Bag", true, 0);
        }
        else
        {
            cityModel.UpdateFlag("Bag", false, 0);
        }
    }

    /// <summary>
    /// HasFlag and HasNewFlag read the two separate flag sets in CityModel. Flags set through
    /// UpdateFlag are cleared by RemoveFlag, and those set through UpdateNewFlag by RemoveNew.
    /// </summary>
    public static bool HasFlag(string name)
    {
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        return cityModel.GetFlag(name);
    }

    public static bool HasNewFlag(string name)
    {
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        return cityModel.GetNewFlag(name);
    }

    public static void RemoveFlag(string name)
    {
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        cityModel.UpdateFlag(name, false, 0);
    }

    public static void RemoveNew(string name)
    {
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        cityModel.UpdateNewFlag(name, false);
    }
}
