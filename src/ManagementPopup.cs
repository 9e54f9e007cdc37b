/*
 * Shows a single shared popup that lists one button per ArrayList entry and reports which one was
 * pressed. Show creates the instance under the first UIRoot only when none exists, then sets data
 * and handler and calls CommitData to fill the grid. The grid's reposition callback runs Layout
 * once to size the form. Close clears the static instance so the next Show builds a fresh popup.
 */
using UnityEngine;
using System.Collections;

public class ManagementPopup : DisableBehaviour {
	public UIButton closeBtn;
	public UIGrid btns;
	public UISprite title;
	public UISprite form;
	public UIAutoSize autoSize;

	protected override void Start ()
	{
		EventDelegate.Add(closeBtn.onClick, OnClose);
	}

	static ManagementPopup mInstance = null;

	public void Close()
	{
		mData = null;
		mInstance = null;
		Destroy(gameObject);
	}

	private object mData;
	public object Data{
		get{
			return mData;
		}
		set{
			mData = value;
		}
	}

	void CommitData()
	{
		if(mData != null){
			System.Collections.ArrayList arrData = mData as System.Collections.ArrayList;
			GameObject button = AssetManager.LoadAtModule("ButtonItemRenderer", "ArmyGroup");
			for(int i=0;i<arrData.Count;i++){
				GameObject g = Instantiate(button) as GameObject;
				g.transform.parent = btns.transform;
				g.transform.localScale = Vector3.one;
				UIButtonItemRenderer itemRenderer = g.GetComponent<UIButtonItemRenderer>();
				itemRenderer.Data = arrData[i];
				itemRenderer.eventHandler = OnRenderHandler;
			}
			btns.onReposition = Layout;
			btns.repositionNow = true;
		}
	}

	[ContextMenu ("Execute")]
	public void Layout()
	{
		// Clearing the callback first makes Layout run once per CommitData. A form height of 400
		// puts the close button at (200, 142) and the title at (0, 196).
		btns.onReposition = null;
		autoSize.Resize();
		closeBtn.transform.localPosition = new Vector3(200, form.height/2f-58,0);
		title.transform.localPosition = new Vector3(0, form.height/2f-4, 0);
	}

	private TypeEventHandler mEventHandler;
	public TypeEventHandler EventHandler{
		set{
			mEventHandler = value;
		}
	}
	void OnClose()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	public static void Show(System.Collections.ArrayList data, TypeEventHandler eventHandler=null)
	{
		if (mInstance == null)
		{
			GameObject prefab_ui = AssetManager.LoadAtModule("ManagementPopup", "ArmyGroup");
			GameObject go = Instantiate(prefab_ui) as GameObject;
			go.transform.parent = UIRoot.list[0].transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mInstance = go.GetComponent<ManagementPopup> ();
		}
		mInstance.Data = data;
		mInstance.EventHandler = eventHandler;
		mInstance.CommitData();
	}
	void OnRenderHandler(string type, object data)
	{
		switch(type)
		{
		case "Click_manage_button":
			// The button's data must be a string, and it is passed as the handler's type argument.
			if(mEventHandler != null)
				mEventHandler((string)data, null);
			break;
		}
		// Every renderer event closes the popup, not only the button click.
		Close();
	}
}
