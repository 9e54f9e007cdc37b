/*
 * Plain data holder for one plate slot: integer fields plus a list of resource values.
 */
using System.Collections.Generic;

/// <summary>
/// 大转盘子项值
/// </summary>
public class LuckyPlateItemValue
{
    public int type;
    public int pmoney;
    public int score;
    public int give;
    public int pnum;
    public List<ResourceValue> list;
}
