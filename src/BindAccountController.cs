/*
 * A popup that either turns a guest login into a named account or changes the password, chosen by
 * the type string given to Show. Show builds one window from a loaded prefab and keeps it and the
 * mode in static fields. Start reads the mode to relabel the form. On confirm the inputs are
 * checked, a POST is sent to the server, and the matching callback parses the reply. On success
 * SaveAccount writes the new credentials to PlayerPrefs and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindAccountController : UIAutoCommitBehaviour
{
	private GameObject mBind;
	private UILabel mUserName;
	private UILabel mPassword;
	private UIInput mBindUsername;
	private UIInput mBindPassword1;
	private UIInput mBindPassword2;
	private UILabel mTitle;
	private UILabel mBindLabel;
	private LoginModel mModel;
	/// <summary>
	/// The one live window. Show creates it; the static Hide and SaveAccount act on it, and
	/// SaveAccount needs it to be set.
	/// </summary>
	private static BindAccountController mInstance;
	/// <summary>
	/// "bindAccount" selects guest conversion. Any other value, null included, selects password
	/// change, both in Start and in OnBindAccount.
	/// </summary>
	private static string mOpenType = null;

	protected override void Start()
	{
		mBind = UnityHelper.GetObject(transform, "Bind");
		mUserName = UnityHelper.GetLabel(mBind, "Form/Username/Label");
		mPassword = UnityHelper.GetLabel(mBind, "Form/Password1/Label");
		mBindUsername = UnityHelper.Get<UIInput>(mBind, "Form/Username/Input");
		mBindPassword1 = UnityHelper.Get<UIInput>(mBind, "Form/Password1/Input");
		mBindPassword2 = UnityHelper.Get<UIInput>(mBind, "Form/Password2/Input");
		mTitle = UnityHelper.GetLabel(mBind, "Title");
		mBindLabel = UnityHelper.GetLabel(mBind, "Bind/Label");
		UIButton bindButton = UnityHelper.GetButton(mBind, "Bind");
		UIButton closeButton = UnityHelper.GetButton(transform, "Close");
		
		EventDelegate.Add(bindButton.onClick, OnBindAccount);
		EventDelegate.Add(closeButton.onClick, OnClose);
		
		mModel = ModelManager.GetModel<LoginModel>();
		// In password-change mode the Username input is reused for the old password, and both
		// password inputs hold the new one.
		if (mOpenType == "bindAccount")
		{
			mUserName.text = "賬號：";
			mPassword.text = "密碼：";
			mBindUsername.defaultText = "點擊輸入账号";
			mTitle.text = "遊客轉正";
			mBindLabel.text = "確認轉正";
		}
		else
		{
			mUserName.text = "舊密碼：";
			mPassword.text = "新密碼：";
			mBindUsername.defaultText = "點擊輸入舊密碼";
			mBindPassword1.defaultText = "點擊輸入新密碼";
			mTitle.text = "修改密碼";
			mBindLabel.text = "確認修改";
		}
		
		base.Start();
	}
	
	void OnDestroy()
	{
	}

	private void OnBindAccount()
	{
		// The second password is not checked for empty here, because the next test requires it to
		// equal the first.
		if (mBindUsername.value.Length == 0 || mBindPassword1.value.Length == 0)
		{
			if (mOpenType == "bindAccount")
			{
				Alert.Show("賬號或密碼不能為空！");
			}
			else
			{
				Alert.Show("新密碼或舊密碼不能為空！");
			}
			return;
		}

		if (mBindPassword1.value != mBindPassword2.value)
		{
			Alert.Show("兩次密碼不一致！");
			return;
		}
		
		// A request is sent only for these two targets; on any other target confirming ends after
		// validation.
		if (Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			if (mOpenType == "bindAccount")
			{
				DoBindAccount();
			}
			else 
			{
				DoChangePassword();
			}
			return;
		}
	}

	public static void Show(string type)
	{
		if (mInstance == null)
		{
			GameObject obj = AssetManager.LoadAtModule("BindAccountWindow", "Setting");
			GameObject instance = Instantiate(obj) as GameObject;
            mInstance = instance.GetComponent<BindAccountController>();
            // Stored right after Instantiate and before Start runs, since Start reads it to pick
            // the labels.
            mOpenType = type;
            mInstance.Open();
		}

		// Runs on every call, including when the window already exists.
		mInstance.InvalidNow();
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject);
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.OnClose();
		}
	}
	
	public static void SaveAccount(string type = "")
	{
		// Saves from the current window's inputs first, then closes it.
		mInstance.OnSave(type);
		mInstance.OnClose();
	}

	public void OnSave(string type = "")
	{
		// "bind" stores username, password and isGuest 0, so SettingController later shows
		// password change. Any other type, such as "changePassword", overwrites only the stored
		// password.
		if (type == "bind")
		{
			PlayerPrefs.SetString("username", mBindUsername.value);
			PlayerPrefs.SetString("password", mBindPassword1.value);
			PlayerPrefs.SetInt("isGuest",0);
		}
		else
		{
			PlayerPrefs.SetString("password", mBindPassword1.value);
		}
	}

	private void DoBindAccount()
	{
		IDictionary<string, string> request = new Dictionary<string, string>();
		request.Add("oName", mModel.LoginAccount.username);
		request.Add("oPwd", mModel.LoginAccount.password);
		request.Add("newNmae", mBindUsername.value);
		request.Add("newPwd", mBindPassword2.value);
		// The token is an MD5 of the current username, the new username and a fixed suffix.
		request.Add("token", MD5.GetMd5String(mModel.LoginAccount.username + mBindUsername.value + "<TOKEN_SALT>"));
		string url = AssetURI.ServerUrl + "/api/appstore/u.editlogin.php";
		// The connect alert stays up until the callback hides it.
		HttpHelper.CreatePostHttpResponse(url, request, new EventHandler(BindAccountCallback), 10000);
		ConnectAlert.Show(true);
	}
	private void DoChangePassword()
	{
		IDictionary<string, string> request = new Dictionary<string, string>();
		request.Add("oName", mModel.LoginAccount.username);
		request.Add("oPwd", mBindUsername.value);
		request.Add("newNmae", mModel.LoginAccount.username);
		request.Add("newPwd", mBindPassword2.value);
		// The name does not change here, so the current username fills both name slots of the
		// token.
		request.Add("token", MD5.GetMd5String(mModel.LoginAccount.username + mModel.LoginAccount.username + "<TOKEN_SALT>"));
		string url = AssetURI.ServerUrl + "/api/appstore/u.editlogin.php";
		HttpHelper.CreatePostHttpResponse(url, request, new EventHandler(ChangePasswordCallback), 10000);
		ConnectAlert.Show(true);
	}

	private void BindAccountCallback(object data)
	{
		ConnectAlert.Hide();
		if (data != null && data.ToString() != string.Empty)
		{
			// The reply is split on ':'. For "ok", result[0] is "ok" and the save runs. For
			// "x:y:text", result[0] is "x", so "text" at index 2 is shown.
			string[] result = data.ToString().Split(new char[] {':'});
			if (result[0] == "ok")
			{
				SaveAccount("bind");
				LabelAlert.Show("遊客轉正成功");
			}
			else
			{
				LabelAlert.Show(result[2]);
			}
		}
	}
	private void ChangePasswordCallback(object data)
	{
		ConnectAlert.Hide();
		if (data != null && data.ToString() != string.Empty)
		{
			string[] result = data.ToString().Split(new char[] {':'});
			if (result[0] == "ok")
			{
				SaveAccount("changePassword");
				LabelAlert.Show("修改密碼成功");
			}
			else
			{
				LabelAlert.Show(result[2]);
			}
		}
	}
	private void OnClose()
	{
		PopupManager.RemovePopup(gameObject);
	}
}
