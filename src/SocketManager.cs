/*
 * Wraps one socket client behind a single shared manager that sends numbered requests and routes
 * each reply to the callbacks registered for its dest and cmd pair. Each outgoing request's
 * arguments are stored under a key made from sequence number, dest and cmd. The matching reply
 * takes them back out and hands them to the callback together with the response. A per-command
 * flag decides whether a connecting indicator is shown while a request is pending and hidden when
 * its reply arrives. Connection events from the client drive the indicator, the stop and reconnect
 * flow, and the alerts shown to the player.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using Network;

/// <summary>
/// 服务器端该如何发送数据全部走SocketManager(单一)
/// </summary>
class SocketManager : ISocketListener
{
    #region 變數
    /// <summary>
    /// Created once in the constructor with this manager as its listener, so every connection event
    /// and incoming message comes back through the methods at the bottom.
    /// </summary>
    private SocketClient mSocketClient;

    /// <summary> 伺服器ip </summary>
    private string mHost;

    /// <summary> 伺服器port </summary>
    private int mPort;

    /// <summary> send序號 </summary>
    private int mSN;

    /// <summary> 已connect </summary>
    private bool mConnected;

    /// <summary> 回訊Delegate集合 </summary>
    private Dictionary<string, SocketCallback> mCallbackDelegates;

    /// <summary> send時判斷此command是否需顯示聯線中 </summary>
    private Dictionary<string, bool> mConnectPolicy;

    /// <summary> send時的Data集合 </summary>
    private Dictionary<string, ASObject> mRequestArgs;

    /// <summary> 預設Data </summary>
    private ASObject mDefaultArg;

    /// <summary> OnStop </summary>
    public VoidEventHandler onStop;
    #endregion

    #region 建構Constructor
    /// <summary> 建構Constructor </summary>
    private SocketManager()
    {
        // The default argument object is built once and reused by every PushMessage call that
        // passes no arguments.
        this.mSocketClient = new SocketClient(this);
        this.mCallbackDelegates = new Dictionary<string, SocketCallback>();
        this.mRequestArgs = new Dictionary<string, ASObject>();
        this.mConnectPolicy = new Dictionary<string, bool>();
        this.mDefaultArg = new ASObject();
    }
    #endregion

    #region 初始化
    /// <summary> 建立單一Instance</summary>>
    private static SocketManager mInstance = null;
    /// <summary> 建立Instance </summary>
    public static SocketManager GetInstance()
    {
        // Later calls reuse the first instance. After DisposeInstance has cleared it, the next
        // call builds a fresh one with empty registrations.
        if (mInstance == null)
        {
            mInstance = new SocketManager();
        }
        return mInstance;
    }

    /// <summary> 刪除Instance </summary>
    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            // Destroy drops the client and all maps before the reference is cleared.
            mInstance.Destroy();
            mInstance = null;
        }
    }
    #endregion

    #region Key CmdName
    /// <summary>
    /// 建立Cmd的Key
    /// </summary>
    private string CreateKey(int dest, int cmd)
    {
        // Dest 3 with cmd 12 gives "3-12", which is shared by every request and reply of that
        // command.
        return string.Format("{0}-{1}", dest, cmd);
    }

    /// <summary>
    /// 建立帶序號的Cmd的Key
    /// </summary>
    private string CreateSnKey(int sn, int dest, int cmd)
    {
        // Sequence 5 with dest 3 and cmd 12 gives "5-3-12", which tells apart several pending
        // requests of the same command.
        return string.Format("{0}-{1}-{2}", sn, dest, cmd);
    }
    #endregion


    /// <summary>
    /// 啟動
    /// </summary>
    public void Start(string host, int port)
    {
        this.OnLog(host + ":" + port + "   Connecting...");
        ConnectAlert.Show(false);
        this.mHost = host;
        this.mPort = port;
        // Host and port are stored before starting so that the parameterless Start can connect
        // again to the same server.
        this.mSocketClient.Start(host, port);
    }

    /// <summary>
    /// 啟動
    /// </summary>
    public void Start()
    {
        // Does nothing until a host has been stored by the other overload.
        if ((mHost != null) && (mHost != string.Empty))
        {
            Start(mHost, mPort);
        }
    }

    /// <summary>
    /// 靜止
    /// </summary>
    public void Stop(bool reconnect = false)
    {
        this.OnLog("Socket stop.");
        this.mConnected = false;
        this.mSocketClient.Stop();

        if (onStop != null)
        {
            onStop();
        }
        // OnDisconnected calls Stop again without the flag, so this runs once and does not loop.
        if (reconnect)
        {
            OnDisconnected();
        }
    }
    #region Update
    /// <summary>
    /// Update
    /// </summary>
    public void Update(float deltaTime)
    {
        this.mSocketClient.Update(deltaTime);
    }
    #endregion

    #region 註冊
    /// <summary>
    /// 註冊回訊
    /// </summary>
    public void RegisterCallback(int dest, int cmd, SocketCallback callback, bool isShowConnecting = true)
    {
        string key = CreateKey(dest, cmd);
        // Several callbacks for one command are combined into a single multicast delegate. The
        // show-indicator flag, however, is overwritten by the latest registration.
        if (!this.mCallbackDelegates.ContainsKey(key))
        {
            this.mCallbackDelegates.Add(key, callback);
        }
        else
        {
            this.mCallbackDelegates[key] += callback;
        }

        if (!this.mConnectPolicy.ContainsKey(key))
        {
            this.mConnectPolicy.Add(key, isShowConnecting);
        }
        else
        {
            this.mConnectPolicy[key] = isShowConnecting;
        }
    }

    /// <summary>
    /// 註冊回訊的回傳結果處理方式 
    /// 沒註冊時將用一般JsonMapper解析
    /// </summary>
    /// <param name="dest">要註冊cmdDest</param>
    /// <param name="cmd">要註冊cmdCmd</param>
    /// <param name="type">回傳結果的Instance型態</param>
    public void RegisterProtocol(int dest, int cmd, System.Type type)
    {
        string key = CreateKey(dest, cmd);
        // The same dest and cmd key is used here, so the client can match the declared type to the
        // replies that carry it.
        this.mSocketClient.RegisterProtocol(key, type);
    }
    #endregion


    #region 移除
    /// <summary>
    /// 移除特定註冊回訊的方法
    /// </summary>
    /// <param name="dest">註冊的Dest</param>
    /// <param name="cmd">註冊的Cmd</param>
    /// <param name="callback">註冊的回訊方法</param>
    public void RemoveCallback(int dest, int cmd, SocketCallback callback)
    {
        string key = CreateKey(dest, cmd);
        if (this.mCallbackDelegates.ContainsKey(key))
        {
            // When the last handler is removed the delegate becomes null and the key is dropped.
            // The indicator flag for that key stays in place.
            this.mCallbackDelegates[key] -= callback;
            if (this.mCallbackDelegates[key] == null)
            {
                this.mCallbackDelegates.Remove(key);
            }
        }
    }
    #endregion

    /// <summary>
    /// 发送数据
    /// </summary>
    public void PushMessage(int dest, int cmd, ASObject args = null)
    {
        if (args == null)
        {
            args = this.mDefaultArg;
        }
        SocketProtocol message = new SocketProtocol();
        // Pre-increment means the first request sent carries sequence number 1.
        message.Sn = ++this.mSN;
        message.Dest = dest;
        message.Cmd = cmd;
        message.Time = 0L;
        message.Request = AMFCoder.Encode(args);
        this.mSocketClient.PushMessage(message);
        string snKey = CreateSnKey(message.Sn, dest, cmd);
        // This entry stays until a reply with the same sequence, dest and cmd arrives while a
        // callback is registered for that command.
        this.mRequestArgs.Add(snKey, args);

        string key = CreateKey(message.Dest, message.Cmd);
        // The indicator appears only once the socket has reported a connection and the command was
        // registered with the flag set. Unregistered commands never show it.
        if (mConnected && this.mConnectPolicy.ContainsKey(key) && this.mConnectPolicy[key])
        {
            ConnectAlert.Show(true);
        }
        this.OnLog("傳送資料: " + message.Dest + " - " + message.Cmd + " - " + message.Sn + "\nvalue:" + ObjectHelper.GetString(args, 0));
    }

    #region Destroy
    /// <summary>
    /// 釋放
    /// </summary>
    public void Destroy()
    {
        // The fields are only nulled here; the socket is not stopped. Callers reach this through
        // DisposeInstance, which also clears the shared instance.
        this.mSocketClient = null;
        this.mCallbackDelegates = null;
        this.mRequestArgs = null;
        this.mConnectPolicy = null;
    }
    #endregion

    #region SocketClient的通報
    /// <summary>
    /// Socket連線成功
    /// </summary>
    public void OnConnected()
    {
        this.mConnected = true;
        ConnectAlert.Hide();
    }

    /// <summary>
    /// Socket斷線
    /// </summary>
    public void OnDisconnected()
    {
        // Stop is called without the reconnect flag, so it does not call back into this method.
        Stop();
        ConnectAlert.Hide();

        // When is_newer is 0, the player can only go back to login. Otherwise the game reconnects
        // automatically outside battle, or asks the player first during a battle and then reports
        // the battle error with 0.
        if (GlobalModel.GetUser().is_newer == 0)
        {
            Alert.Show("主人您的網路狀態不穩定\n網路連線已斷開，請重新登陸。", "提示", Alert.LEFT, null, delegate(uint detail) { GameManager.GetInstance().RetrunLogin(); });
        }
        else
        {
            BattleModel model = ModelManager.GetModel<BattleModel>();
            if (!model.IsBattle)
            {
                LabelAlert.Show("網路已斷開，自動重連中。", null);
                GameManager.GetInstance().Reconnect();
            }
            else
            {
                Alert alert = Alert.Show("主人您的網路狀態不穩定\n網路連線已斷開，請嘗試重新連線。", "提示", Alert.LEFT, null,
                                        delegate(uint detail)
                                        {
                                            GameManager.GetInstance().Reconnect();
                                            model.ErrorBattle(0);
                                        });
                alert.LabelYes = "重新連線";
            }
        }
    }

    /// <summary>
    /// Socket連線失敗
    /// </summary>
    public void OnConnectFailed(int error)
    {
        Stop();
        ConnectAlert.Hide();

        Alert.Show("連線伺服器失敗!\n請檢查您的網路狀態", "提示", Alert.LEFT, null, delegate(uint detail) { GameManager.GetInstance().RetrunLogin(); });
    }

    /// <summary>
    /// Socket接收失敗
    /// </summary>
    public void OnReceiveFailed(int error)
    {
        // Only the indicator is hidden; the connection is neither stopped nor restarted.
        ConnectAlert.Hide();
    }

    /// <summary>
    /// 傳送成功
    /// </summary>
    public void OnSend(SocketProtocol message)
    {

    }


    /// <summary>
    /// Socket接受資料
    /// </summary>
    public void OnReceive(SocketProtocol message)
    {
        // The cast yields null when the response is not an ASObject, and that null is passed on to
        // the callback as is.
        ASObject args = message.Response as ASObject;

        this.OnLog("返回資料: " + message.Dest + " - " + message.Cmd + " - " + message.Sn + "\nvalue:" + ObjectHelper.GetString(args, 0));
        string key = CreateKey(message.Dest, message.Cmd);
        // Mirrors the condition in PushMessage, so the indicator is hidden only for commands that
        // could have shown it.
        if (this.mConnectPolicy.ContainsKey(key) && this.mConnectPolicy[key])
        {
            ConnectAlert.Hide();
        }

        if (this.mCallbackDelegates.ContainsKey(key) && this.mCallbackDelegates[key] != null)
        {
            // The request arguments are removed once they are read, so each stored request is
            // handed to a callback at most once. When no entry matches, the callback receives
            // null.
            string snKey = CreateSnKey(message.Sn, message.Dest, message.Cmd);
            ASObject reqArgs = null;
            if (this.mRequestArgs.ContainsKey(snKey))
            {
                reqArgs = this.mRequestArgs[snKey];
                this.mRequestArgs.Remove(snKey);
            }
            // Every combined handler for the command receives the response first and the original
            // request arguments second.
            this.mCallbackDelegates[key](args, reqArgs);
        }
    }
    #endregion

    #region Log
    public void OnLog(string msg)
    {
        Logger.Log(msg);
    }
    #endregion
}
