/*
 * Runs the login screen. It restores the last account, channels and config values from
 * PlayerPrefs, loads the local channel config and then the remote channel list, and sends the
 * login or enter request that fits the platform target. Results arrive as LoginModel notifications
 * registered in InitEvent. On EnterSucceed the chosen channels and config values are saved and the
 * Load module is shown. The account and channel popups are created on first use and reused
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class LoginController : Controller
{
	GameObject mAccountWindow;
	GameObject mChannelWindow;
	
	UILabel mAccountLabel;
	UILabel mChannelLabel;
	UISprite mChannelFlag;
	UILabel mVersionLabel;
	
	UIButton mEnterGame;
	UIButton mFastEnterButton;
	
	int mRecount;
	WWW mLoader;
	
	LoginModel mModel;
	
	/// <summary>
	/// InitView must run first because InitEvent and SetDefault use the mEnterGame and
	/// mAccountLabel widgets it caches.
	/// </summary>
	protected override void Start()
	{
		mModel = ModelManager.GetModel<LoginModel>();
		
		AudioManager.GetInstance().PlayMusic("main_bg",true);
		
		InitView();
		InitEvent();
		SetDefault();
		StartCoroutine(LoadChannelID());
	}
	
	protected override void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
			mModel.RemoveObserver("LoginFailed", OnLoginFailed);
			mModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
			mModel.RemoveObserver("EnterFailed", OnEnterFailed);
			mModel.RemoveObserver("CreateCharacter", OnCreateCharacter);
			mModel.RemoveObserver("SetChannel", OnSetChannel);
			mModel.RemoveObserver("ResetLogin", OnResetLogin);
		}
		
		base.OnDestroy();
	}
	
	void InitView()
	{
		mAccountLabel = UnityHelper.GetLabel(transform, "Bottom/AccountButton/Label");
		mChannelLabel = UnityHelper.GetLabel(transform, "Bottom/ChannelButton/Label");
		mChannelFlag = UnityHelper.GetSprite(transform, "Bottom/ChannelButton/Sprite");
		mVersionLabel = UnityHelper.GetLabel(transform, "Bottom/Version");
		mEnterGame = UnityHelper.Get<UIButton>(transform, "Bottom/EnterButton");
		string logo = "logo";
		
		// Tencent and AppStore each get their own logo sprite, and every other target uses the
		// default one.
		if (Config.Target == PlatformTarget.Tencent)
		{
			logo = "logo2";
		}
		else if (Config.Target == PlatformTarget.AppStore)
		{
			logo = "logo3";
		}
		else
		{
			logo = "logo";
		}
		
		UISprite sLogo = UnityHelper.GetSprite(transform, "Logo");
		sLogo.spriteName = logo;
		sLogo.MakePixelPerfect();
	}
	
	void InitEvent()
	{
		mModel.AddObserver("LoginSucceed", OnLoginSucceed);
		mModel.AddObserver("LoginFailed", OnLoginFailed);
		mModel.AddObserver("EnterSucceed", OnEnterSucceed);
		mModel.AddObserver("EnterFailed", OnEnterFailed);
		mModel.AddObserver("CreateCharacter", OnCreateCharacter);
		mModel.AddObserver("SetChannel", OnSetChannel);
		mModel.AddObserver("ResetLogin", OnResetLogin);
		
		UIButton btnAccount = UnityHelper.Get<UIButton>(transform, "Bottom/AccountButton");
		UIButton btnChannel = UnityHelper.Get<UIButton>(transform, "Bottom/ChannelButton");
		UIButton btnQQ = UnityHelper.Get<UIButton>(transform, "Bottom/QQButton");
		UIButton BtnWX = UnityHelper.Get<UIButton>(transform, "Bottom/WXButton");
		mFastEnterButton = UnityHelper.GetButton(transform, "Bottom/FastEnterButton");
		
		EventDelegate.Add(mEnterGame.onClick, OnEnterGame);
		EventDelegate.Add(btnAccount.onClick, OnShowAccount);
		EventDelegate.Add(btnChannel.onClick, OnShowChannel);
		EventDelegate.Add(btnQQ.onClick, OnQQEnter);
		EventDelegate.Add(BtnWX.onClick, OnWXEnter);
		EventDelegate.Add(mFastEnterButton.onClick, OnFastEnterButton);
		
		//根据登录模式计算出显示哪个按钮
		bool showAccount = (Config.Target == PlatformTarget.Test ||
		                    Config.Target == PlatformTarget.AppStore ||
		                    Config.Target == PlatformTarget.HappyKnight||
		                    Config.Target == PlatformTarget.F3||
		                    Config.Target == PlatformTarget.F3AppStore);
		
		btnAccount.gameObject.SetActive(showAccount);
		
		// Tencent shows the QQ and WX buttons instead of the enter button. On F3 targets
		// SetDefault may later switch the enter button again.
		bool showPlatform = Config.Target != PlatformTarget.Tencent;
		
		mEnterGame.gameObject.SetActive(showPlatform);
		btnQQ.gameObject.SetActive(!showPlatform);
		BtnWX.gameObject.SetActive(!showPlatform);
	}
	
	void SetDefault()
	{
		if(Config.Target ==  PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			// The default of 1 makes a first launch a guest. Writing the value back stores the
			// key, so later reads of isGuest without a default also return 1.
			int guest = PlayerPrefs.GetInt("isGuest", 1);
			if(guest == 1)
			{
				PlayerPrefs.SetInt("isGuest", 1);
			}
		}
		AccountValue account = new AccountValue();
		account.username = PlayerPrefs.GetString("username");
		account.password = PlayerPrefs.GetString("password");
		
		ChannelValue channel = new ChannelValue();
		// OnEnterSucceed stores channel names URL-escaped, and they are unescaped here. A missing
		// key gives an empty name, which the channel window treats as no stored channel.
		channel.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName"));
		channel.host = PlayerPrefs.GetString("channelHost");
		channel.port = PlayerPrefs.GetInt("channelPort");
		channel.flag = PlayerPrefs.GetInt("channelFlag");
		channel.isSelected = true;
		
		ChannelValue val2 = new ChannelValue();
		val2.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName2"));
		val2.host = PlayerPrefs.GetString("channelHost2");
		val2.port = PlayerPrefs.GetInt("channelPort2");
		val2.flag = PlayerPrefs.GetInt("channelFlag2");
		
		Config.XmlPath = PlayerPrefs.GetString("xmlpath");
		Config.XmlVersion = PlayerPrefs.GetInt("xmlversion");
		Config.ScriptVersion = PlayerPrefs.GetInt("scriptversion");
		
		mModel.LastChannel1 = channel;
		mModel.LastChannel2 = val2;
		
		mModel.SetAccount(account);
		mModel.SetChannel(channel, false);
		// On F3 targets a missing username asks the model for a visitor account. The fixed guest
		// text on the account label then shows the fast enter button instead of the normal one.
		if(Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			if(account.username == string.Empty)
			{
				mModel.GetVisitorAccount();
			}
			if(PlayerPrefs.GetInt("isGuest") ==1)
			{
				mAccountLabel.text = "遊客賬號";
			}
			else
			{
				mAccountLabel.text = PlayerPrefs.GetString("username","遊客賬號");
			}
			if(mAccountLabel.text == "遊客賬號")
			{
				mFastEnterButton.gameObject.SetActive(true);
				mEnterGame.gameObject.SetActive(false);
			}
			else
			{
				mFastEnterButton.gameObject.SetActive(false);
				mEnterGame.gameObject.SetActive(true);
			}
		}
		else
		{
			// OnEnterGame compares against this fallback text to decide whether to open the
			// account window instead of logging in.
			mAccountLabel.text = PlayerPrefs.GetString("username", "點選登入");
		}
	}
	
	IEnumerator LoadChannelID()
	{
		ConnectAlert.Show(false);
		
		//如果不是以file://开头的路径，则LOAD会失败
		string streamingPath = Application.streamingAssetsPath;
		if(streamingPath.IndexOf("file://") == -1)
		{
			streamingPath = "file://"+streamingPath;
		}
		string path = streamingPath + "/Channel/Config.xml";
		WWW www = new WWW(path);
		
		yield return www;
		mModel.ParseConfigXml(www.text);
		www.Dispose();
		
		mVersionLabel.text = Config.Version;
		
		StartCoroutine(LoadChannel());
	}
	
	IEnumerator LoadChannel()
	{
		mRecount++;
		
		string path = string.Empty;
		
		// mRecount switches between sources. The first attempt (1) uses the channel XML path, a
		// reload after a timeout (2) uses the backup path, and a third attempt (3) uses the main
		// path again.
		if(mRecount % 2 != 0)
		{
			path = AssetURI.GetChannelXmlPath("Channel");
		}
		else
		{
			path = AssetURI.GetBackupChannelPath("Channel");
		}
		
		Logger.Log("Load Channel XML:" + path);
		
		float delayTime = 10f;
		// If the request has not finished within 10 seconds, LoadTimeout disposes the loader and
		// offers a reload.
		UIDelayCall delayCall = UIDelayCall.Begin(gameObject, delayTime, LoadTimeout);
		
		WWW loader = new WWW(path);
		mLoader = loader;
		
		yield return loader;
		
		// After a timeout, mLoader is null or belongs to a newer attempt, so this stale coroutine
		// stops without parsing anything or hiding the alert.
		if(mLoader != loader)
		{
			yield break;
		}
		
		if(mLoader.error == null)
		{
			mModel.ParseChannelXml(mLoader.text);
		}
		else
		{
			Logger.Log("Error:" + mLoader.error);
			// On a failed request, a previously stored channel host lets login go on with that
			// channel. With no stored host, an alert reports the failure.
			if(mModel.ChannelValue.host == string.Empty)
			{
				Alert.Show("載入伺服器列表失敗!\n請檢查您的網路。");
            }
			else
			{
				mModel.SetChannel(mModel.ChannelValue, true);
			}
		}
		
		Destroy(delayCall);
		mLoader.Dispose();
		ConnectAlert.Hide();
	}
	
	void LoadTimeout()
	{
		if(mLoader != null)
		{
			ConnectAlert.Hide();
			
			// Cancel Load
			mLoader.Dispose();
			// Clearing the field is how the waiting LoadChannel coroutine learns that a timeout
			// happened.
			mLoader = null;
			
			Alert as_alert = null;
			// The alert's confirm callback, ReloadChannel, ignores its detail value and starts a
			// new LoadChannel attempt. That attempt advances mRecount to the other source.
			as_alert = Alert.Show("載入伺服器列表超時!", string.Empty, 1u, null, ReloadChannel);
			as_alert.LabelYes = "重新載入";
		}
	}
	
	void ReloadChannel(uint detail)
	{
		ConnectAlert.Show(false);
		StartCoroutine(LoadChannel());
	}
	
	void QuitApplication(uint detail)
	{
		Application.Quit();
	}
	
	void ShowProtocol()
	{
		GameObject go = Load("ProtocolWindow");
		mChannelWindow = Instantiate(go) as GameObject;
		
		PopupManager.AddPopup(mChannelWindow, true, true, transform);
		// The ContinueGame observer is added with AddOnceObserver each time the protocol popup is
		// shown.
		mModel.AddOnceObserver("ContinueGame", OnContinueGame);
	}
	
	void OnShowAccount()
	{
		if(mAccountWindow == null)
		{
			GameObject go = Load("AccountWindow");
			mAccountWindow = Instantiate(go) as GameObject;
			PopupManager.AddPopup(mAccountWindow, true, true, transform);
		}
		
		mAccountWindow.SetActive(true);
	}
	
	void OnShowChannel()
	{
		if(mChannelWindow == null)
		{
			GameObject go = Load("ChannelWindow");
			mChannelWindow = Instantiate(go) as GameObject;
			PopupManager.AddPopup(mChannelWindow, true, true, transform);
		}
		
		mChannelWindow.SetActive(true);
	}
	
	void OnEnterGame()
	{
		if(Config.Target == PlatformTarget.Test||
		   Config.Target == PlatformTarget.AppStore||
		   Config.Target == PlatformTarget.F3||
		   Config.Target == PlatformTarget.F3AppStore||
		   Config.Target == PlatformTarget.HappyKnight)
		{
			// On account-based targets, the fallback label set by SetDefault means no account is
			// known yet. In that case the account window opens and no request is sent.
			if(mAccountLabel.text == "點選登入")
			{
				OnShowAccount();
				return;
			}
		}
		
		if(Config.Target == PlatformTarget.Test||
		   Config.Target == PlatformTarget.AppStore||
		   Config.Target == PlatformTarget.F3||
		   Config.Target == PlatformTarget.F3AppStore||
		   Config.Target == PlatformTarget.HappyKnight)
		{
			// The enter button stays disabled until OnLoginFailed, OnEnterFailed or OnResetLogin
			// enables it again.
			mEnterGame.isEnabled = false;
		}
		
		if(Config.Target == PlatformTarget.Test)
		{
			mModel.DoEnter();
		}
		else if(Config.Target == PlatformTarget.HappyKnight)
		{
			mModel.DoPlatformLogin (string.Empty);
		}
		else if(Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			LoginModel.isFastLogin = false;
			mModel.DoPlatformLogin (string.Empty);				
		}
		else if(Config.Target == PlatformTarget.AppStore) {
			// AppStore consent is stored as a PlayerPrefs int keyed by the account label text. A
			// missing key reads 0 and shows the protocol, and OnContinueGame writes 1 before
			// logging in.
			int agreed = PlayerPrefs.GetInt(mAccountLabel.text);
			if(agreed ==0){
				ShowProtocol();
			}else{
				mModel.DoPlatformLogin(string.Empty);
			}
		}
		else if(Config.Target != PlatformTarget.AppStore)
		{
			mModel.DoPlatformLogin(string.Empty);
		}
	}
	
	void OnFastEnterButton()
	{
		if(mAccountWindow == null)
		{
			GameObject go = Load("AccountWindow");
			mAccountWindow = Instantiate (go) as GameObject;
			PopupManager.AddPopup (mAccountWindow, true, true, transform);
		}
		
		mAccountWindow.SetActive (true);
	}
	
	void OnContinueGame(object data)
	{
		//将点击继续游戏的账号保存下来
		string account =  mAccountLabel.text;
		PlayerPrefs.SetInt(account, 1);
		mModel.DoPlatformLogin(string.Empty);
	}
	
	void OnQQEnter()
	{
		mModel.DoPlatformLogin("android_qq");
	}
	
	void OnWXEnter()
	{
		mModel.DoPlatformLogin("android_weixin");
	}
	
	void OnLoginSucceed(object data)
	{
		AccountValue account = data as AccountValue;
		if(Config.Target == PlatformTarget.F3|| Config.Target == PlatformTarget.F3AppStore)
		{
			// Guest accounts on F3 targets show the fixed guest text, which SetDefault also uses
			// to choose the fast enter button.
			if(PlayerPrefs.GetInt("isGuest") == 1)
			{
				mAccountLabel.text = "遊客賬號";
			}
			else
			{
				mAccountLabel.text = account.username;
			}
		}
		else
		{
			mAccountLabel.text = account.username;
		}
	}
	
	void OnLoginFailed(object data)
	{
		mEnterGame.isEnabled = true;
		Alert.Show(data.ToString());
	}
	
	void OnEnterSucceed(object data)
	{
		ChannelValue channel = mModel.ChannelValue;
		ChannelValue lastChannel = mModel.LastChannel1;
		
		// The previous channel moves to the second slot only if it has a name and differs from the
		// new one. For example, with last "A" and entering "B", A is saved second and B first;
		// re-entering "A" leaves the second slot unchanged.
		if(lastChannel.name != string.Empty && lastChannel.name != channel.name)
		{
			PlayerPrefs.SetString("channelName2", WWW.EscapeURL(lastChannel.name));
			PlayerPrefs.SetString("channelHost2", lastChannel.host);
			PlayerPrefs.SetInt("channelPort2", lastChannel.port);
			PlayerPrefs.SetInt("channelFlag2", lastChannel.flag);
		}
		
		PlayerPrefs.SetString("channelName", WWW.EscapeURL(channel.name));
		PlayerPrefs.SetString("channelHost", channel.host);
		PlayerPrefs.SetInt("channelPort", channel.port);
		PlayerPrefs.SetInt("channelFlag", channel.flag);
		
		PlayerPrefs.SetString("xmlpath", Config.XmlPath);
		PlayerPrefs.SetInt("xmlversion", Config.XmlVersion);
		PlayerPrefs.SetInt("scriptversion", Config.ScriptVersion);
		
		// Save writes every value before the Load module is shown, so the next SetDefault reads
		// them back.
		PlayerPrefs.Save();
		
		ModuleManager.Show("Load");
	}
	
	void OnEnterFailed(object data)
	{
		mEnterGame.isEnabled = true;
		Alert.Show(data.ToString());
	}
	
	void OnCreateCharacter(object data)
	{
		ModuleManager.Show("Create");
	}
	
	void OnSetChannel(object data)
	{
		ChannelValue channel = data as ChannelValue;
		mChannelLabel.text = channel.name;
		// The sprite name is built from the flag number, so flag 3 gives "flag_3". The channel
		// label and flag are refreshed before PreAnnouncement is shown.
		mChannelFlag.spriteName = "flag_" + channel.flag;
		mChannelFlag.MakePixelPerfect();
		mChannelFlag.enabled = true;
		
		ModuleManager.Show("PreAnnouncement", null, false);
	}
	
	void OnResetLogin(object data)
	{
		mEnterGame.isEnabled = true;
	}
}
