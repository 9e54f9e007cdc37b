public class PopupBtnType
{
    public const string Strengthen = "Strengthen";      // 强化

    public const string Setdown = "Setdown";            // 卸下

    public const string Replace = "Replace";            // 替换

    public const string Forge = "Forge";                // 锻造

    /// <summary>
    /// Holds the same text as GlobalEventType.DROPSEARCH.
    /// </summary>
    public const string DropSearch = "DropSearch";                 // 掉落查找

    public const string Refine = "Refine";              // 重铸

    public const string Confirm = "Confirm";

    public const string Back = "Back";                  // 返回

    /// <summary>
    /// Relive and Strengthen are short ids, unlike the HeroRelive and HeroStrengthen keys in
    /// GlobalEventType.
    /// </summary>
    public const string Relive = "Relive";              //重生
}
