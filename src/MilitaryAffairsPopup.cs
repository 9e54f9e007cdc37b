/*
 * Shows a single shared popup of action buttons built from a list, with a separate userData object
 * handed back along with whichever action is chosen. Show reuses or creates the instance under the
 * first UIRoot, stores list, userData and handler, then calls CommitData. Grid repositioning
 * triggers Layout once to resize both auto-size containers and place the close button.
 */
using UnityEngine;
using System.Collections;

public class MilitaryAffairsPopup : DisableBehaviour {
	public UIButton closeBtn;
	public UIGrid btns;
	public UISprite form;
	public UIAutoSize outAutoSize;
	public UIAutoSize inAutoSize;
	
	protected override void Start ()
	{
		EventDelegate.Add(closeBtn.onClick, Close);
	}
	
	static MilitaryAffairsPopup mInstance = null;
	
	public void Close()
	{
		// The button sound plays here, so it also plays when a list button closes the popup.
		AudioManager.PlayButtonSound();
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

	private System.Collections.ArrayList mList;
	public System.Collections.ArrayList List{
		get{
			return mList;
		}
		set{
			mList = value;
		}
	}
	
	private TypeEventHandler mEventHandler;
	public TypeEventHandler EventHandler{
		set{
			mEventHandler = value;
		}
	}
	
	void CommitData()
	{
		// Nothing is built unless both the list and the userData are set; Show assigns both before
		// calling CommitData.
		if(mData != null && mList != null){

			GameObject button = AssetManager.LoadAtModule("ButtonItemRenderer", "ArmyGroup");
			for(int i=0;i<mList.Count;i++){
				GameObject g = Instantiate(button) as GameObject;
				g.transform.parent = btns.transform;
				g.transform.localScale = Vector3.one;
				UIButtonItemRenderer itemRenderer = g.GetComponent<UIButtonItemRenderer>();
				itemRenderer.Data = mList[i];
				itemRenderer.eventHandler = OnRenderHandler;
			}
			btns.onReposition = Layout;
			btns.repositionNow = true;
		}
	}
	
	[ContextMenu ("Execute")]
	public void Layout()
	{
		btns.onReposition = null;
		outAutoSize.Resize();
        inAutoSize.Resize();
		// With a form height of 400 the close button lands at (154, 142).
		closeBtn.transform.localPosition = new Vector3(154, form.height/2f-58, 0);
	}

	void OnRenderHandler(string type, object data)
	{
		switch(type)
		{
		case "Click_manage_button":
			if(mEventHandler != null)
				mEventHandler((string)data, mData);
			break;
		}
		Close();
	}


	public static void Show(System.Collections.ArrayList list, object userData, TypeEventHandler eventHandler=null)
	{
		if (mInstance == null)
		{
			GameObject prefab_ui = AssetManager.LoadAtModule("MilitaryAffairsPopup", "ArmyGroup");
			GameObject go = Instantiate(prefab_ui) as GameObject;
			go.transform.parent = UIRoot.list[0].transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mInstance = go.GetComponent<MilitaryAffairsPopup> ();
		}
		mInstance.List = list;
		mInstance.Data = userData;
		mInstance.EventHandler = eventHandler;
		mInstance.CommitData();
	}
}
