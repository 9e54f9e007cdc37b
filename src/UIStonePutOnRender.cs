/*
 * Renders one row of the put-on list with icon, coloured name, level, quality and wash attributes
 * in two columns. Unlike the insert and sell rows, its attribute lines are not coloured by
 * maximum. The Insert button always shows and raises PutOnStone with the row's data.
 */
using UnityEngine;

public class UIStonePutOnRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UIButton mInsert;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");

		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");

		mInsert = UnityHelper.GetButton(transform, "Insert");

		EventDelegate.Add(mInsert.onClick, OnClickInsert);

		base.Start();
	}

	protected override void CommitData()
	{
		var value = mData as StoneValue;

		if (value != null)
		{
			var stone = XmlModel.Get<XmlFushi>(value.item_id);

			if (stone == null)
			{
				return;
			}

			mRender.Data = value;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality + 1);
			mLevel.text = "+" + value.level;
			mQuality.text = stone.quality.ToString();

			// Cleared first because the loop appends to these labels.
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;

			for (int i = 0; i < value.wash_add.Length; i++)
			{
				var xml = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);

				if (xml == null)
				{
					continue;
				}

				// By index, entries 0 to 2 fill the first column and later ones fill the second.
				var label = i < 3 ? mAttribute1 : mAttribute2;

				if (label.text != string.Empty)
				{
					label.text += "\n";
				}

				// e.g. value 75 and cu 5 show +15, with % added when num_type is 2.
				var pre = (float)value.wash_add[i].value / value.wash_add[i].cu;

				label.text += xml.display + ": +" + pre;

				if (xml.num_type == 2)
				{
					label.text += "%";
				}
			}
		}
	}

	private void OnClickInsert()
	{
		if (eventHandler != null)
		{
			eventHandler("PutOnStone", mData);
		}
	}
}
