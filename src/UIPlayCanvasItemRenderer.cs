using UnityEngine;

public class UIPlayCanvasItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mGoods;
	private UILabel mName;
	private UISprite mCrown;
		
	private ExchangeDragDropItem mEDDI;
	
	protected override void Start()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform,"GoodsItemRenderer");
		mName = UnityHelper.GetLabel(transform,"Name");
		mCrown = UnityHelper.GetSprite(transform, "Crown");
		mEDDI = GetComponent<ExchangeDragDropItem>();
		// Dragging is disabled from the start; the drag component is only switched off here.
		mEDDI.enabled = false;

		base.Start();
	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			MyCrewInfoValue val = mData as MyCrewInfoValue;
			mGoods.gameObject.SetActive(true);
			ResourceValue resValue = new ResourceValue();
			resValue.id = val.img_id;
			resValue.ctype = "hero";
			mGoods.Data = resValue.ToValue();
			XmlHero hero = XmlModel.Get<XmlHero>(resValue.id);
			mName.gameObject.SetActive(true);
			mName.text = val.nick_name;
			// The name colour comes from the quality of the hero row looked up by img_id, the same
			// id used for the portrait.
			mName.color = ColorConfig.GetColor(hero.quality);

			if (val.user_id == GlobalModel.GetUser().id)
			{
				mCrown.gameObject.SetActive(true);
			}
			else
			{
				mCrown.gameObject.SetActive(false);
			}
		}
		else
		{
			// Null data leaves an empty slot, with portrait, name and crown all hidden.
			mGoods.gameObject.SetActive(false);
			mCrown.gameObject.SetActive(false);
			mName.gameObject.SetActive(false);
		}

	}
	


}
