// Replaces NGUI: UIButton, runs its onClick list when clicked while enabled, and swaps its sprite by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected string mNormalSprite;
	protected string mHoverSprite;
	protected string mPressedSprite;
	protected string mDisabledSprite;
	protected Color mDefaultColor = Color.white;
	protected bool mDefaultColorSet = false;
	protected Color mDisabledColor = Color.grey;
	protected bool mPressed;

	/// <summary>The sprite on the button's own node, whose look follows the state.</summary>
	protected UISprite targetSprite { get { return NGUITools.FindOwn<UISprite>(gameObject); } }

	public string normalSprite
	{
		get { if (mNormalSprite == null && targetSprite != null) mNormalSprite = targetSprite.spriteName; return mNormalSprite; }
		set { mNormalSprite = value; UpdateState(); }
	}
	public string hoverSprite { get { return mHoverSprite; } set { mHoverSprite = value; } }
	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; UpdateState(); } }
	public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; UpdateState(); } }

	/// <summary>The tint of the button's widget while it is enabled; at first the widget's own colour.</summary>
	public Color defaultColor
	{
		get
		{
			UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject);
			if (!mDefaultColorSet && w != null) { mDefaultColor = w.color; mDefaultColorSet = true; }
			return mDefaultColor;
		}
		set { mDefaultColor = value; mDefaultColorSet = true; UpdateState(); }
	}

	/// <summary>The tint of the button's widget while it is disabled.</summary>
	public Color disabledColor { get { return mDisabledColor; } set { mDisabledColor = value; UpdateState(); } }

	/// <summary>Clickable: the script is enabled and its collider, if it has one, too.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.FindOwn<Collider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			// The state is the collider's, as a touch reaches only nodes whose collider is on.
			Collider col = NGUITools.FindOwn<Collider>(gameObject);
			if (col == null && !value) col = gameObject.AddComponent<BoxCollider>();
			if (col != null) col.enabled = value;
			UpdateState();
		}
	}

	protected void UpdateState()
	{
		UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject);
		// defaultColor is read first, so that the widget's own colour is kept before the disabled tint covers it.
		if (w != null) { Color enabledColor = defaultColor; w.color = isEnabled ? enabledColor : mDisabledColor; }
		UISprite sp = targetSprite;
		if (sp == null) return;
		string normal = normalSprite;
		string name = !isEnabled ? mDisabledSprite : mPressed ? mPressedSprite : normal;
		if (string.IsNullOrEmpty(name)) name = normal;
		if (!string.IsNullOrEmpty(name)) sp.spriteName = name;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		mPressed = isPressed;
		UpdateState();
	}

	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}
