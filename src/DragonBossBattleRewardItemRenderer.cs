/*
 * Row renderer for one boss in the reward preview. It shows the dragon hero's name in its quality
 * color and a head icon chosen by boss id, then sizes the click box to the background.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonBossBattleRewardItemRenderer : UIItemRenderer
{
	private UILabel mLblName;
	private UISprite mIcon;
	private List<GameObject> mGameObj;
	private UISprite mBackground;
	private BoxCollider mBox; 

	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Label");
		mIcon = UnityHelper.GetSprite(mLblName, "Icon");
		mGameObj = new List<GameObject>();
		mBackground = UnityHelper.GetSprite(transform, "Background");
		mBox = gameObject.GetComponent<BoxCollider>();
		base.Start();
	}

	protected override void CommitData()
	{
		base.CommitData();
		XmlBoss boss = (XmlBoss)mData;
		mLblName.text = XmlModel.Get<XmlHero>(boss.dragon_id).name;
		mLblName.color = ColorConfig.GetColor(XmlModel.Get<XmlHero>(boss.dragon_id).quality);
		mLblName.MakePixelPerfect();
		// The sprite name is the fixed prefix plus the boss id, so each boss id needs a matching
		// sprite.
		mIcon.spriteName = "head_longshen" + boss.id;
		mIcon.MakePixelPerfect();
		for(int i = 0; i < mGameObj.Count; i ++)
		{
			Destroy(mGameObj[i].gameObject);
		}
		mGameObj.Clear();

		mBox.size = new Vector3(mBackground.width,mBackground.height);
		// The centre sits half the background height below the pivot, so the box extends downward.
		// A 121-high background gives y -60 because of integer division.
		mBox.center = new Vector3(0,-mBackground.height / 2);
	}


}
