using UnityEngine;

/// <summary>
/// One gem socket of the chosen treasure: the socketed gem, a "+" when it is open and empty, or a
/// lock with the refine level that opens it. A tap raises CLICK_STONE with the socket data, which
/// is null until a treasure is chosen.
/// </summary>
public class UITreasureStoneInsertItemRenderer : UIItemRenderer
{
	private UISprite mStone;
	private UISprite mShine;
	private UILabel mName;
	private UISprite mAdd;
	private UISprite mLock;
	private UILabel mOpenLevel;

	protected override void Start()
	{
		this.mStone = UnityHelper.GetSprite(this.transform, "Stone");
		this.mShine = UnityHelper.GetSprite(this.transform, "Shine");
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		this.mAdd = UnityHelper.GetSprite(this.transform, "Add");
		this.mLock = UnityHelper.GetSprite(this.transform, "Lock");
		this.mOpenLevel = UnityHelper.GetLabel(this.transform, "Lock/Level");
		UIEventListener.Get(this.gameObject).onClick = OnClickStone;
		base.Start();
	}

	private void OnClickStone(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler("CLICK_STONE", mData);
		}
	}

	protected override void CommitData()
	{
		TreasureStoneInsertValue value = this.mData as TreasureStoneInsertValue;
		if (value != null)
		{
			this.gameObject.SetActive(value.isShow);
			bool hasStone = value.treasureStone != null;
			if (hasStone)
			{
				XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(value.treasureStone.item_id);
				// Same sprites as the small gem renderer, e.g. "stone_2" and "stone_shine_4".
				this.mStone.spriteName = "stone_" + gem.type;
				this.mShine.spriteName = "stone_shine_" + gem.quality;
				this.mName.text = ColorConfig.GetTresureStoneColorStr(gem.type) + gem.name;
			}
			this.mStone.gameObject.SetActive(hasStone);
			this.mShine.gameObject.SetActive(hasStone);
			this.mName.gameObject.SetActive(hasStone);
			this.mAdd.gameObject.SetActive(!hasStone && !value.isLock);
			this.mLock.gameObject.SetActive(value.isLock);
			this.mOpenLevel.text = "精煉+" + value.openLevel;
		}
	}
}
