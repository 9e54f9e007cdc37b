/*
 * A menu panel in which each navigation button opens the module named after the button's
 * GameObject. The "Login" button returns to the login screen instead.
 */
using UnityEngine;

public class OtherController : Controller
{
	protected override void Start()
	{
		GameObject nav = UnityHelper.GetObject(transform, "Center/Navigation");
		UIButton[] button = nav.GetComponentsInChildren<UIButton>();
		
		for (int i = 0; i < button.Length; i++)
		{
			EventDelegate.Add(button[i].onClick, OnClickNavigation);
		}
		
		UIButton closeButton = UnityHelper.GetButton(transform, "Center/Close");
		EventDelegate.Add(closeButton.onClick, OnClose);
	}

	private void OnClickNavigation()
	{
		// UIButton.current is the button raising the click, so one handler serves every button.
		string tag = UIButton.current.name;
		
		if (tag == "Login")
		{
			GameManager.GetInstance().RetrunLogin();
			return;
		}

		ModuleManager.Show(tag);
	}

	private void OnClose()
	{
		ModuleManager.Hide(gameObject);
	}
}
