/*
 * A lazily created shared instance that handles session-level transitions. Reconnect restarts the
 * socket and, if the player is already logged in, subscribes to the login model's "EnterSucceed"
 * and "EnterFailed" notifications before sending a raw enter request. Both handlers remove both
 * observers, and on success the currently shown module decides what to refresh. RetrunLogin
 * disposes the cached models, the update manager and the socket, then reloads the "Main" scene.
 */
using UnityEngine;

public class GameManager
{
    private static GameManager mInstance = null;

    public static GameManager GetInstance()
    {
        if (GameManager.mInstance == null)
        {
            GameManager.mInstance = new GameManager();
        }
        return GameManager.mInstance;
    }

    public static void DisposeInstance()
    {
        GameManager.mInstance = null;
    }

    public void Reconnect()
    {
        SocketManager.GetInstance().Start();
        if (Config.IsLogined)
        {
            LoginModel model = ModelManager.GetModel<LoginModel>();
            // Both observers are registered before DoRawEnter sends the request.
            model.AddObserver("EnterSucceed", new NotificationObserver(this.OnReconnnectSucceed));
            model.AddObserver("EnterFailed", new NotificationObserver(this.OnReconnectFailed));
            model.DoRawEnter();
        }
    }

    private void OnReconnnectSucceed(object data)
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // A new delegate for the same method on the same instance compares equal to the one added
        // in Reconnect, which lets it be matched for removal.
        model.RemoveObserver("EnterSucceed", new NotificationObserver(this.OnReconnnectSucceed));
        model.RemoveObserver("EnterFailed", new NotificationObserver(this.OnReconnectFailed));
        // After a reconnect, a DiamondBattle module asks again for its battle info, while a
        // TreasureMap module shows an alert that the team was disbanded and closes the map.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "DiamondBattle")
        {
            DiamondBattleModel diamondBattleModel = ModelManager.GetModel<DiamondBattleModel>();
            diamondBattleModel.DoGetDiamondBattleInfoRequest();
        }
        if (ModuleManager.Current != null && ModuleManager.Current.name == "TreasureMap")
        {
            LabelAlert.Show("網路連線異常，組隊已解散", null);
            TreasureMapModel treasureMapModel = ModelManager.GetModel<TreasureMapModel>();
            treasureMapModel.DoClose();
        }
    }

    private void OnReconnectFailed(object data)
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        model.RemoveObserver("EnterSucceed", new NotificationObserver(this.OnReconnnectSucceed));
        model.RemoveObserver("EnterFailed", new NotificationObserver(this.OnReconnectFailed));
    }

    public void RetrunLogin()
    {
		// On the listed app store targets, "1005" is passed to the platform's ExtraFunction first,
		// even when the Login module is already showing.
		if(Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSSNJXAppStore ||
			Config.Target == PlatformTarget.IDSJKDLDAppStore || Config.Target == PlatformTarget.IDSSNJXOLAppStore)
		{
			PlatformManager.GetInstance().ExtraFunction("1005");
		}
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Login")
        {
            return;
        }
        // The shared state is cleared before the scene reload so the next session builds new
        // models, update state and socket; AudioManager's object survives because it is marked
        // DontDestroyOnLoad.
        HeroHelper.InvalidateCache();
        ModelManager.DisposeInstance();
        UpdateManager.DisposeInstance();
        SocketManager.DisposeInstance();
        Application.LoadLevel("Main");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
