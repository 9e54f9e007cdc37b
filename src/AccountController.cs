/*
 * Runs the account popup, which holds a guest ("fast game") panel and a normal panel with login
 * and register forms. Start caches the widgets, fills the login form from PlayerPrefs, wires the
 * buttons and shows the panel chosen by the stored isGuest flag. The button handlers check the
 * input and pass it to the shared LoginModel. The model's LoginSucceed, RegisterSucceed and
 * RegisterFailed notifications come back to observers that are registered here and removed in
 * OnDestroy.
 */
using UnityEngine;

public class AccountController : MonoBehaviour
{
	GameObject mFastGame;
	GameObject mNormalGame;
	GameObject mLogin;
	GameObject mRegister;
	UIInput mLoginUsername;
	UIInput mLoginPassword;
	UIInput mRegisterUsername;
	UIInput mRegisterPassword1;
	UIInput mRegisterPassword2;
	LoginModel mModel;
	
	void Start()
	{
		mModel = ModelManager.GetModel<LoginModel>();
		mModel.AddObserver("LoginSucceed", OnLoginSucceed);
		mModel.AddObserver("RegisterSucceed", OnRegisterSucceed);
		mModel.AddObserver("RegisterFailed", OnRegisterFailed);
		
		mFastGame = UnityHelper.GetObject(transform, "FastGame");
		mNormalGame = UnityHelper.GetObject(transform, "NormalGame");
		
		mLogin = UnityHelper.GetObject(mNormalGame, "Login");
		mRegister = UnityHelper.GetObject(mNormalGame, "Register");
		
		mLoginUsername = UnityHelper.Get<UIInput>(mLogin, "Form/Username/Input");
		mLoginPassword = UnityHelper.Get<UIInput>(mLogin, "Form/Password/Input");
		
		mRegisterUsername = UnityHelper.Get<UIInput>(mRegister, "Form/Username/Input");
		mRegisterPassword1 = UnityHelper.Get<UIInput>(mRegister, "Form/Password1/Input");
		mRegisterPassword2 = UnityHelper.Get<UIInput>(mRegister, "Form/Password2/Input");

		// On the two F3 targets a stored guest (isGuest 1) gets an empty login form, so the guest
		// credentials are not shown. Every other target always fills the form from PlayerPrefs.
		if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			if(PlayerPrefs.GetInt("isGuest") == 1)
			{
				mLoginUsername.value = string.Empty;
				mLoginPassword.value = string.Empty;
			}
			else
			{
				mLoginUsername.value = PlayerPrefs.GetString("username");
				mLoginPassword.value = PlayerPrefs.GetString("password");
			}
		}
		else
		{
			mLoginUsername.value = PlayerPrefs.GetString("username");
			mLoginPassword.value = PlayerPrefs.GetString("password");
		}
		
		UIButton btnLogin = UnityHelper.GetButton(mLogin, "Login");
		UIButton btnRegister = UnityHelper.GetButton(mLogin, "Register");
		UIButton btnRegisterLogin = UnityHelper.GetButton(mRegister, "Register");
		UIButton btnLoginBack = UnityHelper.GetButton(mRegister, "Login");
		UIButton btnClose = UnityHelper.GetButton(transform, "Close");
		// The FastGame panel's "Button/Register" opens the register form through OnGoRegister,
		// while "Button/FastGame" starts the guest login through OnFastEnterGame.
		UIButton btnFastEnter = UnityHelper.GetButton(mFastGame, "Button/Register");
		UIButton btnToLogin = UnityHelper.GetButton(mFastGame, "Button/FastGame");
		EventDelegate.Add(btnLogin.onClick, OnLogin);
		EventDelegate.Add(btnRegister.onClick, OnRegister);
		EventDelegate.Add(btnRegisterLogin.onClick, OnRegisterLogin);
		EventDelegate.Add(btnClose.onClick, OnClose);
		EventDelegate.Add(btnFastEnter.onClick, OnGoRegister);
		EventDelegate.Add(btnToLogin.onClick,OnFastEnterGame);
		EventDelegate.Add(btnLoginBack.onClick, OnBackToLogin);

		if(PlayerPrefs.GetInt("isGuest")==1)
		{
			mFastGame.SetActive(true);
			mNormalGame.SetActive(false);
		}
		else
		{
			mFastGame.SetActive(false);
			mNormalGame.SetActive(true);
		}

	}
	
	void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
			mModel.RemoveObserver("RegisterSucceed", OnRegisterSucceed);
			mModel.RemoveObserver("RegisterFailed", OnRegisterFailed);
		}
	}
	
	void OnLoginSucceed(object data)
	{
		if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			// isFastLogin is set by OnLogin, OnRegisterLogin or OnFastEnterGame and decides
			// whether the saved account counts as a guest. OnClose below reads the value written
			// here to pick the panel.
			if(LoginModel.isFastLogin == true)
				PlayerPrefs.SetInt("isGuest",1);
			else
			{
				PlayerPrefs.SetInt("isGuest",0);
			}
		}
		AccountValue val = data as AccountValue;
		PlayerPrefs.SetString("username", val.username);
		PlayerPrefs.SetString("password", val.password);
		
		OnClose();
	}
	
	void OnRegisterSucceed(object data)
	{
		LabelAlert.Show(data.ToString());
		
		// 设置登录表单参数
		mLoginUsername.value = mRegisterUsername.value;
		// The values must be copied before the register fields are cleared, because OnLogin reads
		// only the login fields. Clearing first would leave them empty, and OnLogin would stop at
		// its empty-input alert.
		mLoginPassword.value = mRegisterPassword1.value;
		
		// 清楚注册表单
		mRegisterUsername.value = string.Empty;
		mRegisterPassword1.value = string.Empty;
		mRegisterPassword2.value = string.Empty;

		// The popup closes first, then the copied credentials go through the same path as the
		// login button.
		OnClose();
		OnLogin();
	}
	void OnRegisterFailed(object data)
	{
		Alert.Show(data.ToString());
	}
	void OnLogin()
	{
		AccountValue account = new AccountValue();
		account.username = mLoginUsername.value;
		account.password = mLoginPassword.value;
		if(account.username.Length == 0 || account.password.Length == 0)
		{
			Alert.Show("賬號或密碼不能為空!!");
			return;
		}
		// AppStore and F3 targets store the account on the model and start the platform login with
		// an empty argument. Other targets pass the account straight to DoLogin.
		if(Config.Target == PlatformTarget.AppStore)
		{
			mModel.SetAccount(account);
			mModel.DoPlatformLogin(string.Empty);
		}
		else if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			LoginModel.isFastLogin = false;
			mModel.SetAccount(account);
			mModel.DoPlatformLogin(string.Empty);
		}
		else{
			mModel.DoLogin(account);
		
		}
	}
	
	void OnRegister()
	{
		mLogin.SetActive(false);
		mRegister.SetActive(true);
	}
	
	void OnRegisterLogin()
	{
		// The checks run in order: first an empty username or first password, then a mismatch. An
		// empty second password with a non-empty first one reports the mismatch.
		if(mRegisterUsername.value.Length == 0 || mRegisterPassword1.value.Length == 0)
		{
			Alert.Show("賬號或密碼不能為空！");
			return;
		}
		
		if(mRegisterPassword1.value != mRegisterPassword2.value)
		{
			Alert.Show("兩次密碼不一致！");
			return;
		}
		
		if(Config.Target == PlatformTarget.AppStore)
		{
			mModel.DoRegister(mRegisterUsername.value, mRegisterPassword1.value);
		}
		else if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			LoginModel.isFastLogin = false;
			mModel.DoF3Register(mRegisterUsername.value, mRegisterPassword1.value);
		}
		else{
			mModel.DoTestRegister(mRegisterUsername.value, mRegisterPassword1.value);	
		}
	}
	void OnGoRegister()
	{
		mFastGame.SetActive(false);
		mNormalGame.SetActive(true);
		OnRegister();
	}
	/// <summary>
	/// Does nothing on targets other than F3 and F3AppStore. The guest login sends the model's
	/// LoginAccount, not the form input.
	/// </summary>
	void OnFastEnterGame()
	{
		if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			LoginModel.isFastLogin = true;
			mModel.DoFastLogin(mModel.LoginAccount);
		}
	}

	void OnClose()
	{
		// Hides the popup and resets it to the login form, so the next opening starts there on the
		// panel that the current isGuest value selects.
		gameObject.SetActive(false);
		mLogin.SetActive(true);
		mRegister.SetActive(false);
		if(PlayerPrefs.GetInt("isGuest")==1)
		{
			mFastGame.SetActive(true);
			mNormalGame.SetActive(false);
		}
		else
		{
			mFastGame.SetActive(false);
			mNormalGame.SetActive(true);
		}
	}
	void OnBackToLogin()
	{
		mLogin.SetActive(true);
		mRegister.SetActive(false);
	}
}
