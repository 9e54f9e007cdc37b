/// <summary>
/// Shows a boss's body image: CommitData reads an XmlBoss, looks up its dragon hero and loads that
/// hero's body texture.
/// </summary>
public class DragonBossBattleItemRenderer : UIItemRenderer
{
	private UITexture mBody;

	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "Body");

		base.Start();
	}

	protected override void CommitData()
	{
		base.CommitData();
		XmlBoss boss = (XmlBoss)mData;
		mBody.mainTexture = AssetManager.Load<UnityEngine.Texture>(AssetURI.GetHeroPath(XmlModel.Get<XmlHero>(boss.dragon_id).body_img));
	}
}
