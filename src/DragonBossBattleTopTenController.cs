/*
 * Popup controller that, after base setup, sizes the scroll clip region and a backing sprite to a
 * fixed 734-unit area minus the description label, and places both at the same height.
 */
using UnityEngine;

public class DragonBossBattleTopTenController : DangerPopupController
{


	protected override void Start()
	{
		base.Start();
		int height = 734;
		Vector4 v = pnlDanger.baseClipRegion;
		// A 40-high label gives a 628 clip height centred at -314, and the sprite then becomes 638
		// high.
		v.w = height - mLblDesc.height - 66;
		v.y = -v.w / 2;
		pnlDanger.baseClipRegion = v;
		pnlDanger.transform.localPosition = new Vector3(0,-Config.RealHeight / 2 + bg.height / 2 - 66,0);

		UISprite sprte = UnityHelper.GetSprite(transform,"Sprite");
		sprte.height = (int)v.w + 10;
		sprte.transform.localPosition = new Vector3(0,-Config.RealHeight / 2 + bg.height / 2 - 66,0);
	}
}
