/*
 * Runs the channel picker: two shortcut slots for the last used channels and a tiled list filled
 * from LoginModel.ChannelCollection. The list is filled at once if the collection is loaded, or
 * later on LoadComplete. Picking an entry in a slot or in the list calls OnTriggerEvent, which
 * updates the slots' selected marks, sets the channel on the model and hides the window.
 */
using UnityEngine;

public class ChannelController : MonoBehaviour
{
	UIChannelItemRenderer mLastChannel1;
	UIChannelItemRenderer mLastChannel2;
	UIListLayoutTiled mLayout;
	LoginModel mModel;
	
	void Start()
	{
		mLastChannel1 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel1");
		mLastChannel2 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel2");
		mLastChannel1.eventHandler = OnTriggerEvent;
		mLastChannel2.eventHandler = OnTriggerEvent;
		
		mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
		mLayout.EventHandler = OnTriggerEvent;
		mLayout.ItemRenderer = AssetManager.LoadAtModule("ChannelItemRenderer", "Login");
		
		UIButton btnClose = UnityHelper.Get<UIButton>(transform, "Close");
		EventDelegate.Add(btnClose.onClick, OnClose);
		
		mModel = ModelManager.GetModel<LoginModel>();
		// A slot is activated only when the stored channel has a non-empty name. A missing
		// PlayerPrefs key leaves the name empty.
		if(mModel.LastChannel1.name != string.Empty)
		{
			mLastChannel1.gameObject.SetActive(true);
			mLastChannel1.Data = mModel.LastChannel1;
		}
		
		if(mModel.LastChannel2.name != string.Empty)
		{
			mLastChannel2.gameObject.SetActive(true);
			mLastChannel2.Data = mModel.LastChannel2;
		}
		
		// If the list is not loaded yet, the observer fills it later. OnDestroy removes the
		// observer in either case.
		if(mModel.ChannelCollection == null)
		{
			mModel.AddObserver("LoadComplete", OnLoadComplete);
		}
		else
		{
			mLayout.DataProvider = mModel.ChannelCollection;
		}
	}
	
	void UpdateLastChannel(ChannelValue val)
	{
		if(mLastChannel1.gameObject.activeSelf)
		{
			ChannelValue ldata = mLastChannel1.Data as ChannelValue;
			bool isSelected = val.name == ldata.name;
			// A visible slot is redrawn only when its mark changes. For example, picking the
			// channel named in slot 2 marks slot 2 and unmarks slot 1.
			if(ldata.isSelected != isSelected)
			{
				ldata.isSelected = isSelected;
				mLastChannel1.InvalidNow();
			}
		}
		
		if(mLastChannel2.gameObject.activeSelf)
		{
			ChannelValue ldata = mLastChannel2.Data as ChannelValue;
			bool isSelected = val.name == ldata.name;
			if(ldata.isSelected != isSelected)
			{
				ldata.isSelected = isSelected;
				mLastChannel2.InvalidNow();
			}
		}
	}
	
	void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("LoadComplete", OnLoadComplete);
			mModel = null;
		}
	}
	
	void OnTriggerEvent(string type, object data)
	{
		ChannelValue val = data as ChannelValue;
		UpdateLastChannel(val);
		mModel.SetChannel(val, true);
		OnClose();
	}
	
	void OnLoadComplete(object data)
	{
		mLayout.DataProvider = mModel.ChannelCollection;
	}
	
	void OnClose()
	{
		gameObject.SetActive(false);
	}
}
