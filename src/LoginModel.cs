/*
 * Logs a player in and takes them into the game. A platform login (PlatformManager reporting
 * "Sdk_Login") or DoLogin opens the socket to the current channel's host and sends message 99/1.
 * LoginCallback stores the returned UdidValue and the account. DoEnter then asks observers for
 * character creation (status 1) or sends the enter request 1/2 (status 2). Outcomes reach
 * observers as named events such as "LoginSucceed", "EnterFailed" and "SetChannel".
 * ParseChannelXml loads the channel list and applies a current channel through SetChannel, and
 * every socket and HTTP request here reads its host from mChannelValue, so a channel should be set
 * before logging in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

public class LoginModel : Model
{
    public static bool isFastLogin = false;

    private SocketManager mSocketManager;
    private PlatformManager mPlatformManager;

    private AccountValue mLoginAccount;
    private ChannelValue mChannelValue;
    /// <summary>
    /// Login info returned by message 99/1; its p_uid, p_name, user_id, server_id and check_key are
    /// resent by DoCreate and DoRawEnter, and its status decides DoEnter's branch.
    /// </summary>
    private UdidValue mParameter;
    /// <summary>
    /// Name of the channel the last successful login was made on; DoEnter compares it with the
    /// current channel to decide whether a new login is needed first.
    /// </summary>
    private String mLoginChannel;
    /// <summary>
    /// When set, a successful login continues straight into DoEnter; it is set by DoEnter and by
    /// the platform login, and cleared once entering succeeds.
    /// </summary>
    private bool mIsEnter;

    private ChannelValue mLastChannel1;
    private ChannelValue mLastChannel2;
    private ListCollection mChannelCollection;
    /// <summary>
    /// Set by DoCreate so the next successful enter can report "createRole" once for the targets
    /// that use it, then reset.
    /// </summary>
    public bool isCreateCharacter;
    /// <summary>
    /// Set by DoFastLogin when it has no account, so the visitor-account reply goes on into the
    /// platform login.
    /// </summary>
    private bool mIsAgainGetAccount;
    

    public LoginModel()
    {
        mLoginAccount = new AccountValue();
        mChannelValue = new ChannelValue();

        // Each callback is keyed by a (module, action) pair: 99/1 login, 1/1 create, 1/2 enter,
        // 1/10 rename, the same pairs the Do methods pass to PushMessage.
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.onStop += OnSocketStop;
        mSocketManager.RegisterCallback(99, 1, LoginCallback, true);
        mSocketManager.RegisterCallback(1, 1, CreateCallback, true);
        mSocketManager.RegisterCallback(1, 2, EnterCallback, true);
        mSocketManager.RegisterCallback(1, 10, ChangeCallback, true);

        mPlatformManager = PlatformManager.GetInstance();
        // Assigning replaces any earlier platform callback; Destroy sets it back to null.
        mPlatformManager.Callback = OnPlatformCallback;
        mPlatformManager.Initialize();
    }

    /// <summary>
    /// Succeeds only when the action result is 1 and the info type is "ok"; anything else sends the
    /// server message as "LoginFailed".
    /// </summary>
    private void LoginCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        mParameter = ObjectHelper.Get<UdidValue>(response["info"]);

        if (action.result == 1 && mParameter.type == "ok")
        {
            // A request without a user name gets a default chosen by target, so the stored account
            // is filled in even for logins that sent none.
            if (!request.ContainsKey("userName") || request["userName"].ToString() == string.Empty)
            {
                if (Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
                {
                    request["userName"] = "遊客賬號";
                }
                else
                {

                    request["userName"] = "username";
                }
                
            }

            if (!request.ContainsKey("passWord") || request["passWord"].ToString() == string.Empty)
            {
                request["passWord"] = "123456";
            }

            // Remembering the channel lets a later DoEnter on the same channel skip logging in
            // again.
            mLoginChannel = mChannelValue.name;
            mLoginAccount.username = request["userName"] as String;
            mLoginAccount.password = request["passWord"] as String;

            NotifyAnObserver("LoginSucceed", mLoginAccount);

            // Only a login started by DoEnter or by the platform login carries on into entering; a
            // plain DoLogin stops after "LoginSucceed".
            if (mIsEnter)
            {
                DoEnter();
            }
        }
        else
        {
            NotifyAnObserver("LoginFailed", action.msg);
        }
    }

    private void CreateCallback(ASObject response, ASObject request)
    {
        // Unlike the login and enter replies, the whole response is read as the action result.
        ActionResult action = ObjectHelper.Get<ActionResult>(response);

        if (action.result == 1)
        {
            GuideModel model = ModelManager.GetModel<GuideModel>();
            // Records guide point 1001 for the new character, then enters with the login data
            // already held in mParameter.
            model.DoSavePoint(1001);

            DoRawEnter();
        }
        else
        {
            NotifyAnObserver("CreateFailed", action.msg);
        }
    }

    private void EnterCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (action.result == 1)
        {
            // Cleared so a later login does not enter automatically.
            mIsEnter = false;

            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            model.InitUser(response["playerVO"]);
            Config.IsLogined = true;
            NotifyAnObserver("EnterSucceed", null);
			// The target checks below are independent, so one target can fire several calls:
			// F3LunPlay gets "RecordPhoneData" then "RecordUserData", and F3GameXdd gets "1002"
			// then "1000".
			if(Config.Target == PlatformTarget.UC || Config.Target == PlatformTarget.Tencent || Config.Target == PlatformTarget.YaoWan)
			{
				PlatformManager.GetInstance().ExtraFunction("");
			}
			if(Config.Target == PlatformTarget.LingJing || Config.Target == PlatformTarget.TiviCloud)
			{
				// After a character was just created these targets report "createRole" once; on
				// other entries only TiviCloud reports "updateRole".
				if(isCreateCharacter)
				{
					PlatformManager.GetInstance().ExtraFunction("createRole");
					isCreateCharacter = false;
				}else if(Config.Target == PlatformTarget.TiviCloud)
				{
					PlatformManager.GetInstance().ExtraFunction("updateRole");
				}
			}
			if(Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3GM || Config.Target == PlatformTarget.F3LunPlay)
			{
				PlatformManager.GetInstance().ExtraFunction("RecordPhoneData");
			}
			if(Config.Target == PlatformTarget.F3GameXdd)
			{
				PlatformManager.GetInstance().ExtraFunction("1002");
			}
			if(Config.Target == PlatformTarget.F3LunPlay)
			{
				PlatformManager.GetInstance().ExtraFunction("RecordUserData");
			}
			if(Config.Target == PlatformTarget.F3GameXdd)
			{
                PlatformManager.GetInstance().ExtraFunction("1000");
			}
        }
        else
        {
            NotifyAnObserver("EnterFailed", action.msg);
        }
    }

    private void ChangeCallback(ASObject response, ASObject request)
    {
        // Only success is handled; on failure nothing in this method changes.
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            // The new name is taken from the request that was sent and copied to the main hero as
            // well, so the user and hero names stay equal.
            model.User.nickname = (String)request["nickname"];
            HeroValue value = model.GetMainHero();
            value.hero_name = model.User.nickname;
            model.NotifyAnObserver("UpdateUserAfter", null);

            NotifyAnObserver("ChangeNameSucceed", null);
        }
    }

    /// <summary>
    /// Dispatches platform SDK events by their type string; unknown types are ignored.
    /// </summary>
    private void OnPlatformCallback(String type, Object data)
    {
        if (type == "Sdk_Login")
        {
            ASObject custom = data as ASObject;

            if (custom != null)
            {
                // Marks this login to continue into DoEnter once the 99/1 reply arrives.
                mIsEnter = true;

                // For these targets the user name held in mLoginAccount replaces the one the SDK
                // supplied; other targets keep the SDK's value.
                if(Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.HappyKnight || Config.Target == PlatformTarget.F3
                || Config.Target == PlatformTarget.F3AppStore ||Config.Target == PlatformTarget.LingJing)
                {
                    custom["userName"] = mLoginAccount.username;
                }
               
                custom["passWord"] = mLoginAccount.password;
                custom["domin_name"] = mChannelValue.host;
                // Same connect-then-send order as DoLogin, but with the SDK's payload instead of a
                // fresh one.
                mSocketManager.Start(mChannelValue.host, mChannelValue.port);
                mSocketManager.PushMessage(99, 1, custom);
            }
        }
		else if(type == "Sdk_Logout")
		{
			GameManager.GetInstance().RetrunLogin();
		}
		else if(type == "Sdk_Pay")
		{
			// A payment is routed to ShopModel by target and Config.Platform; other combinations,
			// or data that is not an ASObject, do nothing.
			ShopModel model = ModelManager.GetModel<ShopModel>();
			ASObject custom = data as ASObject;
			if(Config.Target == PlatformTarget.Tencent)
			{
				if(custom!= null)
				{
					if(Config.Platform == "android_qq")
					{
						model.DoQQPhoneRecharge(custom);
					}else if(Config.Platform == "android_weixin")
					{
						model.DoWeiXinRecharge(custom);
					}
				}
			}else if(Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.F3AppStore)
			{
				if(custom!= null)
				{
					if(Config.Platform == "ios_appstore")
					{
						model.DoAPPRecharge(custom);
					}
				}
			}
		}
    }

    private void OnSocketStop()
    {
        // The reset event is sent only when some observer listens for it.
        if (HasObserver("ResetLogin"))
        {
            NotifyAnObserver("ResetLogin", null);
        }
    }

    /// <summary>
    /// Linear search returning the first channel whose name matches; null when the list is not
    /// loaded yet or nothing matches.
    /// </summary>
    public ChannelValue GetChannelByName(String name)
    {
        if (mChannelCollection == null)
        {
            return null;
        }

        for (int i = 0; i < mChannelCollection.Count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            if (value.name == name)
            {
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks only the named channel as selected and all others as not. UpdateItem is called only
    /// for items whose flag changes, e.g. moving from A to B updates just A and B.
    /// </summary>
    private void UpdateSelectChannel(String name)
    {
        if (mChannelCollection == null)
        {
            return;
        }

        for (int i = 0; i < mChannelCollection.Count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            bool select = value.name == name;

            if (value.isSelected != select)
            {
                value.isSelected = select;
                mChannelCollection.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// A reply of "error" means the HTTP request failed. Otherwise the text is split on ':':
    /// "ok:abc" sends "abc" with "RegisterSucceed", and any other first field sends the third field
    /// with "RegisterFailed".
    /// </summary>
    private void RegisterCallback(object arg)
    {
        String result = arg.ToString();

        if (result == "error")
        {
            NotifyAnObserver("RegisterFailed", "註冊失敗，請檢查網路！");
        }
        else
        {
            Logger.Log("註冊返回: " + result);
            String[] strings = result.Split(':');
            if (strings[0] == "ok")
            {
                NotifyAnObserver("RegisterSucceed", strings[1]);
            }
            else
            {
                NotifyAnObserver("RegisterFailed", strings[2]);
            }
        }
    }

    #region 公共接口
    public ListCollection ChannelCollection
    {
        get { return mChannelCollection; }
    }

    public ChannelValue ChannelValue
    {
        get { return mChannelValue; }
    }

    public ChannelValue LastChannel1
    {
        get { return mLastChannel1; }
        set { mLastChannel1 = value; }
    }

    public ChannelValue LastChannel2
    {
        get { return mLastChannel2; }
        set { mLastChannel2 = value; }
    }

    public UdidValue Parameter
    {
        get { return mParameter; }
    }

    /// <summary>
    /// Reads package settings from the first "data" element; null text is ignored.
    /// </summary>
    public void ParseConfigXml(string text)
    {
        if (text == null)
        {
            return;
        }

        MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        // With no resolver, external resources referenced by the XML are not fetched.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "data")
            {
                Config.Version = reader.GetAttribute("version"); //包版本号

                // For FanAndroid only the version is read and the loop goes on, so a later "data"
                // element's version overwrites it; other targets stop at the first element.
                if (Config.Target != PlatformTarget.FanAndroid)
                {
                    Config.AppID = reader.GetAttribute("appid"); //包ID
                    Config.Platform = reader.GetAttribute("platform"); //包平台
                    Config.Channel = reader.GetAttribute("channel"); //包渠道
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Rebuilds the channel list from scratch on each call: "dataset" sets global config values and
    /// each "data" element becomes one unselected ChannelValue.
    /// </summary>
    public void ParseChannelXml(string text)
    {
        MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        reader.XmlResolver = null;
        mChannelCollection = new ListCollection();

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "dataset")
                {
                    Config.XmlPath = reader.GetAttribute("datapath"); //xml路径
                    // Required attribute: int.Parse throws if it is missing or not a number, as do
                    // id, port and flag below.
                    Config.XmlVersion = int.Parse(reader.GetAttribute("version")); //xml版本号
                    // These flags are true unless the attribute is exactly "0", so a missing
                    // attribute counts as true.
                    Config.IsShowVip = reader.GetAttribute("vip") != "0"; //是否显示vip测试
                    Config.IsShowStory = reader.GetAttribute("story") != "0"; //是否显示剧情测试
                    Config.Share = reader.GetAttribute("share") != "0"; //是否分享
                    if (Config.Target == PlatformTarget.F3)
                    {
                        Config.IsShowMyCard = reader.GetAttribute("mycard") != "0";
                        String mycardShowLevel = reader.GetAttribute("mycardShowLevel");
                        if (mycardShowLevel != null)
                        {
                            Config.MycardShowLevel = Int32.Parse(mycardShowLevel);
                        }
                    }

                    String script = reader.GetAttribute("script"); //脚本号
                    String timeout = reader.GetAttribute("timeout"); //网络超时时间
                    String groupwar = reader.GetAttribute("groupwar"); //群雄争霸请求时间

                    // Optional attributes change the config only when present, leaving earlier
                    // values otherwise.
                    if (script != null)
                    {
                        Config.ScriptVersion = int.Parse(script);
                    }
                    if (timeout != null)
                    {
                        Config.Timeout = int.Parse(timeout);
                    }
                    if (groupwar != null)
                    {
                        Config.GroupWarRequestTime = float.Parse(groupwar);
                    }

                }
                else if (reader.Name == "data")
                {
                    ChannelValue value = new ChannelValue();
                    value.id = int.Parse(reader.GetAttribute("id"));
                    value.name = reader.GetAttribute("name");
                    value.host = reader.GetAttribute("host");
                    value.port = int.Parse(reader.GetAttribute("port"));
                    value.flag = int.Parse(reader.GetAttribute("flag"));
                    value.isSelected = false;

                    mChannelCollection.Add(value);
                }
            }
        }

        // Keeps the previously chosen channel if its name is still listed, otherwise falls back to
        // the first entry.
        ChannelValue channelValue = null;
        if (mChannelValue.name != string.Empty)
        {
            channelValue = GetChannelByName(mChannelValue.name);
        }
        if (channelValue == null)
        {
            channelValue = mChannelCollection[0] as ChannelValue;
        }
        if (channelValue != null)
        {
            SetChannel(channelValue, true);
            UpdateSelectChannel(channelValue.name);
        }

        // Sent after a channel is applied, so listeners see the selected channel and host.
        NotifyAnObserver("LoadComplete", null);
    }

    /// <summary>
    /// Copies fields into the existing account object instead of replacing it, so the instance
    /// passed with "LoginSucceed" stays the current account.
    /// </summary>
    public void SetAccount(AccountValue value)
    {
        mLoginAccount.username = value.username;
        mLoginAccount.password = value.password;
    }

    /// <summary>
    /// Copies into the held ChannelValue, so references to it see the new values. Config.Host is
    /// updated too, and notify false applies the change without the "SetChannel" event.
    /// </summary>
    public void SetChannel(ChannelValue value, bool notify)
    {
        Config.Host = value.host;

        mChannelValue.name = value.name;
        mChannelValue.host = value.host;
        mChannelValue.port = value.port;
        mChannelValue.flag = value.flag;

        UpdateSelectChannel(value.name);

        if (notify)
        {
            NotifyAnObserver("SetChannel", value);
        }
    }

    /// <summary>
    /// With no account it fails. If there was no login yet, or the channel changed since (e.g.
    /// logged in on "S1", now on "S2"), it logs in again with mIsEnter set so LoginCallback calls
    /// back here. Otherwise status 1 asks for character creation, status 2 enters and any other
    /// status fails.
    /// </summary>
    public void DoEnter()
    {
        if (mLoginAccount.username == string.Empty)
        {
            NotifyAnObserver("EnterFailed", "請先登入一個賬號!!");
            return;
        }

        if (mLoginChannel == null || mLoginChannel != mChannelValue.name)
        {
            mIsEnter = true;
            DoLogin(mLoginAccount);
        }
        else if (mParameter.status == 1)
        {
            NotifyAnObserver("CreateCharacter", null);
        }
        else if (mParameter.status == 2)
        {
            DoRawEnter();
        }
        else
        {
            NotifyAnObserver("EnterFailed", "登入異常!!");
        }
    }

    /// <summary>
    /// An empty user name first fetches a visitor account; the platform login then happens in
    /// GetVisitorAccountCallback.
    /// </summary>
    public void DoFastLogin(AccountValue account)
    {
        if (account.username == String.Empty)
        {
            mIsAgainGetAccount = true;
            GetVisitorAccount();
            
        }
        else
        {
            SetAccount(account);
            DoPlatformLogin();
        }
    }

    /// <summary>
    /// Opens the socket to the current channel and sends the login; the reply comes to
    /// LoginCallback.
    /// </summary>
    public void DoLogin(AccountValue account)
    {
        ASObject custom = new ASObject();
        custom["userName"] = account.username;
        custom["passWord"] = account.password;
        custom["domin_name"] = mChannelValue.host;
        custom["platform_id"] = Config.Platform;

        mSocketManager.Start(mChannelValue.host, mChannelValue.port);
        mSocketManager.PushMessage(99, 1, custom);
    }
    
    /// <summary>
    /// Set before sending so EnterCallback, reached through CreateCallback, knows a character was
    /// just made. Identity and sign come from the last login, and the chosen name is sent under
    /// "userName".
    /// </summary>
    public void DoCreate(String nickname, int sex)
    {
        isCreateCharacter = true;

        ASObject custom = new ASObject();
        custom["p_name"] = mParameter.p_name;
        custom["p_uid"] = mParameter.p_uid;
        custom["userName"] = nickname;
        custom["user_id"] = mParameter.user_id;
        custom["server_id"] = mParameter.server_id;
        custom["sex_id"] = sex;
        custom["sign"] = mParameter.check_key;
        custom["domin_name"] = mChannelValue.host;

        mSocketManager.PushMessage(1, 1, custom);
    }

    /// <summary>
    /// Relies on mParameter from a successful login; the reply comes to EnterCallback.
    /// </summary>
    public void DoRawEnter()
    {
        ASObject custom = new ASObject();
        custom["p_uid"] = mParameter.p_uid;
        custom["p_name"] = mParameter.p_name;
        custom["user_id"] = mParameter.user_id;
        custom["server_id"] = mParameter.server_id;
        custom["sign"] = mParameter.check_key;
        custom["domin_name"] = mChannelValue.host;

        mSocketManager.PushMessage(1, 2, custom);
    }

    /// <summary>
    /// The platform reports the result through OnPlatformCallback with "Sdk_Login".
    /// </summary>
    public void DoPlatformLogin(String type = "")
    {
        mPlatformManager.Login(type);
    }

    /// <summary>
    /// ChangeCallback reads the new name back from this request.
    /// </summary>
    public void DoChangeName(String nickname)
    {
        ASObject custom = new ASObject();
        custom["nickname"] = nickname;

        mSocketManager.PushMessage(1, 10, custom);
    }

    /// <summary>
    /// 开发注册
    /// </summary>
    public void DoTestRegister(string username, string password)
    {
        // The password is sent twice as both password and repassword; the reply goes to
        // RegisterCallback.
        IDictionary<String, String> parameters = new Dictionary<String, String>();
        parameters.Add("username", username);
        parameters.Add("password", password);
        parameters.Add("repassword", password);
        String url = AssetURI.ServerUrl + "/api/xy_dev/register.php";
        HttpHelper.CreatePostHttpResponse(url, parameters, RegisterCallback, 10000);
    }

    public void DoRegister(String username, String password)
    {
        IDictionary<String, String> parameters = new Dictionary<String, String>();
        parameters.Add("username", username);
        parameters.Add("password", password);
        // Token is the MD5 of the user name plus a fixed suffix, checked by the channel's host.
        parameters.Add("token", MD5.GetMd5String(username + "TOKEN_SALT_PLACEHOLDER"));
        String url = "http://" + mChannelValue.host + "/api/appstore/register.php ";
        HttpHelper.CreatePostHttpResponse(url, parameters, RegisterCallback, 10000);
    }

    public void DoF3Register(String username, String password)
    {
        IDictionary<String, String> parameters = new Dictionary<String, String>();
        parameters.Add("username", username);
        parameters.Add("password", password);
        parameters.Add("token", MD5.GetMd5String(username + "TOKEN_SALT_PLACEHOLDER"));
        String url = "http://" + mChannelValue.host + "/api/f3/register.php";
        HttpHelper.CreatePostHttpResponse(url, parameters, RegisterCallback, 10000);
    }

    /// <summary>
    /// 获取试玩账号
    /// </summary>
    public void GetVisitorAccount()
    {
        // Without a channel host nothing is sent and no alert is shown.
        if (mChannelValue.host == null || mChannelValue.host == String.Empty)
        {
            return;
        }
        IDictionary<String, String> parameters = new Dictionary<String, String>();
        long time = TimeHelper.ConvertDateTimeInt(DateTime.Now);
        parameters.Add("timestamp", time.ToString());
        // Token is the MD5 of the timestamp plus a fixed suffix, so the timestamp sent and the one
        // hashed must be the same value.
        parameters.Add("token", MD5.GetMd5String(time + "TOKEN_SALT_PLACEHOLDER"));
        String url = "http://" + mChannelValue.host + "/api/appstore/taste.php";
        HttpHelper.CreatePostHttpResponse(url, parameters, GetVisitorAccountCallback, 10000);
        // The connect alert stays up until GetVisitorAccountCallback hides it.
        ConnectAlert.Show(true);
    }

    /// <summary>
    /// Expects "ok:&lt;user&gt;:&lt;password&gt;". On "ok" the account is stored, and the platform
    /// login follows only when DoFastLogin asked for it. A null or empty reply just hides the
    /// alert.
    /// </summary>
    private void GetVisitorAccountCallback(object data)
    {
        ConnectAlert.Hide();
        if (data != null && data.ToString() != String.Empty)
        {
            String[] res = data.ToString().Split(':');
            if (res[0] == "ok")
            {
                String[] strings = data.ToString().Split(':');
                mLoginAccount.username = strings[1];
                mLoginAccount.password = strings[2];
                if (mIsAgainGetAccount)
                {
                    LabelAlert.Show("獲取遊客賬號成功", null);
                    SetAccount(mLoginAccount);
                    DoPlatformLogin();
                    mIsAgainGetAccount = false;
                }
            }
            else
            {
                LabelAlert.Show("獲取遊客賬號失敗", null);
            }
        }
    }

    public AccountValue LoginAccount
    {
        get { return mLoginAccount; }
    }
    #endregion

    public override void Destroy()
    {
        // Detaches from the platform singleton so it no longer calls into this model.
        mPlatformManager.Callback = null;

        base.Destroy();
    }
}
