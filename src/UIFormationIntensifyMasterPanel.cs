using System.Collections;
using UnityEngine;

/// <summary>
/// The formation's intensify master: the selected hero's worn equipment, or its treasures when
/// FormationModel.intensifyType is 2, each row with its progress to the next master level. Data is
/// the hero's hpos. A tap on a row raises ClickIntensifyShowItem with the row's EquipValue or
/// TreasureValue. FormationController adds it by name and calls InitEvent before its first frame.
/// </summary>
public class UIFormationIntensifyMasterPanel : UIScriptBehaviour
{
	private FormationModel mFormationModel;
	private GlobalModel mGlobalModel;
	private UILabel mLevel;
	private UIButton mClose;
	private UIFormationIntensifyMasterItemRenderer[] mItems;

	/// <summary>
	/// The rows read onClickLevel in their Start, so it is given here, while the panel is still
	/// hidden and the rows have not started.
	/// </summary>
	public void InitEvent()
	{
		mFormationModel = ModelManager.GetModel<FormationModel>();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mLevel = UnityHelper.GetLabel(transform, "Level");
		mClose = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(mClose.onClick, OnClickClose);
		mItems = GetComponentsInChildren<UIFormationIntensifyMasterItemRenderer>(true);
		for (int i = 0; i < mItems.Length; i++)
		{
			mItems[i].onClickLevel = OnClickItem;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	protected override void CommitData()
	{
		UpdateItems();
	}

	/// <summary>
	/// The master level is the lowest item level in steps of 10 for equipment and of 5 for
	/// treasures, as HeroHelper counts it; each row shows its level against the next step. Rows
	/// beyond the worn items are hidden.
	/// </summary>
	public void UpdateItems()
	{
		if (mData == null)
		{
			return;
		}
		int hpos = (int)mData;
		IList items;
		int step;
		if (mFormationModel.intensifyType == 2)
		{
			items = mGlobalModel.GetTreasuresByHPos(hpos);
			step = 5;
		}
		else
		{
			items = mGlobalModel.GetEquipsByHPos(hpos);
			step = 10;
		}

		int level = 99;
		for (int i = 0; i < items.Count; i++)
		{
			int itemLevel = items[i] is EquipValue ? (items[i] as EquipValue).level : (items[i] as TreasureValue).level;
			level = Mathf.Min(itemLevel / step, level);
		}
		if (items.Count == 0)
		{
			level = 0;
		}
		mLevel.text = level.ToString();

		for (int i = 0; i < mItems.Length; i++)
		{
			mItems[i].gameObject.SetActive(i < items.Count);
			if (i < items.Count)
			{
				mItems[i].maxLevel = (level + 1) * step;
				mItems[i].Data = items[i];
			}
		}
	}

	private void OnClickItem(GameObject go)
	{
		AudioManager.PlayButtonSound();
		if (onTrigger != null)
		{
			onTrigger("ClickIntensifyShowItem", go.GetComponent<UIFormationIntensifyMasterItemRenderer>().Data);
		}
	}

	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		gameObject.SetActive(false);
	}
}
