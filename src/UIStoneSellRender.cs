/*
 * Renders one row of the sell list for a StoneCheckValue: icon, name, level, quality, unit sell
 * price, a checkbox and coloured wash attributes. The checkbox mirrors isSelected. Toggling it
 * writes the new state back into the shared value and raises Change, which the sell screen uses to
 * update its selection.
 */
using UnityEngine;

public class UIStoneSellRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UILabel mPrice;
	private UIToggle mCheckBox;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mPrice = UnityHelper.GetLabel(transform, "Price");

		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");

		mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

		EventDelegate.Add(mCheckBox.onChange, OnChange);

		base.Start();
	}

	protected override void CommitData()
	{
		var value = mData as StoneCheckValue;

		if (value != null)
		{
			var stone = XmlModel.Get<XmlFushi>(value.stone.item_id);

			if (stone == null)
			{
				return;
			}

			mRender.Data = value.stone;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality + 1);
			mLevel.text = "+" + value.stone.level;

			mQuality.text = stone.quality.ToString();
			// The price shown is per stone; the seller multiplies it by the stack size.
			mPrice.text = stone.sell_num.ToString();

			// If this assignment raises onChange, OnChange writes back the same state. The seller
			// then ignores the event because membership does not change.
			mCheckBox.value = value.isSelected;

			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;

			for (int i = 0; i < value.stone.wash_add.Length; i++)
			{
				var xml = XmlModel.Get<XmlNumericBaseCell>(value.stone.wash_add[i].type);

				if (xml == null)
				{
					continue;
				}

				// By index, entries 0 to 2 go in the first column and the rest in the second.
				var label = i < 3 ? mAttribute1 : mAttribute2;

				if (label.text != string.Empty)
				{
					label.text += "\n";
				}

				var pre = (float)value.stone.wash_add[i].value / value.stone.wash_add[i].cu;

                // e.g. stat_max "3,200" with type 3 gives a max of 200. A shown value of 120 is
                // 0.6 of it, which is colour level 4.
                var maxString = GetMaxString(value.stone.wash_add[i].type, stone.stat_max);

                label.text += GetColorString(pre, maxString.Replace("%", string.Empty));
				label.text += xml.display + ": +" + pre;
				if(xml.num_type == 2)
				{
					label.text += "%";
				}
			}
		}
	}

	/// <summary>
	/// The first matching 'type,max' pair in the '|'-separated text wins; the result is empty when
	/// none matches.
	/// </summary>
	private string GetMaxString(int type, string maxArgs)
	{
		var args = maxArgs.Split('|');

		for (var i = 0; i < args.Length; i++)
		{
			var sub = args[i].Split(',');

			if (sub.Length < 2)
			{
				continue;
			}

			var ntype = int.Parse(sub[0]);

			if (ntype == type)
			{
				return sub[1];
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// No usable max gives level 2. Otherwise each quarter of the max raises the level by one, up
	/// to 6 at or above the max.
	/// </summary>
	private string GetColorString(float value, string maxStr)
	{
		var max = 0.0F;

		float.TryParse(maxStr, out max);

		if (max == 0.0F)
		{
			return ColorConfig.GetColorStr(2);
		}

		var per = value / max;

		if (per < 0.25F)
		{
			return ColorConfig.GetColorStr(2);
		}
		else if (per < 0.5F)
		{
			return ColorConfig.GetColorStr(3);
		}
		else if (per < 0.75F)
		{
			return ColorConfig.GetColorStr(4);
		}
		else if (per < 1.0F)
		{
			return ColorConfig.GetColorStr(5);
		}
		else
		{
			return ColorConfig.GetColorStr(6);
		}
	}

	private void OnChange()
	{
		var value = (StoneCheckValue)mData;

		if (value != null)
		{
			// The state is written before the event so the listener reads the new isSelected.
			value.isSelected = mCheckBox.value;
		}

		if (eventHandler != null)
		{
			eventHandler("Change", mData);
		}
	}
}
