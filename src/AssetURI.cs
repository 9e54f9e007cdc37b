using System;

/// <summary>
/// Builds every path the game loads: Resources paths for prefabs and art, and the network
/// addresses of the channel list and the data bundles.
/// </summary>
public class AssetURI
{
    /// <summary>
    /// The one address all network paths start from. It comes from the GAME_SERVER_URL
    /// environment variable and defaults to this machine.
    /// </summary>
    public static string ServerUrl = GetDefaultServerUrl();

    private static string GetDefaultServerUrl()
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            return "http://127.0.0.1:8080";
        }
        return url;
    }

    #region 網路
    /// <summary>
    /// "Channel" gives ServerUrl + "/Channel.xml".
    /// </summary>
    public static string GetChannelXmlPath(string name)
    {
        return ServerUrl + "/" + name + ".xml";
    }

    public static string GetBackupChannelPath(string name)
    {
        return ServerUrl + "/backup/" + name + ".xml";
    }

    /// <summary>
    /// xmlPath is the channel list's datapath. The version goes to the cache, not to the address.
    /// </summary>
    public static string GetXmlBundlePath(string xmlPath, int version)
    {
        return xmlPath + "/xml.zip";
    }

    public static string GetScriptBundlePath(string xmlPath, int version)
    {
        return xmlPath + "/script.zip";
    }
    #endregion

    #region 模組
    /// <summary>
    /// A module's own prefab: "Login" gives "Modules/Login/Login".
    /// </summary>
    public static string GetModulePath(string module)
    {
        return "Modules/" + module + "/" + module;
    }

    /// <summary>
    /// A prefab inside a module: ("Login", "AccountWindow") gives "Modules/Login/AccountWindow".
    /// </summary>
    public static string GetModulePath(string module, string name)
    {
        return "Modules/" + module + "/" + name;
    }
    #endregion

    #region 資源
    public static string GetHeroPath(string name)
    {
        return "Heros/" + name;
    }

    public static string GetEquipPath(string name)
    {
        return "Equips/" + name;
    }

    public static string GetTreasureBodyPath(string name)
    {
        return "Treasures/" + name;
    }

    public static string GetTacticsPath(string name)
    {
        return "Tactics/" + name;
    }

    public static string GetCardFramePath(string name)
    {
        return "CardFrames/" + name;
    }

    public static string GetSpritePath(string folder, string name)
    {
        return "Sprites/" + folder + "/" + name;
    }

    public static string GetDungeonMapPath(string name)
    {
        return "DungeonMaps/" + name;
    }

    public static string GetTowerPath(string name)
    {
        return "Towers/" + name;
    }

    public static string GetBattleScenePath(string name)
    {
        return "BattleScenes/" + name;
    }

    public static string GetEffectPath(string name)
    {
        return "Effects/" + name;
    }

    public static string GetUIEffectsPath(string name)
    {
        return "UIEffects/" + name;
    }

    public static string GetLinkagePath(string name)
    {
        return "Linkages/" + name;
    }

    public static string GetActionPath(string name)
    {
        return "Actions/" + name;
    }

    public static string GetAudioPath(string folder, string name)
    {
        return "Audio/" + folder + "/" + name;
    }
    #endregion
}
