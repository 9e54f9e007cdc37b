/*
 * Confirmation window for raising a family building by one level. Setting Data marks it dirty, and
 * a later Update refreshes the label. Yes sends the entry's tid to CloseHandler before hiding the
 * window, which is reused rather than destroyed.
 */
using UnityEngine;

public class UpgradeBuildWin : MonoBehaviour {
	public UIButton closeBtn;
	public UILabel infoLabel;
	public UIButton yesBtn;
	public UIButton noBtn;

	void Start()
	{
		EventDelegate.Add (closeBtn.onClick, OnClose);
		EventDelegate.Add (yesBtn.onClick, OnYes);
		EventDelegate.Add (noBtn.onClick, OnClose);
	}
	
	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}

	bool mInvalidData=false;
	private object mData;
	public object Data{
		set{
			mData = value;
			mInvalidData = true;
		}
	}
	void CommitData()
	{
		if(mData != null){
			FamilyTeachInfoValue value = mData as FamilyTeachInfoValue;

			// The cost is read from the XmlBpBexp entry's lv array at the current level, so at lv
			// 3 the text shows lv[3] and the step from 3 to 4.
			infoLabel.text = "[FFF600]花費[00ff00]" + XmlModel.Get<XmlBpBexp>(value.tid).lv[value.lv] + "[FFF600]家族建設度可將[00ff00]" + value.lv + "[FFF600]級" +
								XmlModel.Get<XmlBpBexp>(value.tid).name + "升級至[00ff00]" + (value.lv + 1)+"[FFF600]級,確認升級！";
		}
	}

	void OnClose()
	{
		AudioManager.PlayButtonSound();
		gameObject.SetActive (false);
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
		FamilyTeachInfoValue value = mData as FamilyTeachInfoValue;
		if (mCloseHandler != null)
				mCloseHandler (value.tid);
		gameObject.SetActive (false);
	}
}
