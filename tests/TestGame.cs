using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// What the tests that run the game share: the stand-in server in-process on a free port with a
/// world the test writes, the first scene as the host builds it, frames, and the host's find,
/// click and type.
/// </summary>
static class TestGame
{
    private static string sWorldFolder;

    /// <summary>
    /// The stand-in server with a world of its own folder: the sample world when sample is set,
    /// with the replies ("dest-cmd": reply, ...) added, and XML tables as pairs of name and
    /// data rows.
    /// </summary>
    public static Server StartServer(bool sample, string replies, params string[] tables)
    {
        sWorldFolder = Path.Combine(Path.GetTempPath(), "TestGame", Guid.NewGuid().ToString("N"));
        string xml = Path.Combine(sWorldFolder, "xml");
        Directory.CreateDirectory(xml);
        string samplePath = Path.Combine(Folder(), "stubs", "GameServer", "world.json");
        JsonObject world = sample ? JsonNode.Parse(File.ReadAllText(samplePath)).AsObject() : new JsonObject();
        if (sample)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(samplePath), "xml")))
            {
                File.Copy(file, Path.Combine(xml, Path.GetFileName(file)));
            }
        }
        world["xml"] = "xml";
        JsonObject all = world["replies"] as JsonObject ?? new JsonObject();
        world["replies"] = all;
        JsonObject added = JsonNode.Parse("{" + replies + "}").AsObject();
        foreach (string key in added.Select(pair => pair.Key).ToList())
        {
            JsonNode reply = added[key];
            added.Remove(key);
            all[key] = reply;
        }
        for (int i = 0; i < tables.Length; i += 2)
        {
            File.WriteAllText(Path.Combine(xml, tables[i] + ".xml"), "<root>" + tables[i + 1] + "</root>");
            File.AppendAllText(Path.Combine(xml, "Config.txt"), tables[i] + " = " + tables[i] + "\n");
        }
        File.WriteAllText(Path.Combine(sWorldFolder, "world.json"), world.ToJsonString());

        Server server = new Server(World.Load(Path.Combine(sWorldFolder, "world.json")));
        server.Start(0);
        return server;
    }

    /// <summary>
    /// The server with the sample world and these additions, and the first scene, up to the Login
    /// screen showing the server's channel.
    /// </summary>
    public static Server Start(string replies = "", params string[] tables)
    {
        Server server = StartServer(true, replies, tables);
        AssetURI.ServerUrl = "http://" + server.Host + ":" + server.Port;
        Application.dataPath = Path.Combine(Folder(), "src");
        Application.persistentDataPath = Path.Combine(sWorldFolder, "persistent");

        Program.BuildScene();
        // The Login screen shows the one channel of the server's channel list.
        UILabel channel = WaitFor("Login/Bottom/ChannelButton/Label").GetComponent<UILabel>();
        RunUntil(() => channel.text == "Local");
        return server;
    }

    /// <summary>
    /// Logs in with the sample world's account through the account window and enters the City.
    /// </summary>
    public static GameObject EnterCity()
    {
        const string form = "Login/AccountWindow(Clone)/NormalGame/Login/";
        Click(WaitFor("Login/Bottom/AccountButton"));
        Type(WaitFor(form + "Form/Username/Input"), "tester");
        Type(WaitFor(form + "Form/Password/Input"), "secret");
        Click(WaitFor(form + "Login"));
        // The window closes when the login reply comes.
        RunUntil(() => Find(form) == null);
        Assert.Null(Find(form));
        Click(WaitFor("Login/Bottom/EnterButton"));
        return WaitFor("City");
    }

    /// <summary>
    /// What GameManager.RetrunLogin clears, then the scene goes; the server stops.
    /// </summary>
    public static void Stop(Server server)
    {
        if (server != null)
        {
            server.Stop();
        }
        HeroHelper.InvalidateCache();
        ModelManager.DisposeInstance();
        UpdateManager.DisposeInstance();
        SocketManager.DisposeInstance();
        Application.LoadLevel("Main");
        PlayerLoop.RunFrame(0.02f);
        if (sWorldFolder != null)
        {
            Directory.Delete(sWorldFolder, true);
            sWorldFolder = null;
        }
    }

    public static void RunUntil(Func<bool> done, float seconds = 20f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            PlayerLoop.RunFrame(1f / 60f);
            Thread.Sleep(5);
        }
    }

    public static GameObject WaitFor(string path)
    {
        RunUntil(() => Find(path) != null);
        GameObject go = Find(path);
        Assert.True(go != null, path + " is not shown");
        return go;
    }

    /// <summary>
    /// An active node by its path under the UI root, as the host finds it.
    /// </summary>
    public static GameObject Find(string path)
    {
        return Program.Find(path);
    }

    public static void Click(GameObject go)
    {
        UICamera.Click(go);
    }

    public static void Type(GameObject go, string text)
    {
        go.GetComponent<UIInput>().value = text;
    }

    // The checkout's folder, which holds src/ and stubs/.
    private static string Folder()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    /// <summary>
    /// Clicks a navigation button of the City by its path under the City (e.g.
    /// "AnchorBottom/SubNavigations/Hero") and waits for the module it names to open. A button of
    /// the More menu ("AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Friend") is
    /// reached through the menu's button first. The module has started when it returns.
    /// </summary>
    public static GameObject OpenFromCity(string button)
    {
        // The buttons answer once the City's Start has hooked them.
        GameObject city = WaitFor("City");
        RunUntil(() => ModuleManager.City == city);
        if (button.Contains("/OtherNavigations/") && Find("City/" + button) == null)
        {
            Click(WaitFor("City/AnchorBottom/SubNavigations/More/Other"));
        }
        Click(WaitFor("City/" + button));
        GameObject module = WaitFor("City/anchorModule/" + button.Substring(button.LastIndexOf('/') + 1));
        // A frame more runs the module's Start, which hooks its buttons.
        PlayerLoop.RunFrame(1f / 60f);
        return module;
    }

    /// <summary>
    /// As Start, with one setting of the channel list's dataset (e.g. "vip") set to this value.
    /// </summary>
    public static Server StartWithChannel(string setting, int value, string replies = "", params string[] tables)
    {
        StartServer(true, replies, tables).Stop();
        string file = Path.Combine(sWorldFolder, "world.json");
        JsonNode world = JsonNode.Parse(File.ReadAllText(file));
        world["channel"]["dataset"][setting] = value;
        File.WriteAllText(file, world.ToJsonString());
        Server server = new Server(World.Load(file));
        server.Start(0);
        AssetURI.ServerUrl = "http://" + server.Host + ":" + server.Port;
        Application.dataPath = Path.Combine(Folder(), "src");
        Application.persistentDataPath = Path.Combine(sWorldFolder, "persistent");

        Program.BuildScene();
        UILabel channel = WaitFor("Login/Bottom/ChannelButton/Label").GetComponent<UILabel>();
        RunUntil(() => channel.text == "Local");
        return server;
    }

    /// <summary>
    /// Waits until the label at path shows text.
    /// </summary>
    public static void Shows(string path, string text)
    {
        UILabel label = WaitFor(path).GetComponent<UILabel>();
        RunUntil(() => label.text == text);
        Assert.Equal(text, label.text);
    }

    /// <summary>
    /// Waits for a floating message of LabelAlert (an earlier one may still be shown).
    /// </summary>
    public static void Alerted(string text)
    {
        Transform root = UIRoot.list[0].transform;
        Func<bool> shown = () => Enumerable.Range(0, root.childCount).Select(root.GetChild)
            .Any(c => c.name == "LabelAlert(Clone)" && c.gameObject.activeSelf && c.Find("label").GetComponent<UILabel>().text == text);
        RunUntil(shown);
        Assert.True(shown(), text + " is not shown");
    }

    /// <summary>
    /// Waits for the request that the server received: "dest-cmd sn=N args", args as JSON.
    /// </summary>
    public static void Sent(Server server, string command, string args)
    {
        Func<bool> found = () => { lock (server.Received) { return server.Received.Any(l => l.StartsWith(command + " ") && l.EndsWith(" " + args)); } };
        RunUntil(found);
        Assert.True(found(), command + " " + args + " was not sent");
    }

    /// <summary>
    /// Clicks a node once its screen has had time to start and hook it.
    /// </summary>
    public static void Press(string path)
    {
        GameObject go = WaitFor(path);
        RunUntil(() => false, 0.2f);
        Click(go);
    }

    /// <summary>
    /// The sample world's login reply ("1-2": ...) with its player at this level, new (is_newer 0)
    /// at this step of the guide, or with step 0 one past the new player's guide.
    /// </summary>
    public static string LoginReply(int step, int level = 3)
    {
        JsonNode login = JsonNode.Parse(File.ReadAllText(Path.Combine(Folder(), "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        login["playerVO"]["is_newer"] = step == 0 ? 1 : 0;
        login["playerVO"]["step_point"] = step;
        login["playerVO"]["level"] = level;
        return "\"1-2\": " + login.ToJsonString();
    }

    /// <summary>
    /// XmlTeach talker rows: the sample world's hero 1 on the left, by its own name, saying T and
    /// the row's id (GuideTalks); with no cards, for a step that reads them.
    /// </summary>
    public static string Talkers(params int[] ids)
    {
        return string.Concat(ids.Select(id => "<data id=\"" + id + "\" maleorfe=\"0\" dialogue_m=\"L,1,1\" dialogue=\"T" + id + "\" card_join=\"\" card_join_m=\"\" />"));
    }

    /// <summary>
    /// The XmlOpenConditions row that opens this feature at this level of the player and starts its
    /// guide's group at this step.
    /// </summary>
    public static string OpensAt(string feature, int level, int step)
    {
        return "<data id=\"" + feature + "\" name=\"" + feature + "\" open_point=\"" + level + "\" point_out=\"\" point_out_desc=\"\" guide_step=\"" + step + "\" />";
    }

    /// <summary>
    /// Enters the City and, once it is up, starts the guide of the feature that opens at the
    /// player's level (OpensAt) as the level-up popup's close does; the guide's popup shows.
    /// </summary>
    public static void StartGuide()
    {
        GameObject city = EnterCity();
        RunUntil(() => ModuleManager.City == city);
        Assert.True(ModelManager.GetModel<CityModel>().CheckGuide());
    }

    /// <summary>
    /// The step that the guide runs next.
    /// </summary>
    public static int GuideStep
    {
        get { return ModelManager.GetModel<GuideModel>().Step; }
    }

    /// <summary>
    /// Waits until the guide has run this step (and waits at the next).
    /// </summary>
    public static void GuideRan(int step, float seconds = 20f)
    {
        RunUntil(() => GuideStep == step + 1, seconds);
        Assert.Equal(step + 1, GuideStep);
    }

    /// <summary>
    /// Once the guide has run this step, clicks the node (a path under the UI root) that it points at.
    /// </summary>
    public static void FollowGuide(int step, string path)
    {
        GuideRan(step);
        GuideBlocks();
        Click(WaitFor(path));
    }

    /// <summary>
    /// Where the guide dims the screen and lets taps through (its collider off, no popup), its step
    /// points at a node, and its overlay's blockers stand around it: a tap away from the arrow is caught.
    /// </summary>
    public static void GuideBlocks()
    {
        GameObject guide = Find("Guide");
        if (guide != null && !guide.GetComponent<BoxCollider>().enabled && Find("Guide/Popup") == null && Find("Guide/Overlay") != null)
        {
            Assert.True(Find("Guide/Overlay/Top") != null, "step " + (GuideStep - 1) + ": a tap away from the guide's arrow is not caught");
        }
    }

    /// <summary>
    /// Waits for the guide's talker of this XmlTeach row (Talkers) and taps the guide on.
    /// </summary>
    public static void GuideTalks(int teach)
    {
        Shows("Guide/Talker/Description", "[4a190a]T" + teach + "[-]");
        Click(WaitFor("Guide"));
    }

    /// <summary>
    /// Waits until the guide has closed, as its group's last step closes it.
    /// </summary>
    public static void GuideEnds()
    {
        RunUntil(() => Find("Guide") == null);
        Assert.Null(Find("Guide"));
    }
}
