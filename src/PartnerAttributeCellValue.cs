/// <summary>
/// One row of a partner's bonus list: id 1 and 2 strengthen, higher ids advance (odd current, even
/// target); level -1 is the maximum; attributes is "id,value;id,value" joined by '|', starting
/// empty so the renderer can append to it.
/// </summary>
public class PartnerAttributeCellValue
{
    public int id;
    public string attributes = string.Empty;
    public int level;
}
