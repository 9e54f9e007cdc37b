/*
 * Renders one row of the stone insert list: icon, coloured name, level, quality and up to two
 * columns of wash attributes. Each attribute is coloured by how close it is to the stone's
 * configured maximum. A stone with suit 0 shows the Insert button, which raises DoInsertStone with
 * the row's data. Any other suit value shows the Inserted label instead.
 */
using UnityEngine;

public class UIStoneInsertRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UILabel mInserted;
	private UIButton mInsert;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mInserted = UnityHelper.GetLabel(transform, "Inserted");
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

			mInsert.gameObject.SetActive(value.suit == 0);
			mInserted.gameObject.SetActive(value.suit != 0);

			// The labels are built with +=, so they are cleared first to avoid keeping text from
			// earlier data.
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;

			for (int i = 0; i < value.wash_add.Length; i++)
			{
				var xml = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);

				if (xml == null)
				{
					continue;
				}

				// The column is chosen by wash_add index, so entries 0 to 2 go left and the rest
				// go right, even when some entries are skipped.
				var label = i < 3 ? mAttribute1 : mAttribute2;

				if (label.text != string.Empty)
				{
					label.text += "\n";
				}

				// e.g. value 150 and cu 10 show +15. A maximum such as "10%" is compared as 10.
				var pre = (float)value.wash_add[i].value / value.wash_add[i].cu;
				var maxString = GetMaxString(value.wash_add[i].type, stone.stat_max);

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
	/// Returns the max text of the first 'type,max' pair in stat_max whose type matches, or empty
	/// when none does.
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
	/// Colour levels by value/max: below 0.25 gives 2, below 0.5 gives 3, below 0.75 gives 4, below
	/// 1 gives 5, otherwise 6. e.g. 15 of 20 is 0.75, giving 5. No usable max also gives 2.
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

	private void OnClickInsert()
	{
		if (eventHandler != null)
		{
			eventHandler("DoInsertStone", mData);
		}
	}
}
