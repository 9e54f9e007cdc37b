/// <summary>
/// Extends SevenDayInfoVO with a template id, a reward id and the day used to look up XmlSevenA.
/// </summary>
public class FestivalActivityInfoVO : SevenDayInfoVO
{
    public string templeId;
    public int rewardId;
    public int trueDay;
}
