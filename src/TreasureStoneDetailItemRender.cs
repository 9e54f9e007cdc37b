using UnityEngine;

/// <summary>
/// One gem of the list offered for an open socket: its sprites, name and attribute. A tap raises
/// DO_INSERT_STONE with the row's TreasureStoneValue.
/// </summary>
public class TreasureStoneDetailItemRender : UIItemRenderer
{
	private UISprite mStone;
	private UISprite mShine;
	private UILabel mName;
	private UILabel mAttribute;

	protected override void Start()
	{
		mStone = UnityHelper.GetSprite(transform, "Stone");
		mShine = UnityHelper.GetSprite(transform, "Shine");
		mName = UnityHelper.GetLabel(transform, "Name");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		UIEventListener.Get(gameObject).onClick = OnClickStone;
		base.Start();
	}

	private void OnClickStone(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler(ClickEvent, mData);
		}
	}

	/// <summary>The event that a tap raises.</summary>
	protected virtual string ClickEvent
	{
		get { return "DO_INSERT_STONE"; }
	}

	protected override void CommitData()
	{
		TreasureStoneValue value = mData as TreasureStoneValue;
		if (value != null)
		{
			TreasureStoneHelper.ShowGem(value, mStone, mShine, mName, mAttribute);
		}
	}
}
