/*
 * Plate state read from the info reply: countdown, time text and slot list.
 */
using System.Collections.Generic;

/// <summary>
/// 大转盘值
/// </summary>
public class LuckyPlateValue
{
    public int remainingTime;
    public string time_str;
    public List<LuckyPlateItemValue> listInfo;
}
