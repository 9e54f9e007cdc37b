/*
 * Shows an XmlHero's half-body texture at native pixel size, then scales it to 0.8; data that is
 * not an XmlHero is ignored.
 */
using UnityEngine;

public class UIBossHalfBodyRender : UIItemRenderer
{
	private UITexture mBody;
	protected override void Start ()
	{
		mBody = UnityHelper.Get<UITexture> (transform, "Body");
		base.Start ();
	}

	protected override void CommitData ()
	{
		XmlHero hero = mData as XmlHero;

		if (hero != null) 
		{
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
			mBody.MakePixelPerfect ();
			mBody.transform.localScale = new Vector3(0.8f,0.8f);

		}
	}
}
