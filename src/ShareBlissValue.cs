/*
 * Data shapes for a share-reward response: the action result plus one progress entry per reward
 * tier.
 */
using System.Collections.Generic;

public class ShareBlissItemValue
{
	/// <summary>
	/// Keys the XmlShare row read by UIShareBlissRewardItemRenderer.
	/// </summary>
	public int sid;
	/// <summary>
	/// Claim state read by the reward tile: 0 not reached, 1 claimable, 2 already claimed.
	/// </summary>
	public int hget;
	public int cur_num;
}


public class ShareBlissValue
{
	public ActionResult actionResult;
	public List<ShareBlissItemValue> listInfo;
}
