/*
 * Quality filter for selling: Start collects every toggle, including inactive ones, and wires
 * Select All and Confirm. Confirm passes Handler the 1-based positions of the checked toggles,
 * e.g. first and third checked gives [1, 3].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SellFilterPanel : MonoBehaviour
{
	private UIToggle[] mToggles;
	public EventHandler Handler;
	
	void Start()
	{
		mToggles = GetComponentsInChildren<UIToggle>(true);
		UIButton selectAll = UnityHelper.GetButton(transform, "SelectAll");
		UIButton cfm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(selectAll.onClick, OnSelectAll);
		EventDelegate.Add(cfm.onClick, OnConfirm);
		enabled = false;
	}
	
	private void OnSelectAll()
	{
		AudioManager.PlayButtonSound();
		// Select All only checks the boxes; nothing is sent until Confirm.
		for (int i = 0; i < mToggles.Length; i++)
		{
			mToggles[i].value = true;
		}
	}

	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		List<int> quais = new List<int>();
		for (int i = 0; i < mToggles.Length; i++)
		{
			if (mToggles[i].value)
			{
				quais.Add(i + 1);
			}
		}
		if (Handler != null)
		{
			Handler(quais);
		}
	}
}
