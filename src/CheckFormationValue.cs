/*
 * Groups one action result with lists of heroes, partners, equipment, treasures, gems, energy and
 * per-hero stats, plus dress, fate level and huid.
 */
using System.Collections.Generic;

public class CheckFormationValue
{
    public ActionResult actionResult;
    public List<HeroValue> upform;
    public List<HeroValue> parner;
    public List<EquipValue> item;
    public List<TreasureValue> treasure;
    public int fate_level;
    public EquipDressValue dress;
    public List<GenuineValue> energy;
    public List<CheckFormationHeroValue> heroinfo;
    public string huid;
    public List<TreasureStoneValue> itemgem;
}
