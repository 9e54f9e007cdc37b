// Replaces NGUI: UIInput, an editable text field; shows its value (or default text) on its label and reports changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	protected string mValue = "";
	protected string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (value == mValue) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Shown on the label while the value is empty.</summary>
	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

	/// <summary>Whether the field has the keyboard: it is UICamera's selected object.</summary>
	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	/// <summary>The text is entered (the Enter key): runs onSubmit.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }

	void UpdateLabel()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
	}

}
