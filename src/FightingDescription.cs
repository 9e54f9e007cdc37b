/*
 * Closable popup whose Close button destroys the whole panel; FightingController creates a new one
 * on each description click.
 */
using UnityEngine;

public class FightingDescription : UIScriptBehaviour {

	protected override void Start ()
	{
		UIButton Btn = UnityHelper.GetButton (transform, "Close");
		EventDelegate.Add (Btn.onClick, new EventDelegate.Callback (OnClickClose));
		base.Start ();
	}

	private void OnClickClose ()
	{
		Destroy (gameObject);
	}
}
