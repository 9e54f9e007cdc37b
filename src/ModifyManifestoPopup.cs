/*
 * Single shared popup that edits the text of a ModifyMainifestoValue. Show fills the input and
 * title from that object, and Yes writes the edited input back into the same object and passes it
 * to the handler. Either button destroys the popup.
 */
using UnityEngine;

public class ModifyManifestoPopup : DisableBehaviour {
	public UILabel title;
	public UIInput input;
	public UIButton yesBtn;
	public UIButton noBtn;
	
	protected override void Start ()
	{
		EventDelegate.Add(yesBtn.onClick, OnYes);
		EventDelegate.Add(noBtn.onClick, OnNo);
	}
	
	static ModifyManifestoPopup mInstance = null;

	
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
			ModifyMainifestoValue value = mData as ModifyMainifestoValue;
			input.value = value.text;
			title.text = value.title;
		}
	}

	private EventHandler mCloseHandler;
	public EventHandler CloseHandler{
		set{
			mCloseHandler = value;
		}
	}

	void OnYes()
	{
		AudioManager.PlayButtonSound();
		if(mCloseHandler != null){
			ModifyMainifestoValue value = mData as ModifyMainifestoValue;
			// The caller's object is changed in place, and only when a handler is set; without one
			// the edit is dropped.
			value.text = input.value;
			mCloseHandler(value);
		}
		Close();
	}
	
	void OnNo()
	{
		AudioManager.PlayButtonSound();
		Close();
	}
	
	public void Close()
	{
		mData = null;
		mInstance = null;
		// Listeners are removed before the object is destroyed, and the static instance is cleared
		// so that Show builds a new one next time.
		EventDelegate.Remove(yesBtn.onClick, OnYes);
		EventDelegate.Remove(noBtn.onClick, OnNo);
		Destroy(gameObject);
	}
	
	public static void Show(ModifyMainifestoValue data, EventHandler eventHandler=null)
	{
		if (mInstance == null)
		{
			GameObject prefab_ui = AssetManager.LoadAtModule("ModifyManifestoPopup", "ArmyGroup");
			GameObject go = Instantiate(prefab_ui) as GameObject;
			go.transform.parent = UIRoot.list[0].transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mInstance = go.GetComponent<ModifyManifestoPopup> ();
		}
		mInstance.Data = data;
		mInstance.CloseHandler = eventHandler;
		mInstance.CommitData();
	}
}
