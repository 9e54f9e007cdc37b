/*
 * Shows one hero entry in a list: its portrait, its name coloured by quality and its level, taken
 * from a DaoHengHeroValue.
 */
using UnityEngine;

public class DaoHengBodyItemRendererController : UIItemRenderer {

	private UITexture mBody;	//原画
	private UILabel mLblLevel;	//道行等级
	private UILabel mlblName;   //姓名
		
	protected override void Start()
	{
	    mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mLblLevel = UnityHelper.GetLabel(transform, "LevelIcon/LabelLevel");
		mlblName = UnityHelper.GetLabel(transform, "LabelName");
		// Widgets are looked up before base.Start runs.
		base.Start();
    }
	
	protected override void CommitData()
	{
		// mData is cast directly, and a null entry leaves the widgets as they are.
		DaoHengHeroValue daoHengHeroItem = (DaoHengHeroValue)mData;
		if(daoHengHeroItem != null){
			XmlHero hero = XmlModel.Get<XmlHero>(daoHengHeroItem.hero_id);
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
			mlblName.text = hero.name;
			mlblName.color = ColorConfig.GetColor(hero.quality);
			// Resizes the label to fit its new text and colour.
			mlblName.MakePixelPerfect();
			mLblLevel.text = daoHengHeroItem.daoheng_lv.ToString();
			mLblLevel.MakePixelPerfect();
		}
	
	}
}
