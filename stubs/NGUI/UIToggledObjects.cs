// Replaces NGUI: UIToggledObjects, shows and hides objects along with the toggle on its node.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	/// <summary>
	/// Unlike NGUI's public lists, these are protected and start empty.
	/// </summary>
	protected List<GameObject> activate = new List<GameObject>();
	protected List<GameObject> deactivate = new List<GameObject>();

	protected virtual void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle()
	{
		if (UIToggle.current != null && enabled) Set(UIToggle.current.value);
	}

	public void Set(bool state)
	{
		for (int i = 0; i < activate.Count; ++i) if (activate[i] != null) activate[i].SetActive(state);
		for (int i = 0; i < deactivate.Count; ++i) if (deactivate[i] != null) deactivate[i].SetActive(!state);
	}
}
