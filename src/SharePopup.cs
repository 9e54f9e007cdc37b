/*
 * Shows a popup with a share message picked at random from the XmlSNSShare rows that match the
 * current game id and the requested type. Show creates the popup once, stores the type, extra text
 * and close callback, then calls InvalidNow. The Share button sends the chosen row id and text to
 * PlatformManager, and both buttons call the callback and destroy the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharePopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Show only instantiates a new popup while this is null.
	/// </summary>
	private static SharePopup mInstance = null;
	private UILabel mShareLabel;
	private UIButton mClose;
	private UIButton mShare;
	protected EventHandler CloseHandler;
	private int mType;
	private string mExt;
	private LoginModel mLoginModel;
	private int mSelected;
	
	/// <summary>
	/// InitView must run before InitEvent, which attaches handlers to the buttons InitView finds.
	/// </summary>
	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start ();
	}
	
	private void InitView()
	{
        mShareLabel = UnityHelper.GetLabel(transform, "LabelPanel/ScrollView/ShareLabel");
		mClose = UnityHelper.GetButton(transform, "Close");
		mShare = UnityHelper.GetButton(transform, "Share");
	}
	
	private void InitEvent()
	{
		EventDelegate.Add(mClose.onClick, OnClickClose);
		EventDelegate.Add(mShare.onClick, OnClickShare);
		mLoginModel = ModelManager.GetModel<LoginModel>();
	}
	
	public static void Show(int type, string ext = "", EventHandler closeHandler = null)
	{
		if (mInstance == null)
		{
			GameObject obj = AssetManager.LoadAtModule("SharePopup", "Setting");
			GameObject instance = Instantiate(obj) as GameObject;
			instance.transform.localPosition = Vector3.zero;
			mInstance = instance.GetComponent<SharePopup>();
			mInstance.Open();
		}

		mInstance.mType = type;
		mInstance.mExt = ext;
		mInstance.CloseHandler = closeHandler;
		mInstance.InvalidNow();
	}
	
	protected override void CommitData()
	{
		List<XmlSNSShare> list = new List<XmlSNSShare>();
		List<XmlSNSShare> listd = XmlModel.GetAll<XmlSNSShare>();
		
		for(int i = 0; i < listd.Count; i++)
		{
			if(listd[i].gameid==Config.GameId&&listd[i].type == mType)
			{
				list.Add(listd[i]);
			}
		}

		// With no matching rows, the label and mSelected keep their previous values.
		if (list.Count == 0)
		{
			return;
		}
		
		// The integer Range excludes its upper bound, so with 3 rows rand is 0, 1 or 2.
		int rand = UnityEngine.Random.Range(0,list.Count);	
		XmlSNSShare xmlSNSShare = list[rand];
		mSelected = xmlSNSShare.id;

		// Only type 2 passes mExt as an extra format argument; any other type leaves the label
		// unchanged.
		if (xmlSNSShare.type == 1)
		{
			mShareLabel.text = string.Format(xmlSNSShare.push_desc, mLoginModel.ChannelValue.name, GlobalModel.GetUser().nickname);
		}
		else if (xmlSNSShare.type == 2)
		{
			mShareLabel.text = string.Format(xmlSNSShare.push_desc, mLoginModel.ChannelValue.name, GlobalModel.GetUser().nickname, mExt);
		}
		else if (xmlSNSShare.type == 3)
		{
			mShareLabel.text = string.Format(xmlSNSShare.push_desc, mLoginModel.ChannelValue.name, GlobalModel.GetUser().nickname);
		}
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject);
	}
	private void OnClickClose()
	{
		if (CloseHandler != null)
		{
			CloseHandler(null);
		}
		Destroy(gameObject);
	}

	private void OnClickShare()
	{
		// Joins a fixed prefix, the row id and the shown text with '|'; for id 5 the message
		// starts "99999|5|".
		string msg = "99999|" + mSelected + "|" + mShareLabel.text;
		PlatformManager.GetInstance().ExtraFunction(msg);
		if (CloseHandler != null)
		{
			CloseHandler(null);
		}
		Destroy(gameObject);
	}
}
