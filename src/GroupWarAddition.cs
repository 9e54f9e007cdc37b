/*
 * Shows a popup with the family's rank from the previous round and its list of attribute bonuses,
 * and hides itself when any part of it is clicked.
 */
using UnityEngine;

public class GroupWarAddition : UIScriptBehaviour
{
	private UILabel mRank;
	private UILabel mAttribute;


	protected override void Start()
	{
		mRank = UnityHelper.GetLabel(transform, "Rank");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		UIEventListener.Get(gameObject).onClick = OnClickClose;
		base.Start();
	}

	private void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
		GroupWarAdditionValue val = mData as GroupWarAdditionValue;
		if (val != null)
		{
			mRank.text = "[ffff00]上輪家族排名：[00ff00]" + val.order_num;
			string str = string.Empty;
			// Builds one line per bonus, joined with newlines, so two entries give "A +5\nB +10%"
			// when only the second has num_type 2.
			for (int i = 0; i < val.listvo.Count; i++)
			{
				if (str != string.Empty)
				{
					str += "\n";
				}
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(val.listvo[i].type);
				str += xmlNum.display + " +" + val.listvo[i].value;

				// Only num_type 2 gets a percent sign; any other type shows a bare number.
				if (xmlNum.num_type == 2)
				{
					str += "%";
				}
			}

			mAttribute.text = str;
		}

	}

}
