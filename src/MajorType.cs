public class MajorType
{
    public const int Equip = 1;                 // 装备

    public const int EquipFragment = 2;         // 装备碎片

    public const int Treasure = 3;              // 秘宝

    public const int TreasureFragment = 4;      // 秘宝碎片

    public const int Dress = 5;             //宝衣

    public const int Direct = 6;                 // 道具

    public const int Hero = 7;                  // 武将

    public const int HeroDebris = 8;            // 武将碎片

    public const int Resource = 9;              // 货币

    public const int Gift = 10;              // 礼包

    public const int Box = 11;              // 宝箱

    public const int GenuineEnergy = 12;			// 元神能量

    public const int Tactics = 13;			// 阵法

    public const int Stone = 14;			// 符石

    /// <summary>
    /// ResourceType has no Bid for these currency codes and names them by strings such as silver
    /// and gold instead.
    /// </summary>
    public const int Silver = 99901;            // 银币

    public const int Gold = 99902;              // 元宝

    public const int HeroSoul = 99903;          //武魂

    public const int Order = 99904;              //军令

    public const int Endurace = 99905;              //耐力
    
    public const int SoulJade = 99906;              // 魂玉

    public const int Prestige = 99907;              // 声望

    public const int Contribution = 99908;              // 贡献

    public const int Star = 99909;              // 星

    public const int Ticket = 99910;              // 抽奖券
}
