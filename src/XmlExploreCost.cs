/// <summary>
/// Length here is an ordinary int field, not an array length; it sits beside price text and
/// vip_req.
/// </summary>
public class XmlExploreCost
{
	public int Length;
	public string price;
	public int vip_req;
}
