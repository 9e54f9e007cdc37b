/*
 * Shows a detail popup for one stone. Show loads the prefab into the static mInstance if there is
 * none, then sets the check flag, the StoneValue and the trigger handler, and CommitData renders
 * that StoneValue. CommitData looks up the stone's config by item_id, writes the name, the level
 * and one coloured line per wash_add entry, then places the tips label below the attributes.
 * Identify and Replace pass mData to onTrigger with a command name and then destroy the popup. In
 * check mode both buttons and the tips are hidden.
 */
using UnityEngine;

public class StonePopup : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mAttribute;
	private UILabel mTips;
	private UIStoneIconRender mRender;

	private bool mIsCheck;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		mTips = UnityHelper.GetLabel(transform, "Tips");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "IconRender");

		var btnIdentify = UnityHelper.GetButton(transform, "Identify");
		var btnReplace = UnityHelper.GetButton(transform, "Replace");
		var btnClose = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(btnIdentify.onClick, OnClickIdentify);
		EventDelegate.Add(btnReplace.onClick, OnClickReplace);
		EventDelegate.Add(btnClose.onClick, OnClickClose);
		// Show sets mIsCheck right after instantiation, and Unity runs Start later than that, so
		// check mode is already known here.
		btnIdentify.gameObject.SetActive(!mIsCheck);
		btnReplace.gameObject.SetActive(!mIsCheck);

		base.Start();
	}

	protected override void CommitData()
	{
		var value = mData as StoneValue;

		if (value != null)
		{
			var stone = XmlModel.Get<XmlFushi>(value.item_id);

			// Without a config entry nothing is updated, and the labels keep whatever they showed
			// before.
			if (stone == null)
			{
				return;
			}

			mRender.Data = value;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality + 1);
			mLevel.text = "+" + value.level;

			// The level label sits at the name's position shifted right by half the name width;
			// e.g. a name at x 0 with width 120 puts the level at x 60.
			var lp = mName.transform.localPosition;

			lp.x += mName.width / 2.0F;
			mLevel.transform.localPosition = lp;

			var text = string.Empty;

			for (var i = 0; i < value.wash_add.Length; i++)
			{
				var type = value.wash_add[i].type;

				// The stored value divided by its cu divisor gives the shown amount; e.g. value
				// 150 with cu 10 shows +15.
				var pre = (float)value.wash_add[i].value / value.wash_add[i].cu;

				var xml = XmlModel.Get<XmlNumericBaseCell>(type);

				if (xml == null)
				{
					continue;
				}

				if (text != string.Empty)
				{
					text += "\n";
				}

				// e.g. stat_max "1,50|2,10%" with type 2 gives "10%". The % is stripped for the
				// colour ratio but kept in the shown maximum.
				var maxString = GetMaxString(type, stone.stat_max);

				text += GetColorString(pre, maxString.Replace("%", string.Empty));
				text += xml.display + "+" + pre;
				if (xml.num_type == 2)
				{
					text += "%";
				}
				if (maxString != string.Empty)
				{
					text += " [00ff00](最大" + maxString + ")[-]";
				}
			}

			mAttribute.text = text;

			// The tips sit at the attribute label's y, moved down by the label's height when there
			// is at least one attribute line.
			var height = mAttribute.transform.localPosition.y;

			if (text != string.Empty)
			{
				height -= mAttribute.height;
			}

			mTips.gameObject.SetActive(value.is_can == 1 && !mIsCheck);
			mTips.transform.localPosition = new Vector3(70F, height, 0F);
		}
	}

	/// <summary>
	/// Scans '|'-separated 'type,max' pairs and returns the max text of the first pair whose type
	/// matches, or empty. Pairs with fewer than two fields are skipped.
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
	/// Picks a colour by how close value is to max, in quarter steps; e.g. 30 of 40 is 0.75, which
	/// is not below 0.75, so level 5. A max that parses to 0, or fails to parse, gets level 2.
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

	private void OnClickIdentify()
	{
		if (onTrigger != null)
		{
			onTrigger("ShowIdentifyStone", mData);
		}

		OnClickClose();
	}

	private void OnClickReplace()
	{
		if (onTrigger != null)
		{
			onTrigger("ShowListPopup", mData);
		}

		OnClickClose();
	}

	private void OnClickClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Once the popup has been destroyed, Unity's null comparison treats this reference as null, so
	/// Show builds a new popup.
	/// </summary>
	private static StonePopup mInstance = null;

	public static void Show(StoneValue value, bool isCheck = false, TypeEventHandler handler = null)
	{
		if (mInstance == null)
		{
			var prefab = AssetManager.LoadAtModule("StonePopup", "Stone");

			var go = Instantiate(prefab) as GameObject;

			PopupManager.AddPopup(go, true, false);

			mInstance = go.GetComponent<StonePopup>();
		}

		// These fields are set on every Show, including when the existing popup is reused.
		mInstance.mIsCheck = isCheck;
		mInstance.Data = value;
		mInstance.onTrigger = handler;
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.OnClickClose();
			// Dropping the reference makes the next Show create a fresh popup.
			mInstance = null;
		}
	}
}
