/// <summary>
/// The game's bridge to the platform SDK. This build has no SDK (Config.Target is
/// PlatformTarget.Test), so every request is only logged: no SDK sign-in takes place, and a
/// payment is never made or reported.
/// </summary>
public class PlatformManager
{
    private TypeEventHandler mCallback;

    private static PlatformManager mInstance = null;

    public static PlatformManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PlatformManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Receives the SDK's answers: "Sdk_Login", "Sdk_Logout" and "Sdk_Pay" with their data.
    /// </summary>
    public TypeEventHandler Callback
    {
        get { return mCallback; }
        set { mCallback = value; }
    }

    public void Initialize()
    {
        Logger.Log("Platform: " + Config.Target);
    }

    /// <summary>
    /// With the Test target the account window logs in through the socket, so nothing is asked
    /// of an SDK.
    /// </summary>
    public void Login(string type)
    {
        Logger.Log("Platform login: no SDK. " + type);
    }

    /// <summary>
    /// There is no SDK session to end, so the logout is answered at once.
    /// </summary>
    public void Logout()
    {
        if (mCallback != null)
        {
            mCallback("Sdk_Logout", null);
        }
    }

    /// <summary>
    /// No store: the payment is not made and no "Sdk_Pay" answer follows.
    /// </summary>
    public void Pay(double price, int serverId, int userId, string productId)
    {
        Logger.Log("Platform pay: no store, unpaid. " + productId + " " + price);
    }

    public void ExtraFunction(string param)
    {
        Logger.Log("Platform function: no SDK. " + param);
    }

    public void Center()
    {
        Logger.Log("Platform center: no SDK.");
    }

    public void AppUpdate(int forceUpdate, string versionId, string updateUrl, int updateSdk, string downloadUrl)
    {
        Logger.Log("Platform update: no SDK. " + versionId + " " + downloadUrl);
    }
}
