/*
 * List row for the description window. It shows one FightingMailInfoVO, with its title in the Date
 * label and its message in the body label.
 */
using UnityEngine;

public class FightingDescItemRenderer : UIItemRenderer 
{
	private UILabel date;
	private UILabel desc;

	protected override void Start ()
	{
		date = UnityHelper.Get<UILabel> (transform, "Background/Date");
		desc = UnityHelper.Get<UILabel> (transform, "Background/DescLabel/Label");
		base.Start ();
	}

	protected override void CommitData ()
	{
		FightingMailInfoVO vo = (FightingMailInfoVO)mData;
		date.text = vo.title;
		desc.text = vo.message;
	}
}
