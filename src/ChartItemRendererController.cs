/*
 * A grid cell for one collectable. It shows the icon through an embedded goods renderer and dims
 * it when not collected. A click opens the hero, equipment or treasure popup, and that popup's
 * DropSearch button is passed back through eventHandler.
 */
using UnityEngine;

public class ChartItemRendererController : UIItemRenderer
{
	private UIGoodsItemRenderer mItemRender;
	private UISprite mBlack;

	protected override void Start ()
	{
		mBlack = UnityHelper.GetSprite(transform, "Black");
		mBlack.gameObject.SetActive(false);

		GameObject mPerfab =	AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject mPrefabItem = Object.Instantiate(mPerfab) as GameObject;
		mPrefabItem.transform.parent = gameObject.transform ;
		// Places the goods renderer at the centre of the Black sprite, measured from its top-left
		// corner.
		mPrefabItem.transform.localPosition = new Vector3(mBlack.width / 2,- mBlack.height / 2,0);
		mPrefabItem.transform.localScale = Vector3.one ;
		// Removing the collider lets clicks reach this cell's listener.
		Destroy(mPrefabItem.GetComponent<BoxCollider>());
		mItemRender = mPrefabItem.GetComponent<UIGoodsItemRenderer>();

		UIEventListener.Get(gameObject).onClick = OnClickItem;
		base.Start ();
	}

	private void OnClickItem(GameObject go)
	{
		ChartVO chart = (ChartVO)mData ;

		if(chart.dropSearch.major_type == 7)
		{
			HeroValue mHero =  new HeroValue()
			{
				hero_id = chart.dropSearch.id,
				hero_level = 1 ,
				hero_name = string.Empty ,
			};

			HeroPopup.Show(mHero,"Back|DropSearch",OnClickItemResult,HeroPopup.Type.Owner,null,null) ;
		}

		if(chart.dropSearch.major_type == 1)
		{
			EquipValue mEquipValue =  new EquipValue()
			{
				item_id =  chart.dropSearch.id,
				level =  1 ,
				property_add = new AttributeAddValue() ,
			};
			EquipPopup.Show(mEquipValue,"Back|DropSearch",OnClickItemResult,EquipPopup.Type.Owner);
		}

		if(chart.dropSearch.major_type == 3)
		{
			TreasureValue mTreasureValue = new TreasureValue();
			mTreasureValue.item_id = chart.dropSearch.id;
			mTreasureValue.level = 0;
			TreasurePopup.Show(mTreasureValue, "Back|DropSearch", OnClickItemResult);
		}
	}

	private void OnClickItemResult(string type,object data)
	{
		if(type ==  "DropSearch")
		{
			// Forwards the popup's DropSearch choice together with this cell's ChartVO.
			eventHandler(type,mData) ;
		}
	}

	protected override void CommitData ()
	{
		base.CommitData ();
		ChartVO chart = (ChartVO)mData ;
		ResourceValue resource = new ResourceValue();
		resource.id = chart.dropSearch.id ;
		resource.num = 1 ;

		// major_type 7, 1 and 3 map to hero, item and treasure; any other value leaves ctype
		// unset.
		if(chart.dropSearch.major_type == 7)
		{
			resource.ctype = "hero";
		}

		if(chart.dropSearch.major_type == 1)
		{
			resource.ctype = "item";
		}

		if(chart.dropSearch.major_type == 3)
		{
			resource.ctype = "treasure";
		}

		mItemRender.Data = resource.ToValue();

		// The Black overlay is hidden only for state 1.
		if(chart.state == 1)
		{
			mBlack.gameObject.SetActive(false);
		}
		else
		{
			mBlack.gameObject.SetActive(true);
		}
	}
}
