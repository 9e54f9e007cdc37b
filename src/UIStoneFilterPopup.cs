/*
 * Lets the user pick one filter option. Each button under Grid has a flag sprite, and CommitData
 * shows the flag at the index held in mData. A click reports the button's label text and index
 * through onTrigger, then hides the popup.
 */
using UnityEngine;

public class UIStoneFilterPopup : UIScriptBehaviour
{
	private UIButton[] mButtons;

	private GameObject[] mFlags;

	protected override void Start()
	{
		var grid = UnityHelper.GetObject(transform, "Grid");

		mButtons = grid.GetComponentsInChildren<UIButton>();

		mFlags = new GameObject[mButtons.Length];

		for (var i = 0; i < mButtons.Length; i++)
		{
			mFlags[i] = UnityHelper.GetObject(mButtons[i], "Sprite");
			mFlags[i].SetActive(false);

			EventDelegate.Add(mButtons[i].onClick, OnClickButton);
		}

		base.Start();
	}

	protected override void CommitData()
	{
		var index = (int)mData;

		// An index outside the array hides every flag.
		for (var i = 0; i < mFlags.Length; i++ )
		{
			mFlags[i].SetActive(i == index);
		}
	}

	private void OnClickButton()
	{
		var button = UIButton.current;

		// The index comes from the button name, e.g. "Button3" gives 3, not from the button's
		// place in mButtons.
		var index = int.Parse(button.name.Replace("Button", string.Empty));
		var label = button.GetComponentInChildren<UILabel>();

		if (onTrigger != null)
		{
			onTrigger(label.text, index);
		}

		gameObject.SetActive(false);
	}
}
