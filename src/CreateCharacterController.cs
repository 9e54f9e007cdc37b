/*
 * Drives a two-step character creation screen: the player first picks a sex with toggles or a
 * horizontal drag, then enters or randomises a nickname and submits it to LoginModel. The sex step
 * and the name step share one set of widgets, and ChangeStatus shows or hides them. Toggle changes
 * go through SwitchSex, which keeps mSelectedSex, mUnselectedSex and mSex in step. Model
 * notifications report failures in an alert, and on success save the channel and config to
 * PlayerPrefs before the "Load" module is shown.
 */
using UnityEngine;
using System;

public class CreateCharacterController : MonoBehaviour
{
	/// <summary>
	/// Minimum horizontal drag, in screen pixels, that switches the selected sex when the press is
	/// released.
	/// </summary>
	private const int CHANGE_SEX_DISATNCE = 30;
	
	private UIToggle mToggleBoy;
	private UIToggle mToggleGirl;
	private UIButton mButtonNext;
	private UIButton mButtonCreate;
	private UIButton mButtonRandom;
	private UIButton mButtonReturn;
	
	private UISprite mSpriteTitle;
	private UITexture mSpriteBoy;
	private UITexture mSpriteGirl;
	private UIInput mInputNickname;
	
	private GameObject mDragObject;
	
	private UITexture mSelectedSex;
	private UITexture mUnselectedSex;
	
	/// <summary>
	/// 1 means boy and 2 means girl, as set by SwitchSex. It starts at 1 to match mSelectedSex
	/// starting as the boy sprite.
	/// </summary>
	private int mSex = 1;
	/// <summary>
	/// Touch x recorded on press, compared against the x on release.
	/// </summary>
	private float mSavePosition;
	
	private LoginModel mModel;
	
	private void Start()
	{
		// InitView must run first because InitEvent attaches handlers to the widgets it looks up.
		InitView();
		InitEvent();
		
		if(Config.Target == PlatformTarget.YaoWanPPS)
		{
    		PlatformManager.GetInstance().ExtraFunction("1");
		}
	}
	
	private void OnDestroy()
	{
		// Removes the observers added in InitEvent so the model stops calling back into this
		// destroyed component.
		mModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
		mModel.RemoveObserver("EnterFailed", OnEnterFailed);
		mModel.RemoveObserver("CreateFailed", OnCreateFailed);
	}
	
	private void InitView()
	{
		GameObject anchor = UnityHelper.GetObject(transform, "AnchorBottom");
		
		mToggleBoy = UnityHelper.Get<UIToggle>(anchor, "Boy");
		mToggleGirl = UnityHelper.Get<UIToggle>(anchor, "Girl");
		mButtonNext = UnityHelper.Get<UIButton>(anchor, "NextStep");
		mButtonCreate = UnityHelper.Get<UIButton>(anchor, "Create");
		mButtonRandom = UnityHelper.Get<UIButton>(anchor, "Nickname/Random");
		mButtonReturn = UnityHelper.Get<UIButton>(transform, "AnchorTop/Return");
		
		mSpriteTitle = UnityHelper.Get<UISprite>(transform, "AnchorTop/Title");
		
		mSpriteBoy = UnityHelper.Get<UITexture>(transform, "RoleBoy");
		mSpriteGirl = UnityHelper.Get<UITexture>(transform, "RoleGirl");
		
		mInputNickname = UnityHelper.Get<UIInput>(anchor, "Nickname");
		
		mDragObject = UnityHelper.GetObject(transform, "DragObject");
		// The boy starts selected, so SwitchSex returns early if the boy toggle fires first.
		mSelectedSex = mSpriteBoy;
		mUnselectedSex = mSpriteGirl;
	}
	
	private void InitEvent()
	{
		mModel = ModelManager.GetModel<LoginModel>();
		mModel.AddObserver("EnterSucceed", OnEnterSucceed);
		mModel.AddObserver("EnterFailed", OnEnterFailed);
		mModel.AddObserver("CreateFailed", OnCreateFailed);
		
		EventDelegate.Add(mInputNickname.onSubmit, OnSubmitName);
		EventDelegate.Add(mToggleBoy.onChange, OnChangeBoy);
		EventDelegate.Add(mToggleGirl.onChange, OnChangeGirl);
		EventDelegate.Add(mButtonNext.onClick, OnChangeStatus);
		EventDelegate.Add(mButtonReturn.onClick, OnChangeStatus);
		EventDelegate.Add(mButtonRandom.onClick, OnRandomName);
		EventDelegate.Add(mButtonCreate.onClick, OnCreateCharacter);
		
		UIEventListener.Get(mDragObject).onPress = OnPressRole;
	}
	
	/// <summary>
	/// Works out a swipe from the press and release positions alone. For example, pressing at x 100
	/// and releasing at 140 gives a delta of 40, which is over 30 and switches the sex. Releasing
	/// at 125 gives 25 and does nothing. Either direction counts.
	/// </summary>
	private void OnPressRole(GameObject go, bool pressed)
	{
		if(pressed)
		{
			mSavePosition = UICamera.currentTouch.pos.x;
		}
		else
		{
			float newPosition = UICamera.currentTouch.pos.x;
			float deltaX = newPosition - mSavePosition;
			
			if(Mathf.Abs(deltaX) > CHANGE_SEX_DISATNCE)
			{
				SwitchToggle();
			}
		}
	}

	/// <summary>
	/// Only sets the toggle values. The toggles' onChange handlers then call SwitchSex, which moves
	/// the sprites and updates mSex.
	/// </summary>
	private void SwitchToggle()
	{
		if(mSelectedSex == mSpriteBoy)
		{
			mToggleBoy.value = false;
			mToggleGirl.value = true;
		}
		else
		{
			mToggleBoy.value = true;
			mToggleGirl.value = false;
		}
	}
	
	private void OnSubmitName()
	{
		// Cuts the submitted nickname to at most 6 characters, so "abcdefgh" becomes "abcdef". An
		// empty input stays empty.
		int length = Mathf.Min(mInputNickname.value.Length, 6);
		
		string value = mInputNickname.value.Substring(0, length);
		
		mInputNickname.value = value;
	}
	
	private void OnChangeBoy()
	{
		// onChange fires for both checking and unchecking, so only the toggle being turned on
		// acts.
		if(mToggleBoy.value)
		{
			SwitchSex(mSpriteBoy, mSpriteGirl);
		}
	}
	
	private void OnChangeGirl()
	{
		if(mToggleGirl.value)
		{
			SwitchSex(mSpriteGirl, mSpriteBoy);
		}
	}
	
	private void OnChangeStatus()
	{
		// The same handler serves both buttons. Return goes back to the sex step (true), and Next
		// moves on to the name step (false).
		ChangeStatus(mButtonReturn == UIButton.current);
	}
	
	private void OnRandomName()
	{
		if(mToggleBoy.value)
		{
			mInputNickname.value = RandomName.GetMaleName();
		}
		else
		{
			mInputNickname.value = RandomName.GetFemaleName();
		}
	}
	
	private void OnCreateCharacter()
	{
		if(Config.Target == PlatformTarget.Tencent)
		{
			PlatformManager.GetInstance().ExtraFunction("Register");
		}
		
		mModel.DoCreate(mInputNickname.value, mSex);
	}
	
	private void OnCreateFailed(object data)
	{
		Alert.Show(data.ToString(), string.Empty, 1u, null, null);
	}
	
	private void OnEnterSucceed(object data)
	{
		ChannelValue current = mModel.ChannelValue;
		ChannelValue last = mModel.LastChannel1;
		
		// The previous channel is saved under the "2" keys only when it has a name that differs
		// from the current one, so reconnecting to the same channel keeps the older entry.
		if(last.name != string.Empty
			&& last.name != current.name)
		{
			PlayerPrefs.SetString("channelName2", WWW.EscapeURL(last.name));
			PlayerPrefs.SetString("channelHost2", last.host);
			PlayerPrefs.SetInt("channelPort2", last.port);
			PlayerPrefs.SetInt("channelFlag2", last.flag);
		}
		
		PlayerPrefs.SetString("channelName", WWW.EscapeURL(current.name));
		PlayerPrefs.SetString("channelHost", current.host);
		PlayerPrefs.SetInt("channelPort", current.port);
		PlayerPrefs.SetInt("channelFlag", current.flag);
		
		PlayerPrefs.SetString("xmlpath", Config.XmlPath);
		PlayerPrefs.SetInt("xmlversion", Config.XmlVersion);
		PlayerPrefs.SetInt("scriptversion", Config.ScriptVersion);
		
		// Writes the preferences to disk before the scene moves on to the load module.
		PlayerPrefs.Save();
		
		ModuleManager.Show("Load");
	}
	
	private void OnEnterFailed(object data)
	{
		Alert.Show(data.ToString(), string.Empty, 1u, null, null);
	}
	
	private void ChangeStatus(bool isSelectSex)
	{
		mSpriteTitle.spriteName = isSelectSex ? "user_select" : "create_name";
		
		mToggleBoy.gameObject.SetActive(isSelectSex);
		mToggleGirl.gameObject.SetActive(isSelectSex);
		mButtonNext.gameObject.SetActive(isSelectSex);
		// Only the unselected sprite is hidden in the name step, so the chosen character stays
		// visible while naming.
		mUnselectedSex.gameObject.SetActive(isSelectSex);
		mDragObject.SetActive(isSelectSex);
		
		mButtonCreate.gameObject.SetActive(!isSelectSex);
		mButtonReturn.gameObject.SetActive(!isSelectSex);
		mInputNickname.gameObject.SetActive(!isSelectSex);
		
		if(!isSelectSex)
		{
			// Entering the name step fills in a random name that matches the currently checked
			// sex.
			OnRandomName();
		}
	}
	
	private void SwitchSex(UITexture selected, UITexture unselected)
	{
		// Leaves the screen alone if this sex is already selected, which stops the tweens from
		// replaying.
		if(mSelectedSex == selected)
		{
			return;
		}
		
		mSelectedSex = selected;
		mUnselectedSex = unselected;
		
		// The selected sprite is drawn at full colour in front (depth 8). The other is dimmed to
		// half grey behind it (depth 7).
		selected.color = new Color(1, 1, 1);
		selected.depth = 8;
		unselected.depth = 7;
		unselected.color = new Color(0.5f, 0.5f, 0.5f);
		
		TweenScale scaleS = selected.GetComponent<TweenScale>();
		TweenPosition posS = selected.GetComponent<TweenPosition>();
		TweenScale scaleU = unselected.GetComponent<TweenScale>();
		TweenPosition posU = unselected.GetComponent<TweenPosition>();

		// Selecting the boy plays all four tweens in reverse and selecting the girl plays them
		// forward, so each tween's forward direction corresponds to the girl layout.
		if(mSelectedSex == mSpriteBoy)
		{
			scaleS.PlayReverse();
			posS.PlayReverse();
			scaleU.PlayReverse();
			posU.PlayReverse();
			
			mSex = 1;
		}
		else
		{
			scaleS.PlayForward();
			posS.PlayForward();
			scaleU.PlayForward();
			posU.PlayForward();
			
			mSex = 2;
		}
	}
}
