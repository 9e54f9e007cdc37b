public class ResourceType
{
    public const string Equip = "item";

    public const int EquipBid = 1;

    /// <summary>
    /// The value is spelled item_freagment, as is treasure_freagment below, so lookups must use
    /// that spelling.
    /// </summary>
    public const string EquipFragment = "item_freagment";

    public const int EquipFragmentBid = 2;

    public const string Treasure = "treasure";

    public const int TreasureBid = 3;

    public const string TreasureFragment = "treasure_freagment";

    public const int TreasureFragmentBid = 4;

    public const string Dress = "dress";
    
    public const int DressBid = 5;

    public const string Direct = "item_consume";

    public const int DirectBid = 6;

    /// <summary>
    /// Kind codes of "kind,id,amount" prices: ITEM is a direct item, DIRECT a resource.
    /// </summary>
    public const int ITEM = DirectBid;

    /// <summary>
    /// A const may refer to one declared later, so ITEM resolves to 6 from DirectBid and DIRECT
    /// resolves to 9 from ResourceBid.
    /// </summary>
    public const int DIRECT = ResourceBid;

    public const string Hero = "hero";    

    public const int HeroBid = 7;

    public const string HeroDebris = "hero_fragment";

    public const int HeroDebrisBid = 8;

    public const string Resource = "resource";

    public const int ResourceBid = 9;

    public const string Gift = "star_gift";
    
    public const int GiftBid = 10;

    public const string Box = "box";

    public const int BoxBid = 11;

    public const string GenuineEnergy = "genuine_energy";

    public const int GenuineEnergyBid = 12;

    /// <summary>
    /// Tactics and FormMethod both hold form_method, so a lookup by that string cannot tell which
    /// constant produced it.
    /// </summary>
    public const string Tactics = "form_method";

    public const int TacticsBid = 13;

    public const string Stone = "fushi";

    public const int StoneBid = 14;

    public const string Silver = "silver";

    public const string Gold = "gold";

    public const string Order = "order";

    public const string Endurace = "endurace";

    public const string Soul = "hero_soul";         // 武魂

    public const string Prestige = "prestige";      // 声望

    public const string Contribution = "contribution";      // 贡献

    public const string Star = "star";     // 星

    public const string Exp = "exp";     // 经验

    public const string FormMethod = "form_method";     // 阵法

    public const string Feats = "feats";     // 功勋

    public const string AwakenEquip = "awaken_equip";   // 元神装备

    public const int AwakenEquipBid = 15; // 元神装备

    public const string AwakenSkill = "awaken_skill";   // 元神特性

    public const int TreasureStoneBid = 16; //宝石

    public const string TreasureStone = "treasure_gem"; //宝石
}
